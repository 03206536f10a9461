// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.BoundedLookAtCamera: only what the game calls.
using System;
using DRARAVAN.Drawing.Collision;

namespace DRARAVAN.Drawing
{
    public class BoundedLookAtCamera : DRARAVAN.Drawing.LookAtCamera
    {
        public BoundedLookAtCamera(CollisionMap bsp, int precision) { throw new NotImplementedException(); }
    }
}
