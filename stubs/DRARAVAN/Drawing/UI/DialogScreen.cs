// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.DialogScreen: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing.UI
{
    public class DialogScreen : DRARAVAN.Drawing.UI.Screen
    {
        public DialogScreen(string title, string description, string[] options, bool printCancel, Texture2D bgImage, SpriteFont font, bool drawBehind) : base(true, drawBehind) { throw new NotImplementedException(); }
        public Vector2 TitlePadding { get; set; }
        public Vector2 DescriptionPadding { get; set; }
        public Vector2 ButtonsPadding { get; set; }
        public string ClickSound { get; set; }
        public string OpenSound { get; set; }
    }
}
