// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.ColorF: only what the game calls.
using System;
using Microsoft.Xna.Framework;

namespace DRARAVAN.Drawing
{
    public struct ColorF
    {
        public float R, G, B, A;

        public ColorF(float r, float g, float b, float a)
        {
            R = r; G = g; B = b; A = a;
        }

        public static ColorF FromHSV(Angle hue, float saturation, float value)
        {
            float h = hue.Degrees % 360f;
            if (h < 0)
                h += 360f;
            h /= 60f;
            int sector = (int)h % 6;
            float f = h - (int)h;
            float p = value * (1 - saturation), q = value * (1 - saturation * f), t = value * (1 - saturation * (1 - f));
            switch (sector)
            {
                case 0: return new ColorF(value, t, p, 1);
                case 1: return new ColorF(q, value, p, 1);
                case 2: return new ColorF(p, value, t, 1);
                case 3: return new ColorF(p, q, value, 1);
                case 4: return new ColorF(t, p, value, 1);
                default: return new ColorF(value, p, q, 1);
            }
        }

        public static implicit operator Color(ColorF c)
        {
            return new Color(c.R, c.G, c.B, c.A);
        }
    }
}
