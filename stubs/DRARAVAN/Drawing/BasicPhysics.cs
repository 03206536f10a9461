// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.BasicPhysics: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public class BasicPhysics : DRARAVAN.Drawing.Physics
    {
        public BasicPhysics(Entity owner) : base(owner) { }

        public static Vector3 Gravity { get; } = new Vector3(0, -9.8f, 0);
        public Vector3 WorldAcceleration { get; set; }
        public Vector3 WorldVelocity { get; set; }

        // Velocity in the owner's frame (its LocalRotation), e.g. Forward for a bullet.
        public Vector3 LocalVelocity
        {
            get { return Vector3.Transform(WorldVelocity, Quaternion.Conjugate(_owner.LocalRotation)); }
            set { WorldVelocity = Vector3.Transform(value, _owner.LocalRotation); }
        }

        public void Reflect(Vector3 normal, float elasticity)
        {
            WorldVelocity -= (1 + elasticity) * Vector3.Dot(WorldVelocity, normal) * normal;
        }

        // Moves with the velocity the collision code left, then accelerates (resting contacts stay put).
        public override void Move(TimeSpan dt)
        {
            float s = (float)dt.TotalSeconds;
            _owner.LocalPosition += WorldVelocity * s;
            WorldVelocity += WorldAcceleration * s;
        }
    }
}
