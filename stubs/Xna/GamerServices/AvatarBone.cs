// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.AvatarBone, which MonoGame lacks.
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBone
    {
        /// <summary>
        /// Only two bones here; XNA's enum names every avatar bone.
        /// </summary>
        HandLeft = 0,
        HandRight = 1,
    }
}
