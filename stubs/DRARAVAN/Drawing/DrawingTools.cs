// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.DrawingTools: only what the game calls.
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class DrawingTools
    {
        public static void DrawOutlinedText(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color textColor, Color outlineColor)
        {
            DrawOutlinedText(spriteBatch, font, text, position, textColor, outlineColor, 1);
        }

        public static void DrawOutlinedText(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color textColor, Color outlineColor, int outlineWidth)
        {
            for (int x = -outlineWidth; x <= outlineWidth; x += Math.Max(outlineWidth, 1))
                for (int y = -outlineWidth; y <= outlineWidth; y += Math.Max(outlineWidth, 1))
                    if (x != 0 || y != 0)
                        spriteBatch.DrawString(font, text, position + new Vector2(x, y), outlineColor);
            spriteBatch.DrawString(font, text, position, textColor);
        }

        public static void DrawOutlinedText(SpriteBatch spriteBatch, SpriteFont font, StringBuilder text, Vector2 position, Color textColor, Color outlineColor, int outlineWidth)
        {
            DrawOutlinedText(spriteBatch, font, text.ToString(), position, textColor, outlineColor, outlineWidth);
        }

        internal static List<string> WrapText(SpriteFont font, string text, float width)
        {
            List<string> lines = new List<string>();
            foreach (string paragraph in (text ?? "").Split('\n'))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string next = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && font.MeasureString(next).X > width)
                    {
                        lines.Add(line);
                        next = word;
                    }
                    line = next;
                }
                lines.Add(line);
            }
            return lines;
        }

        public static Vector3 Compute(Ray ray, float distance)
        {
            return ray.Position + ray.Direction * distance;
        }

        public static int Intersects(Ray ray, Capsule capsule, out float? t1, out float? t2)
        {
            float tin, tout;
            t1 = t2 = null;
            if (!capsule.Span(ray.Position, ray.Direction, out tin, out tout) || tout < 0)
                return 0;
            t1 = Math.Max(tin, 0);
            t2 = tout;
            return t1 == t2 ? 1 : 2;
        }
    }
}
