// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.GamerJoinedEventArgs, which MonoGame lacks.
namespace Microsoft.Xna.Framework.Net
{
    public class GamerJoinedEventArgs : System.EventArgs
    {
        public NetworkGamer Gamer { get; }
    }
}
