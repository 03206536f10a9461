// Replacement for the DRARAVAN engine's DRARAVAN.EulerAngle: only what the game calls.
using Microsoft.Xna.Framework;

namespace DRARAVAN
{
    public struct EulerAngle
    {
        private Angle _yaw;

        public EulerAngle(Quaternion q)
        {
            Vector3 forward = Vector3.Transform(Vector3.Forward, q);
            _yaw = Angle.ATan2(-forward.X, -forward.Z);
        }

        public Angle Yaw { get { return _yaw; } }
    }
}
