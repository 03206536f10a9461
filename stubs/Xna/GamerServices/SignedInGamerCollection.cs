// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.SignedInGamerCollection, which MonoGame lacks.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamerCollection : Microsoft.Xna.Framework.GamerServices.GamerCollection<Microsoft.Xna.Framework.GamerServices.SignedInGamer>
    {
        // the OS user, signed in on PlayerIndex.One
        public SignedInGamerCollection()
        {
            Items.Add(new SignedInGamer { PlayerIndex = PlayerIndex.One, Gamertag = Environment.UserName });
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                    if (gamer.PlayerIndex == index)
                        return gamer;
                return null;
            }
        }
    }
}
