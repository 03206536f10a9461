// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.LocalNetworkGamer, which MonoGame lacks.
namespace Microsoft.Xna.Framework.Net
{
    public class LocalNetworkGamer : Microsoft.Xna.Framework.Net.NetworkGamer
    {
    }
}
