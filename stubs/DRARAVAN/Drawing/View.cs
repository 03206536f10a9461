// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.View: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class View
    {
        public View(RenderTarget2D target) { throw new NotImplementedException(); }
        public Color BackgroundColor { get; set; }
        public Texture2D BackgroundImage { get; set; }
        public bool Enabled { get; set; }
        public event EventHandler<DrawEventArgs> AfterDraw;
    }
}
