/*
 * Intro screen that types two story lines onto a black screen letter by letter, beeping as it
 * goes, then raises Finished. In OnUpdate, the first line gains one character each time the
 * 0.01-second type timer expires. Once that line is complete, a 2-second timer starts, after which
 * the second line types on the same ticks. When the second line is complete, a 2.8-second timer
 * runs and then sets Finished. OnDraw renders the visible prefix of each line near the bottom of
 * the title-safe area. Finished is only set here, so the caller has to poll it.
 */
using System;
using System.Linq;
using System.Text;
using DRARAVAN.Drawing.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Timers;
using DRARAVAN.Audio;
using Microsoft.Xna.Framework.Audio;
namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class IntroScreen : Screen
    {
        private AvatarLaserWars2Game _game;
        public SpriteFont _largeFont;

        private string msg1 = "Central Command lost contact\nwith station Alpha 3, over 72 hours ago.";
        private string msg2 = "They have not been heard from since...";
        private OneShotTimer text2Timer = new OneShotTimer(TimeSpan.FromSeconds(2.0));
        private OneShotTimer typeTimer = new OneShotTimer(TimeSpan.FromSeconds(0.01));
        private OneShotTimer endTimer = new OneShotTimer(TimeSpan.FromSeconds(2.8));
        public bool Finished = false;
        private Cue _beepCue;
        private int toShow1;
        private int toShow2;
        private StringBuilder _builder = new StringBuilder();
        public IntroScreen()
            : base(false, false)
        {
            this._game = AvatarLaserWars2Game.Instance;
            string fontDir = "Font\\";
            _largeFont = _game.Content.Load<SpriteFont>(fontDir + "LargeFont");
            // The font loaded just above is replaced by the game's shared font, and that shared
            // font is the one OnDraw uses.
            _largeFont = _game._largeSpaceFont;
        }

        private void Beep()
        {
            try
            {
                // A new beep starts only after the previous cue has stopped, so at one letter per
                // tick several letters share one beep. Any exception from the sound system is
                // swallowed, so the intro keeps running without audio.
                if (_beepCue == null || !_beepCue.IsPlaying)
                {
                    _beepCue = SoundManager.Instance.PlayInstance("UIBeep");
                }
            }
            catch
            {
                
            }
        }

        protected override void OnUpdate(DRARAVANGame game, GameTime gameTime)
        {
            typeTimer.Update(gameTime.ElapsedGameTime);
            if (toShow1 >= msg1.Length)
            {
                text2Timer.Update(gameTime.ElapsedGameTime);
            }

            if (toShow2 >= msg2.Length)
            {
                endTimer.Update(gameTime.ElapsedGameTime);
            }

            // The timer is checked and reset once per update, so each line gains at most one
            // character per frame, however much time has passed.
            if (typeTimer.Expired)
            {
                typeTimer.Reset();
                if (toShow1 < msg1.Length)
                {
                    Beep();
                    toShow1++;
                }

                if (text2Timer.Expired)
                {
                    if (toShow2 < msg2.Length)
                    {
                        Beep();
                        toShow2++;
                    }
                }
            }

            // Finished stays true once set; nothing here clears it.
            if (endTimer.Expired)
            {
                Finished = true;

            }
            base.OnUpdate(game, gameTime);
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Rectangle safe = device.Viewport.TitleSafeArea;
            spriteBatch.Begin();
            float top = safe.Bottom - _largeFont.LineSpacing * 4;

            // The black backdrop covers a fixed 1280x720 area rather than the viewport size.
            spriteBatch.Draw(_game.DummyTexture, new Rectangle(0, 0, 1280, 720), Color.Black);

            // One StringBuilder is reused and passed straight to DrawString, so no substring is
            // allocated each frame; Append with a count of 0 adds nothing before typing starts.
            _builder.Length = 0;
            _builder.Append(msg1, 0, toShow1);

            spriteBatch.DrawString(_largeFont,
                _builder,
                new Vector2(safe.Left, top),
                new Color(0,255,216));


            _builder.Length = 0;
            _builder.Append(msg2, 0, toShow2);
            top = safe.Bottom - _largeFont.LineSpacing * 1;
            spriteBatch.DrawString(_largeFont,
                _builder,
                new Vector2(safe.Left, top),
                new Color(0, 255, 216));

            spriteBatch.End();

            base.OnDraw(device, spriteBatch, gameTime);
        }
    }
}
