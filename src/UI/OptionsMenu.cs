/*
 * Runs the options menu, with entries for Controls, Settings, Credits and Back. Each entry's tag
 * is an OptionsMenuItems value that the selection handler casts back to choose an action.
 * Controls, Settings and Credits push sub-screens built once in the constructor onto the shared
 * ScreenGroup, and Back pops the top screen. Focusing an entry copies its description into a text
 * region beside the logo. The draw pass paints the frame background, the logo and the description,
 * then lets the base menu draw its items.
 */
using DRARAVAN.Drawing.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    class OptionsMenu : MenuScreen
    {
        #region Fields

        private AvatarLaserWars2Game _game;

        private TextRegionElement _descriptionText;

        private ControllerScreen _controllerScreen;
        private SettingsMenu _settingsMenu;
        private ALWCreditsScreen _creditsScreen;

        private SpriteBatch SpriteBatch;
        ScreenGroup _uiGroup;

        /// <summary>
        /// Static, so the frame texture is loaded once by the static constructor and shared by all
        /// instances.
        /// </summary>
        static Texture2D _background;

        #endregion

        #region Initialization

        /// <summary>
        /// Static Constructor.
        /// </summary>
        static OptionsMenu()
        {
            _background = AvatarLaserWars2Game.Instance.Content.Load<Texture2D>("UI\\MainMenu_Frame");
        }

        /// <summary>
        /// Constructor. Initializes the options menu.
        /// </summary>
        /// <param name="game">A reference to the game.</param>
        public OptionsMenu(AvatarLaserWars2Game game, ScreenGroup uiGroup, SpriteBatch spriteBatch)
            : base(game._largeFont, ALW2Colors.MenuBlue, Color.White, false)
        {
            SpriteBatch = spriteBatch;
            SpriteFont font = game._largeFont;

            _uiGroup = uiGroup;

            _game = game;

            // setting up the description
            _descriptionText = new TextRegionElement(_game._menuDescriptionFont);
            // The description sits right of x=660 and below the logo. Its width is the title-safe
            // right edge minus 640, and the logo's aspect ratio sets its height.
            Rectangle titleSafeRect = _game.GraphicsDevice.Viewport.TitleSafeArea;
            float width = titleSafeRect.Right - 640;
            // For example, a title-safe right edge of 1216 gives width 576. A 584x131 logo then
            // gives a height of about 129.2, placing the text at (660, about 279.2) with width
            // 476.
            float height = ((float)_game.Logo.Height * width /
                (float)_game.Logo.Width);

            _descriptionText.Location = new Vector2(660, 130 + height + 20);
            _descriptionText.Size = new Vector2(width - 100, titleSafeRect.Height - (height + 20));

            // we have a selection sound
            ClickSound = "Click";
            SelectSound = "Click";

            // add the menus. 
            this.AddMenuItem("Controls", "View and Adjust Game Controls.", OptionsMenuItems.Controls);
            this.AddMenuItem("Settings", "Adjust game options such as volume and brightness.", OptionsMenuItems.Settings);
            this.AddMenuItem("Credits", "View the game's credits.", OptionsMenuItems.Credits);
            this.AddMenuItem("Back", "Return To The Main Menu.", OptionsMenuItems.MainMenu);

            // create the controller screen
            _controllerScreen = new ControllerScreen(_game, false);

            // create settings menu
            _settingsMenu = new SettingsMenu(_game);

            _creditsScreen = new ALWCreditsScreen(_game);

            // Selection goes only through this handler. Focus changes go through OnMenuItemFocus.
            MenuItemSelected += new System.EventHandler<SelectedMenuItemArgs>(OptionsMenu_MenuItemSelected);

            // presetting 
            this.LineSpacing = -20;
            this.VerticalAlignment = VerticalAlignmentTypes.Top;
            this.HorizontalAlignment = HorizontalAlignmentTypes.Center;
            // Menu items are laid out from the top, centred within the 525x460 area starting at
            // y=120, with lines pulled 20 pixels closer together.
            this.DrawArea = new Rectangle(0, 120, 525, 460);
        }

        protected override void OnMenuItemFocus(MenuItemElement selectedControl)
        {
            _descriptionText.Text = selectedControl.Description;

            base.OnMenuItemFocus(selectedControl);
        }

        private void OptionsMenu_MenuItemSelected(object sender, SelectedMenuItemArgs e)
        {
            OptionsMenuItems item = (OptionsMenuItems)e.MenuItem.Tag;

            // There is no default case, so a tag outside these four values is ignored.
            switch (item)
            {
                case OptionsMenuItems.Credits:
                    _uiGroup.PushScreen(_creditsScreen);
                    break;
                case OptionsMenuItems.Controls:
                    _uiGroup.PushScreen(_controllerScreen);
                    break;
                case OptionsMenuItems.Settings:
                    _uiGroup.PushScreen(_settingsMenu);
                    break;
                case OptionsMenuItems.MainMenu:
                    // Pops whatever screen is on top of _uiGroup, which is this menu while it is
                    // the one taking input.
                    _uiGroup.PopScreen();
                    break;
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draw the screen.
        /// </summary>
        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch,
            GameTime gameTime)
        {
            Rectangle titleSafeRect = device.Viewport.TitleSafeArea;
            float logoWidth, logoHeight;

            // The logo is drawn at a fixed 584x131, right-aligned to the title-safe edge at y=130.
            // The constructor's description layout uses the texture's real size instead.
            logoWidth = 584;
            logoHeight = 131;

            spriteBatch.Begin();
            spriteBatch.Draw(_background, device.Viewport.Bounds, Color.White);

            spriteBatch.Draw(_game.Logo, new Rectangle(titleSafeRect.Right - 584, 130, (int)logoWidth, (int)logoHeight), Color.White);

            // The description is drawn inside this Begin/End pair. The base draw, which renders
            // the menu items, runs after End.
            _descriptionText.Draw(device, spriteBatch, gameTime, false);
            spriteBatch.End();

            base.OnDraw(device, spriteBatch, gameTime);
        }

        #endregion
    }
}
