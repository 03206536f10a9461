// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.PostProcessView: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    // Bloom stand-in: the bloom settings are kept, the image the camera views drew into OffScreenTarget is passed through.
    public class PostProcessView : DRARAVAN.Drawing.View
    {
        RenderTarget2D _lastFrame;

        public PostProcessView(DRARAVANGame game, RenderTarget2D target = null) : base(target)
        {
            GraphicsDevice device = game.GraphicsDevice;
            PresentationParameters pp = device.PresentationParameters;
            OffScreenTarget = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, false, pp.BackBufferFormat, pp.DepthStencilFormat, 0, RenderTargetUsage.PreserveContents);
            Target1 = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, false, pp.BackBufferFormat, pp.DepthStencilFormat, 0, RenderTargetUsage.PreserveContents);
            _lastFrame = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, false, pp.BackBufferFormat, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
        }

        public float BloomSaturation { get; set; }
        public float BloomThreshold { get; set; }
        public float BlurAmount { get; set; }
        public float BloomIntensity { get; set; }
        public float BaseIntensity { get; set; }
        public float BaseSaturation { get; set; }
        public Texture2D LastFrame { get { return _lastFrame; } }
        public RenderTarget2D Target1 { get; }
        public RenderTarget2D OffScreenTarget { get; }

        internal override void Draw(GraphicsDevice device, GameTime gameTime, bool clear)
        {
            device.SetRenderTarget(_lastFrame);
            DrawImage(device, OffScreenTarget);
            base.Draw(device, gameTime, clear);
        }

        protected override void OnDraw(GraphicsDevice device, GameTime gameTime)
        {
            DrawImage(device, OffScreenTarget);
        }
    }
}
