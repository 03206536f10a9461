// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.SignedInGamerCollection, which MonoGame lacks.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamerCollection : Microsoft.Xna.Framework.GamerServices.GamerCollection<Microsoft.Xna.Framework.GamerServices.SignedInGamer>
    {
        readonly SignedInGamer _profile = new SignedInGamer { PlayerIndex = PlayerIndex.One, Gamertag = Environment.UserName };

        // the OS user, signed in on PlayerIndex.One
        public SignedInGamerCollection()
        {
            SignIn();
        }

        internal void SignIn()
        {
            lock (Items)
                if (!Items.Contains(_profile))
                    Items.Add(_profile);
        }

        internal bool Remove(SignedInGamer gamer)
        {
            lock (Items)
                return Items.Remove(gamer);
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
