// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Camera: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class Camera : DRARAVAN.Drawing.Entity
    {
        public Matrix View { get; }
        public Matrix GetProjection(GraphicsDevice device) { throw new NotImplementedException(); }
        public float NearPlane { get; set; }
    }
}
