// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.CameraView: only what the game calls.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class CameraView : DRARAVAN.Drawing.View
    {
        public CameraView(RenderTarget2D target, Camera camera) : base(target) { throw new NotImplementedException(); }
        public CameraView(RenderTarget2D target, Camera camera, FilterCallback<Entity> filter) : base(target) { throw new NotImplementedException(); }
        public Camera Camera { get; set; }
        public static bool FilterDistortions(Entity e) { throw new NotImplementedException(); }
    }
}
