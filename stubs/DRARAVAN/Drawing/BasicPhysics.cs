// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.BasicPhysics: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public class BasicPhysics : DRARAVAN.Drawing.Physics
    {
        public BasicPhysics(Entity owner) : base(owner) { throw new NotImplementedException(); }
        public static Vector3 Gravity { get; }
        public Vector3 WorldAcceleration { get; set; }
        public Vector3 WorldVelocity { get; set; }
        public Vector3 LocalVelocity { get; set; }
        public void Reflect(Vector3 normal, float elasticity) { throw new NotImplementedException(); }
        public virtual void Move(TimeSpan dt) { throw new NotImplementedException(); }
    }
}
