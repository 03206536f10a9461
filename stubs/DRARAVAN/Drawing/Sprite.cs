// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Sprite: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class Sprite
    {
        public int Width { get; }
        public int Height { get; }
        public void Draw(SpriteBatch spriteBatch, Vector2 position, Color color) { throw new NotImplementedException(); }
        public void Draw(SpriteBatch spriteBatch, Vector2 position, float scale, Color color, SpriteEffects effects) { throw new NotImplementedException(); }
        public void Draw(SpriteBatch spriteBatch, Rectangle destination, Color color) { throw new NotImplementedException(); }
        public void Draw(SpriteBatch spriteBatch, Vector2 position, Rectangle sourceRect, Color color, Angle rotation, Vector2 origin, float scale) { throw new NotImplementedException(); }
    }
}
