// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.SendDataOptions, which MonoGame lacks.
namespace Microsoft.Xna.Framework.Net
{
    public enum SendDataOptions
    {
        Reliable = 1,
        InOrder = 2,
        ReliableInOrder = Reliable | InOrder,
    }
}
