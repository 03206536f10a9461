// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.PostProcessView: only what the game calls.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class PostProcessView : DRARAVAN.Drawing.View
    {
        public PostProcessView(DRARAVANGame game, RenderTarget2D target = null) : base(target) { throw new NotImplementedException(); }
        public float BloomSaturation { get; set; }
        public float BloomThreshold { get; set; }
        public float BlurAmount { get; set; }
        public float BloomIntensity { get; set; }
        public float BaseIntensity { get; set; }
        public float BaseSaturation { get; set; }
        public Texture2D LastFrame { get; }
        public RenderTarget2D Target1 { get; }
        public RenderTarget2D OffScreenTarget { get; }
    }
}
