// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.GamerLeftEventArgs, which MonoGame lacks.
namespace Microsoft.Xna.Framework.Net
{
    public class GamerLeftEventArgs : System.EventArgs
    {
        public NetworkGamer Gamer { get; }
    }
}
