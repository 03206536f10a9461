/*
 * Overlay screen listing the game's credits, closed with B or Back. OnDraw darkens the whole
 * viewport, then stacks centered lines down the title-safe area. DrawCentered moves a shared y
 * down by each font's line spacing after each line.
 */
using DRARAVAN.Audio;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class ALWCreditsScreen : Screen
    {
        AvatarLaserWars2Game _game;

        /// <summary>
        /// Each row is a role and a name; the loop draws both, then leaves a 20 pixel gap.
        /// </summary>
        static readonly string[,] _credits =
        {
            { "Design & Programming", "DRARAVAN" },
            { "Engine", "DRARAVAN Engine" },
            { "Port", "MonoGame" },
        };

        public ALWCreditsScreen(AvatarLaserWars2Game game)
            : base(true, false)
        {
            _game = game;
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

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Rectangle titleSafe = device.Viewport.TitleSafeArea;
            // Text starts 130 pixels below the top of the title-safe area and grows downward.
            float y = titleSafe.Top + 130;

            spriteBatch.Begin();
            // DummyTexture is stretched over the whole viewport in half-transparent black to dim
            // the screen beneath.
            spriteBatch.Draw(_game.DummyTexture, device.Viewport.Bounds, new Color(0f, 0f, 0f, .5f));

            DrawCentered(spriteBatch, _game._largeSpaceFont, "Avatar Laser Wars 2", titleSafe, ref y, ALW2Colors.MenuLightTurquoise);
            DrawCentered(spriteBatch, _game._medFont, "A DRARAVAN Game", titleSafe, ref y, Color.White);
            y += 40;

            for (int i = 0; i < _credits.GetLength(0); i++)
            {
                DrawCentered(spriteBatch, _game._medFont, _credits[i, 0], titleSafe, ref y, ALW2Colors.MenuBurntOrange);
                DrawCentered(spriteBatch, _game._medFont, _credits[i, 1], titleSafe, ref y, Color.White);
                y += 20;
            }

            // Back prompt shared with ControllerScreen, drawn inside this same sprite batch.
            ControllerScreen.DrawBackButton(spriteBatch, _game._smallFont, titleSafe);
            spriteBatch.End();

            base.OnDraw(device, spriteBatch, gameTime);
        }

        void DrawCentered(SpriteBatch spriteBatch, SpriteFont font, string text, Rectangle titleSafe, ref float y, Color color)
        {
            // Centers the text on the title-safe midline: a 200 pixel wide string with its center
            // at 640 starts at x 540.
            Vector2 pos = new Vector2(titleSafe.Center.X - font.MeasureString(text).X / 2, y);
            DrawingTools.DrawOutlinedText(spriteBatch, font, text, pos, color, Color.Black, 1);
            // y is passed by reference, so successive calls stack downward without overlapping.
            y += font.LineSpacing;
        }
    }
}
