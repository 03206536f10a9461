// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Capsule: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public struct Capsule
    {
        public Capsule(LineF3D segment, float radius) { throw new NotImplementedException(); }
        public LineF3D Segment { get; }
        public bool Contains(Vector3 point) { throw new NotImplementedException(); }
    }
}
