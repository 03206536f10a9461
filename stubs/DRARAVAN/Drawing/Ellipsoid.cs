// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Ellipsoid: only what the game calls.
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public struct Ellipsoid
    {
        internal Vector3 Center, Radii;
        internal Quaternion Orientation;

        public Ellipsoid(Vector3 center, Vector3 radii, Quaternion orientation)
        {
            Center = center;
            Radii = radii;
            Orientation = orientation;
        }

        // World point into the space where the ellipsoid is the unit sphere at the origin.
        internal Vector3 ToUnit(Vector3 p)
        {
            return Vector3.Transform(p - Center, Quaternion.Conjugate(Orientation)) / Radii;
        }

        internal Vector3 FromUnitDirection(Vector3 d)
        {
            return Vector3.Transform(d, Orientation);
        }

        internal BoundingBox Bounds
        {
            get
            {
                float r = MathHelper.Max(Radii.X, MathHelper.Max(Radii.Y, Radii.Z));
                return new BoundingBox(Center - new Vector3(r), Center + new Vector3(r));
            }
        }
    }
}
