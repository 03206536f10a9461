// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.View: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class View
    {
        SpriteBatch _spriteBatch;

        public View(RenderTarget2D target)
        {
            Target = target;
            Enabled = true;
        }

        internal RenderTarget2D Target { get; }
        public Color BackgroundColor { get; set; }
        public Texture2D BackgroundImage { get; set; }
        public bool Enabled { get; set; }
        public event EventHandler<DrawEventArgs> AfterDraw;

        // Only the first view drawing into a render target in a frame clears its colour; the back buffer keeps what lies below.
        internal virtual void Draw(GraphicsDevice device, GameTime gameTime, bool clear)
        {
            device.SetRenderTarget(Target);
            device.Clear(clear ? ClearOptions.Target | ClearOptions.DepthBuffer : ClearOptions.DepthBuffer, BackgroundColor, 1, 0);
            if (BackgroundImage != null)
                DrawImage(device, BackgroundImage);
            OnDraw(device, gameTime);
            if (AfterDraw != null)
                AfterDraw(this, new DrawEventArgs(device, gameTime));
        }

        protected virtual void OnDraw(GraphicsDevice device, GameTime gameTime)
        {
        }

        protected void DrawImage(GraphicsDevice device, Texture2D image)
        {
            if (_spriteBatch == null)
                _spriteBatch = new SpriteBatch(device);
            _spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            _spriteBatch.Draw(image, device.Viewport.Bounds, Color.White);
            _spriteBatch.End();
        }
    }
}
