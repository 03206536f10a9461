/*
 * Runs the front-end menu flow on a background group and a UI screen stack whose bottom is an
 * advert screen, then an upsell screen, then the start screen on top. Pressing start signs in a
 * gamer, opens a save device keyed from the gamertag, loads player info and pushes the main menu.
 * Main menu choices lead to promo code entry, options, awards, high scores or play. Online play
 * shuffles the sessions it finds into a queue and tries them one at a time through JoinCallback.
 * It hosts instead when the queue empties, after too many tries or after too long. The retry
 * count, start time and session queue are shared state that PlayOnline resets before each search.
 */
using System;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Input;
using DRARAVAN.IO.Storage;
using DRARAVAN.Security.Cryptography;
using DRARAVAN.Timers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Collections;
using System.Text;
using System.Collections.Generic;
using System.Threading;

namespace DRARAVAN.AvatarLaserWars2
{
    public class FrontEndScreen : ScreenGroup
    {
        public AvatarLaserWars2Game _game;
        public ScreenGroup BackgroundScreenGroup;
        /// <summary>
        /// Every push and pop in this class targets this group, and all CurrentScreen checks
        /// compare against its top.
        /// </summary>
        public ScreenGroup _uiGroup = new ScreenGroup(useGlow: true);
        public Screen _adScreen = new Screen(includeAsMasked: true);
        public Screen _upSellScreen = new Screen(includeAsMasked: true);
        Screen _connectingScreen = new Screen(includeAsMasked: true);
        AchievementScreen<ALW2PlayerStats> _achievementScreen;
        StartScreen _startScreen = new StartScreen();
        MainMenu _mainMenu;
        OptionsMenu _optionsMenu;

        SpriteBatch SpriteBatch;

        public SpriteFont _largeFont;

        bool _localGame;

        OneShotTimer textFlashTimer = new OneShotTimer(TimeSpan.FromSeconds(.5), true);
        Texture2D _UpSellImg;

        Texture2D _Advert;

        PromoCode.PromoCodeManager _promoManager;

        public PromoCode[] PromoCodes = new PromoCode[16]; //Based on PromoCodeIds enum
        public PromoCode CMZPromoCode;


        /// <summary>
        /// Sessions still to try, in shuffled order; replaced on each online search and drained one
        /// per join attempt by TryNextSession.
        /// </summary>
        public Queue<AvailableNetworkSession> NetworkSessions = new Queue<AvailableNetworkSession>();

        /// <summary>
        /// Join attempts made in the current search; JoinCallback hosts instead once this passes 3.
        /// </summary>
        int retries = 0;
        /// <summary>
        /// Set when an online search starts; JoinCallback stops joining once more than 10 seconds
        /// have passed since then.
        /// </summary>
        DateTime connectStartTime;
        public FrontEndScreen(AvatarLaserWars2Game game)
            : base(false)
        {
            _game = game;
            _largeFont = game._largeSpaceFont;



            SpriteBatch = new SpriteBatch(game.GraphicsDevice);

            BackgroundScreenGroup = new ScreenGroup(true);
            // The background group is pushed first, so the UI group pushed later sits above it in
            // this group's stack.
            this.PushScreen(BackgroundScreenGroup);

            BackgroundScreenGroup.PushScreen(new AttractModeBackgroundScreen(_game));

            _Advert = game.Content.Load<Texture2D>("UI\\Screens\\Advert");
            _UpSellImg = game.Content.Load<Texture2D>("UI\\Screens\\Upsell");

            this.PushScreen(_uiGroup);

            // Pushed bottom to top, so the start screen shows first; popping it uncovers the
            // upsell screen, and popping that uncovers the advert. PopToMainMenu and
            // PopToStartScreen rebuild this same order when the stack empties.
            _uiGroup.PushScreen(_adScreen);
            _uiGroup.PushScreen(_upSellScreen);
            _uiGroup.PushScreen(_startScreen);

            _startScreen.ClickSound = "Click";
            _startScreen.OnStartPressed += new EventHandler(_startScreen_OnStartPressed);

            _adScreen.AfterDraw += new EventHandler<DrawEventArgs>(_adScreen_AfterDraw);
            _adScreen.ProcessingInput += new EventHandler<InputEventArgs>(_adScreen_ProcessingInput);

            _upSellScreen.AfterDraw += new EventHandler<DrawEventArgs>(_upSellScreen_AfterDraw);
            _upSellScreen.ProcessingInput += new EventHandler<InputEventArgs>(_upSellScreen_ProcessingInput);
            _upSellScreen.Updating += new EventHandler<UpdateEventArgs>(_upSellScreen_Updating);

            _mainMenu = new MainMenu(game);
            _mainMenu.MenuItemSelected += new EventHandler<SelectedMenuItemArgs>(_mainMenu_MenuItemSelected);

            _optionsMenu = new OptionsMenu(game, _uiGroup, SpriteBatch);

            _connectingScreen.BeforeDraw += new EventHandler<DrawEventArgs>(_connectingScreen_BeforeDraw);
        }
        
        /// <summary>
        /// RedeemCode reads these slots, so this must run first; it fills all 16 slots, each at the
        /// index its PromoCodeIds value casts to, and calls LoadCodes only after every code is
        /// registered.
        /// </summary>
        public void InitPromoCodes(SignedInGamer gamer, SaveDevice saveDevice)
        {
            _promoManager = new PromoCode.PromoCodeManager(gamer, saveDevice);

            PromoCodes[(int)PromoCodeIds.UnlockAll] = _promoManager.RegisterCode("ALW2UnlockAll", "Everything", PromoCodeIds.UnlockAll);
            PromoCodes[(int)PromoCodeIds.AllGrenades] = _promoManager.RegisterCode("ALW2UnlockAllGrenades", "All Grenades", PromoCodeIds.AllGrenades);
            PromoCodes[(int)PromoCodeIds.AllGuns] = _promoManager.RegisterCode("ALW2UnlockAllGuns", "All Guns", PromoCodeIds.AllGuns);
            PromoCodes[(int)PromoCodeIds.AllKillstreaks] = _promoManager.RegisterCode("ALW2UnlockAllKillstreaks", "All Killstreaks", PromoCodeIds.AllKillstreaks);
            PromoCodes[(int)PromoCodeIds.AllPerks] = _promoManager.RegisterCode("ALW2UnlockAllPerks", "All Perks", PromoCodeIds.AllPerks);
            PromoCodes[(int)PromoCodeIds.Concussion] = _promoManager.RegisterCode("ALW2UnlockConcussion", "Concussion Grenades", PromoCodeIds.Concussion);
            PromoCodes[(int)PromoCodeIds.Flash] = _promoManager.RegisterCode("ALW2UnlockFlash", "Flash Grenades", PromoCodeIds.Flash);
            PromoCodes[(int)PromoCodeIds.LMG] = _promoManager.RegisterCode("ALW2UnlockLMG", "Light Machine Gun", PromoCodeIds.LMG);
            PromoCodes[(int)PromoCodeIds.Shotgun] = _promoManager.RegisterCode("ALW2UnlockShotgun", "Shotgun", PromoCodeIds.Shotgun);
            PromoCodes[(int)PromoCodeIds.SMG] = _promoManager.RegisterCode("ALW2UnlockSMG", "Sub Machine Gun", PromoCodeIds.SMG);
            PromoCodes[(int)PromoCodeIds.Smoke] = _promoManager.RegisterCode("ALW2UnlockSmoke", "Smoke Grenades", PromoCodeIds.Smoke);
            PromoCodes[(int)PromoCodeIds.Sniper] = _promoManager.RegisterCode("ALW2UnlockSniper", "Sniper Rifle", PromoCodeIds.Sniper);
            PromoCodes[(int)PromoCodeIds.Spawn] = _promoManager.RegisterCode("ALW2UnlockSpawn", "Spawn Point Grenades", PromoCodeIds.Spawn);
            PromoCodes[(int)PromoCodeIds.Sticky] = _promoManager.RegisterCode("ALW2UnlockSticky", "Sticky Grenades", PromoCodeIds.Sticky);
            PromoCodes[(int)PromoCodeIds.ZeroG] = _promoManager.RegisterCode("ALW2UnlockZeroG", "Zero Gravity Grenades", PromoCodeIds.ZeroG);
            PromoCodes[(int)PromoCodeIds.ECM] = _promoManager.RegisterCode("ALW2UnlockECM", "ECM Grenades", PromoCodeIds.ECM);

            _promoManager.LoadCodes();

            // Fetched through GetDisplayCode with a null id and kept apart from the indexed array.
            CMZPromoCode = _promoManager.GetDisplayCode("CastleMinerZStartWithBloodstonePick", "Start With a Bloodstone Pick", null);
        }

        /// <summary>
        /// Skips the manager entirely when the slot's code is already marked Redeemed.
        /// </summary>
        public void RedeemCode(PromoCodeIds id)
        {
            PromoCode pcode = PromoCodes[(int)id];
            if (!pcode.Redeemed)
            {
                _promoManager.Redeem(PromoCodes[(int)id]);
            }
        }

        /// <summary>
        /// Once trial mode ends, each update pops the top of the UI stack; with the upsell screen
        /// on top, this uncovers the advert beneath.
        /// </summary>
        void _upSellScreen_Updating(object sender, UpdateEventArgs e)
        {
            if (!Guide.IsTrialMode)
                _uiGroup.PopScreen();
        }

        /// <summary>
        /// Start opens the marketplace, Back puts the start screen back on top, and B pops down to
        /// the advert. The checks are not exclusive, so buttons pressed in the same frame each take
        /// effect.
        /// </summary>
        void _upSellScreen_ProcessingInput(object sender, InputEventArgs e)
        {     
            if (e.InputManager.ButtonsPressed.Start)
                _game.ShowMarketPlace();

            if (e.InputManager.ButtonsPressed.Back)
                _uiGroup.PushScreen(_startScreen);

            if (e.InputManager.ButtonsPressed.B)
                _uiGroup.PopScreen();
        }
        void _upSellScreen_AfterDraw(object sender, DrawEventArgs e)
        {
            // Centers the image at its native size in the title-safe area: with a safe-area center
            // of (640, 360) and an 800x400 image, the top-left corner lands at (240, 160).
            Rectangle TitleSafeArea = e.Device.Viewport.TitleSafeArea;

            float width = _UpSellImg.Width; 
            float height = _UpSellImg.Height;

            Rectangle dest = new Rectangle((int)(TitleSafeArea.Center.X - width / 2f), (int)(TitleSafeArea.Center.Y - height / 2f), (int)width, (int)height);
            SpriteBatch.Begin();
            SpriteBatch.Draw(_UpSellImg, dest, Color.White);
            SpriteBatch.End();
        }

        /// <summary>
        /// Start quits the game from the advert screen; Back pushes the upsell and start screens
        /// again, restoring the stack's starting order.
        /// </summary>
        void _adScreen_ProcessingInput(object sender, InputEventArgs e)
        {
            if (e.InputManager.ButtonsPressed.Start)
                _game.Exit();

            if (e.InputManager.ButtonsPressed.Back)
            {
                _uiGroup.PushScreen(_upSellScreen);
                _uiGroup.PushScreen(_startScreen);
            }
        }
        /// <summary>
        /// Same centering as the upsell image, at native size with no scaling.
        /// </summary>
        void _adScreen_AfterDraw(object sender, DrawEventArgs e)
        {
            Rectangle TitleSafeArea = e.Device.Viewport.TitleSafeArea;

            float width = _Advert.Width;
            float height = _Advert.Height;

            Rectangle dest = new Rectangle((int)(TitleSafeArea.Center.X - width / 2f), (int)(TitleSafeArea.Center.Y - height / 2f), (int)width, (int)height);
            SpriteBatch.Begin();
            SpriteBatch.Draw(_Advert, dest, Color.White);
            SpriteBatch.End();

        }

        void _connectingScreen_BeforeDraw(object sender, DrawEventArgs e)
        {
            Rectangle TitleSafeArea = e.Device.Viewport.TitleSafeArea;
            string Message = "Connecting... Please Wait";
            Vector2 size = _largeFont.MeasureString(Message);

            // X is half the safe area's width minus half the text width, measured from the
            // viewport origin: a width of 1152 and text 400 wide give 376. Y sits one text height
            // below half the safe area's height.
            Vector2 pos = new Vector2(TitleSafeArea.Width / 2 - (size.X) / 2f, TitleSafeArea.Height / 2 + size.Y);


            // The timer advances with draw time, so the color moves from white toward MenuBlue
            // over half a second, then snaps back to white when Reset restarts it.
            textFlashTimer.Update(e.GameTime.ElapsedGameTime);
            Color DrawColor = Color.Lerp(Color.White, ALW2Colors.MenuBlue, textFlashTimer.PercentComplete);
            if (textFlashTimer.Expired)
                textFlashTimer.Reset();

            SpriteBatch.Begin();
            DrawingTools.DrawOutlinedText(SpriteBatch, _largeFont, Message, pos, DrawColor, Color.Black, 1);
            SpriteBatch.End();            
        }

        /// <summary>
        /// PlayLocally passes true; the matchmaking fallbacks in JoinCallback and TryNextSession
        /// pass false.
        /// </summary>
        void HostGame(bool local)
        {
            _uiGroup.PushScreen(_connectingScreen);

            _game.HostGame(local, delegate(bool result)
            {
                if (result)
                {                    
                    _game.StartGame();
                }
                else
                {
                    // A loop rather than one pop, because the online search and each join attempt
                    // may have pushed the connecting screen again.
                    while (_uiGroup.CurrentScreen == _connectingScreen)
                        _uiGroup.PopScreen();
                }
            });
        }

        /// <summary>
        /// Shared by invited and matchmade joins. Retries is counted before each attempt, so the
        /// fourth failed join leaves it at 4, which passes 3 and hosts. A failure more than 10
        /// seconds after the search began also hosts, whatever the count.
        /// </summary>
        void JoinCallback(bool success)
        {
            if (success)
            {
                _game.StartGame();
            }
            else
            {
                TimeSpan diff = DateTime.Now - connectStartTime;
                if (retries > 3 || diff > TimeSpan.FromSeconds(10))
                {
                    HostGame(false);
                }
                else
                    TryNextSession();
            }
        }

        /// <summary>
        /// Uses JoinCallback too, so a failed invite falls into the same retry logic with whatever
        /// queue, retry count and start time are current.
        /// </summary>
        public void JoinInvitedGame()
        {
            _uiGroup.PushScreen(_connectingScreen);
            _game.JoinInvitedGame(new SignedInGamer[] { Screen.CurrentGamer }, JoinCallback);
        }

        void JoinGame(AvailableNetworkSession session)
        {
            _uiGroup.PushScreen(_connectingScreen);
            _game.JoinGame(session, JoinCallback);
        }

        /// <summary>
        /// Pops down to the main menu, or empties the stack if no main menu is there. An empty
        /// stack means starting over, so any open save device is closed and the advert, upsell and
        /// start screens are rebuilt.
        /// </summary>
        public void PopToMainMenu(SignedInGamer gamer, SuccessCallback callback)
        {
            _game.PlayMusic("Theme");

            while (_uiGroup.CurrentScreen != _mainMenu && _uiGroup.CurrentScreen != null)
            {
                _uiGroup.PopScreen();
            }

            // Set before SetupSaveDevice, which reads SelectedPlayerIndex.Value to open the
            // device.
            Screen.SelectedPlayerIndex = gamer.PlayerIndex;

            if (_uiGroup.CurrentScreen == null && _game.SaveDevice != null)
            {
                CloseSaveDevice();
            }
            if (_uiGroup.CurrentScreen == null)
            {
                _uiGroup.PushScreen(_adScreen);
                _uiGroup.PushScreen(_upSellScreen);
                _uiGroup.PushScreen(_startScreen);
            }
            // An empty stack closed the device above, so a device still open here means the main
            // menu was found, and the callback gets true at once.
            if (_game.SaveDevice == null)
            {
                // Pushes the main menu whether or not the device prompt succeeded, then passes the
                // result on; callback may be null.
                SuccessCallback preCallback = delegate(bool success)
                {
                    _uiGroup.PushScreen(_mainMenu);
                    if (callback != null)
                        callback(success);
                };

                SetupSaveDevice(preCallback);
            }
            else
            {
                if (callback != null)
                    callback(true);
            }
        }

        /// <summary>
        /// Works like PopToMainMenu but stops at the start screen and leaves the save device open.
        /// </summary>
        public void PopToStartScreen()
        {
            while (_uiGroup.CurrentScreen != _startScreen && _uiGroup.CurrentScreen != null)
            {
                _uiGroup.PopScreen();
            }

            if (_uiGroup.CurrentScreen == null)
            {
                _uiGroup.PushScreen(_adScreen);
                _uiGroup.PushScreen(_upSellScreen);
                _uiGroup.PushScreen(_startScreen);
            }
            _game.PlayMusic("Theme");
        }

        public void ShowUIDialog(string title, string message, bool drawbehind)
        {
            // Shown with no completion callback, so the dialog only informs; the padding places
            // title, body and buttons against the dialog image.
            DialogScreen dialogscreen = new DialogScreen(title, message, null, false,
                _game.DialogScreenImage, _game._smallFont, drawbehind);
            dialogscreen.TitlePadding = new Vector2(55, 15);
            dialogscreen.DescriptionPadding = new Vector2(25, 35);
            dialogscreen.ButtonsPadding = new Vector2(25, 20);
            dialogscreen.ClickSound = "Click";
            dialogscreen.OpenSound = "Popup";

            _uiGroup.ShowDialogScreen(dialogscreen, null);
        }

        /// <summary>
        /// Each menu item's Tag carries a MainMenuItems value, cast here to pick the action.
        /// </summary>
        void _mainMenu_MenuItemSelected(object sender, SelectedMenuItemArgs e)
        {
            MainMenuItems selection = (MainMenuItems)e.MenuItem.Tag;
            switch (selection)
            {
                case MainMenuItems.Redeem:
                    // Trial players go to the marketplace instead; the same check guards online
                    // play and high scores.
                    if (Guide.IsTrialMode)
                    {
                        _game.ShowMarketPlace();
                        return;
                    }
                    // Nullable .Value throws if no player is selected.
                    PlayerIndex index = Screen.SelectedPlayerIndex.Value;
                    string title = "Enter Promo Code";
                    string desc = "Enter Your Promotional Code...";
                    string start = "";
                    // Runs when the keyboard dialog finishes; EndShowKeyboardInput gives null if
                    // the player cancelled, and then nothing more is shown.
                    AsyncCallback callback1 = delegate(IAsyncResult result)
                        {
                            string text = Guide.EndShowKeyboardInput(result);
                            if (text != null)
                            {
                                // wait for any open message box to close
                                while (Guide.IsVisible)
                                    Thread.Sleep(250);

                                // The Guide shows one dialog at a time, so the polling around this
                                // call keeps BeginShowMessageBox from running while another Guide
                                // dialog is still up. Redeem returns the code on success, or null
                                // with a reason that the invalid-code box appends.
                                string outReason;
                                PromoCode p = _promoManager.Redeem(text, out outReason);
                                // wait for any open message box to close
                                while (Guide.IsVisible)
                                    Thread.Sleep(250);
                                if (p != null)
                                {
                                    
                                    string xtitle = "Code Redeemed";
                                    string xdesc = "You Have Unlocked:\n\n" + p.Reward;
                                    string[] buttons = new string[] { "Ok" };
                                    // The box's callback does nothing; the message only reports
                                    // what p.Reward unlocked.
                                    Guide.BeginShowMessageBox(
                                        xtitle,
                                        xdesc,
                                        buttons,
                                        0,
                                        MessageBoxIcon.None,
                                        delegate(IAsyncResult nresult)
                                        {
                                            return;
                                        },null);
                                    
                                }
                                else
                                {
                                    string xtitle = "Invalid Code";
                                    string xdesc = "The code you entered is invalid.\n\n" + outReason;
                                    string[] buttons = new string[] { "Ok" };
                                    Guide.BeginShowMessageBox(
                                        xtitle,
                                        xdesc,
                                        buttons,
                                        0,
                                        MessageBoxIcon.None,
                                        delegate(IAsyncResult nresult)
                                        {
                                            return;
                                        },null);
                                }
                            }
                            return;
                        };
                    // Returns at once; the delegate above runs only when the player closes the
                    // keyboard.
                    Guide.BeginShowKeyboardInput(index, title, desc, start, callback1, null);
                    break;
                case MainMenuItems.PlayOnline:
                    if (Guide.IsTrialMode)
                    {
                        _game.ShowMarketPlace();
                        break;
                    }

                    // Gamers without online privileges get an in-game dialog instead of a session
                    // search.
                    if (Screen.CurrentGamer.Privileges.AllowOnlineSessions)
                    {
                        // Resets the shared search state so JoinCallback's 3-retry and 10-second
                        // limits count from this search.
                        _localGame = false;
                        connectStartTime = DateTime.Now;
                        retries = 0;

                        // The search result arrives through this delegate; a null result leaves
                        // the list empty, so TryNextSession hosts straight away.
                        _game.GetNetworkSessions(
                            delegate(AvailableNetworkSessionCollection result)
                            {
                                List<AvailableNetworkSession> sessions = new List<AvailableNetworkSession>();
                                if (result != null)
                                {
                                    sessions.AddRange(result);
                                }
                                // Shuffled so each search tries the sessions in a different order.
                                ArrayTools.Randomize(sessions);
                                NetworkSessions = new Queue<AvailableNetworkSession>(sessions);
                                TryNextSession();
                            });

                        // Pushed after the request is made, covering the menu while the search and
                        // joins run.
                        _uiGroup.PushScreen(_connectingScreen);
                    }
                    else
                    {
                        ShowUIDialog("XBox Live Gold Account Required", "This gamer is not permitted to play online games, or is not signed into Xbox Live.\n\n Please sign in with a gamer that has privilages to play online, or play a local game.", true);
                    }
                    break;
                case MainMenuItems.PlayLocally:
                    _localGame = true;
                    // Hosts a local session directly, skipping the search and the join retries.
                    HostGame(true);
                    break;
                case MainMenuItems.Purchase:
                    _game.ShowMarketPlace();
                    break;
                case MainMenuItems.Options:
                    _uiGroup.PushScreen(_optionsMenu);
                    break;
                case MainMenuItems.Quit:
                    // Pops the main menu, returning to the screen beneath it.
                    _uiGroup.PopScreen();
                    break;
                case MainMenuItems.Awards:
                    // Rebuilt each time Awards is chosen, using the game's achievement manager,
                    // fonts and dummy texture.
                    _achievementScreen = new AchievementScreen<ALW2PlayerStats>(_game.AchievementManager, _game._myriadLarge, _game._myriadMed, _game.DummyTexture);
                    _achievementScreen.ClickSound = "Click";
                    _uiGroup.PushScreen(_achievementScreen);
                    break;
                case MainMenuItems.HighScores:
                    if (Guide.IsTrialMode)
                    {
                        _game.ShowMarketPlace();
                        break;
                    }
                    _uiGroup.PushScreen(new HighScoresScreen(_game));
                    break;
            }
        }
        /// <summary>
        /// Hosts online when the queue is empty. Otherwise it counts an attempt and joins the next
        /// session, whose outcome reaches JoinCallback, which may call this again.
        /// </summary>
        void TryNextSession()
        {
            if (NetworkSessions.Count == 0)
            {
                HostGame(false);
                return;
            }

            retries++;

            AvailableNetworkSession session = NetworkSessions.Dequeue();

            JoinGame(session);
        }

        /// <summary>
        /// With no gamer, or only a guest, it opens the sign-in pane, and only when the Guide is
        /// not already showing. A signed-in gamer gets a save device, then player info loads behind
        /// a wait screen and the main menu opens.
        /// </summary>
        void _startScreen_OnStartPressed(object sender, EventArgs e)
        {
            SignedInGamer gamer = Screen.CurrentGamer;
            if (gamer == null || gamer.IsGuest)
            {
                if (!Guide.IsVisible)
                {
                    Guide.ShowSignIn(1, false);
                }
                return;
            }

            SuccessCallback callback = delegate(bool success)
            {
                if (success)
                {
                    WaitScreen.DoWait(_uiGroup, "Loading Player Info...",
                        delegate()
                        {
                            // The gamer may sign out while the wait runs, so the check comes both
                            // before loading and before the main menu is pushed.
                            if (Screen.CurrentGamer == null)
                                return;

                            _game.SetupNewGamer(gamer, _game.SaveDevice);

                            if (Screen.CurrentGamer != null)
                                _uiGroup.PushScreen(_mainMenu);
                        }, null);
                }
            };

            SetupSaveDevice(callback);
        }

        /// <summary>
        /// When the storage device goes away, any game in progress ends and the UI returns to the
        /// start screen with the main menu on top. Player info then reloads for the current gamer
        /// with the save device the game still holds.
        /// </summary>
        void SaveDevice_DeviceDisconnected(object sender, SaveDeviceEventArgs e)
        {
            _game.EndGame();
            _game.FrontEnd.PopToStartScreen();
            _uiGroup.PushScreen(_mainMenu);

            WaitScreen.DoWait(_uiGroup, "Loading Player Info...",
                delegate()
                {
                    _game.SetupNewGamer(Screen.CurrentGamer, _game.SaveDevice);
                }, null);
        }

        /// <summary>
        /// Removes the device from the game's components before disposing it, so it gets no more
        /// updates, then nulls it; PopToMainMenu and SetupSaveDevice take null to mean no device is
        /// open.
        /// </summary>
        void CloseSaveDevice()
        {
            if (_game.SaveDevice != null)
            {
                _game.Components.Remove(_game.SaveDevice);
                _game.SaveDevice.Dispose();
                _game.SaveDevice = null;
            }
        }

        /// <summary>
        /// Needs a signed-in gamer and a selected player index. Any open device is closed first, so
        /// only one is registered with the game at a time.
        /// </summary>
        void SetupSaveDevice(SuccessCallback callback)
        {
            WaitScreen wait = new WaitScreen("Opening Storage Device");
            _uiGroup.PushScreen(wait);
            CloseSaveDevice();

            // The save key is the MD5 hash of the gamertag joined with a fixed suffix, so a
            // gamertag always derives the same key and a different gamertag gives a different key.
            string secret = Screen.CurrentGamer.Gamertag + "1234ALWL";
            MD5HashProvider provider = new MD5HashProvider();
            byte[] key = provider.Compute(Encoding.UTF8.GetBytes(secret)).Data;

            _game.SaveDevice = new PlayerSaveDevice(Screen.SelectedPlayerIndex.Value, "Avatar Laser Wars 2 Save", key);
            _game.SaveDevice.PromptForReselect = false;
            // Disconnects go to SaveDevice_DeviceDisconnected, and adding the device to Components
            // lets the game update it.
            _game.SaveDevice.DeviceDisconnected += new EventHandler<SaveDeviceEventArgs>(SaveDevice_DeviceDisconnected);
            _game.Components.Add(_game.SaveDevice);
            _game.SaveDevice.PromptForDevice(
                delegate(bool success)
                {
                    // The callback runs before the wait screen is removed.
                    callback(success);
                    wait.PopMe();
                });
        }

    }
}
