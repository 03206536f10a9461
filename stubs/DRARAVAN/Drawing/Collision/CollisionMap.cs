// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Collision.CollisionMap: only what the game calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing.Collision
{
    public abstract class CollisionMap
    {
        public float? CollidesWith(LineF3D line) { throw new NotImplementedException(); }
        public float? CollidesWith(LineF3D line, out Triangle3D triangle) { throw new NotImplementedException(); }
        public float? CollidesWith(LineF3D line, out Triangle3D? triangle) { throw new NotImplementedException(); }
        public float? CollidesWith(Ray ray) { throw new NotImplementedException(); }
        public float? CollidesWith(Ray ray, out Triangle3D triangle) { throw new NotImplementedException(); }
        public void FindCollisions(Ellipsoid ellipsoid, List<CollisionMap.ContactPoint> contacts) { throw new NotImplementedException(); }
        public void AppendCollisions(Ellipsoid ellipsoid, List<CollisionMap.ContactPoint> contacts) { throw new NotImplementedException(); }

        public struct ContactPoint
        {
            public float PenetrationDepth { get; }
            public Vector3 PenetrationDirection { get; }
        }
    }
}
