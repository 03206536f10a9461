// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.DialogScreen: only what the game calls.
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Input;

namespace DRARAVAN.Drawing.UI
{
    public class DialogScreen : DRARAVAN.Drawing.UI.Screen
    {
        string _title, _description;
        string[] _options;
        bool _printCancel;
        Texture2D _bgImage;
        SpriteFont _font;
        internal ThreadStart Closed;

        public DialogScreen(string title, string description, string[] options, bool printCancel, Texture2D bgImage, SpriteFont font, bool drawBehind) : base(true, drawBehind)
        {
            _title = title;
            _description = description;
            _options = options ?? new string[] { "OK" };
            _printCancel = printCancel;
            _bgImage = bgImage;
            _font = font;
        }

        public Vector2 TitlePadding { get; set; }
        public Vector2 DescriptionPadding { get; set; }
        public Vector2 ButtonsPadding { get; set; }
        public string ClickSound { get; set; }
        public string OpenSound { get; set; }

        protected override void OnPlayerInput(GameController controller, GameTime gameTime)
        {
            if (controller.PressedButtons.A || controller.PressedButtons.B)
            {
                PlaySound(ClickSound);
                PopMe();
                Closed?.Invoke();
            }
            base.OnPlayerInput(controller, gameTime);
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Rectangle screen = device.Viewport.Bounds;
            Rectangle back = new Rectangle(screen.Center.X - _bgImage.Width / 2, screen.Center.Y - _bgImage.Height / 2, _bgImage.Width, _bgImage.Height);
            spriteBatch.Begin();
            spriteBatch.Draw(_bgImage, back, Color.White);
            Vector2 position = new Vector2(back.Left, back.Top) + TitlePadding;
            DrawingTools.DrawOutlinedText(spriteBatch, _font, _title, position, Color.White, Color.Black, 1);
            position = new Vector2(back.Left + DescriptionPadding.X, position.Y + _font.LineSpacing + DescriptionPadding.Y);
            foreach (string line in DrawingTools.WrapText(_font, _description, back.Width - 2 * DescriptionPadding.X))
            {
                DrawingTools.DrawOutlinedText(spriteBatch, _font, line, position, Color.White, Color.Black, 1);
                position.Y += _font.LineSpacing;
            }
            position = new Vector2(back.Left + ButtonsPadding.X, back.Bottom - ButtonsPadding.Y - _font.LineSpacing * (_options.Length + (_printCancel ? 1 : 0)));
            foreach (string option in _options)
            {
                DrawingTools.DrawOutlinedText(spriteBatch, _font, "(A) " + option, position, Color.White, Color.Black, 1);
                position.Y += _font.LineSpacing;
            }
            if (_printCancel)
                DrawingTools.DrawOutlinedText(spriteBatch, _font, "(B) Cancel", position, Color.White, Color.Black, 1);
            spriteBatch.End();
            base.OnDraw(device, spriteBatch, gameTime);
        }
    }
}
