// Replacement for the DRARAVAN engine's DRARAVAN.MathTools: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN
{
    public static class MathTools
    {
        private static readonly FastRand _rand = new FastRand();

        public static float RandomFloat(float min, float max)
        {
            return _rand.GetNextValue(min, max);
        }

        public static Quaternion RotationBetween(Vector3 from, Vector3 to)
        {
            from.Normalize();
            to.Normalize();
            float dot = MathHelper.Clamp(Vector3.Dot(from, to), -1f, 1f);
            Vector3 axis = Vector3.Cross(from, to);
            if (axis.LengthSquared() < 1e-10f)
            {
                if (dot > 0)
                    return Quaternion.Identity;
                axis = Vector3.Cross(from, Math.Abs(from.Y) < 0.9f ? Vector3.Up : Vector3.Right);
            }
            axis.Normalize();
            return Quaternion.CreateFromAxisAngle(axis, (float)Math.Acos(dot));
        }

        public static Angle AngleBetween(Quaternion a, Quaternion b)
        {
            float dot = Math.Abs(Quaternion.Dot(Quaternion.Normalize(a), Quaternion.Normalize(b)));
            return Angle.FromRadians(2f * (float)Math.Acos(Math.Min(1f, dot)));
        }
    }
}
