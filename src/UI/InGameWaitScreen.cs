/*
 * Shows a screen that waits until a progress callback returns true and then removes itself.
 * ShowScreen checks the callback once and pushes no screen if the work is already done. Otherwise
 * the pushed screen polls the callback on every update and pops itself the first time it reports
 * true.
 */
using System;
using DRARAVAN.Drawing.UI;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Timers;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class InGameWaitScreen : Screen
    {
        SpriteFont _largeFont;
        OneShotTimer textFlashTimer = new OneShotTimer(TimeSpan.FromSeconds(0.5f));
        string _text;
        ProgressCallback _callback;
        AvatarLaserWars2Game _game;
        bool _spawnOnTop;

        public static void ShowScreen(AvatarLaserWars2Game game, ScreenGroup group,
            string text,bool spawnontop, ProgressCallback callback)
        {
            // A callback that already returns true means the wait screen is never pushed.
            if(!callback())
                group.PushScreen(new InGameWaitScreen(game, text, callback, spawnontop));
        }

        public InGameWaitScreen(AvatarLaserWars2Game game, string text,ProgressCallback callback, bool spawnontop)
            : base(true, false)
        {
            _largeFont = game._largeFont;
            _text = text;
            _callback = callback;
            _game = game;
            _spawnOnTop = spawnontop;
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, Microsoft.Xna.Framework.GameTime gameTime)
        {
            base.OnDraw(device, spriteBatch, gameTime);
        }

        protected override void OnUpdate(DRARAVANGame game, Microsoft.Xna.Framework.GameTime gameTime)
        {
            // The callback is polled each update, and the screen pops before the base update runs,
            // so the update that sees completion still finishes through the base.
            if(_callback())
                PopMe();
            base.OnUpdate(game, gameTime);
        }
    }
}
