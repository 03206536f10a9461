// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Sprite: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class Sprite
    {
        internal Texture2D Texture;
        internal Rectangle Source;

        internal Sprite(Texture2D texture, Rectangle source)
        {
            Texture = texture;
            Source = source;
        }

        public int Width { get { return Source.Width; } }
        public int Height { get { return Source.Height; } }

        public void Draw(SpriteBatch spriteBatch, Vector2 position, Color color)
        {
            spriteBatch.Draw(Texture, position, Source, color);
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position, float scale, Color color, SpriteEffects effects)
        {
            spriteBatch.Draw(Texture, position, Source, color, 0, Vector2.Zero, scale, effects, 0);
        }

        public void Draw(SpriteBatch spriteBatch, Rectangle destination, Color color)
        {
            spriteBatch.Draw(Texture, destination, Source, color);
        }

        // sourceRect is taken inside the sprite's own rectangle.
        public void Draw(SpriteBatch spriteBatch, Vector2 position, Rectangle sourceRect, Color color, Angle rotation, Vector2 origin, float scale)
        {
            sourceRect.Offset(Source.X, Source.Y);
            spriteBatch.Draw(Texture, position, sourceRect, color, rotation.Radians, origin, scale, SpriteEffects.None, 0);
        }
    }
}
