// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.ConsoleElement: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing.UI
{
    public class ConsoleElement
    {
        public ConsoleElement(SpriteFont font) { throw new NotImplementedException(); }
        public Vector2 Location { get; set; }
        public Vector2 Size { get; set; }
        public void GrabConsole() { throw new NotImplementedException(); }
        public void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime, bool selected) { throw new NotImplementedException(); }
    }
}
