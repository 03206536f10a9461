// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.GamerPrivilegeSetting, which MonoGame lacks.
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPrivilegeSetting
    {
        Blocked = 0,
        /// <summary>
        /// XNA also has FriendsOnly, which this stub leaves out.
        /// </summary>
        Everyone = 2,
    }
}
