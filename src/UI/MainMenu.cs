/*
 * Main menu screen built on MenuScreen. The constructor adds the menu entries on the left and lays
 * out a description panel on the right, beneath the logo. Every update recomputes which entries
 * are shown or greyed, based on trial mode and the current gamer's online privilege. Focusing an
 * entry copies its description into the panel. Drawing paints the background, logo, description
 * and a two-line promo code block before handing over to the base draw.
 */
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using DRARAVAN.Audio;
using DRARAVAN.Net;
using DRARAVAN.Text;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class MainMenu : MenuScreen
    {
        AvatarLaserWars2Game _game;

        TextRegionElement _descriptionText;

        /// <summary>
        /// Kept so OnUpdate can change these entries' visibility or colour on every frame.
        /// </summary>
        private MenuItemElement purchaseControl;
        private MenuItemElement playOnlineControl;
        private MenuItemElement achievementControl;
		private MenuItemElement reedemControl;
        private MenuItemElement highscoresControl;

        /// <summary>
        /// Cleared and refilled on every draw with the promo code line.
        /// </summary>
        StringBuilder sbuilder = new StringBuilder();

        static Texture2D _background;

        /// <summary>
        /// Loads the frame texture once for all instances, on first use of the class, so the game's
        /// content manager must be ready by then.
        /// </summary>
        static MainMenu()
        {
            _background = AvatarLaserWars2Game.Instance.Content.Load<Texture2D>(@"UI\MainMenu_Frame");
        }

        public MainMenu(AvatarLaserWars2Game game)
            : base(game._largeFont, ALW2Colors.MenuBlue, Color.White, false)
        {
            _game = game;

            SelectSound = "Click";
            ClickSound = "Click";

            _descriptionText = new TextRegionElement(_game._menuDescriptionFont);

            Rectangle safeArea = _game.GraphicsDevice.Viewport.TitleSafeArea;

            // Width is the space from x 640 to the safe area's right edge, and the logo height is
            // scaled to keep its aspect ratio at that width; a right edge of 1216 gives a width of
            // 576.
            float width = safeArea.Right - 640;
            float height = (_game.Logo.Height * width) / _game.Logo.Width;

            // The panel starts 20 pixels below a logo drawn from y 130 and extends down to the
            // safe area's height, keeping 50 pixels clear on its right.
            _descriptionText.Location = new Vector2(660, 130 + height + 20);
            _descriptionText.Size = new Vector2(width - 50, safeArea.Height - (130 + height + 20));


            LineSpacing = -23;

            playOnlineControl = this.AddMenuItem("Play", "Play online with up to 16 players. Earn awards and unlocks.", MainMenuItems.PlayOnline);
            AddMenuItem("Practice", "Play offline to practice.", MainMenuItems.PlayLocally);
            purchaseControl = this.AddMenuItem("Purchase", "Purchase the game to play online and earn awards.", MainMenuItems.Purchase);
            achievementControl = this.AddMenuItem("Awards", "View your progress and accomplishments.", MainMenuItems.Awards);
            highscoresControl = this.AddMenuItem("High Scores", "View the online high score Lists.", MainMenuItems.HighScores);
			reedemControl = this.AddMenuItem("Redeem Code", "Enter a promotional code to unlock special features. Get promo codes at www.promocodes.example", MainMenuItems.Redeem);
            AddMenuItem("Options", "Adjust game options such as controls, volume and brightness.", MainMenuItems.Options);
            AddMenuItem("Exit", "Exit the game.", MainMenuItems.Quit);

            VerticalAlignment = VerticalAlignmentTypes.Top;
            HorizontalAlignment = HorizontalAlignmentTypes.Left;

            // Menu items are confined to this left-hand rectangle, clear of the panel starting at
            // x 660.
            DrawArea = new Rectangle(0, 120, 525, 460);
        }

        protected override void OnUpdate(DRARAVANGame game, Microsoft.Xna.Framework.GameTime gameTime)
        {
            // Online play needs both the gamer's online-session privilege and a purchased,
            // non-trial game.
            bool online = Screen.CurrentGamer.Privileges.AllowOnlineSessions && !Guide.IsTrialMode;

            purchaseControl.Visible = Guide.IsTrialMode;
            // A null colour leaves the item on the menu's normal colours, while grey only changes
            // how the entry looks.
            playOnlineControl.TextColor = online == false ? Color.Gray : (Color?)null;
            reedemControl.TextColor = Guide.IsTrialMode ? Color.Gray : (Color?)null;
            highscoresControl.TextColor = Guide.IsTrialMode ? Color.Gray : (Color?)null;
            base.OnUpdate(game, gameTime);
        }

        protected override void OnMenuItemFocus(MenuItemElement selectedControl)
        {
            // The panel shows the description of whichever item last took focus.
            _descriptionText.Text = selectedControl.Description;

            base.OnMenuItemFocus(selectedControl);
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Rectangle safeArea = device.Viewport.TitleSafeArea;
            // Unlike the constructor, which derives the logo height from the texture's aspect
            // ratio, this draws the logo at a fixed 584 by 131, right-aligned to the safe area at
            // y 130.
            float width = 584;
            float height = 131;

            // The promo region is the description panel widened 50 pixels to the left, so its
            // centre sits 25 pixels left of the panel's centre.
            Rectangle adArea = new Rectangle
                ((int)_descriptionText.Location.X - 50, 
                (int)_descriptionText.Location.Y, 
                (int)_descriptionText.Size.X + 50,
                (int)_descriptionText.Size.Y);

            // This layer has its own Begin/End pair, so it is submitted before base.OnDraw runs.
            spriteBatch.Begin();


            spriteBatch.Draw(_background, device.Viewport.Bounds, Color.White);

            spriteBatch.Draw(_game.Logo, new Rectangle(safeArea.Right - (int)width, 130, (int)width, (int)height), Color.White);

            _descriptionText.Draw(device, spriteBatch, gameTime, false);

            sbuilder.Length = 0;

            // Trial players see a placeholder instead of the code.
            if (Guide.IsTrialMode)
            {
                sbuilder.Append("<Available After Purchase>");
            }
            else
            {
                sbuilder.Append(AvatarLaserWars2Game.Instance.FrontEnd.CMZPromoCode.FriendlyUserCode);
            }

            // Both lines are centred on the region; the label sits two text heights above the
            // region's bottom edge and the code sits one height above it.
            Vector2 measure = _game._myriadMed.MeasureString("CastleMiner Z Promo Code:");
            DrawingTools.DrawOutlinedText(spriteBatch, _game._myriadMed, "CastleMiner Z Promo Code:", new Vector2(adArea.Center.X - measure.X / 2, adArea.Bottom - measure.Y * 2), Color.White, Color.Black, 1);

            measure = _game._myriadMed.MeasureString(sbuilder);
            DrawingTools.DrawOutlinedText(spriteBatch, _game._myriadMed, sbuilder, new Vector2(adArea.Center.X - measure.X / 2, adArea.Bottom - measure.Y), Color.White, Color.Black, 1);
            spriteBatch.End();

            base.OnDraw(device, spriteBatch, gameTime);
        }

    }
}
