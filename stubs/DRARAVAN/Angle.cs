// Replacement for the DRARAVAN engine's DRARAVAN.Angle: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN
{
    public struct Angle
    {
        public static readonly Angle Zero = new Angle();

        private float _radians;

        public float Radians { get { return _radians; } }
        public float Degrees { get { return MathHelper.ToDegrees(_radians); } }

        public static Angle FromRadians(float radians) { Angle a; a._radians = radians; return a; }
        public static Angle FromDegrees(double degrees) { return FromRadians((float)(degrees * Math.PI / 180.0)); }
        public static Angle ATan2(float y, float x) { return FromRadians((float)Math.Atan2(y, x)); }
        public static Angle Lerp(Angle a, Angle b, float amount) { return FromRadians(MathHelper.Lerp(a._radians, b._radians, amount)); }

        public static Angle operator +(Angle a, Angle b) { return FromRadians(a._radians + b._radians); }
        public static Angle operator -(Angle a, Angle b) { return FromRadians(a._radians - b._radians); }
        public static Angle operator -(Angle a) { return FromRadians(-a._radians); }
        public static Angle operator *(Angle a, float f) { return FromRadians(a._radians * f); }
        public static Angle operator *(float f, Angle a) { return FromRadians(a._radians * f); }
        public static Angle operator /(Angle a, float f) { return FromRadians(a._radians / f); }
        public static float operator /(Angle a, Angle b) { return a._radians / b._radians; }
        public static bool operator <(Angle a, Angle b) { return a._radians < b._radians; }
        public static bool operator >(Angle a, Angle b) { return a._radians > b._radians; }
    }
}
