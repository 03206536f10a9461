// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.SignedInGamer, which MonoGame lacks.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class SignedInGamer : Microsoft.Xna.Framework.GamerServices.Gamer
    {
        public PlayerIndex PlayerIndex { get; internal set; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
        public bool IsGuest { get; }
        public GameDefaults GameDefaults { get; } = new GameDefaults();
        public static event System.EventHandler<SignedOutEventArgs> SignedOut;

        // Not XNA: the profile signs out (a test's hook); the sign-in dialog signs it back in.
        public void SignOut()
        {
            if (SignedInGamers.Remove(this))
                SignedOut?.Invoke(null, new SignedOutEventArgs(this));
        }

        // no friends
        public FriendCollection GetFriends()
        {
            return new FriendCollection();
        }
    }
}
