// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Capsule: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public struct Capsule
    {
        float _radius;

        public Capsule(LineF3D segment, float radius)
        {
            Segment = segment;
            _radius = radius;
        }

        public LineF3D Segment { get; }

        public bool Contains(Vector3 point)
        {
            return Vector3.DistanceSquared(Segment.Closest(point), point) <= _radius * _radius;
        }

        // The parameter interval [tin, tout] of the line start + t * dir that lies inside the capsule.
        internal bool Span(Vector3 start, Vector3 dir, out float tin, out float tout)
        {
            tin = float.MaxValue;
            tout = float.MinValue;
            Vector3 a = Segment.Start, ab = Segment.End - a;
            Sphere(start - a, dir, ref tin, ref tout, null);
            Sphere(start - Segment.End, dir, ref tin, ref tout, null);
            float abab = ab.LengthSquared();
            if (abab > 0)
            {
                Vector3 o = start - a;
                Sphere(o - ab * (Vector3.Dot(o, ab) / abab), dir - ab * (Vector3.Dot(dir, ab) / abab), ref tin, ref tout, t => Vector3.Dot(o + dir * t, ab) / abab);
            }
            return tin <= tout;
        }

        void Sphere(Vector3 o, Vector3 d, ref float tin, ref float tout, Func<float, float> axial)
        {
            float qa = d.LengthSquared(), qb = Vector3.Dot(o, d), qc = o.LengthSquared() - _radius * _radius;
            float disc = qb * qb - qa * qc;
            if (qa < 1e-12f || disc < 0)
                return;
            disc = (float)Math.Sqrt(disc);
            for (int i = -1; i <= 1; i += 2)
            {
                float t = (-qb + i * disc) / qa;
                if (axial != null && (axial(t) < 0 || axial(t) > 1))
                    continue;
                tin = Math.Min(tin, t);
                tout = Math.Max(tout, t);
            }
        }
    }
}
