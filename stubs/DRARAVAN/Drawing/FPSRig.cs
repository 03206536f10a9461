// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.FPSRig: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using DRARAVAN.Input;

namespace DRARAVAN.Drawing
{
    public class FPSRig : DRARAVAN.Drawing.Entity
    {
        public PerspectiveCamera FPSCamera { get; }
        public BasicPhysics PlayerPhysics { get; }
        public Angle TorsoPitch { get; }
        public float Speed { get; set; }
        public Quaternion RecoilRotation { get; set; }
        public bool InContact { get; set; }
        public Vector3 GroundNormal;
        public float ControlSensitivity { get; set; }
        protected virtual bool CanJump { get; }
        public virtual void ProcessInput(FPSControllerMapping input, GameTime gameTime) { throw new NotImplementedException(); }
        protected virtual void UpdateVelocity(FPSControllerMapping input, GameTime gameTime) { throw new NotImplementedException(); }
    }
}
