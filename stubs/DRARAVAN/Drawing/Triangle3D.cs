// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Triangle3D: only what the game calls.
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public struct Triangle3D
    {
        internal Vector3 A, B, C;
        internal BoundingBox Bounds;

        internal Triangle3D(Vector3 a, Vector3 b, Vector3 c)
        {
            A = a;
            B = b;
            C = c;
            Bounds = new BoundingBox(Vector3.Min(a, Vector3.Min(b, c)) - new Vector3(0.001f), Vector3.Max(a, Vector3.Max(b, c)) + new Vector3(0.001f));
        }

        public Plane GetPlane()
        {
            return new Plane(A, B, C);
        }

        internal float? Intersects(Vector3 start, Vector3 dir)
        {
            Vector3 e1 = B - A, e2 = C - A, p = Vector3.Cross(dir, e2);
            float det = Vector3.Dot(e1, p);
            if (det > -1e-9f && det < 1e-9f)
                return null;
            Vector3 s = start - A;
            float u = Vector3.Dot(s, p) / det;
            if (u < 0 || u > 1)
                return null;
            Vector3 q = Vector3.Cross(s, e1);
            float v = Vector3.Dot(dir, q) / det;
            if (v < 0 || u + v > 1)
                return null;
            float t = Vector3.Dot(e2, q) / det;
            return t >= 0 ? t : (float?)null;
        }

        internal Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 ab = B - A, ac = C - A, ap = p - A;
            float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
            if (d1 <= 0 && d2 <= 0)
                return A;
            Vector3 bp = p - B;
            float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
            if (d3 >= 0 && d4 <= d3)
                return B;
            float vc = d1 * d4 - d3 * d2;
            if (vc <= 0 && d1 >= 0 && d3 <= 0)
                return A + ab * (d1 / (d1 - d3));
            Vector3 cp = p - C;
            float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
            if (d6 >= 0 && d5 <= d6)
                return C;
            float vb = d5 * d2 - d1 * d6;
            if (vb <= 0 && d2 >= 0 && d6 <= 0)
                return A + ac * (d2 / (d2 - d6));
            float va = d3 * d6 - d5 * d4;
            if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0)
                return B + (C - B) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
            float denom = 1 / (va + vb + vc);
            return A + ab * (vb * denom) + ac * (vc * denom);
        }
    }
}
