using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Timers;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class LoadScreen : DRARAVAN.Drawing.UI.Screen
    {
        Texture2D _image;
        OneShotTimer _displayTimer = new OneShotTimer(TimeSpan.FromSeconds(2));

        public bool Finished { get; private set; }

        public LoadScreen(Texture2D image)
            : base(true, false)
        {
            _image = image;
        }

        protected override void OnUpdate(DRARAVANGame game, GameTime gameTime)
        {
            _displayTimer.Update(gameTime.ElapsedGameTime);
            if (_displayTimer.Expired)
            {
                Finished = true;
            }
            base.OnUpdate(game, gameTime);
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Rectangle safe = device.Viewport.TitleSafeArea;
            spriteBatch.Begin();
            spriteBatch.Draw(_image, new Vector2(safe.Center.X - _image.Width / 2, safe.Center.Y - _image.Height / 2), Color.White);
            spriteBatch.End();

            base.OnDraw(device, spriteBatch, gameTime);
        }
    }
}
