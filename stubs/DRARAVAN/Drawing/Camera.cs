// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Camera: only what the game calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class Camera : DRARAVAN.Drawing.Entity
    {
        public Camera()
        {
            NearPlane = 0.1f;
            FarPlane = 1000;
        }

        public virtual Matrix View { get { return WorldToLocal; } }

        public virtual Matrix GetProjection(GraphicsDevice device)
        {
            return Matrix.Identity;
        }

        public float NearPlane { get; set; }
        internal float FarPlane { get; set; }
    }
}
