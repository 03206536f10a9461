// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.ColorF: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public struct ColorF
    {
        public static ColorF FromHSV(Angle hue, float saturation, float value) { throw new NotImplementedException(); }
        public static implicit operator Color(ColorF c) { throw new NotImplementedException(); }
    }
}
