// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.ControllerImages: only what the game calls.
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DRARAVAN.Drawing
{
    public class ControllerImages
    {
        public static Texture2D B { get; private set; }

        public static void Load(ContentManager content)
        {
            B = content.Load<Texture2D>(@"ControllerImages\B");
        }
    }
}
