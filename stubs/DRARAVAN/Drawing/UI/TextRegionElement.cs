// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.TextRegionElement: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing.UI
{
    public class TextRegionElement
    {
        SpriteFont _font;

        public TextRegionElement(SpriteFont font)
        {
            _font = font;
        }

        public Vector2 Location { get; set; }
        public Vector2 Size { get; set; }
        public Color Color { get; set; } = Color.White;
        public int OutlineWidth { get; set; }
        public string Text { get; set; }

        public void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime, bool selected)
        {
            Vector2 position = Location;
            foreach (string line in DrawingTools.WrapText(_font, Text, Size.X))
            {
                if (position.Y + _font.LineSpacing > Location.Y + Size.Y)
                    break;
                DrawingTools.DrawOutlinedText(spriteBatch, _font, line, position, Color, Color.Black, OutlineWidth);
                position.Y += _font.LineSpacing;
            }
        }
    }
}
