// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.AvatarRendererState, which MonoGame lacks.
namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarRendererState
    {
        /// <summary>
        /// XNA also has Unavailable, which this stub leaves out.
        /// </summary>
        Loading = 0,
        Ready = 1,
    }
}
