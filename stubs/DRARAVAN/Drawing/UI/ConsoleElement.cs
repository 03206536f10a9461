// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.ConsoleElement: only what the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing.UI
{
    public class ConsoleElement
    {
        static readonly TimeSpan LineLife = TimeSpan.FromSeconds(8), FadeTime = TimeSpan.FromSeconds(2);
        static ConsoleWriter _writer;

        SpriteFont _font;
        List<(DateTime Time, string Text)> _lines = new List<(DateTime, string)>();

        public ConsoleElement(SpriteFont font)
        {
            _font = font;
        }

        public Vector2 Location { get; set; }
        public Vector2 Size { get; set; }

        public void GrabConsole()
        {
            if (_writer == null)
            {
                _writer = new ConsoleWriter(Console.Out);
                Console.SetOut(_writer);
            }
            _writer.Target = this;
        }

        void AddLine(string line)
        {
            lock (_lines)
            {
                _lines.Add((DateTime.UtcNow, line));
                if (_lines.Count > Math.Max(1, (int)(Size.Y / _font.LineSpacing)))
                    _lines.RemoveAt(0);
            }
        }

        public void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime, bool selected)
        {
            spriteBatch.Begin();
            lock (_lines)
            {
                while (_lines.Count > 0 && DateTime.UtcNow - _lines[0].Time > LineLife)
                    _lines.RemoveAt(0);
                for (int i = 0; i < _lines.Count; i++)
                {
                    float alpha = Math.Min(1, (float)((LineLife - (DateTime.UtcNow - _lines[i].Time)).TotalSeconds / FadeTime.TotalSeconds));
                    DrawingTools.DrawOutlinedText(spriteBatch, _font, _lines[i].Text, Location + new Vector2(0, i * _font.LineSpacing), Color.White * alpha, Color.Black * alpha, 1);
                }
            }
            spriteBatch.End();
        }

        class ConsoleWriter : TextWriter
        {
            TextWriter _out;
            StringBuilder _line = new StringBuilder();
            public ConsoleElement Target;

            public ConsoleWriter(TextWriter output)
            {
                _out = output;
            }

            public override Encoding Encoding { get { return _out.Encoding; } }

            public override void Write(char value)
            {
                _out.Write(value);
                if (value == '\n')
                {
                    Target.AddLine(_line.ToString());
                    _line.Length = 0;
                }
                else if (value != '\r')
                    _line.Append(value);
            }
        }
    }
}
