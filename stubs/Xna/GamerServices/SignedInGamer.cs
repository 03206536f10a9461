// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.SignedInGamer, which MonoGame lacks.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamer : Microsoft.Xna.Framework.GamerServices.Gamer
    {
        public PlayerIndex PlayerIndex { get; }
        public GamerPrivileges Privileges { get; }
        public bool IsGuest { get; }
        public GameDefaults GameDefaults { get; }
        public FriendCollection GetFriends() { throw new NotImplementedException(); }
    }
}
