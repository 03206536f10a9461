// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.AvatarEye, which MonoGame lacks.
namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// No members here, unlike XNA's AvatarEye.
    /// </summary>
    public enum AvatarEye
    {
    }
}
