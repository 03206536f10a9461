// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.InviteAcceptedEventArgs, which MonoGame lacks.
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public class InviteAcceptedEventArgs : System.EventArgs
    {
        internal InviteAcceptedEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; }
    }
}
