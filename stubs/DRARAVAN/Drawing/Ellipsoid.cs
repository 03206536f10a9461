// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Ellipsoid: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public struct Ellipsoid
    {
        public Ellipsoid(Vector3 center, Vector3 radii, Quaternion orientation) { throw new NotImplementedException(); }
    }
}
