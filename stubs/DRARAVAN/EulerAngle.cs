// Replacement for the DRARAVAN engine's DRARAVAN.EulerAngle: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN
{
    public struct EulerAngle
    {
        public EulerAngle(Quaternion q) { throw new NotImplementedException(); }
        public Angle Yaw { get; }
    }
}
