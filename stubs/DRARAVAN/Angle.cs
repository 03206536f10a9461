// Replacement for the DRARAVAN engine's DRARAVAN.Angle: only what the game calls.
using System;

namespace DRARAVAN
{
    public struct Angle
    {
        public static readonly Angle Zero;
        public float Radians { get; }
        public float Degrees { get; }
        public static Angle FromDegrees(double degrees) { throw new NotImplementedException(); }
        public static Angle ATan2(float y, float x) { throw new NotImplementedException(); }
        public static Angle Lerp(Angle a, Angle b, float amount) { throw new NotImplementedException(); }
        public static Angle operator +(Angle a, Angle b) { throw new NotImplementedException(); }
        public static Angle operator -(Angle a, Angle b) { throw new NotImplementedException(); }
        public static Angle operator -(Angle a) { throw new NotImplementedException(); }
        public static Angle operator *(Angle a, float f) { throw new NotImplementedException(); }
        public static Angle operator *(float f, Angle a) { throw new NotImplementedException(); }
        public static Angle operator /(Angle a, float f) { throw new NotImplementedException(); }
        public static float operator /(Angle a, Angle b) { throw new NotImplementedException(); }
        public static bool operator <(Angle a, Angle b) { throw new NotImplementedException(); }
        public static bool operator >(Angle a, Angle b) { throw new NotImplementedException(); }
    }
}
