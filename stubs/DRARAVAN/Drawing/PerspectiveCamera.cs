// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.PerspectiveCamera: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class PerspectiveCamera : DRARAVAN.Drawing.Camera
    {
        public PerspectiveCamera()
        {
            FieldOfView = Angle.FromDegrees(60);
        }

        public Angle FieldOfView { get; set; }

        public override Matrix GetProjection(GraphicsDevice device)
        {
            return Matrix.CreatePerspectiveFieldOfView(FieldOfView.Radians, device.Viewport.AspectRatio, NearPlane, FarPlane);
        }
    }
}
