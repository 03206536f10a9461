// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Triangle3D: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public struct Triangle3D
    {
        public Plane GetPlane() { throw new NotImplementedException(); }
    }
}
