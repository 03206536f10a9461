/*
 * Shows a centred splash image until the game's large font is available, then hands updating and
 * drawing to an intro screen it owns. Finished passes through the intro's flag so the caller can
 * tell when loading is over.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class LoadScreen : DRARAVAN.Drawing.UI.Screen
    {
        Texture2D _image;
        IntroScreen _intro;

        public bool Finished { get { return _intro.Finished; } }

        public LoadScreen(Texture2D image)
            : base(true, false)
        {
            _image = image;
            _intro = new IntroScreen();
        }

        /// <summary>
        /// The font is copied from the game instance on the first update that finds it non-null,
        /// and the intro is updated only from the next call on.
        /// </summary>
        protected override void OnUpdate(DRARAVANGame game, GameTime gameTime)
        {
            // the crawl starts once its font has been loaded
            if (_intro._largeFont == null)
                _intro._largeFont = AvatarLaserWars2Game.Instance._largeSpaceFont;
            else
                _intro.Update(game, gameTime);
            base.OnUpdate(game, gameTime);
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (_intro._largeFont != null)
            {
                _intro.Draw(device, spriteBatch, gameTime);
            }
            else
            {
                // Centring uses integer halves of the image size, so a 101-pixel-wide image is
                // offset by 50, leaving it half a pixel left of true centre.
                Rectangle safe = device.Viewport.TitleSafeArea;
                spriteBatch.Begin();
                spriteBatch.Draw(_image, new Vector2(safe.Center.X - _image.Width / 2, safe.Center.Y - _image.Height / 2), Color.White);
                spriteBatch.End();
            }
            base.OnDraw(device, spriteBatch, gameTime);
        }
    }
}
