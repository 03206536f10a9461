/*
 * Edits four player settings from a controller. Up and down move a wrapping selection, left and
 * right step the selected setting, and B or Back saves the player stats and closes the menu. Every
 * change is written straight into the game's PlayerStats, and music volume and brightness are also
 * applied immediately. Only the left stick and the D-pad are read. Update keeps the HUD radar
 * ticking while the menu is open, and OnDraw shows each setting as a bar or as On/Off text over a
 * dimmed screen.
 */
using System;
using DRARAVAN.Audio;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class SettingsMenu : Screen
    {
        AvatarLaserWars2Game _game;

        /// <summary>
        /// The index of each item must match the case numbers in ChangeSetting and OnDraw: 0
        /// volume, 1 brightness, 2 sensitivity, 3 invert.
        /// </summary>
        static readonly string[] _items = { "Music Volume", "Brightness", "Controller Sensitivity", "Invert Y Axis" };

        int selectedIndex = 0;

        public SettingsMenu(AvatarLaserWars2Game game)
            : base(true, false)
        {
            _game = game;
        }

        protected override void OnPlayerInput(GameController controller, GameTime gameTime)
        {
            // Stick moves are edge-triggered at 0.25, so holding the stick past the threshold
            // steps only once.
            float stickyValue = .25f;
            Vector2 stick = controller.CurrentState.ThumbSticks.Left;
            Vector2 lastStick = controller.LastState.ThumbSticks.Left;

            if (controller.PressedDPad.Down || (stick.Y < -stickyValue && lastStick.Y >= -stickyValue))
            {
                SoundManager.Instance.PlayInstance("Click");
                // The modulo wraps the selection, so from index 3 the next index is 0.
                selectedIndex = (selectedIndex + 1) % _items.Length;
            }

            if (controller.PressedDPad.Up || (stick.Y > stickyValue && lastStick.Y <= stickyValue))
            {
                SoundManager.Instance.PlayInstance("Click");
                // Adding Length - 1 before the modulo keeps the result non-negative. From index 0
                // this gives (0 + 3) % 4 = 3.
                selectedIndex = (selectedIndex + _items.Length - 1) % _items.Length;
            }

            if (controller.PressedDPad.Right || (stick.X > stickyValue && lastStick.X <= stickyValue))
                ChangeSetting(1);

            if (controller.PressedDPad.Left || (stick.X < -stickyValue && lastStick.X >= -stickyValue))
                ChangeSetting(-1);

            if (controller.PressedButtons.B || controller.PressedButtons.Back)
            {
                SoundManager.Instance.PlayInstance("Click");
                // Settings are saved only here on exit. Until then the changes live only in the
                // in-memory stats.
                _game.SavePlayerStats(_game.PlayerStats);
                PopMe();
            }

            base.OnPlayerInput(controller, gameTime);
        }

        /// <summary>
        /// The click plays on every call, even when the value is already at its limit and does not
        /// change.
        /// </summary>
        void ChangeSetting(int direction)
        {
            ALW2PlayerStats stats = _game.PlayerStats;
            SoundManager.Instance.PlayInstance("Click");

            switch (selectedIndex)
            {
                case 0:
                    // Volume moves in steps of 0.1 within 0 to 1 and is pushed to the music player
                    // at once.
                    stats.musicVolume = Step(stats.musicVolume, .1f * direction, 0, 1);
                    _game.MusicSounds.SetVolume(stats.musicVolume);
                    break;
                case 1:
                    // Brightness moves in steps of 0.05 within -0.5 to 0.5 and is applied to the
                    // game at once.
                    stats.brightness = Step(stats.brightness, .05f * direction, -.5f, .5f);
                    _game.Brightness = stats.brightness;
                    break;
                case 2:
                    // Sensitivity moves in steps of 0.1 within 0.2 to 2. It is only stored here
                    // and is not applied anywhere in this method.
                    stats.controllerSensitivity = Step(stats.controllerSensitivity, .1f * direction, .2f, 2);
                    break;
                case 3:
                    // Left and right both just toggle this setting; the direction is ignored.
                    stats.InvertYAxis = !stats.InvertYAxis;
                    break;
            }
        }

        /// <summary>
        /// Rounding to two decimals before clamping stops float drift from building up. For
        /// example, 0.7 + 0.1 stays 0.8, and 1.0 + 0.1 = 1.1 is clamped back to 1.
        /// </summary>
        static float Step(float value, float step, float min, float max)
        {
            return MathHelper.Clamp((float)Math.Round(value + step, 2), min, max);
        }

        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            // The radar is only updated when a game screen with a HUD exists.
            if (_game.GameScreen != null && _game.GameScreen.HUD != null)
                _game.GameScreen.HUD.UpdateRadar(gameTime.ElapsedGameTime);

            base.Update(game, gameTime);
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Rectangle titleSafe = device.Viewport.TitleSafeArea;
            ALW2PlayerStats stats = _game.PlayerStats;
            SpriteFont font = _game._medFont;

            spriteBatch.Begin();
            // Draws a 50% black overlay across the whole viewport.
            spriteBatch.Draw(_game.DummyTexture, device.Viewport.Bounds, new Color(0f, 0f, 0f, .5f));

            string text = "Settings";
            Vector2 pos = new Vector2(titleSafe.Center.X - _game._largeSpaceFont.MeasureString(text).X / 2, 130);
            DrawingTools.DrawOutlinedText(spriteBatch, _game._largeSpaceFont, text, pos, ALW2Colors.MenuLightTurquoise, Color.Black, 1);

            pos = new Vector2(titleSafe.Center.X - 380, 220);
            for (int i = 0; i < _items.Length; i++)
            {
                bool selected = selectedIndex == i;
                int barX = titleSafe.Center.X + 60;
                // barY centres the 10-pixel-tall bar on the text line.
                int barY = (int)pos.Y + font.LineSpacing / 2 - 5;

                if (selected)
                    spriteBatch.Draw(_game.DummyTexture, new Rectangle((int)pos.X - 20, (int)pos.Y, 800, font.LineSpacing), new Color(.3f, .3f, .3f, .3f));

                DrawingTools.DrawOutlinedText(spriteBatch, font, _items[i], pos,
                    selected ? ALW2Colors.MenuLightTurquoise : ALW2Colors.MenuDarkTurquoise, Color.Black, 1);

                // amount maps each setting to the 0 to 1 range of the bar. Brightness -0.2 gives
                // 0.3, and sensitivity 1.1 gives (1.1 - 0.2) / 1.8 = 0.5. The value -1 marks the
                // invert row, which is drawn as On/Off text instead of a bar.
                float amount;
                switch (i)
                {
                    case 0: amount = stats.musicVolume; break;
                    case 1: amount = stats.brightness + .5f; break;
                    case 2: amount = (stats.controllerSensitivity - .2f) / 1.8f; break;
                    default: amount = -1; break;
                }

                if (amount < 0)
                {
                    DrawingTools.DrawOutlinedText(spriteBatch, font, stats.InvertYAxis ? "On" : "Off", new Vector2(barX, pos.Y),
                        selected ? ALW2Colors.MenuBurntOrange : ALW2Colors.MenuDarkBurntOrange, Color.Black, 1);
                }
                else
                {
                    spriteBatch.Draw(_game.DummyTexture, new Rectangle(barX, barY, 300, 10), ALW2Colors.KillstreakBarDarkGray);
                    // The fill width is 300 times amount, so an amount of 0.5 fills 150 of the 300
                    // pixels.
                    spriteBatch.Draw(_game.DummyTexture, new Rectangle(barX, barY, (int)(300 * amount), 10),
                        selected ? ALW2Colors.MenuBurntOrange : ALW2Colors.MenuDarkBurntOrange);
                }

                pos.Y += font.LineSpacing + 10;
            }

            ControllerScreen.DrawBackButton(spriteBatch, _game._smallFont, titleSafe);
            spriteBatch.End();

            base.OnDraw(device, spriteBatch, gameTime);
        }
    }
}
