/*
 * Overlay listing the controller mapping, closed with B or Back. When opened during a match, it
 * keeps the HUD radar advancing by elapsed time. OnDraw dims the viewport, draws the heading, then
 * draws one row per mapping. DrawBackButton adds the B prompt, which the credits screen also uses.
 */
using DRARAVAN.Audio;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class ControllerScreen : Screen
    {
        AvatarLaserWars2Game _game;
        /// <summary>
        /// True when the screen is opened from a running match; it gates the radar update.
        /// </summary>
        bool _inGame;

        /// <summary>
        /// Rows of button and action; the draw loop walks every row using GetLength(0).
        /// </summary>
        static readonly string[,] _controls =
        {
            { "Left Stick", "Move" },
            { "Right Stick", "Look" },
            { "Left Stick Click", "Sprint" },
            { "Right Stick Click", "Melee" },
            { "A", "Jump" },
            { "X", "Reload" },
            { "Y", "Switch Weapons" },
            { "Left Trigger", "Aim Down Sights" },
            { "Right Trigger", "Fire" },
            { "Left Bumper", "Tactical Grenade (Hold To Cook)" },
            { "Right Bumper", "Lethal Grenade (Hold To Cook)" },
            { "D-Pad Up", "Next Killstreak" },
            { "D-Pad Right", "Use Killstreak" },
            { "D-Pad Down", "Third Person View (Hold)" },
            { "Back", "Scoreboard" },
            { "Start", "Pause Menu" },
        };

        public ControllerScreen(AvatarLaserWars2Game game, bool inGame)
            : base(true, false)
        {
            _game = game;
            _inGame = inGame;
        }

        protected override void OnPlayerInput(GameController controller, GameTime gameTime)
        {
            if (controller.PressedButtons.B || controller.PressedButtons.Back)
            {
                SoundManager.Instance.PlayInstance("Click");
                PopMe();
            }

            base.OnPlayerInput(controller, gameTime);
        }

        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            // GameScreen is checked for null, because the flag alone does not ensure a match
            // screen exists.
            if (_inGame && _game.GameScreen != null)
                _game.GameScreen.HUD.UpdateRadar(gameTime.ElapsedGameTime);

            base.Update(game, gameTime);
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Rectangle titleSafe = device.Viewport.TitleSafeArea;
            SpriteFont font = _game._medFont;

            spriteBatch.Begin();
            spriteBatch.Draw(_game.DummyTexture, device.Viewport.Bounds, new Color(0f, 0f, 0f, .5f));

            string text = "Controls";
            Vector2 pos = new Vector2(titleSafe.Center.X - _game._largeSpaceFont.MeasureString(text).X / 2, titleSafe.Top + 90);
            DrawingTools.DrawOutlinedText(spriteBatch, _game._largeSpaceFont, text, pos, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            // Rows begin one heading line plus 10 pixels below the top of the heading.
            pos.Y += _game._largeSpaceFont.LineSpacing + 10;
            for (int i = 0; i < _controls.GetLength(0); i++)
            {
                Vector2 size = font.MeasureString(_controls[i, 0]);
                // Button names are right-aligned to end 20 pixels left of center: with the center
                // at 640, a 100 pixel name starts at 520. Actions start 20 pixels right of center.
                DrawingTools.DrawOutlinedText(spriteBatch, font, _controls[i, 0], new Vector2(titleSafe.Center.X - 20 - size.X, pos.Y),
                    ALW2Colors.MenuBurntOrange, Color.Black, 1);
                DrawingTools.DrawOutlinedText(spriteBatch, font, _controls[i, 1], new Vector2(titleSafe.Center.X + 20, pos.Y),
                    ALW2Colors.MenuLightTurquoise, Color.Black, 1);
                pos.Y += font.LineSpacing;
            }

            DrawBackButton(spriteBatch, _game._smallFont, titleSafe);
            spriteBatch.End();

            base.OnDraw(device, spriteBatch, gameTime);
        }

        internal static void DrawBackButton(SpriteBatch spriteBatch, SpriteFont font, Rectangle titleSafe)
        {
            // The leading space in " Back" leaves a gap between the icon and the word.
            Vector2 size = font.MeasureString(" Back");
            // The text sits flush with the bottom-right corner of the title-safe area.
            Vector2 loc = new Vector2(titleSafe.Right - size.X, titleSafe.Bottom - size.Y);
            DrawingTools.DrawOutlinedText(spriteBatch, font, " Back", loc, Color.White, Color.Black, 1);
            // The icon is scaled to the text height, keeping its aspect ratio, and placed just
            // left of the text. A 64 by 64 image beside 30 pixel text draws 30 pixels wide.
            int imgWidth = (int)(ControllerImages.B.Width * size.Y / ControllerImages.B.Height);
            spriteBatch.Draw(ControllerImages.B, new Rectangle((int)loc.X - imgWidth, (int)loc.Y, imgWidth, (int)size.Y), Color.White);
        }
    }
}
