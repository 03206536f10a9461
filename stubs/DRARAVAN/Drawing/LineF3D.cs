// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.LineF3D: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public struct LineF3D
    {
        public LineF3D(Vector3 start, Vector3 end) { throw new NotImplementedException(); }
        public Vector3 End { get; }
        public float Length { get; }
        public Vector3 GetValue(float t) { throw new NotImplementedException(); }
        public int Intersects(Capsule capsule, out float? t1, out float? t2) { throw new NotImplementedException(); }
        public bool Intersects(BoundingSphere sphere) { throw new NotImplementedException(); }
    }
}
