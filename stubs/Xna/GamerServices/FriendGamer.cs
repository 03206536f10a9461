// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.FriendGamer, which MonoGame lacks.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class FriendGamer : Microsoft.Xna.Framework.GamerServices.Gamer
    {
    }
}
