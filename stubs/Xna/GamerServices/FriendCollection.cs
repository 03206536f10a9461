// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.FriendCollection, which MonoGame lacks.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class FriendCollection : Microsoft.Xna.Framework.GamerServices.GamerCollection<Microsoft.Xna.Framework.GamerServices.FriendGamer>
    {
    }
}
