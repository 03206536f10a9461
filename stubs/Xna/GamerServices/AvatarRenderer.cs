// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.AvatarRenderer, which MonoGame lacks: draws nothing.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class AvatarRenderer
    {
        /// <summary>
        /// Always Ready here; XNA's renderer reports Loading until the avatar has loaded.
        /// </summary>
        public AvatarRendererState State { get { return AvatarRendererState.Ready; } }
    }
}
