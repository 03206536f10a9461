// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.DrawingTools: only what the game calls.
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class DrawingTools
    {
        public static void DrawOutlinedText(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color textColor, Color outlineColor) { throw new NotImplementedException(); }
        public static void DrawOutlinedText(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color textColor, Color outlineColor, int outlineWidth) { throw new NotImplementedException(); }
        public static void DrawOutlinedText(SpriteBatch spriteBatch, SpriteFont font, StringBuilder text, Vector2 position, Color textColor, Color outlineColor, int outlineWidth) { throw new NotImplementedException(); }
        public static Vector3 Compute(Ray ray, float distance)
        {
            return ray.Position + ray.Direction * distance;
        }

        public static int Intersects(Ray ray, Capsule capsule, out float? t1, out float? t2)
        {
            float tin, tout;
            t1 = t2 = null;
            if (!capsule.Span(ray.Position, ray.Direction, out tin, out tout) || tout < 0)
                return 0;
            t1 = Math.Max(tin, 0);
            t2 = tout;
            return t1 == t2 ? 1 : 2;
        }
    }
}
