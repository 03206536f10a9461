// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs, which MonoGame lacks.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedOutEventArgs : System.EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; }
    }
}
