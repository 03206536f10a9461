// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.NetworkSessionType, which MonoGame lacks.
namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        SystemLink = 1,
        PlayerMatch = 2,
    }
}
