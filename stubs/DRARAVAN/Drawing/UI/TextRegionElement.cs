// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.TextRegionElement: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing.UI
{
    public class TextRegionElement
    {
        public TextRegionElement(SpriteFont font) { throw new NotImplementedException(); }
        public Vector2 Location { get; set; }
        public Vector2 Size { get; set; }
        public Color Color { get; set; }
        public int OutlineWidth { get; set; }
        public string Text { get; set; }
        public void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime, bool selected) { throw new NotImplementedException(); }
    }
}
