/*
 * Runs a networked match screen: it loads the arena assets, checks the saved loadout, builds the
 * render passes and UI stack, and then each frame drives the post-processing, the minimap and the
 * floating name tags. Construct it with a game and local player, then call Initialize once before
 * it is updated, drawn or given players; OnUpdate, the switch methods and both draw handlers all
 * depend on objects Initialize creates. The view chain renders the world and first-person hands
 * into render targets owned by postProcessView, which composes the final image. The two AfterDraw
 * handlers share a lazily created SpriteBatch, which the scene handler creates and the minimap
 * handler only uses. _uiGroup is a stack of menus; whether the HUD is on top of it decides which
 * bloom settings OnUpdate applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARAVAN;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using DRARAVAN.Drawing.UI;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.Timers;
using DRARAVAN.Drawing.Collision;
using DRARAVAN.AvatarLaserWars2.Environment;
using Microsoft.Xna.Framework.Audio;
using DRARAVAN.Audio;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;

namespace DRARAVAN.AvatarLaserWars2
{
    /// <summary>
    /// Holds two children, the 3D scene screen and the UI group, plus every view and menu the match
    /// uses; the menus are pushed onto _uiGroup by the Show methods and the in-game menu handler.
    /// </summary>
    public class GameScreen : ScreenGroup
    {
        /// <summary>
        /// This total and PowerUpSpawnPointTotal only size the arrays the fields start with;
        /// GenerateSpawnPoints replaces both arrays with ones sized by the matching bones it finds,
        /// so the final counts can differ.
        /// </summary>
        public const int SpawnPointTotal = 50;

        public const int PowerUpSpawnPointTotal = 200;

        private AvatarLaserWars2Game _game;

        private Player _localPlayer;

        /// <summary>
        /// mainView and _fpsView both draw into postProcessView.OffScreenTarget; the camera switch
        /// methods retarget mainView and turn _fpsView on or off.
        /// </summary>
        private CameraView mainView,//rendering enviroment
            _fpsView;//rendering 1st person gun

        public PostProcessView postProcessView;
                
        public bool FreeFlyCameraEnabled = false;
        public float FlashBloomThreshold = 0.6f;

        public PerspectiveCamera FreeFlyCamera = new PerspectiveCamera();
        /// <summary>
        /// Full-health bloom values; OnUpdate blends from the Death values below toward these by
        /// HUD.PlayerHealth.
        /// </summary>
        public float BloomSaturation = 1, BaseSaturation = 1, BloomThreshold = 0.25f, BlurAmount = 4;

        public float BloomIntensity = 1.25f, BaseIntensity = 1f;

        public float DeathBloomSaturation = 0.1f, DeathBaseSaturation = 1, DeathBloomThreshold = 0.1f, DeathBlurAmount = 8;

        public float DeathBloomIntensity = 2f, DeathBaseIntesity = 0.3f;

        /// <summary>
        /// Flash and concussion values are the peak effect at the start of each status; OnUpdate
        /// eases from them back to the normal values over the last 3 seconds of the status timer.
        /// </summary>
        public float FlashBloomSaturation = 0.25f;

        public float FlashBloomIntensity = 20f;

        public float ConcussionBloomSaturation = 0.8f, ConcussionBloomThreshold = 0.2f, ConcussionBloomIntensity = 5f;

        /// <summary>
        /// The constructor advances this timer by the same 30 seconds it is created with, which
        /// leaves it expired at start, so OnUpdate ignores it until it is restarted.
        /// </summary>
        public OneShotTimer MicroGravTimer = new OneShotTimer(TimeSpan.FromSeconds(30));

       
        public AvatarVerifyView AvatarVerifier;

        /// <summary>
        /// Stack of UI screens drawn above the scene; its CurrentScreen being the HUD switches
        /// OnUpdate between gameplay bloom and menu bloom.
        /// </summary>
        public ScreenGroup _uiGroup = new ScreenGroup(true);

        private PrimaryWeaponScreen _primaryWeaponScreen = new PrimaryWeaponScreen();

        private SidearmScreen _sidearmScreen = new SidearmScreen();

        #region GrenadeScreens
        private LethalGrenadeScreen _lethalGrenadeScreen = new LethalGrenadeScreen();
        private TacticalGrenadeScreen _tacticalGrenadeScreen = new TacticalGrenadeScreen();
        #endregion

        private ControllerScreen _controllerScreen;
        private SettingsMenu _settingsMenu;

        public Scene _fpsScene;
        public Scene mainScene;//this draws the environment
        
        #region game environment models

        /// <summary>
        /// These static fields load through AvatarLaserWars2Game.Instance.Content the first time
        /// GameScreen is used, so that instance and its content manager must already exist by then.
        /// All of them are shared by every GameScreen.
        /// </summary>
        private static Model arenaSpawns = AvatarLaserWars2Game.Instance.Content.Load<Model>(@"Environment\BaseNodes");

        private static Model arenaVisual = AvatarLaserWars2Game.Instance.Content.Load<Model>(@"Environment\BaseVisual");

        private static Model arenaAlpha = AvatarLaserWars2Game.Instance.Content.Load<Model>(@"Environment\BaseAlpha");

        private static Model arenaadd = AvatarLaserWars2Game.Instance.Content.Load<Model>(@"Environment\BaseAdditive");

        /// <summary>
        /// Collision tree for the arena; Initialize passes it to World, and the name tag checks
        /// later reach it again as _environment._collsion.
        /// </summary>
        private static BSPTree arenaCollsion = AvatarLaserWars2Game.Instance.Content.Load<BSPTree>(@"Environment\BaseCol");

        private static BSPTree arenaRailings = AvatarLaserWars2Game.Instance.Content.Load<BSPTree>(@"Environment\CatwalkRailings");

        private static TextureCube nightSkyTexture = AvatarLaserWars2Game.Instance.Content.Load<TextureCube>(@"Environment\NightSky");

        private static Effect skySphereEffect = AvatarLaserWars2Game.Instance.Content.Load<Effect>("SkySphere");

        public World _environment;

        #endregion
        /// <summary>
        /// Declared as Screen but assigned an EquipScreenGroup in Initialize.
        /// </summary>
        private Screen _equipScreen;

        private PerksMenu _perksMenu;

        private KillStreaksMenu _killstreaksMenu;

        private ColorScreen _colorScreen;

        private SummaryScreen _summaryScreen;

        private InGameMenu _inGameMenu;

        private InGameHUD _inGameUI;

        private SkySphere _sky;

        /// <summary>
        /// 150 by 150 target that minimapView clears and minimap drawing fills; created in
        /// Initialize.
        /// </summary>
        public RenderTarget2D _minimapTarget;

        private Sprite _mapBackground, 
            _mapOverlay, 
            _mapStencil, 
            _playerIndicator,
            _blipPlayerIndicator;

        /// <summary>
        /// preDistortView draws the world without distortion entities into the half-size target;
        /// preDistortfpsView then draws the hands over that image into postProcessView.Target1.
        /// </summary>
        private CameraView preDistortView,
            preDistortfpsView;//rendering distorted 1st person gun

        /// <summary>
        /// Half the back buffer in each dimension; it is also handed to ReactorCore through
        /// WorldEnvMap.
        /// </summary>
        private RenderTarget2D _renderTargetPreDistortNoHands;

        /// <summary>
        /// Created on the first scene AfterDraw; the minimap handler returns early while it is
        /// still null.
        /// </summary>
        private SpriteBatch spriteBatch;

        /// <summary>
        /// Index of the one teammate whose line of sight is tested this frame; gameScreen_AfterDraw
        /// advances it each frame.
        /// </summary>
        private int friendToUpdate;

        /// <summary>
        /// Configured in Initialize as a multiply blend for the minimap stencil.
        /// </summary>
        private BlendState multiplyState = new BlendState();

        public DRARAVAN.AvatarLaserWars2.UI.InGameHUD HUD
        {
            get { return _inGameUI; }
        }
        
        public DRARAVAN.AvatarLaserWars2.UI.SummaryScreen SummaryScreen
        {
            get { return _summaryScreen; }
        }

        /// <summary>
        /// Gets a texture how the world looks at the exact point of the player without his avatar
        /// </summary>
        public Texture2D WorldEnvMap
        {
            get
            {
                return _renderTargetPreDistortNoHands;
            }
        }

        /// <summary>
        /// Passes through to postProcessView, which Initialize creates, so reading this before
        /// Initialize throws NullReferenceException.
        /// </summary>
        public Texture2D LastFrame
        {
            get 
            {
                return postProcessView.LastFrame;
            }
        }

        /// <summary>
        /// Both arrays are replaced wholesale by GenerateSpawnPoints during Initialize.
        /// </summary>
        public SpawnPoint[] _spawnPoints = new SpawnPoint[SpawnPointTotal];
        public Vector3[] _powerUpSpawnPoints = new Vector3[PowerUpSpawnPointTotal];

        Random rand = new Random();

        public ALWAvatarLightManager AvatarLighting;


        /// <summary>
        /// Only stores the game and player; all scene and UI objects are created later in
        /// Initialize.
        /// </summary>
        public GameScreen(AvatarLaserWars2Game game, Player localPlayer)
            : base(false)
        {
            _game = game;

            _localPlayer = localPlayer;
            
            MicroGravTimer.Update(TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Restores normal gravity when the microgravity timer runs out, then sets this frame's
        /// post-process values from health, flash and concussion state before the base update.
        /// </summary>
        protected override void OnUpdate(DRARAVANGame game, GameTime gameTime)
        {
            if (!MicroGravTimer.Expired)
            {
                MicroGravTimer.Update(gameTime.ElapsedGameTime);

                // Checked again after the update so the restore runs only on the frame the timer
                // crosses expiry, not on every later frame.
                if (MicroGravTimer.Expired)
                {

                    SoundManager.Instance.PlayInstance("PowerUp");
                    // Resets every gamer whose Tag holds a Player, local and remote alike; this
                    // needs CurrentNetworkSession to be non-null at that moment.
                    for (int i = 0; i < _game.CurrentNetworkSession.AllGamers.Count; ++i)
                    {
                        NetworkGamer gmr = _game.CurrentNetworkSession.AllGamers[i];

                        if (gmr.Tag != null)
                        {
                            Player player = (Player)gmr.Tag;

                                player.Gravity = BasicPhysics.Gravity;


                        }
                    }

                }


            }

            //update bloom settings
                if (_uiGroup.CurrentScreen == HUD)
                {
                    // PlayerHealth is the lerp weight, so 0 gives the Death values and 1 the
                    // normal ones; at 0.5 BloomSaturation becomes 0.55 and BloomIntensity becomes
                    // 1.625.
                    postProcessView.BloomSaturation = MathHelper.Lerp(DeathBloomSaturation, BloomSaturation, HUD.PlayerHealth);
                    postProcessView.BloomThreshold = MathHelper.Lerp(DeathBloomThreshold, BloomThreshold, HUD.PlayerHealth);
                    postProcessView.BlurAmount = MathHelper.Lerp(DeathBlurAmount, BlurAmount, HUD.PlayerHealth);
                    postProcessView.BloomIntensity = MathHelper.Lerp(DeathBloomIntensity, BloomIntensity, HUD.PlayerHealth);
                    postProcessView.BaseIntensity = MathHelper.Lerp(DeathBaseIntesity, BaseIntensity, HUD.PlayerHealth);
                    postProcessView.BaseSaturation = MathHelper.Lerp(DeathBaseSaturation, BaseSaturation, HUD.PlayerHealth);

                    if (!_localPlayer.FlashTimer.Expired)
                    {
                        float percent = 0;

                        // Time left on the flash; the fade only starts once fewer than 3 seconds
                        // remain.
                        TimeSpan FlashTimer = _localPlayer.FlashTimer.MaxTime - _localPlayer.FlashTimer.ElaspedTime;

                        if(FlashTimer < TimeSpan.FromSeconds(3))
                        {
                            // percent stays 0 while more than 3 seconds remain and climbs to 1 as
                            // the timer ends; with 1.5 seconds left it is 0.5, so Deafness and the
                            // ear-ring volume are both 0.5.
                            percent = (1 - ((float)FlashTimer.TotalSeconds / 3));

                            SoundManager.Instance.SetGlobalVarible("Deafness", 1 - percent);

                            _game.EarRingSound.SetVolume(1 - percent);
                        }

                        // Min and Max keep whichever of the health-based and flash values is
                        // stronger, so a flash can only deepen the effect: lower saturation and
                        // threshold, higher intensity (20 at percent 0).
                        postProcessView.BloomSaturation = Math.Min(postProcessView.BloomSaturation, MathHelper.Lerp(FlashBloomSaturation, BloomSaturation, percent));

                        postProcessView.BloomThreshold = Math.Min(postProcessView.BloomThreshold, MathHelper.Lerp(FlashBloomThreshold, BloomThreshold, percent));
                        postProcessView.BloomIntensity = Math.Max(postProcessView.BloomIntensity, MathHelper.Lerp(FlashBloomIntensity, BloomIntensity, percent));
                    }
                    else
                    {
                        // Cleared every frame the flash is not active, so the deafness variable
                        // drops straight to 0 when the timer expires.
                        SoundManager.Instance.SetGlobalVarible("Deafness", 0);
                    }

                    if (!_localPlayer.ConcussionTimer.Expired)
                    {
                        float percent = 0;

                        TimeSpan ConcussionTimer = _localPlayer.ConcussionTimer.MaxTime - _localPlayer.ConcussionTimer.ElaspedTime;

                        if (ConcussionTimer < TimeSpan.FromSeconds(3))
                        {
                            // Same 3-second fade as the flash; with 0.6 seconds left percent is
                            // 0.8 and Stunned is 0.2.
                            percent = (1 - ((float)ConcussionTimer.TotalSeconds / 3));

                            SoundManager.Instance.SetGlobalVarible("Stunned", 1 - percent);
                        }

                        // Runs after the flash block, so with both statuses active each setting
                        // keeps the strongest of health, flash and concussion.
                        postProcessView.BloomSaturation = Math.Min(postProcessView.BloomSaturation, MathHelper.Lerp(ConcussionBloomSaturation, BloomSaturation, percent));

                        postProcessView.BloomThreshold = Math.Min(postProcessView.BloomThreshold, MathHelper.Lerp(ConcussionBloomThreshold, BloomThreshold, percent));
                        postProcessView.BloomIntensity = Math.Max(postProcessView.BloomIntensity, MathHelper.Lerp(ConcussionBloomIntensity, BloomIntensity, percent));
                    }
                    else
                    {
                        SoundManager.Instance.SetGlobalVarible("Stunned", 0);
                    }
                }
                else
                {
                    // Any screen above the HUD, such as a menu or the summary, gets fixed
                    // heavy-blur values regardless of health; the flash and concussion blocks, and
                    // so the sound variables, are skipped while it is up.
                    postProcessView.BloomSaturation = BloomSaturation;
                    postProcessView.BloomThreshold = 0;
                    postProcessView.BlurAmount = 12;
                    postProcessView.BaseIntensity = 0;
                    postProcessView.BloomIntensity = 2;
                    postProcessView.BaseSaturation = 1;
                }

            // The ScreenGroup base update runs last, after this frame's post-process values are
            // set.
            base.OnUpdate(game, gameTime);
        }

        public void ShowInGameMenu()
        {
            // Pushing onto _uiGroup covers the HUD, which also switches OnUpdate to the menu bloom
            // values.
            _uiGroup.PushScreen(_inGameMenu);
        }

        public void ShowSummaryScreen()
        {
            // Guards against stacking a second copy; scores are refreshed only when the screen is
            // actually pushed.
            if (!_uiGroup.Contains(_summaryScreen))
            {
                _summaryScreen.PopulatePlayerScores();

                _uiGroup.PushScreen(_summaryScreen);
            }
        }

        /// <summary>
        /// Each of these Show methods pushes a screen created beforehand; the menu fields are only
        /// assigned in Initialize.
        /// </summary>
        public void ShowPrimaryWeaponScreen()
        {
            _uiGroup.PushScreen(_primaryWeaponScreen);
        }

        public void ShowSidearmScreen()
        {
            _uiGroup.PushScreen(_sidearmScreen);
        }

        public void ShowLethalGrenadeScreen()
        {
            _uiGroup.PushScreen(_lethalGrenadeScreen);
        }

        public void ShowTacticalGrenadeScreen()
        {
            _uiGroup.PushScreen(_tacticalGrenadeScreen);
        }

        public void ShowPerksScreen()
        {
            _uiGroup.PushScreen(_perksMenu);
        }

        public void ShowKillstreaksMenu()
        {
            _uiGroup.PushScreen(_killstreaksMenu);
        }

        public void ShowColorScreen()
        {
            _uiGroup.PushScreen(_colorScreen);
        }

        public void ShowEquipScreen()
        {
            _uiGroup.PushScreen(_equipScreen);
        }

        public void ShowUIDialog(string title, string message, bool drawbehind)
        {
            // The dialog is built with no button list, the game's dialog image and small font;
            // drawbehind is passed through unchanged.
            DialogScreen dialog = new DialogScreen(title, message, null, false,
            _game.DialogScreenImage, _game._smallFont, drawbehind);
            dialog.TitlePadding = new Vector2(55, 15);
            dialog.DescriptionPadding = new Vector2(25, 35);
            dialog.ButtonsPadding = new Vector2(25, 20);
            dialog.ClickSound = "Click";
            dialog.OpenSound = "Popup";
            _uiGroup.ShowDialogScreen(dialog, null);
            
        }



        /// <summary>
        /// Leaves _game and _localPlayer unset, so Initialize and OnUpdate need the other
        /// constructor.
        /// </summary>
        public GameScreen() :
            base(false)
        { 
        
        
        }

        /// <summary>
        /// Order matters here: the loadout is corrected first, the pre-distortion target exists
        /// before ReactorCore takes it, spawn points come from the node model before World is
        /// built, and postProcessView is created before the camera views that draw into its
        /// targets.
        /// </summary>
        public void Initialize()
        {
            _summaryScreen = new SummaryScreen();
            
            _perksMenu = new PerksMenu(_game);

            _killstreaksMenu = new KillStreaksMenu(_game);

            _colorScreen = new ColorScreen();

            #region Ensure player has equiped properly
            // A saved primary weapon that is no longer unlocked falls back to the assault rifle.
            if (!_primaryWeaponScreen.GunUnlocked(GunClass.GetGunType(_game.PlayerStats.PrimaryWeapon)))
            {
                _game.PlayerStats.PrimaryWeapon = GunID.AssaultRifle;
            }

            if (!_primaryWeaponScreen.GunUnlocked(GunClass.GetGunType(_game.PlayerStats.PrimaryWeapon)))
            {
                _game.PlayerStats.PrimaryWeapon = GunID.AssaultRifle;
            }

            // The sidearm is always forced to the pistol, whatever was saved.
            if (_game.PlayerStats.Sidearm != GunID.Pistol)
            {
                _game.PlayerStats.Sidearm = GunID.Pistol;
            }

            if (!_lethalGrenadeScreen.GrenadeUnlocked(_game.PlayerStats.LethalGrenade))
            {
                _game.PlayerStats.LethalGrenade = GrenadeTypes.Normal;
            }

            // A locked tactical grenade becomes Flash when Flash is unlocked, otherwise None; the
            // perk below follows the same pattern with ClipSize.
            if (!_tacticalGrenadeScreen.GrenadeUnlocked(_game.PlayerStats.TacticalGrenade))
            {
                if (!_tacticalGrenadeScreen.GrenadeUnlocked(GrenadeTypes.Flash))
                {
                    _game.PlayerStats.TacticalGrenade = GrenadeTypes.None;
                }
                else
                {
                    _game.PlayerStats.TacticalGrenade = GrenadeTypes.Flash;
                }
            }

            if (!_perksMenu.PerkUnlocked(_game.PlayerStats.Perk))
            {
                if (!_perksMenu.PerkUnlocked(Perks.ClipSize))
                {
                    _game.PlayerStats.Perk = Perks.None;
                }
                else
                {
                    _game.PlayerStats.Perk = Perks.ClipSize;
                }
            }

            // Removing at i shifts later items down, so --i makes the next pass re-check the same
            // index; with [A, B, C] and B locked, B is removed at i = 1 and C is checked next at i
            // = 1.
            for (int i = 0; i < _game.PlayerStats.KillstreaksList.Count; ++i)
            {
                if (!_killstreaksMenu.KillStreakUnlocked(_game.PlayerStats.KillstreaksList[i]))
                {
                    _game.PlayerStats.KillstreaksList.RemoveAt(i);
                    --i;
                }
            }
            #endregion

            PresentationParameters pp = _game.GraphicsDevice.PresentationParameters;
            // With a 1280 by 720 back buffer this target is 640 by 360, and it keeps the back
            // buffer's color and depth formats.
            _renderTargetPreDistortNoHands = new RenderTarget2D(_game.GraphicsDevice,
                pp.BackBufferWidth / 2, pp.BackBufferHeight / 2, false,
                pp.BackBufferFormat, pp.DepthStencilFormat, 1, RenderTargetUsage.DiscardContents);

            #region minimap stencil multiply blend state

            // Result = source × 0 + destination × source color, so the stencil keeps the minimap
            // where it is white and blacks it out where it is black.
            multiplyState.ColorBlendFunction = BlendFunction.Add;
            multiplyState.ColorSourceBlend = Blend.Zero;
            multiplyState.ColorDestinationBlend = Blend.SourceColor;

            #endregion


            _mapBackground = _game._uiSprites["MapBackground"];
            _playerIndicator = _game._uiSprites["Indicator"];
            _blipPlayerIndicator = _game._uiSprites["BlipIndicator"];
            _mapOverlay = _game._uiSprites["MapOverlay"];
            _mapStencil = _game._uiSprites["MapStencil"];


            #region world and bsp loading

            // Spawn and power-up positions are read from the PS_ and IS_ bones of the node model.
            GenerateSpawnPoints(arenaSpawns);
        
            // The reactor core receives the half-size pre-distortion render target as its
            // environment texture.
            ReactorCore core = new ReactorCore(WorldEnvMap);
            _environment = new World(arenaVisual, arenaAlpha, arenaCollsion, arenaRailings, arenaadd, arenaSpawns, core);

            // The looping core sound is positioned at the core so it plays from that point in the
            // arena.
            AudioEmitter emitter = new AudioEmitter();
            emitter.Position = core.LocalPosition;
            

            SoundManager.Instance.PlayInstance("Core", emitter);
            // Avatar lighting is built against the arena collision tree that World holds.
            AvatarLighting = new ALWAvatarLightManager(_environment._collsion);
            #endregion

            #region Mini Map Setup

            _minimapTarget = new RenderTarget2D(_game.GraphicsDevice, 150, 150);

            #endregion
            
            #region screen initialize

            // All menus and the HUD are created here, after the game exists, and are reused for
            // the whole match.
            _controllerScreen = new ControllerScreen(_game, true);
            _settingsMenu = new SettingsMenu(_game);
            _inGameUI = new InGameHUD(_game);

            _equipScreen = new EquipScreenGroup(_game);

            _inGameMenu = new InGameMenu(_game);

            #region subscribe to event
            _inGameMenu.MenuItemSelected += new EventHandler<SelectedMenuItemArgs>(_inGameMenu_MenuItemSelected);
            #endregion

            #endregion

            #region scene/view setup
            //game wide scene seup
            SceneScreen _gameScene = new SceneScreen(false, false);
            // The UI group is pushed after the scene screen, placing it above the scene in this
            // group's stack.
            this.PushScreen(_gameScene);
            this.PushScreen(_uiGroup);

            // The HUD sits at the bottom of the UI stack, and the summary screen is pushed over it
            // straight away, so the match opens on the summary.
            _uiGroup.PushScreen(_inGameUI);

            ShowSummaryScreen();

            // Name tags are drawn after the scene each frame; this handler also creates the shared
            // SpriteBatch.
            _gameScene.AfterDraw += new EventHandler<DrawEventArgs>(gameScreen_AfterDraw);

            mainScene = new Scene();
            _gameScene.Scenes.Add(mainScene);
            // The free-fly camera lives in the main scene so SwitchFreeFlyCameras can aim the
            // views at it.
            mainScene.Children.Add(FreeFlyCamera);

            _sky = new SkySphere(_game.GraphicsDevice, 500, Vector3.Zero, 20, skySphereEffect, nightSkyTexture);

            _sky.DrawPriority = -10;

            mainScene.Children.Add(_environment);
            mainScene.Children.Add(_localPlayer);

            // The local player's body and avatar are hidden; the first-person hands come from
            // AvatarHandsCamera in the fps scene.
            _localPlayer.Visible = false;
            _localPlayer.Avatar.Visible = false;

            _localPlayer.Children.Add(_sky);


            // Renders into the minimap target with a dark blue clear; its AfterDraw paints the map
            // sprites over that.
            View minimapView = new View(_minimapTarget);
            minimapView.BackgroundColor = new Color(0, 10, 53);

            _gameScene.Views.Add(minimapView);
            minimapView.AfterDraw +=new EventHandler<DrawEventArgs>(minimapView_AfterDraw);

            postProcessView = new PostProcessView(_game, null);

            //fps scene setup
            _fpsScene = new Scene();
            _gameScene.Scenes.Add(_fpsScene);
            
            _localPlayer.FPSMode = true;

            _localPlayer.SetupFrontCamera();

            // A 0.1 near plane lets geometry very close to the first-person camera still render.
            _localPlayer.FPSCamera.NearPlane = 0.1f;

            //main camera view
            preDistortView = new CameraView(_renderTargetPreDistortNoHands, _localPlayer.FPSCamera,
                new FilterCallback<Entity>(CameraView.FilterDistortions));

            // preDistortfpsView uses the world-only image as its background and adds the hands;
            // mainView and _fpsView draw the complete world and hands into OffScreenTarget.
            preDistortfpsView = new CameraView(postProcessView.Target1, _localPlayer.AvatarHandsCamera,
                new FilterCallback<Entity>(CameraView.FilterDistortions));

            preDistortfpsView.BackgroundImage = _renderTargetPreDistortNoHands;

            mainView = new CameraView(postProcessView.OffScreenTarget, _localPlayer.FPSCamera);
            
            _fpsView = new CameraView(postProcessView.OffScreenTarget, _localPlayer.AvatarHandsCamera);


            //avatar verify
            #region avatar verify view
            AvatarVerifier = new AvatarVerifyView(_game.GraphicsDevice);
            // Views are added in dependency order: the avatar check and minimap first, then the
            // pre-distortion world and hands, the main and fps passes, and the post-process view
            // last so it reads targets already filled this frame.
            _gameScene.Views.Add(AvatarVerifier);
            #endregion
            #region Additional Views

            _gameScene.Views.Add(preDistortView);
            _gameScene.Views.Add(preDistortfpsView);
            _gameScene.Views.Add(mainView);
            _gameScene.Views.Add(_fpsView);
            _gameScene.Views.Add(postProcessView);
            #endregion

            #endregion
        }


        /// <summary>
        /// Reports true before Initialize, while _fpsView is still null.
        /// </summary>
        public bool FPSViewEnabled
        {
            get
            {
                if (_fpsView == null)
                    return true;

                return _fpsView.Enabled;
            }
        }

        /// <summary>
        /// Toggles between first person (hands pass on, FPS camera) and the player's front camera
        /// (hands pass off, hands camera cleared).
        /// </summary>
        public void SwitchCameras()
        {
            if(_fpsView.Enabled)
            {
                _fpsView.Enabled = false;
                mainView.Camera = _localPlayer._frontCamera;
                preDistortView.Camera = _localPlayer._frontCamera;

                preDistortfpsView.Camera = null;

                _localPlayer.FPSMode = false;
            }
            else
            {
                _fpsView.Enabled = true;
                mainView.Camera = _localPlayer.FPSCamera;
                preDistortView.Camera = _localPlayer.FPSCamera;

                preDistortfpsView.Camera = _localPlayer.AvatarHandsCamera;

                _localPlayer.FPSMode = true;
            }
        }

        /// <summary>
        /// Same toggle as SwitchCameras but with the free-fly camera; it also hides the title-safe
        /// area while flying. Switching back always returns to first person.
        /// </summary>
        public void SwitchFreeFlyCameras()
        {
            if (_fpsView.Enabled)
            {
                _fpsView.Enabled = false;
                mainView.Camera = FreeFlyCamera;
                preDistortView.Camera = FreeFlyCamera;

                preDistortfpsView.Camera = null;

                _localPlayer.FPSMode = false;
                FreeFlyCameraEnabled = true;
                _game.ShowTitleSafeArea = false;
            }
            else
            {
                _fpsView.Enabled = true;
                mainView.Camera = _localPlayer.FPSCamera;
                preDistortView.Camera = _localPlayer.FPSCamera;

                preDistortfpsView.Camera = _localPlayer.AvatarHandsCamera;

                _localPlayer.FPSMode = true;
                FreeFlyCameraEnabled = false;
                _game.ShowTitleSafeArea = true;
            }
        }

        /// <summary>
        /// Signed difference of the two directions' atan2 angles; for v1 = (1, 0) and v2 = (0, 1)
        /// the result is 90 degrees.
        /// </summary>
        private static Angle AngleRotationBetween(Vector2 v1, Vector2 v2)
        {
            return Angle.ATan2(v2.Y, v2.X) - Angle.ATan2(v1.Y, v1.X);
        }

        /// <summary>
        /// Draws a map that rotates around the local player, whose spot stays at the center of the
        /// target, then blips for other players, then an overlay and a multiply stencil.
        /// </summary>
        void minimapView_AfterDraw(object sender, DrawEventArgs e)
        {
            if (spriteBatch == null)
                return;

            // While an ECM grenade is active nothing is drawn, so the target shows only its
            // background color.
            if (!HUD.ECMGrenadeTimer.Expired)
                return;

            const float DrawScale = 0.5f;

            spriteBatch.Begin();

            // Map from world space into minimap space
            Vector2 worldMin = new Vector2(-1400, -689.8f) * 0.05f;
            // The bounds are scaled by 0.05; worldSize comes out to about 123.68 by 123.33.
            Vector2 worldMax = new Vector2(1073.6f, 1776.8f) * 0.05f;

            Vector2 minimapCenter = new Vector2(
                _minimapTarget.Width / 2, _minimapTarget.Height / 2);

            Vector2 worldSize = worldMax - worldMin;

            // Pixels of the half-scale map sprite per world unit on X and Z; for a 512-pixel-wide
            // background X is 0.5 × 512 / 123.68, about 2.07. Y is left at 1 because only X and Z
            // are used.
            Vector3 minimapScale = new Vector3(
                DrawScale * _mapBackground.Width / worldSize.X,
                1,
                DrawScale * _mapBackground.Height / worldSize.Y);

            Vector3 worldCenter = new Vector3(worldMin.X, 0, worldMin.Y);

            // The local player's offset from the world minimum, in scaled map pixels, taken from X
            // and Z.
            Vector3 playerPosLocal = (_game.LocalPlayer.LocalPosition - worldCenter) * minimapScale;

            Vector2 playerPos = new Vector2(playerPosLocal.X, playerPosLocal.Z);


            Matrix localMatrix = _game.LocalPlayer.WorldToLocal;//transform for other players to apply against (makes draw everything relative to players position)

            // The angle from the player's forward direction, with Z negated, to (0, 1), so the map
            // turns to keep the player's facing pointing up.
            Angle rot = AngleRotationBetween(
                new Vector2(localMatrix.Forward.X, -localMatrix.Forward.Z),
                new Vector2(0, 1));

            // The origin is playerPos divided back by DrawScale into unscaled sprite pixels, so
            // once scaled the player's spot on the map lands at minimapCenter.
            spriteBatch.Draw(_mapBackground, minimapCenter,
                Color.White, rot, playerPos / DrawScale, DrawScale, SpriteEffects.None, 0);

            spriteBatch.End();

            // Additive blending lets overlapping player icons brighten each other instead of
            // hiding one another.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);//blend so all the colors of players overlay is additive

            // The local marker is drawn unrotated at the center because the map itself carries the
            // rotation.
            spriteBatch.Draw(_playerIndicator, minimapCenter,
                    Color.White, Angle.Zero, new Vector2(
                        _playerIndicator.Width / 2, _playerIndicator.Height / 2));


            for (int i = 0; i < _game.CurrentNetworkSession.RemoteGamers.Count; i++)
            {
                Player player = _game.CurrentNetworkSession.RemoteGamers[i].Tag as Player;//retrieve remote player info


                

                if (player != null && !player.Dead)//if player info exists and hes not dead.
                {

                    // Teammates always get a full arrow; enemies get one only while advanced radar
                    // is on and they are not jamming it.
                    if ((HUD.AdvRadarEnabled && !player.UAVJammerEnabled) || player.Team == _localPlayer.Team)
                    {

                        //Relative to local player draw local enemy player
                        Matrix drawMatrix = player.LocalToWorld * localMatrix;//world space calc

                        // Multiplying by the local player's WorldToLocal gives the other player's
                        // position relative to the local player, already turned to match the
                        // rotated map.
                        Vector3 drawPosLocal = drawMatrix.Translation * minimapScale;//apply minimap scaling + set translated position
                        Vector2 drawPos = new Vector2(drawPosLocal.X, drawPosLocal.Z);//convert to 2D vector

                        Angle drawRot = AngleRotationBetween(
                            new Vector2(drawMatrix.Forward.X, -drawMatrix.Forward.Z),
                            new Vector2(0, 1));//calculate rotaion

                        #region shrinking radar
                        Color drawColored = Color.Red;

                        TimeSpan adRadarTimer = HUD.AdvRadarTimer.ElaspedTime;
                        // In the window from 42 to 45 seconds of advanced radar the red arrow
                        // fades; at 43.5 seconds opacity is (45 − 43.5) / 3 = 0.5.
                        if ((float)adRadarTimer.TotalSeconds >= 42)
                        {
                            float opacity = (45 - (float)HUD.AdvRadarTimer.ElaspedTime.TotalSeconds) / 3;
                            drawColored = new Color(opacity, 0, 0, opacity);
                        }

                        #endregion
                        spriteBatch.Draw(_playerIndicator, minimapCenter + drawPos,
                            player.Team == _localPlayer.Team ? Color.LimeGreen : drawColored, drawRot, new Vector2(
                                _playerIndicator.Width / 2, _playerIndicator.Height / 2));//draw enemy position
                    }
                    else if (player.drawUAVlocation || (HUD.UAVenabled && !player.UAVJammerEnabled))
                    {//Draw UAV stuff instead of regular radar


                        //Relative to local but not drawn
                        Matrix drawMatrix = player.UAVLocalToWorld * localMatrix;//world space calc

                        // Blips use the separately stored UAVLocalToWorld position rather than the
                        // player's current transform.
                        Vector3 drawPosLocal = drawMatrix.Translation * minimapScale;//appy minimap scaling
                        Vector2 drawPos = new Vector2(drawPosLocal.X, drawPosLocal.Z);//convert to 2d vector

                        

                        Color drawColored;

                        //swap between team visual and gun fired UAV accordingly
                        #region team visual flash
                        if ((player.gunFiredUAVtimer.Expired || player.Perk == Perks.Silencer) && player.teamVisualUAVtimer.Expired)
                        {
                            // With no recent event, fully transparent; for Silencer players a
                            // gunshot never counts, only the team-visual timer.
                            drawColored = new Color(0, 0, 0, 0);
                        }
                        else
                        {
                            float opacity;
                            // Picks the more recent of the two events (smaller elapsed time), or
                            // always team visual for Silencer. The opacity saw-tooths from 1 to 0
                            // every 3 seconds: at 4 seconds it is 1 − 1/3, about 0.67.
                            if (player.Perk == Perks.Silencer || (player.teamVisualUAVtimer.ElaspedTime < player.gunFiredUAVtimer.ElaspedTime))
                            {
                                opacity = 1 - ((float)player.teamVisualUAVtimer.ElaspedTime.TotalSeconds % 3 / 3);
                            }
                            else
                            {
                                opacity = 1 - ((float)player.gunFiredUAVtimer.ElaspedTime.TotalSeconds % 3 / 3);
                            }
                            drawColored = new Color(opacity, 0, 0, opacity);
                        }
                        #endregion

                        //Dont draw regular UAV if exists already (methods allow better handling of UAV regular radar icon)
                        if (HUD.UAVenabled && !player.UAVJammerEnabled)
                        {
                            #region active UAV flash
                            // An active UAV pulses on its own 3-second cycle; both colors are
                            // red-only, so comparing R keeps the brighter of the two.
                            float uopacity = 1 - ((float)HUD.UAVTimer.ElaspedTime.TotalSeconds % 3 / 3);
                            Color drawnUavColor = new Color(uopacity, 0, 0, uopacity);
                            if (drawnUavColor.R > drawColored.R)
                            {
                                drawColored = drawnUavColor;
                            }

                            #endregion
                        }

                        // Blips are drawn without rotation since they only mark position.
                        spriteBatch.Draw(_blipPlayerIndicator, minimapCenter + drawPos,
                                drawColored, Angle.Zero, new Vector2(
                                        _playerIndicator.Width / 2, _playerIndicator.Height / 2));//draw enemy position
                    }
                }
            }

            // The overlay covers the whole target inside the additive batch.
            spriteBatch.Draw(_mapOverlay,
                new Rectangle(0, 0, _minimapTarget.Width, _minimapTarget.Height),
                Color.White);

            spriteBatch.End();

            // The stencil is multiplied over everything drawn so far, clipping the minimap's
            // shape.
            spriteBatch.Begin(SpriteSortMode.Deferred, multiplyState);

            spriteBatch.Draw(_mapStencil,
                new Rectangle(0, 0, _minimapTarget.Width, _minimapTarget.Height),
                Color.White);

            spriteBatch.End();

        }

        public void AddPlayer(Player player)
        {
            // The avatar is checked, and the player is added to the main scene hidden.
            AvatarVerifier.VerifyAvatar(player.Avatar);

            mainScene.Children.Add(player);
            player.Visible = false;
        }

        

        /// <summary>
        /// Gets the spawn point farthest from the visible players of other teams.
        /// </summary>
        public SpawnPoint GetRandomSpawnPoint()
        {
            // Picks the spawn point whose nearest visible enemy is farthest away: with point A's
            // nearest enemy at 10 and B's at 40, B wins. With no visible enemies every point
            // scores 99999, and since only a strictly larger score replaces the choice, index 0 is
            // returned. An empty array throws IndexOutOfRangeException.
            int bestChoice = 0;
            float bestDist = 0;

            for (int i = 0; i < _spawnPoints.Length; i++)
            {
                float minDist = 99999;

                // See how it compares against existing players
                for (int j = 0; j < _game.CurrentNetworkSession.AllGamers.Count; j++)
                {
                    NetworkGamer gmr = _game.CurrentNetworkSession.AllGamers[j];

                    if (gmr.Tag != null)
                    {
                        Player player = (Player)gmr.Tag;

                        // Make sure the player is not on our team.
                        if (player.Visible && player.Team != _localPlayer.Team)
                        {
                            float dist = Vector3.Distance(
                                _spawnPoints[i].Position, player.LocalPosition);

                            if (dist < minDist)
                                minDist = dist;
                        }
                    }
                }

                if (minDist > bestDist)
                {
                    bestDist = minDist;
                    bestChoice = i;
                }
            }

            return _spawnPoints[bestChoice];
        }

        /// <summary>
        /// Scans the model's bones: names starting PS_ become spawn points built from the bone
        /// transform, and names starting IS_ become power-up positions.
        /// </summary>
        private void GenerateSpawnPoints(Model model)
        {
            List<SpawnPoint> points = new List<SpawnPoint>();

            foreach (ModelBone bone in model.Bones)
            {
                if (bone.Name.StartsWith("PS_"))
                {
                    points.Add(new SpawnPoint(bone.Transform));
                }
            }

            _spawnPoints = points.ToArray();

            //New Power Up Spawns

            List<Vector3> powerups = new List<Vector3>();

            foreach (ModelBone bone in model.Bones)
            {
                if (bone.Name.StartsWith("IS_"))
                {
                    // Transforming the origin yields just the translation part of the bone
                    // transform.
                    powerups.Add(Vector3.Transform(Vector3.Zero, bone.Transform));
                }
            }

            _powerUpSpawnPoints = powerups.ToArray();
        }

        /// <summary>
        /// Projects each other player's name above their head into screen space and draws it with
        /// an outline, fading it by that player's NameTagTimer.
        /// </summary>
        void gameScreen_AfterDraw(object sender, DrawEventArgs e)
        {

            if (spriteBatch == null)
                spriteBatch = new SpriteBatch(e.Device);

            Viewport viewport = e.Device.Viewport;

            Rectangle titleSafeArea = viewport.TitleSafeArea;
            

            if (_game.CurrentNetworkSession != null)//only while there is a network session
            {


                //Create view matrix from the camera
                Matrix viewMatrix = mainView.Camera.View;

                // Uses whichever camera mainView currently has, so tags follow first-person, front
                // or free-fly mode.
                Matrix projectionMatrix = mainView.Camera.GetProjection(e.Device);

                Matrix viewProjectionMatrix = viewMatrix * projectionMatrix;

                spriteBatch.Begin();

                int friendCount = 0;

                for (int i = 0; i < _game.CurrentNetworkSession.AllGamers.Count; ++i)//go through every gamer in the session
                {

                    NetworkGamer gmr = _game.CurrentNetworkSession.AllGamers[i];

                    if (gmr.Tag != null && !gmr.IsLocal)//if tag not null (reg player) and its not local player
                    {
                        Player player = (Player)gmr.Tag;


                        #region nametag stuff
                        if (player.Team == (_localPlayer.Team))
                        {
                            // Only one teammate per frame gets a line-of-sight test, which can
                            // only turn the tag on; for teammates it is never turned off here.
                            if (friendCount == friendToUpdate)
                            {
                                // Both ends are raised 1 unit so the test line runs above floor
                                // level.
                                LineF3D testLine = new LineF3D(_localPlayer.LocalPosition + new Vector3(0, 1, 0), player.LocalPosition + new Vector3(0, 1, 0));//line between the 2 players

                                float? test = AvatarLaserWars2Game.Instance.GameScreen._environment._collsion.CollidesWith(testLine);//check collision along that line between
                                //bsp and players
                                if (test == null)
                                {
                                    player.DrawNametag = true;//if no collisions set draw name tag = true
                                }


                            }

                            friendCount++;

                        }
                        else
                        {
                            if (player.DrawNametag)
                            {

                                // For enemies the test only runs while the tag is shown, and it
                                // can only hide it; nothing here turns an enemy tag on.
                                LineF3D testLine = new LineF3D(_localPlayer.LocalPosition + new Vector3(0, 1, 0), player.LocalPosition + new Vector3(0, 1, 0));//if on other team and drawn name tag is true excecute collision test


                                float? test = AvatarLaserWars2Game.Instance.GameScreen._environment._collsion.CollidesWith(testLine);//test the line between the 2 players
                                if (test != null)
                                {
                                    player.DrawNametag = false;//if line colldes set name to not drawing
                                }


                            }
                        }


                        #endregion



                        // Tags are suppressed while an ECM grenade is active or the local player
                        // is flashed.
                        if (player.Visible && player.DrawNametag && HUD.ECMGrenadeTimer.Expired && _localPlayer.FlashTimer.Expired)//if this player is visible and name tag to draw
                        {
                            Vector3 nameTagBasePos = player.LocalPosition + new Vector3(0, 2, 0);//calc correct position using scene matrix

                            Vector4 projectedPos = Vector4.Transform(nameTagBasePos, viewProjectionMatrix);

                            // A positive clip Z keeps points in front of the camera, since those
                            // behind would flip when divided by W.
                            if (projectedPos.Z > 0)//if positive z
                            {
                                // The divide gives device coordinates in −1..1, which are mapped
                                // to 0..1 with Y flipped and then to pixels: (0, 0) becomes the
                                // screen center and (1, 1) the top-right corner.
                                Vector3 screenPos = new Vector3(projectedPos.X / projectedPos.W, projectedPos.Y / projectedPos.W, projectedPos.Z / projectedPos.W);

                                screenPos *= new Vector3(0.5f, -0.5f, 1f);
                                screenPos += new Vector3(0.5f, 0.5f, 0f);

                                screenPos *= new Vector3(e.Device.Viewport.Width, e.Device.Viewport.Height, 1);


                                // The size is halved and subtracted to center the text on the
                                // projected point.
                                Vector2 nameTagSize = _game._nameTagFont.MeasureString(gmr.Gamertag);//draw gamertags on correct

                                if (player.Team == _localPlayer.Team)
                                {
                                    //fade out for friends
                                    Color nameColor = Color.LightGreen;
                                    float nametagTime;
                                    // Teammate tags stay fully opaque for the first quarter of the
                                    // timer, then fade linearly; at 0.625 complete the factor is 1
                                    // − 0.375 / 0.75 = 0.5, giving alpha 127.
                                    if (player.NameTagTimer.PercentComplete <= .25f)
                                    {
                                        nametagTime = 1f;
                                    }
                                    else
                                    {
                                        nametagTime = 1.00f - ((player.NameTagTimer.PercentComplete - .25f) / .75f);
                                    }
                                    nameColor = new Color((int)(nameColor.R * nametagTime),
                                            (int)(nameColor.G * nametagTime),
                                            (int)(nameColor.B * nametagTime),
                                            (int)(255f * nametagTime));

                                    Color backgroundColor = Color.Black;
                                    backgroundColor = new Color((int)(backgroundColor.R * nametagTime),
                                            (int)(backgroundColor.G * nametagTime),
                                            (int)(backgroundColor.B * nametagTime),
                                            (int)(255f * nametagTime));

                                    DrawingTools.DrawOutlinedText(spriteBatch, _game._nameTagFont, gmr.Gamertag,
                                        new Vector2(screenPos.X, screenPos.Y) - (nameTagSize / 2), nameColor,
                                        backgroundColor);
                                }
                                else
                                {
                                    // Enemy tags fade across the whole timer; at 0.25 complete the
                                    // factor is 0.75.
                                    float nametagTime = (1.00f - player.NameTagTimer.PercentComplete);

                                    Color nameColor = Color.PaleVioletRed;
                                    nameColor = new Color((int)(nameColor.R * nametagTime),
                                            (int)(nameColor.G * nametagTime),
                                            (int)(nameColor.B * nametagTime),
                                            (int)(255f * nametagTime));

                                    Color backgroundColor = Color.Black;
                                    backgroundColor = new Color((int)(backgroundColor.R * nametagTime),
                                            (int)(backgroundColor.G * nametagTime),
                                            (int)(backgroundColor.B * nametagTime),
                                            (int)(255f * nametagTime));

                                    DrawingTools.DrawOutlinedText(spriteBatch, _game._nameTagFont, gmr.Gamertag,
                                        new Vector2(screenPos.X, screenPos.Y) - (nameTagSize / 2), nameColor, backgroundColor);
                                }
                            }
                        }
                    }
                }

                // The counter cycles through teammate indices and resets once it passes
                // friendCount; with two teammates it takes 0, 1, 2, then 0 again.
                friendToUpdate++;

                if (friendToUpdate > friendCount)
                    friendToUpdate = 0;

                spriteBatch.End();
            }
        }

        void _inGameMenu_MenuItemSelected(object sender, SelectedMenuItemArgs e)
        {
		    // Each menu item's Tag must hold an InGameMenuItems value, or this cast throws.
		    InGameMenuItems selectedMenu = (InGameMenuItems) e.MenuItem.Tag; //grab enum data from selected menu item
            
            //retreive the gamer
            SignedInGamer gamer = ScreenGroup.CurrentGamer;

            switch (selectedMenu)
            {
                case InGameMenuItems.Return://return to game
                    // Pops the in-game menu, returning control to the HUD underneath.
                    _uiGroup.PopScreen();
                    break;
                case InGameMenuItems.Quit://exit to lobby

                    _game.EndGame();
                    
                    
                    break;
                case InGameMenuItems.Purchase:
                    _game.ShowMarketPlace();

                    break;
                case InGameMenuItems.Controls:
                    _uiGroup.PushScreen(_controllerScreen);
                    break;
                case InGameMenuItems.Settings:
                    _uiGroup.PushScreen(_settingsMenu);
                    break;
                case InGameMenuItems.Invite:

                    //only invite them if they are allowed to chat with other people
                    if (gamer.Privileges.AllowCommunication > GamerPrivilegeSetting.Blocked && !gamer.IsGuest)
                        _game.ShowInvite(true);

                    break;
            }

        }
    }
}
