// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.LineF3D: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public struct LineF3D
    {
        internal Vector3 Start;

        public LineF3D(Vector3 start, Vector3 end)
        {
            Start = start;
            End = end;
        }

        public Vector3 End { get; }
        public float Length { get { return Vector3.Distance(Start, End); } }

        // t runs from 0 at Start to 1 at End.
        public Vector3 GetValue(float t)
        {
            return Start + (End - Start) * t;
        }

        public int Intersects(Capsule capsule, out float? t1, out float? t2)
        {
            float tin, tout;
            t1 = t2 = null;
            if (!capsule.Span(Start, End - Start, out tin, out tout) || tout < 0 || tin > 1)
                return 0;
            t1 = Math.Max(tin, 0);
            t2 = Math.Min(tout, 1);
            return t1 == t2 ? 1 : 2;
        }

        public bool Intersects(BoundingSphere sphere)
        {
            return Vector3.DistanceSquared(Closest(sphere.Center), sphere.Center) <= sphere.Radius * sphere.Radius;
        }

        internal Vector3 Closest(Vector3 p)
        {
            Vector3 d = End - Start;
            float l = d.LengthSquared();
            return l == 0 ? Start : GetValue(MathHelper.Clamp(Vector3.Dot(p - Start, d) / l, 0, 1));
        }
    }
}
