// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.BoundedLookAtCamera: only what the game calls.
using Microsoft.Xna.Framework;
using DRARAVAN.Drawing.Collision;

namespace DRARAVAN.Drawing
{
    // Keeps the eye at most 'precision' from the target and in front of any wall between them.
    public class BoundedLookAtCamera : DRARAVAN.Drawing.LookAtCamera
    {
        CollisionMap _bsp;
        float _maxDistance;

        public BoundedLookAtCamera(CollisionMap bsp, int precision)
        {
            _bsp = bsp;
            _maxDistance = precision;
        }

        protected override Matrix GetView(Vector3 eye, Vector3 target)
        {
            Vector3 offset = eye - target;
            if (offset.Length() > _maxDistance)
                eye = target + Vector3.Normalize(offset) * _maxDistance;
            LineF3D line = new LineF3D(target, eye);
            float? hit = _bsp.CollidesWith(line);
            if (hit.HasValue)
                eye = Vector3.Lerp(line.GetValue(hit.Value), target, 0.1f);
            return base.GetView(eye, target);
        }
    }
}
