/*
 * Lets the player pick a laser hue from a spectrum bar. Input moves a pending hue held in _hue,
 * which falls back to the saved HuePercentage until it is first changed. A or Start saves the
 * pending hue, recolors the local player's lasers and flags the summary screen to send a color
 * message. B or Back discards it. OnPoped clears the pending value in both cases, so the next
 * visit starts from the saved hue.
 */
using System;
using DRARAVAN.Audio;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class ColorScreen : Screen
    {
        AvatarLaserWars2Game _game = AvatarLaserWars2Game.Instance;

        /// <summary>
        /// Null means untouched; until the stick moves, the screen shows and edits the saved hue.
        /// </summary>
        float? _hue;

        float Hue
        {
            get { return _hue ?? _game.PlayerStats.HuePercentage; }
        }

        public ColorScreen()
            : base(true, true)
        {
        }

        static Color HueColor(float hue)
        {
            // Maps a hue fraction from 0 to 1 onto 0 to 360 degrees at full saturation and value;
            // 0.5 gives 180 degrees.
            return (Color)ColorF.FromHSV(Angle.FromDegrees(360f * hue), 1, 1);
        }

        protected override void OnPlayerInput(GameController controller, GameTime gameTime)
        {
            // The X values of both sticks add together, and each D-pad side adds or subtracts a
            // full unit.
            float move = controller.CurrentState.ThumbSticks.Left.X + controller.CurrentState.ThumbSticks.Right.X;
            if (controller.CurrentState.DPad.Left == ButtonState.Pressed)
                move -= 1;
            if (controller.CurrentState.DPad.Right == ButtonState.Pressed)
                move += 1;

            // Inputs of 0.25 or less in size are ignored as drift.
            if (Math.Abs(move) > .25f)
            {
                // The rate is 0.25 of the spectrum per second at full tilt, so a full sweep takes
                // four seconds. Sums beyond 1 are clamped, so two full sticks move no faster than
                // one.
                float hue = Hue + MathHelper.Clamp(move, -1, 1) * .25f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Wraps the hue to keep it within 0 to 1: 1.03 becomes 0.03, and -0.02 becomes
                // 0.98.
                _hue = hue - (float)Math.Floor(hue);
            }

            if (controller.PressedButtons.B || controller.PressedButtons.Back)
            {
                SoundManager.Instance.PlayInstance("Click");
                PopMe();
            }
            else if (controller.PressedButtons.A || controller.PressedButtons.Start)
            {
                SoundManager.Instance.PlayInstance("Click");
                // Only an actual change is saved and sent; confirming the same hue just closes the
                // screen.
                if (Hue != _game.PlayerStats.HuePercentage)
                {
                    _game.PlayerStats.HuePercentage = Hue;
                    _game.LocalPlayer.LaserColor = HueColor(Hue);
                    _game.GameScreen.SummaryScreen.SendColorMessage = true;
                }
                PopMe();
            }

            base.OnPlayerInput(controller, gameTime);
        }

        public override void OnPoped()
        {
            // Clears the pending hue so the next visit starts from the saved one, after both
            // confirm and cancel.
            _hue = null;
            base.OnPoped();
        }

        public override void Draw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Rectangle titleSafe = device.Viewport.TitleSafeArea;
            // Splits the title-safe area into thirds; the heading is centered on the middle third.
            Rectangle sectionOne = new Rectangle(titleSafe.Left, titleSafe.Top, titleSafe.Width / 3, titleSafe.Height);
            Rectangle sectionTwo = new Rectangle(sectionOne.Right, titleSafe.Top, sectionOne.Width, titleSafe.Height);

            string text = "Select Laser Color";
            Vector2 pos = new Vector2(sectionTwo.Center.X - _game._largeSpaceFont.MeasureString(text).X / 2, 130);

            spriteBatch.Begin();

            DrawingTools.DrawOutlinedText(spriteBatch, _game._largeSpaceFont, text, pos,
                ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            // the hue spectrum with a marker on the chosen hue
            Rectangle bar = new Rectangle(455, 200, 374, 30);
            // A black frame two pixels wider on each side, drawn first so the stripes cover its
            // middle.
            spriteBatch.Draw(_game.DummyTexture, new Rectangle(bar.X - 2, bar.Y - 2, bar.Width + 4, bar.Height + 4), Color.Black);
            // Draws two-pixel stripes, 187 across the 374 pixel bar, each colored by its offset;
            // for example, x 187 gives hue 0.5.
            for (int x = 0; x < bar.Width; x += 2)
            {
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(bar.X + x, bar.Y, 2, bar.Height), HueColor((float)x / bar.Width));
            }

            // Places the marker at the hue's share of the bar width: hue 0.5 lands at 455 + 187 =
            // 642.
            int markerX = bar.X + (int)(Hue * bar.Width);
            spriteBatch.Draw(_game.DummyTexture, new Rectangle(markerX - 2, bar.Y - 8, 4, bar.Height + 16), Color.White);

            pos = new Vector2(bar.X, bar.Bottom + 20);
            DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, "Left / Right To Change Color\nA To Select, B To Cancel", pos,
                ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            // a laser swatch of the chosen color
            pos = new Vector2(900, 105);
            spriteBatch.Draw(_game.DummyTexture, new Rectangle((int)pos.X + 58, (int)pos.Y - 2, 154, 154), Color.Black);
            spriteBatch.Draw(_game.DummyTexture, new Rectangle((int)pos.X + 60, (int)pos.Y, 150, 150), HueColor(Hue));

            pos.Y = 290;
            DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, "Laser Color", pos,
                ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            Vector2 size = _game._medFont.MeasureString("Laser Color");
            // Moves to just under the label, 10 pixels above its measured bottom, for a 2 pixel
            // underline as wide as the text.
            pos.Y += (size.Y - 10);
            spriteBatch.Draw(_game.DummyTexture, new Rectangle((int)pos.X, (int)pos.Y, (int)size.X, 2), ALW2Colors.MenuLightTurquoise);

            pos.Y += 10;
            DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, "The Color Of Your Lasers,\nShots And Shield", pos,
                ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            spriteBatch.End();

            base.Draw(device, spriteBatch, gameTime);
        }
    }
}
