// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.SpriteBatchSpriteExtensions: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public static class SpriteBatchSpriteExtensions
    {
        public static void Draw(this SpriteBatch spriteBatch, Sprite sprite, Vector2 position, Color color)
        {
            spriteBatch.Draw(sprite.Texture, position, sprite.Source, color);
        }

        public static void Draw(this SpriteBatch spriteBatch, Sprite sprite, Rectangle destination, Color color)
        {
            spriteBatch.Draw(sprite.Texture, destination, sprite.Source, color);
        }

        public static void Draw(this SpriteBatch spriteBatch, Sprite sprite, Vector2 position, Color color, Angle rotation, Vector2 origin)
        {
            spriteBatch.Draw(sprite.Texture, position, sprite.Source, color, rotation.Radians, origin, 1, SpriteEffects.None, 0);
        }

        public static void Draw(this SpriteBatch spriteBatch, Sprite sprite, Vector2 position, Color color, Angle rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            spriteBatch.Draw(sprite.Texture, position, sprite.Source, color, rotation.Radians, origin, scale, effects, layerDepth);
        }
    }
}
