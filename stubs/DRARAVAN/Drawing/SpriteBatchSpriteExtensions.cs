// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.SpriteBatchSpriteExtensions: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public static class SpriteBatchSpriteExtensions
    {
        public static void Draw(this SpriteBatch spriteBatch, Sprite sprite, Vector2 position, Color color) { throw new NotImplementedException(); }
        public static void Draw(this SpriteBatch spriteBatch, Sprite sprite, Rectangle destination, Color color) { throw new NotImplementedException(); }
        public static void Draw(this SpriteBatch spriteBatch, Sprite sprite, Vector2 position, Color color, Angle rotation, Vector2 origin) { throw new NotImplementedException(); }
        public static void Draw(this SpriteBatch spriteBatch, Sprite sprite, Vector2 position, Color color, Angle rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { throw new NotImplementedException(); }
    }
}
