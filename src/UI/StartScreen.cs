/*
 * Draws the title screen on top of the single-player start screen logic of its base class. The
 * logo is centred in the title-safe area, with "Press Start" just below it and a short line of
 * text centred at the bottom edge. The version string is built once in the constructor and drawn
 * at the title-safe top-left.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Drawing;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class StartScreen : SinglePlayerStartScreen
    {
        AvatarLaserWars2Game _game;

        string _versionString;

        public SpriteFont _largeFont;

        public StartScreen()
            : base(false)
        {
            _game = AvatarLaserWars2Game.Instance;

            // Built once here, so draws do not concatenate a new string every frame.
            _versionString = "Version " + _game.Version;
            _largeFont = _game._largeSpaceFont;
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Rectangle titleSafeRect = device.Viewport.TitleSafeArea;

            // draw the logo
            spriteBatch.Begin();
            // Halves the logo size with integer division, so odd widths or heights round the
            // position down by half a pixel.
            spriteBatch.Draw(_game.Logo, new Vector2(titleSafeRect.Center.X - _game.Logo.Width / 2,
                titleSafeRect.Center.Y - _game.Logo.Height / 2), Color.White);

            // draw the website
            var website = "www.game-site.example";
            Vector2 size = _game._myriadMed.MeasureString(website);
            DrawingTools.DrawOutlinedText(spriteBatch, _game._myriadMed, website,
                new Vector2(titleSafeRect.Center.X - size.X / 2,
                    titleSafeRect.Bottom - size.Y),
                Color.White, Color.Black, 1);

            // draw the "Press Start" message
            size = _largeFont.MeasureString("Press Start");

            // The text's top edge starts exactly at the logo's bottom edge, horizontally centred
            // using its measured width.
            DrawingTools.DrawOutlinedText(spriteBatch, _largeFont, "Press Start",
                new Vector2(titleSafeRect.Center.X - size.X / 2,
                    titleSafeRect.Center.Y + _game.Logo.Height / 2),
                Color.White, Color.Black, 1);

            DrawingTools.DrawOutlinedText(spriteBatch, _game._consoleFont, _versionString,
                new Vector2(titleSafeRect.Left, titleSafeRect.Top), Color.White, Color.Black, 1);

            spriteBatch.End();

            base.OnDraw(device, spriteBatch, gameTime);
        }
    }
}
