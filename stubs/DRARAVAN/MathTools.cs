// Replacement for the DRARAVAN engine's DRARAVAN.MathTools: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN
{
    public class MathTools
    {
        public static float RandomFloat(float min, float max) { throw new NotImplementedException(); }
        public static Quaternion RotationBetween(Vector3 from, Vector3 to) { throw new NotImplementedException(); }
        public static Angle AngleBetween(Quaternion a, Quaternion b) { throw new NotImplementedException(); }
    }
}
