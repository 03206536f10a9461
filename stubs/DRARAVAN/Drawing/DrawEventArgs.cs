// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.DrawEventArgs: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class DrawEventArgs : System.EventArgs
    {
        public DrawEventArgs(GraphicsDevice device, GameTime gameTime) { Device = device; GameTime = gameTime; }
        public GraphicsDevice Device { get; }
        public GameTime GameTime { get; }
    }
}
