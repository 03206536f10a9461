// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.SkySphere: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    // Stand-in: instead of the sky texture it fills the view with a plain night colour (it is drawn first).
    public class SkySphere : DRARAVAN.Drawing.Entity
    {
        static readonly Color NightColor = new Color(6, 8, 24);

        public SkySphere(GraphicsDevice device, float radius, Vector3 center, int segments, Effect effect, Texture texture)
        {
            LocalPosition = center;
        }

        public override void Draw(GraphicsDevice device, GameTime gameTime, Matrix view, Matrix projection)
        {
            device.Clear(ClearOptions.Target, NightColor, 1, 0);
        }
    }
}
