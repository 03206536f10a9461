// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Collision.CollisionMap: only what the game calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing.Collision
{
    public abstract class CollisionMap
    {
        internal List<Triangle3D> Triangles = new List<Triangle3D>();

        public float? CollidesWith(LineF3D line)
        {
            Triangle3D t;
            return CollidesWith(line, out t);
        }

        // The result is the line parameter (0 at the start, 1 at the end) of the first hit.
        public float? CollidesWith(LineF3D line, out Triangle3D triangle)
        {
            return Cast(line.Start, line.End - line.Start, 1, out triangle);
        }

        public float? CollidesWith(LineF3D line, out Triangle3D? triangle)
        {
            Triangle3D t;
            float? d = CollidesWith(line, out t);
            triangle = d.HasValue ? t : (Triangle3D?)null;
            return d;
        }

        public float? CollidesWith(Ray ray)
        {
            Triangle3D t;
            return CollidesWith(ray, out t);
        }

        // The result is the distance along the ray in units of its direction (see DrawingTools.Compute).
        public float? CollidesWith(Ray ray, out Triangle3D triangle)
        {
            return Cast(ray.Position, ray.Direction, float.MaxValue, out triangle);
        }

        public void FindCollisions(Ellipsoid ellipsoid, List<CollisionMap.ContactPoint> contacts)
        {
            contacts.Clear();
            AppendCollisions(ellipsoid, contacts);
        }

        // Edge contacts of a triangle lying in the plane of a face contact (the inner seams of a flat floor or wall) are left out.
        public void AppendCollisions(Ellipsoid ellipsoid, List<CollisionMap.ContactPoint> contacts)
        {
            BoundingBox box = ellipsoid.Bounds;
            _faces.Clear();
            _edges.Clear();
            for (int i = 0; i < Triangles.Count; i++)
            {
                Triangle3D w = Triangles[i];
                if (!w.Bounds.Intersects(box))
                    continue;
                Triangle3D u = new Triangle3D(ellipsoid.ToUnit(w.A), ellipsoid.ToUnit(w.B), ellipsoid.ToUnit(w.C));
                Plane plane = u.GetPlane();
                Vector3 q = u.ClosestPoint(Vector3.Zero);
                float dist = q.Length();
                if (dist >= 1)
                    continue;
                Vector3 g = (dist > 1e-6f ? -q / dist : plane.Normal) / ellipsoid.Radii;
                ContactPoint c = new ContactPoint((1 - dist) / g.Length(), Vector3.Normalize(ellipsoid.FromUnitDirection(g)));
                if (Vector3.DistanceSquared(q, -plane.D * plane.Normal) < 1e-8f)
                {
                    _faces.Add(w.GetPlane());
                    contacts.Add(c);
                }
                else
                    _edges.Add(new KeyValuePair<Plane, ContactPoint>(w.GetPlane(), c));
            }
            foreach (var e in _edges)
                if (!_faces.Exists(f => Math.Abs(f.D - Math.Sign(Vector3.Dot(f.Normal, e.Key.Normal)) * e.Key.D) < 1e-3f && Math.Abs(Vector3.Dot(f.Normal, e.Key.Normal)) > 0.999f))
                    contacts.Add(e.Value);
        }

        static List<Plane> _faces = new List<Plane>();
        static List<KeyValuePair<Plane, ContactPoint>> _edges = new List<KeyValuePair<Plane, ContactPoint>>();

        float? Cast(Vector3 start, Vector3 dir, float max, out Triangle3D triangle)
        {
            float? best = null;
            triangle = default(Triangle3D);
            Ray ray = new Ray(start, dir);
            for (int i = 0; i < Triangles.Count; i++)
            {
                Triangle3D t = Triangles[i];
                float? b = t.Bounds.Intersects(ray);
                if (!b.HasValue || b.Value > max || (best.HasValue && b.Value > best.Value))
                    continue;
                float? d = t.Intersects(start, dir);
                if (d.HasValue && d.Value <= max && (!best.HasValue || d.Value < best.Value))
                {
                    best = d;
                    triangle = t;
                }
            }
            return best;
        }

        public struct ContactPoint
        {
            internal ContactPoint(float depth, Vector3 direction)
            {
                PenetrationDepth = depth;
                PenetrationDirection = direction;
            }

            public float PenetrationDepth { get; }
            public Vector3 PenetrationDirection { get; }
        }
    }
}
