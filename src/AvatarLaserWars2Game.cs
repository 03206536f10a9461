/*
 * Runs the game's top level: it loads sounds, fonts, sprites and avatar animations behind a load
 * screen, hosts or finds network sessions, and turns each incoming network message into changes to
 * players, teams, the HUD, saved statistics and high scores. Update drives music fading, the round
 * clock, periodic stats broadcasts and staggered high-score sends each frame, while
 * SendNetworkUpdates paces the local player's outgoing update messages. A remote player is created
 * when its PlayerExistsMessage arrives and is parked under holdingGround until the GameScreen
 * exists. EndGame is the common exit that saves data, tears down the GameScreen and returns to the
 * menus; sign-out, session end and a version mismatch route through it, as does accepting an
 * invite while already in a session.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Media;
using DRARAVAN;
using DRARAVAN.IO;
using DRARAVAN.IO.Storage;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Timers;
using DRARAVAN.Avatars;
using DRARAVAN.Drawing.Animation;
using DRARAVAN.Net;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.AvatarLaserWars2.Achievements;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.AvatarLaserWars2.Environment;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using DRARAVAN.Audio;

namespace DRARAVAN.AvatarLaserWars2
{
    /// <summary>
    /// The one game object; the constructor stores it in the static Instance, which the shot-points
    /// handler and EndGame read instead of this.
    /// </summary>
    public class AvatarLaserWars2Game : DRARAVANGame
    {
        #region Declarations

        /// <summary>
        /// Work-item state for the save thread: SaveData fills it on the game thread and
        /// SaveDataInternal unpacks it on the worker.
        /// </summary>
        private class SaveDataInfo
        {
            public ALW2PlayerStats PlayerStats; 
        }
        /// <summary>
        /// Replaced with a new manager for each gamer in SetupNewGamer.
        /// </summary>
        public DRARAVAN.AvatarLaserWars2.Achievements.ALW2AchievementManager AchievementManager;
        /// <summary>
        /// Storage behind stats.sav; LoadPlayerData, SavePlayerStats and SaveDataInternal all use
        /// it, so it must be set before a gamer is set up or a save runs.
        /// </summary>
        public DRARAVAN.IO.Storage.PlayerSaveDevice SaveDevice;

        /// <summary>
        /// Passed to the base constructor.
        /// </summary>
        private static Version version = new Version(2, 0, 1);
        /// <summary>
        /// Written into the session's Version property when hosting and when searching, so only
        /// sessions with the same value are found; OnMessage ends the game if the joined session's
        /// value differs.
        /// </summary>
        public const int NetworkVersion = 2;
        public Texture2D sniperScope;
        public GameScreen GameScreen;
        public FrontEndScreen FrontEnd;
        public SpriteFont _nameTagFont;
        public SpriteFont _largeFont;
        public SpriteFont _largeSpaceFont;
        public SpriteFont _medSpaceFont;
        public SpriteFont _smallFont;
        public SpriteFont _medFont;
        public SpriteFont _systemFont;
        public SpriteFont _consoleFont;
        public SpriteFont _myriadLarge;
        public SpriteFont _myriadMed;
        public SpriteFont _menuDescriptionFont;
        public SpriteFont _medMenuFont;
        /// <summary>
        /// Round length; GameTimeTimer is rebuilt from it in EndGame, so a change here takes effect
        /// from the next round.
        /// </summary>
        public static TimeSpan GameTimeLength = TimeSpan.FromMinutes(11);
        /// <summary>
        /// Hardware thread list handed to SetProcessorAffinity by the save worker thread in
        /// SaveDataInternal.
        /// </summary>
        public static readonly int[] SaveProcessorAffinity = new int[] { 5 };
        
        /// <summary>
        /// Assigned only when the echo of our own PlayerExistsMessage is processed, so it is null
        /// until the first session join.
        /// </summary>
        private Player _localPlayer;
        public Player LocalPlayer { get { return _localPlayer; } }
        public AvatarDescription _myAvatarDescription;
        /// <summary>
        /// Replaced as a whole by SetupNewGamer and LoadPlayerData; after LoadPlayerData the same
        /// object may also sit in HighScores.Scores.
        /// </summary>
        public ALW2PlayerStats PlayerStats = new ALW2PlayerStats();
        /// <summary>
        /// Broadcasts PlayerStats after every two minutes spent in Playing or ReadyToRespawn;
        /// EndGame resets it.
        /// </summary>
        OneShotTimer SendPlayerStatsTimer = new OneShotTimer(TimeSpan.FromMinutes(2));

        public ALW2HighScoresManager HighScores = new ALW2HighScoresManager();
        public OneShotTimer GameTimeTimer = new OneShotTimer(GameTimeLength);
        /// <summary>
        /// Remaining round time. Example: with an 11-minute MaxTime and 10:40 elapsed it yields
        /// 0:20.
        /// </summary>
        public TimeSpan GameTimeLeft { get { return GameTimeTimer.MaxTime-GameTimeTimer.ElaspedTime; } }

        /// <summary>
        /// Set in OnGamerJoined when the local gamer joins; OnMessage drops every message while it
        /// is still null.
        /// </summary>
        public LocalNetworkGamer MyNetworkGamer;
        public Texture2D DialogScreenImage;
        public Texture2D Logo;

        public SpriteManager _uiSprites;
        public SpriteManager _largeuiSprites;
        public SpriteManager _dxtIconSprites;

        /// <summary>
        /// Installed as SoundManager.ActiveListener at the start of SecondaryLoad.
        /// </summary>
        public AudioListener Listener = new AudioListener();

        /// <summary>
        /// The host switches to team deathmatch when a joiner brings the session to 8 or more
        /// gamers and back to free-for-all when a departure leaves 5 or fewer; at 6 or 7 gamers the
        /// current mode is kept.
        /// </summary>
        private int _gamersToStartTeamDeathMatch = 8;
        private int _gamersToGoBackToFreeForAll = 5;

        /// <summary>
        /// InMenus disables the high-score send timers in Update; Playing and ReadyToRespawn run
        /// the round clock and the stats broadcast.
        /// </summary>
        public GameState CurrentGameState = GameState.InMenus;
        public GameMode GameMode = GameMode.FreeForAll;

        /// <summary>
        /// Joiners still owed our high scores; Update sends to one gamer per expiry of
        /// SendHighScoresMessageTimer.
        /// </summary>
        private List<NetworkGamer> SendHighScoresTo = new List<NetworkGamer>();
        /// <summary>
        /// Set by FadeMusic and cleared by PlayMusic; UpdateMusic fades only while it is true.
        /// </summary>
        private bool _fadeMusic = false;
        /// <summary>
        /// Serialises SavePlayerStats and SaveDataInternal; a C# lock is re-entrant, so
        /// SaveDataInternal calling SavePlayerStats while holding it does not block itself.
        /// </summary>
        private object saveLock = new object();
        /// <summary>
        /// True while a worker save is running; SaveData returns early instead of queueing another
        /// save.
        /// </summary>
        private bool _saving = false;

        public AudioCategory MusicSounds;
        public AudioCategory MenuSounds;
        public AudioCategory EarRingSound;
        public AudioCategory DefaultSounds;
        /// <summary>
        /// Cleared each time the local player is created.
        /// </summary>
        public bool GameStarted = false;

        /// <summary>
        /// Parent entity that holds remote players whose PlayerExistsMessage arrives before the
        /// GameScreen exists; the local-player echo moves them into the GameScreen. Both sides lock
        /// on it.
        /// </summary>
        Entity holdingGround = new Entity();

        /// <summary>
        /// Request flags set by the PlayerExistsMessage handler and consumed on the next
        /// SendNetworkUpdates call, which sends the message once and clears the flag.
        /// </summary>
        public bool SendStateMessage = false;
        public bool SendPointsMessage = false;
        /// <summary>
        /// Round-robin counter for SendNetworkUpdates, kept in the range 0 to AllGamers.Count - 1.
        /// </summary>
        private int _currentFrameNumber = 0;

        /// <summary>
        /// In team mode, a joiner's gamer is removed from whichever list holds it when its
        /// PlayerExistsMessage arrives, and that decides its team; StartGame empties both.
        /// </summary>
        public List<Gamer> Team1GamersToRegister = new List<Gamer>();
        public List<Gamer> Team2GamersToRegister = new List<Gamer>();

        /// <summary>
        /// Source for the random laser hue of new stats and the 30 to 89 second high-score delays.
        /// </summary>
        Random rand = new Random();

        /// <summary>
        /// First one delays our high-score broadcast after we join; second spaces the directed
        /// sends to later joiners queued in SendHighScoresTo.
        /// </summary>
        OneShotTimer SendFirstHighScoresMessageTimer = new OneShotTimer(TimeSpan.Zero);
        OneShotTimer SendHighScoresMessageTimer = new OneShotTimer(TimeSpan.Zero);

        /// <summary>
        /// Passed with every PlayerUpdateMessage the local player sends.
        /// </summary>
        public ALW2ControllerMapping _controllerMapping = new ALW2ControllerMapping();

        #endregion

        public AvatarLaserWars2Game()
            : base(false, version)
        {
            // Published before anything else so code reached from later setup can use Instance.
            Instance = this;
            this.StartGamerServices();
            
            // With a variable time step Update runs once per frame, so every timer here is
            // advanced by that frame's ElapsedGameTime.
            IsFixedTimeStep = false;
            // Keeps the game updating and networking while the Guide overlay is open.
            PauseDuringGuide = false;
        }
        
        /// <summary>
        /// Loads all assets on this thread behind a LoadScreen, then swaps that screen for the
        /// front end; the LoadScreen is pushed first and popped only after it reports Finished.
        /// </summary>
        protected override void SecondaryLoad()
        {
            // The listener has to be in place before any cue starts playing below.
            SoundManager.ActiveListener = Listener;

            // Loaded before the category lookups and the PlayMusic call below, which use what it
            // loads.
            SoundManager.Instance.Load("Sounds");
            SoundManager.Instance.PlayInstance("Birds");

            MusicSounds = SoundManager.Instance.GetCatagory("Music");
            EarRingSound = SoundManager.Instance.GetCatagory("EarRing");
            MenuSounds = SoundManager.Instance.GetCatagory("Menu");
            DefaultSounds = SoundManager.Instance.GetCatagory("Default");

            Texture2D crawlLogo = Content.Load<Texture2D>("UI\\Screens\\LoadScreen");
            LoadScreen loadScreen = new LoadScreen(crawlLogo);
            ScreenManager.PushScreen(loadScreen);

            // At this point PlayerStats is still the default object, so its default music volume
            // applies until a gamer's data is loaded.
            PlayMusic("Theme");
            ControllerImages.Load(Content);
            
            string folder = @"Font\";
            _consoleFont = Content.Load<SpriteFont>(folder + "ConsoleFont");
            _largeFont = Content.Load<SpriteFont>(folder + "LargeFont");
            _largeSpaceFont = Content.Load<SpriteFont>(folder + "LargeSpaceFont");
            _medSpaceFont = Content.Load<SpriteFont>(folder + "MediumSpaceFont");
            _smallFont = Content.Load<SpriteFont>(folder + "SmallFont");
            _medFont = Content.Load<SpriteFont>(folder + "MedFont");
            _systemFont = Content.Load<SpriteFont>(folder + "System");
            _nameTagFont = Content.Load<SpriteFont>(folder + "NameTagFont");
            _myriadLarge = Content.Load<SpriteFont>(folder + @"MyriadLarge");
            _myriadMed = Content.Load<SpriteFont>(folder + @"MyriadMedium");
            _menuDescriptionFont = Content.Load<SpriteFont>(folder + @"MenuDescriptionFont");
            // Overrides the spacing stored in the font asset.
            _menuDescriptionFont.LineSpacing = 28;
            _medMenuFont = Content.Load<SpriteFont>(folder + @"MedMenuFont");
            
            DialogScreenImage = Content.Load<Texture2D>(@"UI\DialogBack");
            
            _uiSprites = Content.Load<SpriteManager>(@"UI\SpriteSheet");
            _dxtIconSprites = Content.Load<SpriteManager>(@"UI\Icons\DXTIcons");
            _largeuiSprites = Content.Load<SpriteManager>(@"UI\LargeSpriteSheet");
            sniperScope = Content.Load<Texture2D>(@"Weapons\sniperscope");

            Logo = Content.Load<Texture2D>(@"UI\Logo");
            
            // Each call registers a clip under the string key in its first argument; the key and
            // the clip path are separate, so several keys below reuse the same clip file.
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose1", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose01"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose2", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose02"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose3", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose03"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose4", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose04"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose5", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose05"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose6", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose06"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose7", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose07"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose8", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose08"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose9", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose09"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose10", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose10"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose11", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose11"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose12", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose12"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose13", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose13"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose14", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose14"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose15", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose15"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("AttractPose16", Content.Load<AnimationClip>(@"AvatarAnimation\Intro_pose16"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("Wave", Content.Load<AnimationClip>(@"AvatarAnimation\Wave"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("Run", Content.Load<AnimationClip>(@"AvatarAnimation\Run"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("Walk", Content.Load<AnimationClip>(@"AvatarAnimation\Walk"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("Die", Content.Load<AnimationClip>(@"AvatarAnimation\Faint"), false);
            // Weapon-pose clips all pass the same single bone argument, while the grenade, generic
            // and head clips further down pass other values.
            AvatarAnimationManager.Instance.RegisterAnimation("GunReload", Content.Load<AnimationClip>(@"AvatarAnimation\AssaultReload"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("GunShoulderIdle", Content.Load<AnimationClip>(@"AvatarAnimation\AssaultShoulderIdle"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("GunShoulderWalk", Content.Load<AnimationClip>(@"AvatarAnimation\AssaultShoulderWalk"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("GunShoulderShoot", Content.Load<AnimationClip>(@"AvatarAnimation\AssaultShoulderShoot"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("GunShoulder", Content.Load<AnimationClip>(@"AvatarAnimation\AssaultShoulder"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("GunShoot", Content.Load<AnimationClip>(@"AvatarAnimation\AssaultShoot"), true, new AvatarBone[] { (AvatarBone)5 });            
            AvatarAnimationManager.Instance.RegisterAnimation("GunIdle", Content.Load<AnimationClip>(@"AvatarAnimation\HoldAssultIdle"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("GunRun", Content.Load<AnimationClip>(@"AvatarAnimation\AKRun"), true, new AvatarBone[] { (AvatarBone)5 });
            // GunTakeOut reuses the RifleTakeOut clip, and RifleTakeOut registers it again under
            // its own key.
            AvatarAnimationManager.Instance.RegisterAnimation("GunTakeOut", Content.Load<AnimationClip>(@"AvatarAnimation\RifleTakeOut"), false, new AvatarBone[] { (AvatarBone)5 });
            // Same clip as GunShoot but registered without a bone list.
            AvatarAnimationManager.Instance.RegisterAnimation("AttractAssaultShoot", Content.Load<AnimationClip>(@"AvatarAnimation\AssaultShoot"), true);
            AvatarAnimationManager.Instance.RegisterAnimation("PistolIdle", Content.Load<AnimationClip>(@"AvatarAnimation\HoldPistolIdle"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("PistolWalk", Content.Load<AnimationClip>(@"AvatarAnimation\PistolWalk"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("PistolShoulder", Content.Load<AnimationClip>(@"AvatarAnimation\PistolShoulder"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("PistolShoulderWalk", Content.Load<AnimationClip>(@"AvatarAnimation\PistolShoulderWalk"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("PistolReload", Content.Load<AnimationClip>(@"AvatarAnimation\PistolReload"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("PistolShoot", Content.Load<AnimationClip>(@"AvatarAnimation\PistolShoot"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("PistolShoulderIdle", Content.Load<AnimationClip>(@"AvatarAnimation\PistolShoulderIdle"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("PistolShoulderShoot", Content.Load<AnimationClip>(@"AvatarAnimation\PistolShoulderShoot"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("PistolTakeOut", Content.Load<AnimationClip>(@"AvatarAnimation\PistolTakeOut"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("PumpShotgunShoot", Content.Load<AnimationClip>(@"AvatarAnimation\PumpShotgunShoot"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("PumpShotgunReload", Content.Load<AnimationClip>(@"AvatarAnimation\PumpShotgunReload"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("PumpShotgunShoulderShoot", Content.Load<AnimationClip>(@"AvatarAnimation\PumpShotgunShoulderShoot"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("RifleIdle", Content.Load<AnimationClip>(@"AvatarAnimation\RifleIdle"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("RifleWalk", Content.Load<AnimationClip>(@"AvatarAnimation\RifleWalk"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("RifleShoulder", Content.Load<AnimationClip>(@"AvatarAnimation\RifleShoulder"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("RifleShoulderWalk", Content.Load<AnimationClip>(@"AvatarAnimation\RifleShoulderWalk"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("RifleReload", Content.Load<AnimationClip>(@"AvatarAnimation\RifleReload"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("RifleShoot", Content.Load<AnimationClip>(@"AvatarAnimation\RifleShoot"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("RifleShoulderIdle", Content.Load<AnimationClip>(@"AvatarAnimation\RifleShoulderIdle"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("RifleShoulderShoot", Content.Load<AnimationClip>(@"AvatarAnimation\RifleShoulderShoot"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("RifleTakeOut", Content.Load<AnimationClip>(@"AvatarAnimation\RifleTakeOut"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("SMGIdle", Content.Load<AnimationClip>(@"AvatarAnimation\SMGIdle"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("SMGWalk", Content.Load<AnimationClip>(@"AvatarAnimation\SMGWalk"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("SMGShoulder", Content.Load<AnimationClip>(@"AvatarAnimation\SMGShoulder"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("SMGShoulderWalk", Content.Load<AnimationClip>(@"AvatarAnimation\SMGShoulderWalk"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("SMGReload", Content.Load<AnimationClip>(@"AvatarAnimation\SMGReload"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("SMGShoot", Content.Load<AnimationClip>(@"AvatarAnimation\SMGShoot"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("SMGShoulderIdle", Content.Load<AnimationClip>(@"AvatarAnimation\SMGShoulderIdle"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("SMGShoulderShoot", Content.Load<AnimationClip>(@"AvatarAnimation\SMGShoulderShoot"), true, new AvatarBone[] { (AvatarBone)5 });
            // SMGTakeOut reuses the pistol take-out clip.
            AvatarAnimationManager.Instance.RegisterAnimation("SMGTakeOut", Content.Load<AnimationClip>(@"AvatarAnimation\PistolTakeOut"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("LMGReload", Content.Load<AnimationClip>(@"AvatarAnimation\LMGReload"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("LMGShoot", Content.Load<AnimationClip>(@"AvatarAnimation\LMGShoot"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("LMGShoulder", Content.Load<AnimationClip>(@"AvatarAnimation\LMGShoulder"), false, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("LMGShoulderIdle", Content.Load<AnimationClip>(@"AvatarAnimation\LMGShoulderIdle"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("LMGShoulderShoot", Content.Load<AnimationClip>(@"AvatarAnimation\LMGShoulderShoot"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("LMGShoulderWalk", Content.Load<AnimationClip>(@"AvatarAnimation\LMGShoulderWalk"), true, new AvatarBone[] { (AvatarBone)5 });
            // LMGWalk is registered from the LMGRun clip.
            AvatarAnimationManager.Instance.RegisterAnimation("LMGWalk", Content.Load<AnimationClip>(@"AvatarAnimation\LMGRun"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("LMGIdle", Content.Load<AnimationClip>(@"AvatarAnimation\LMGIdle"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("LMGTakeOut", Content.Load<AnimationClip>(@"AvatarAnimation\LMGTakeOut"), false, new AvatarBone[] { (AvatarBone)5 });

            AvatarAnimationManager.Instance.RegisterAnimation("Grenade_Reset", Content.Load<AnimationClip>(@"AvatarAnimation\Grenade_Reset"), true, new AvatarBone[] { (AvatarBone)12 });
            AvatarAnimationManager.Instance.RegisterAnimation("Grenade_Throw", Content.Load<AnimationClip>(@"AvatarAnimation\Grenade_Throw"), true, new AvatarBone[] { (AvatarBone)12 });            
            AvatarAnimationManager.Instance.RegisterAnimation("Grenade_Cook", Content.Load<AnimationClip>(@"AvatarAnimation\Grenade_Cook"), true, new AvatarBone[] { (AvatarBone)12 });

            AvatarAnimationManager.Instance.RegisterAnimation("GenericIdle", Content.Load<AnimationClip>(@"AvatarAnimation\GenericIdle"), true, new AvatarBone[] { (AvatarBone)16 });
            AvatarAnimationManager.Instance.RegisterAnimation("GenericUse", Content.Load<AnimationClip>(@"AvatarAnimation\Melee_Punch"), true, new AvatarBone[] { (AvatarBone)12 });
            AvatarAnimationManager.Instance.RegisterAnimation("GenericWalk", Content.Load<AnimationClip>(@"AvatarAnimation\GenericWalk"), true, new AvatarBone[] { (AvatarBone)16 });

            AvatarAnimationManager.Instance.RegisterAnimation("FistIdle", Content.Load<AnimationClip>(@"AvatarAnimation\FPSIdle"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("FistUse", Content.Load<AnimationClip>(@"AvatarAnimation\FPSPick"), true, new AvatarBone[] { (AvatarBone)5 });
            AvatarAnimationManager.Instance.RegisterAnimation("FistWalk", Content.Load<AnimationClip>(@"AvatarAnimation\FPSWalk"), true, new AvatarBone[] { (AvatarBone)5 });

            AvatarAnimationManager.Instance.RegisterAnimation("Stand", Content.Load<AnimationClip>(@"AvatarAnimation\Stand0"), true);

            AvatarAnimationManager.Instance.RegisterAnimation("IdleHead", Content.Load<AnimationClip>(@"AvatarAnimation\MaleIdleLookAround"), true, new AvatarBone[] { (AvatarBone)14 });
            // Only registration here that passes a second bone array.
            AvatarAnimationManager.Instance.RegisterAnimation("Tilt", Content.Load<AnimationClip>(@"AvatarAnimation\Tilt"), true, new AvatarBone[] { (AvatarBone)1 }, new AvatarBone[] { (AvatarBone)16, (AvatarBone)12 });
            
            // Allocate some memory ahead of time just for good measure
            GunClass.Initialize();

            // The front end is built before the wait loop so it is ready to push the moment
            // loading finishes; the instances created after it are discarded, so only their
            // constructors' work matters.
            FrontEnd = new FrontEndScreen(this);
            new GameScreen();
            new Grenade();
            new Bullet();
            new World();

            // Run garbage collection as best we can after loading
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // Wait until we are done loading assets
            Thread.Sleep(50);
            // Blocks this thread in 50 ms steps until the load screen reports Finished; nothing
            // below runs before then.
            while (!loadScreen.Finished)
            {
                Thread.Sleep(50);
            }
            // The load screen is popped before its logo texture is disposed, so nothing draws the
            // disposed texture.
            ScreenManager.PopScreen();
            ScreenManager.PushScreen(FrontEnd);            
            crawlLogo.Dispose();
            // Static event, so the handler stays attached for the life of the process; it relies
            // on FrontEnd already existing.
            Microsoft.Xna.Framework.Net.NetworkSession.InviteAccepted += new EventHandler<InviteAcceptedEventArgs>(NetworkSession_InviteAccepted);

            // Base work runs last, after the front end is on screen.
            base.SecondaryLoad();
        }

        /// <summary>
        /// Starts a three-second fade of ThemeCue; UpdateMusic does the work each frame and
        /// PlayMusic cancels it.
        /// </summary>
        public void FadeMusic()
        {
            _fadeMusic = true;
            musicFadeTimer.Reset();
        }

        /// <summary>
        /// Replaces whatever theme is playing with cueName, cancelling any pending fade and
        /// restoring the music category to the player's saved volume.
        /// </summary>
        public void PlayMusic(string cueName)
        {
            _fadeMusic = false;
            if (ThemeCue != null && ThemeCue.IsPlaying)
            {
                ThemeCue.Stop(AudioStopOptions.Immediate);   
                ThemeCue = null;
            }
            // After the block above the cue is either null or stopped, so a new cue is started on
            // every call.
            if (ThemeCue == null || !ThemeCue.IsPlaying)
            {
                ThemeCue = DRARAVAN.Audio.SoundManager.Instance.PlayInstance(cueName);
            }
            // Needed because a finished fade leaves the category at a reduced volume.
            MusicSounds.SetVolume(PlayerStats.musicVolume);
        }

        /// <summary>
        /// Three-second fade window; FadeMusic resets it each time a fade starts.
        /// </summary>
        OneShotTimer musicFadeTimer = new OneShotTimer(TimeSpan.FromSeconds(3));
        /// <summary>
        /// Acts only while a fade is pending and ThemeCue is playing, so it relies on PlayMusic
        /// having set ThemeCue earlier.
        /// </summary>
        public void UpdateMusic(GameTime time)
        {
            if (_fadeMusic && ThemeCue.IsPlaying)
            {
                musicFadeTimer.Update(time.ElapsedGameTime);
                // Once the window ends the cue stops immediately; the category volume stays where
                // the fade left it until the next PlayMusic.
                if (musicFadeTimer.Expired)
                {
                    if (ThemeCue.IsPlaying)
                    {
                        ThemeCue.Stop(AudioStopOptions.Immediate);
                    }
                }
                else
                {
                    // Lowers volume by the fraction of the window elapsed. Example: saved volume
                    // 0.8 with the timer half done gives 0.3; at 0.9 done it would be -0.1,
                    // clamped to 0.
                    float vol = PlayerStats.musicVolume - musicFadeTimer.PercentComplete;
                    if (vol < 0)
                    {
                        vol = 0;
                    }
                    MusicSounds.SetVolume(vol);
                }
            }
        }       

        /// <summary>
        /// Clears the pending team registrations before a new game.
        /// </summary>
        public void StartGame()
        {
            Team1GamersToRegister.Clear();
            Team2GamersToRegister.Clear();
        }

        /// <summary>
        /// Opens the Guide's invite UI for the current gamer, passing the friend list when full is
        /// true and no recipient list otherwise; it requires Screen.SelectedPlayerIndex to have a
        /// value.
        /// </summary>
        public void ShowInvite(bool full)
        {
            var gamer = Screen.CurrentGamer;

            // Guests and gamers whose communication privilege is Blocked get no invite UI at all.
            if (gamer.Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked && !gamer.IsGuest)
            {
                try
                {
                    if (full)
                    {
                        var friends = Screen.CurrentGamer.GetFriends();
                        Guide.ShowGameInvite(Screen.SelectedPlayerIndex.Value, friends);
                    }
                    else
                    {
                        Guide.ShowGameInvite(Screen.SelectedPlayerIndex.Value, null);
                    }
                }
                catch{}
            }
        }
        /// <summary>
        /// Makes the invited gamer the selected player, then either shows the marketplace in trial
        /// mode or leaves any current session and joins the invited game.
        /// </summary>
        void NetworkSession_InviteAccepted(object sender, InviteAcceptedEventArgs e)
        {
            Screen.SelectedPlayerIndex = e.Gamer.PlayerIndex;

            if (Guide.IsTrialMode)
            {
                ShowMarketPlace();
            }
            else
            {
                // EndGame runs only when a session is active, so accepting an invite from the
                // menus skips the teardown.
                if (CurrentNetworkSession != null)
                {
                    EndGame();
                }

                // Once the front end reaches the main menu for this gamer, a wait screen runs
                // SetupNewGamer and then FrontEnd.JoinInvitedGame; on failure nothing further
                // happens.
                FrontEnd.PopToMainMenu(e.Gamer, delegate(bool success)
                {
                    if (success)
                    {
                        // Load up the account data
                        WaitScreen.DoWait(FrontEnd._uiGroup, "Loading Player Info...", delegate { SetupNewGamer(e.Gamer, SaveDevice); }, FrontEnd.JoinInvitedGame);
                    }
                });
            }
        }

        /// <summary>
        /// True only for PlayerMatch sessions; a SystemLink session started by HostGame with local
        /// true reports false.
        /// </summary>
        public bool IsOnlineGame
        {
            get
            {
                return (CurrentNetworkSession != null && CurrentNetworkSession.SessionType == NetworkSessionType.PlayerMatch);
            }
        }

        /// <summary>
        /// Reads stats and high scores from stats.sav into fresh objects and adopts them only if
        /// the stored gamertag matches the current gamer; any exception or mismatch falls back to
        /// new stats.
        /// </summary>
        public void LoadPlayerData()
        {
            try
            {
                ALW2PlayerStats newStats = new ALW2PlayerStats();
                newStats.GamerTag = Screen.CurrentGamer.Gamertag;

                ALW2HighScoresManager newHs = new ALW2HighScoresManager();
                // Stats are read before high scores from the one stream, matching the order
                // SavePlayerStats writes them.
                SaveDevice.Load("stats.sav", delegate(System.IO.Stream stream)
                {
                    System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
                    newStats.Load(reader);
                    newHs.Load(reader);
                });

                // Make sure its our data...
                if (newStats.GamerTag != Screen.CurrentGamer.Gamertag)
                {
                    throw new Exception("Stats Error");
                }
                else
                {
                    // Both are swapped in only after the check, so a failed load never leaves
                    // half-loaded objects in place.
                    HighScores = newHs;
                    PlayerStats = newStats;
                }
            }
            catch (Exception)
            {
                // On the fallback path HighScores keeps whatever it already held, and the new
                // stats get a random hue between 0 and 1 and the profile's Y-axis setting.
                PlayerStats = new ALW2PlayerStats();
                PlayerStats.GamerTag = Screen.CurrentGamer.Gamertag;
                PlayerStats.HuePercentage = (float)rand.NextDouble();
                PlayerStats.InvertYAxis = Screen.CurrentGamer.GameDefaults.InvertYAxis;
            }
            // Applied after either path so the music reflects the loaded or default volume.
            MusicSounds.SetVolume(PlayerStats.musicVolume);
            // An empty table gets our own stats object, the same reference as PlayerStats, as its
            // first entry.
            if (HighScores.Scores.Count == 0)
            {
                HighScores.Scores.Add(this.PlayerStats);
            }
        }
        /// <summary>
        /// Writes the given stats and then the current HighScores to stats.sav; it writes nothing
        /// when no gamer is signed in or the gamer is a guest.
        /// </summary>
        public void SavePlayerStats(ALW2PlayerStats playerStats)
        {
            lock (saveLock)
            {
                if (Screen.CurrentGamer != null && !Screen.CurrentGamer.IsGuest)
                {
                    SaveDevice.Save("stats.sav", true, true, delegate(System.IO.Stream stream)
                    {
                        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
                        playerStats.Save(writer);
                        HighScores.Save(writer);
                        // Flushed inside the callback so the buffered bytes reach the stream
                        // before the save device finishes with it.
                        writer.Flush();
                    });
                }
            }
        }
        /// <summary>
        /// Queues a background save of PlayerStats; it returns without saving while a save is
        /// already running or while there is no GameScreen with a HUD.
        /// </summary>
        public void SaveData()
        {
            if (_saving)
            {
                return;
            }

            SaveDataInfo info = new SaveDataInfo();
            if (GameScreen == null || GameScreen.HUD == null)
            {
                return;
            }
            // Only the reference is captured, so the worker writes whatever that object holds when
            // it runs.
            info.PlayerStats = this.PlayerStats;
        
            // Runs SaveDataInternal on a worker so the storage write does not block the frame.
            TaskScheduler.QueueUserWorkItem(new ParameterizedThreadStart(SaveDataInternal), info);
        }
        public void SendPlayerStatsMessage()
        {
            // Broadcast from MyNetworkGamer, so it must only be called once that gamer is set.
            PlayerStatsMessage.Send(MyNetworkGamer, this.PlayerStats);
        }
        /// <summary>
        /// Worker-thread body of SaveData: holds saveLock, pins the thread, writes the stats file
        /// and flushes the device.
        /// </summary>
        public void SaveDataInternal(object state)
        {
            SaveDataInfo info = (SaveDataInfo)state;

            lock (saveLock)
            {
                try
                {
                    _saving = true;
                    // Pins this worker to the hardware threads listed in SaveProcessorAffinity.
                    Thread.CurrentThread.SetProcessorAffinity(SaveProcessorAffinity);

                    SavePlayerStats(info.PlayerStats);
                    // Flushes the device after writing; any exception from the save or flush is
                    // discarded.
                    SaveDevice.Flush();
                }
                catch
                {                    
                }
                finally
                {
                    // Cleared in finally so a failed save does not block every later SaveData
                    // call.
                    _saving = false;
                }
            }
        }

        /// <summary>
        /// Per-frame driver: music fade, high-score sends while in a game, and the round clock and
        /// stats timer while playing, before the base update.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            UpdateMusic(gameTime);

             // High-score sends run in any non-menu state, including before the first spawn.
             if (CurrentGameState != GameState.InMenus)
            {
                // The first expiry sends our whole table to every gamer in the session once; later
                // joiners are served by the queue below.
                if (!SendFirstHighScoresMessageTimer.Expired)
                {
                    SendFirstHighScoresMessageTimer.Update(gameTime.ElapsedGameTime);
                    if (SendFirstHighScoresMessageTimer.Expired)
                    {
                        HighScoreMessage.Send(MyNetworkGamer, HighScores);
                    }
                }

                if (!SendHighScoresMessageTimer.Expired)
                {
                    SendHighScoresMessageTimer.Update(gameTime.ElapsedGameTime);
                    if (SendHighScoresMessageTimer.Expired)
                    {
                        // Pops queued gamers until one is still among the session's remote gamers
                        // or the queue is empty; gamers who have left are dropped.
                        NetworkGamer gamerToSendTo = SendHighScoresTo[0];
                        SendHighScoresTo.RemoveAt(0);
                        while (!CurrentNetworkSession.RemoteGamers.Contains(gamerToSendTo) && SendHighScoresTo.Count > 0)
                        {
                            gamerToSendTo = SendHighScoresTo[0];
                            SendHighScoresTo.RemoveAt(0);
                        }
                        
                        if (CurrentNetworkSession.RemoteGamers.Contains(gamerToSendTo))
                        {
                            HighScoreMessage.Send(MyNetworkGamer, gamerToSendTo, HighScores);
                            // Remaining joiners are served one second apart; if the popped gamer
                            // had left, the timer is not restarted here.
                            if (SendHighScoresTo.Count > 0)
                            {
                                SendHighScoresMessageTimer = new OneShotTimer(TimeSpan.FromSeconds(1));
                            }
                        }
                    }
                }
            }

            // Round clock runs only while playing or waiting to respawn, so time in menus does not
            // count.
            if (CurrentGameState == GameState.Playing || CurrentGameState == GameState.ReadyToRespawn)
            {
                if (!this.GameTimeTimer.Expired)
                {
                    this.GameTimeTimer.Update(gameTime.ElapsedGameTime);
                    // Starts the RoundEnd cue in the last 25 seconds. Example: 11:00 max with
                    // 10:36 elapsed leaves 24 seconds, so it plays; the IsPlaying and IsPreparing
                    // checks stop it from being restarted each frame.
                    if (GameTimeTimer.MaxTime.TotalSeconds - GameTimeTimer.ElaspedTime.TotalSeconds <= 25)
                    {
                        if (_gameOverMusicCue == null || (!_gameOverMusicCue.IsPlaying && !_gameOverMusicCue.IsPreparing))
                        {
                            _gameOverMusicCue = SoundManager.Instance.PlayInstance("RoundEnd");
                        }
                    }
                }
                else if (LocalPlayer.Gamer.IsHost)
                {
                    GameScreen.SummaryScreen.Timer = new OneShotTimer(UI.SummaryScreen.SummaryTime);
                    GameScreen.HUD.EndRound();
                    GameStateMessage.Send((LocalNetworkGamer)LocalPlayer.Gamer);
                }

                // Every two minutes of play our stats are broadcast and the timer restarts.
                SendPlayerStatsTimer.Update(gameTime.ElapsedGameTime);
                if (SendPlayerStatsTimer.Expired)
                {
                    SendPlayerStatsMessage();
                    SendPlayerStatsTimer.Reset();
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// When the joining gamer is our own first local gamer, records it, enters ReadyToRespawn,
        /// adopts the session's game mode and announces our avatar; other joiners need nothing
        /// here.
        /// </summary>
        protected override void OnGamerJoined(NetworkGamer gamer)
        {   
            // Only the first local gamer is ever treated as ours.
            LocalNetworkGamer localGamer = CurrentNetworkSession.LocalGamers[0];
            Console.WriteLine("Player Joined: "+gamer.Gamertag);

            if (gamer == localGamer)
            {
                MyNetworkGamer = localGamer;
                CurrentGameState = GameState.ReadyToRespawn;
                GameMode = (GameMode)CurrentNetworkSession.SessionProperties[(int)NetworkProps.GameMode].Value;
                // Sent with the response flag set, so each peer answers with its own
                // PlayerExistsMessage; our own echo creates the local Player.
                PlayerExistsMessage.Send(MyNetworkGamer, _myAvatarDescription, true, this.PlayerStats.HuePercentage);
            }

            // Allow the base implementation to potentially fix the local player
            base.OnGamerJoined(gamer);
        }

        /// <summary>
        /// Cleans up the departing gamer's Player and, on the host, drops back to free-for-all when
        /// few gamers remain.
        /// </summary>
        protected override void OnGamerLeft(NetworkGamer gamer)
        {
            // Nothing to do once our own session or local gamer is gone.
            if (CurrentNetworkSession == null || CurrentNetworkSession.LocalGamers.Count == 0)
            {
                return; //Throw a message, this should not happen...
            }

            Console.WriteLine("Player Left: "+gamer.Gamertag);

            if (gamer.Tag != null)
            {
                // Tag holds the Player created in ProcessPlayerExistsMessage; gamers without one
                // never got a Player.
                Player player = gamer.Tag as Player;

                // See if this user was a grenade that we should kill
                for (int i = 0; i < player.Grenades.Count; i++)
                {
                    if (player.Grenades[i].GrenadeType == GrenadeTypes.Spawn)
                    {
                        player.Grenades[i].Explode();
                        player.Grenades.RemoveAt(i);
                        break;
                    }
                }

                // Remove the player so it doesn't crash if this was the reason..
                player.StopSounds();
                player.RemoveFromParent();
            }

            // Only the host changes session properties and announces the mode change.
            if (MyNetworkGamer.IsHost)
            {
                // Example: a departure leaving 5 gamers in team deathmatch switches to
                // free-for-all; with 6 left the mode stays.
                if (CurrentNetworkSession.AllGamers.Count <= _gamersToGoBackToFreeForAll)
                {
                    if (CurrentNetworkSession.SessionProperties[(int)NetworkProps.GameMode] != (int)GameMode.FreeForAll)
                    {
                        CurrentNetworkSession.SessionProperties[(int)NetworkProps.GameMode] = (int)GameMode.FreeForAll;
                        FreeForAllGameMessage.Send(MyNetworkGamer);
                        BroadcastTextMessage.Send(MyNetworkGamer, "Game Mode Changed To: Free For All");
                    }
                }
            }

            // Allow the base implementation to remove the player
            base.OnGamerLeft(gamer);
        }

        /// <summary>
        /// Receives the found sessions, or null when the search failed.
        /// </summary>
        public delegate void GotSessionsCallback(AvailableNetworkSessionCollection sessions);
        /// <summary>
        /// Starts an asynchronous PlayerMatch search for sessions whose Version property equals
        /// NetworkVersion and hands the result to callback on completion.
        /// </summary>
        public void GetNetworkSessions(GotSessionsCallback callback)
        {
            NetworkSessionProperties findSessionProperties = new NetworkSessionProperties();
            findSessionProperties[(int)NetworkProps.Version] = NetworkVersion;

            NetworkSession.BeginFind(NetworkSessionType.PlayerMatch, new SignedInGamer[] { Screen.CurrentGamer }, findSessionProperties, delegate(IAsyncResult result)
            {
                AvailableNetworkSessionCollection networkSessions = null;
                try
                {
                    // A failed search leaves networkSessions null, and the callback is still
                    // invoked with that null.
                    networkSessions = NetworkSession.EndFind(result);
                }
                catch{}

                try
                {
                    // The callback travels as the async state rather than being captured by the
                    // lambda.
                    GotSessionsCallback cb = (GotSessionsCallback)result.AsyncState;
                    if (cb != null)
                    {
                        cb(networkSessions);
                    }
                }
                catch (Exception ex)
                {
                    // An exception thrown by the caller's callback is routed to CrashGame rather
                    // than lost on the async thread.
                    CrashGame(ex);
                }
            }, callback);
        }

        /// <summary>
        /// Hosts a session that starts in free-for-all with our NetworkVersion; local true gives a
        /// SystemLink session of 2, false an online PlayerMatch session of 16.
        /// </summary>
        public void HostGame(bool local, SuccessCallback callback)
        {
            NetworkSessionProperties networkProps = new NetworkSessionProperties();
            networkProps[(int)NetworkProps.Version] = NetworkVersion;            
            networkProps[(int)NetworkProps.GameMode] = (int)GameMode.FreeForAll;

            if (local)
            {
                HostGame(NetworkSessionType.SystemLink, networkProps, new SignedInGamer[] { Screen.CurrentGamer }, 2, true, true, callback);                
            }
            else
            {
                HostGame(NetworkSessionType.PlayerMatch, networkProps, new SignedInGamer[] { Screen.CurrentGamer }, 16, true, true, callback);
            }
        }

        /// <summary>
        /// Sends pending state and points messages, then sends the local player's update only on
        /// our turn in a round-robin over all gamers, unless we are firing or reloading.
        /// </summary>
        protected override void SendNetworkUpdates(NetworkSession session, GameTime gameTime)
        {
            if (session == null ||session.LocalGamers.Count == 0)
            {
                return;
            }

            // Both flagged messages go out on the next call regardless of the round-robin turn
            // below.
            if (SendStateMessage)
            {
                PlayerStateMessage.Send(MyNetworkGamer, LocalPlayer);
                SendStateMessage = false;
            }
            if (SendPointsMessage)
            {
                PlayerPointsMessage.Send(MyNetworkGamer, LocalPlayer.Points, LocalPlayer.Kills, LocalPlayer.Assists, LocalPlayer.Deaths, LocalPlayer.RankNumber);
                SendPointsMessage = false;
            }

            // Advanced before the check, so the first call uses slot 1.
            _currentFrameNumber++;
            if (_currentFrameNumber >= session.AllGamers.Count)
            {
                _currentFrameNumber = 0;
            }

            if (_localPlayer != null)
            {
                // lets see if we're doing something important...
                for (int i = 0; i < session.AllGamers.Count; i++)
                {
                    // get the gamer at an index
                    NetworkGamer gamer = session.AllGamers[i];
                    // skip this frame unless it is our turn or we are shooting or reloading
                    if (gamer.IsLocal && i != _currentFrameNumber && !_localPlayer.UsingGun && !_localPlayer.Reloading)
                    {
                        return;
                    }
                }

                if (session.LocalGamers.Count > 0)
                {
                    PlayerUpdateMessage.Send(session.LocalGamers[0], _localPlayer, _controllerMapping);
                    // Grenade updates share the same pacing as player updates.
                    _localPlayer.SendGrenadeUpdateMessages();
                }
            }
        }

        /// <summary>
        /// Creates the Player for a gamer the first time its PlayerExistsMessage arrives: our own
        /// echo builds the GameScreen, and a remote one is added or parked and, if it asked,
        /// answered.
        /// </summary>
        void ProcessPlayerExistsMessage(Message message, bool isEcho, LocalNetworkGamer localGamer)
        {
            PlayerExistsMessage m = message as PlayerExistsMessage;
            // Acts only for senders without a Tag, so repeat announcements for a known gamer are
            // ignored.
            if (message.Sender.Tag == null)
            {
                // The hue fraction maps to degrees at full saturation and value. Example: LaserHue
                // 0.25 gives a 90 degree hue.
                Player player = new Player(message.Sender, new AvatarDescription(m.AvatarDescriptionData), (Color)ColorF.FromHSV(Angle.FromDegrees(360f * m.LaserHue), 1, 1));

                if (isEcho)
                {
                    FadeMusic();

                    _localPlayer = player;
                    // In free-for-all we are Team One and every remote player is Team Two, so the
                    // opposing-team checks in the hit and kill handlers treat all others as
                    // opponents.
                    if (GameMode == GameMode.FreeForAll)
                    {
                        _localPlayer.Team = Team.One;
                    }

                    // The attract-mode background is removed before the GameScreen is built;
                    // EndGame pushes a new one back.
                    FrontEnd.BackgroundScreenGroup.PopScreen();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GameScreen = new GameScreen(this, player);
                    GameScreen.Initialize();
                    ScreenManager.PushScreen(GameScreen);

                    // The local player is positioned only after the GameScreen exists, because the
                    // spawn point comes from it.
                    SpawnPoint s = GameScreen.GetRandomSpawnPoint();
                    _localPlayer.LocalPosition = s.Position;
                    _localPlayer.LocalRotation = s.Rotation;

                    GameStarted = false;
                    // Our first high-score broadcast goes out 30 to 89 seconds after spawning.
                    SendFirstHighScoresMessageTimer = new OneShotTimer(TimeSpan.FromSeconds(rand.Next(30, 90)));

                    // Moves every remote player that arrived before the GameScreen into it, under
                    // the same lock used when parking them.
                    lock (holdingGround)
                    {
                        while (holdingGround.Children.Count > 0)
                        {
                            var e = holdingGround.Children[0];
                            e.RemoveFromParent();
                            GameScreen.AddPlayer((Player)e);
                        }
                        holdingGround.Children.Clear();
                    }
                }
                else
                {
                    // In team deathmatch a joiner found in neither registration list keeps its
                    // existing team value here.
                    if (GameMode == GameMode.FreeForAll)
                    {
                        player.Team = Team.Two;
                    }
                    else if (Team1GamersToRegister.Remove(player.Gamer))
                    {
                        player.Team = Team.One;
                    }
                    else if (Team2GamersToRegister.Remove(player.Gamer))
                    {
                        player.Team = Team.Two;
                    }
                    // Without a GameScreen the player waits under holdingGround until our own echo
                    // arrives.
                    if (GameScreen == null)
                    {
                        lock (holdingGround)
                        {
                            holdingGround.Children.Add(player);
                        }
                    }
                    else
                    {
                        GameScreen.AddPlayer(player);
                        // Echo
                        if (m.RequestResponse)
                        {
                            PlayerExistsMessage.Send(MyNetworkGamer, _myAvatarDescription, false, this.PlayerStats.HuePercentage);

                            // Our state and points go out on the next SendNetworkUpdates call so
                            // the joiner catches up.
                            SendStateMessage = true;
                            SendPointsMessage = true;
                            if (GameMode == GameMode.TeamDeathmatch)
                            {
                                PlayerTeamMessage.Send(localGamer, _localPlayer.Team);
                            }

                            if (MyNetworkGamer.IsHost)
                            {
                                GameStateMessage.Send(MyNetworkGamer);
                                // A join that brings the session to 8 or more gamers switches
                                // everyone to team deathmatch and sends a full team assignment.
                                if (CurrentNetworkSession.AllGamers.Count >= _gamersToStartTeamDeathMatch 
                                    && GameMode != GameMode.TeamDeathmatch)
                                {
                                    GameMode = GameMode.TeamDeathmatch;
                                    CurrentNetworkSession.SessionProperties[(int)NetworkProps.GameMode] = (int)GameMode.TeamDeathmatch;
                                    TeamAssignmentMessage.Send(MyNetworkGamer, CurrentNetworkSession.AllGamers, true);
                                    BroadcastTextMessage.Send(MyNetworkGamer, "Game Mode Changed To: Team Deathmatch");
                                }
                                else if (GameMode == GameMode.TeamDeathmatch)
                                {
                                    // Make the new player a proper team
                                    int team1 = 0; int team2 = 0;
                                    // Counts each team among existing players, excluding the
                                    // joiner, to place the joiner on the smaller side.
                                    for (int i = 0; i < CurrentNetworkSession.AllGamers.Count; i++)
                                    {
                                        NetworkGamer g = CurrentNetworkSession.AllGamers[i];
                                        if (g.Tag != null)
                                        {
                                            Player p = g.Tag as Player;
                                            if (p != player)
                                            {
                                                if (p.Team == Team.One)
                                                {
                                                    team1++; 
                                                }
                                                else
                                                {
                                                    team2++;
                                                }
                                            }  
                                        }   
                                    }
                                    // Ties go to Team One. Example: 3 and 3 puts the joiner on
                                    // Team One; 4 and 3 puts it on Team Two.
                                    if (team1 > team2)
                                    {
                                        player.Team = Team.Two;
                                    }
                                    else
                                    {
                                        player.Team = Team.One;
                                    }
                                    TeamAssignmentMessage.Send(MyNetworkGamer, CurrentNetworkSession.AllGamers, false);
                                }
                            }

                            // Reads GameScreen.HUD, which exists on this path because GameScreen
                            // is non-null.
                            ChangeGunMessage.Send(MyNetworkGamer, GameScreen.HUD.ActiveGun.ID);
                            PlayerPerksMessage.Send(MyNetworkGamer, LocalPlayer);

                            // If we already sent it don't bother resending
                            if (SendFirstHighScoresMessageTimer.Expired && !SendHighScoresTo.Contains(player.Gamer))
                            {
                                // Each one is 1 second apart...
                                if (SendHighScoresMessageTimer.Expired)
                                {
                                    SendHighScoresMessageTimer = new OneShotTimer(TimeSpan.FromSeconds(rand.Next(30, 90)));
                                }

                                SendHighScoresTo.Add(player.Gamer);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When a teammate reports a scan, reveals the remote gamer whose Id matches the message on
        /// our radar and restarts that player's visibility timer; reports from other teams are
        /// ignored.
        /// </summary>
        void ProcessShowPlayerOnRadarMessage(Message message)
        {
            if (message.Sender.Tag != null)
            {
                ShowPlayerOnRadarMessage m = message as ShowPlayerOnRadarMessage;
                Player player = message.Sender.Tag as Player;

                if (player.Team == LocalPlayer.Team)
                {
                    for(int i = 0; i < CurrentNetworkSession.RemoteGamers.Count; i++)
                    {
                        NetworkGamer g = CurrentNetworkSession.RemoteGamers[i];
                        if (g.Tag != null && g.Id == m.GamerID)
                        {
                            Player teamPlayer = g.Tag as Player;
                            teamPlayer.RadarScan();
                            teamPlayer.teamVisualUAVtimer.Reset();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges another gamer's high-score table into ours; our own echo is skipped because it
        /// adds nothing.
        /// </summary>
        void ProcessHighScoreMessage(Message message, bool isEcho)
        {
            if (!isEcho)
            {
                HighScoreMessage m = message as HighScoreMessage;
                HighScores.UpdateScores(m.HighScores.Scores, PlayerStats);
            }
        }

        /// <summary>
        /// Merges a single player's stats into the high-score table, using the same path as a full
        /// table.
        /// </summary>
        void ProcessPlayerStatsMessage(Message message, bool isEcho)
        {
            if (!isEcho)
            {
                PlayerStatsMessage m = message as PlayerStatsMessage;

                List<ALW2PlayerStats> stats = new List<ALW2PlayerStats>();
                stats.Add(m.PlayerStats);

                HighScores.UpdateScores(stats, PlayerStats);
            }
        }
        /// <summary>
        /// Applies free-for-all locally: every remote player is put on Team Two and we are put on
        /// Team One.
        /// </summary>
        void ProcessFreeForAllGameMessage(Message message)
        {
            GameMode = GameMode.FreeForAll;
            for (int i = 0; i < CurrentNetworkSession.RemoteGamers.Count; i++)
            {
                NetworkGamer g = CurrentNetworkSession.RemoteGamers[i];
                if (g.Tag != null)
                {
                    Player player = g.Tag as Player;
                    player.Team = Team.Two;
                }
            }
            // We actually are only one himself...
            LocalPlayer.Team = Team.One;
        }
        /// <summary>
        /// Switches to team deathmatch and lets the message set each gamer's team.
        /// </summary>
        void ProcessTeamAssignmentMessage( Message message)
        {
            GameMode = GameMode.TeamDeathmatch;
            TeamAssignmentMessage m = message as TeamAssignmentMessage;
            m.AssignTeams(CurrentNetworkSession.AllGamers);
        }

        /// <summary>
        /// Received by the shooter after its shot landed: credits the gun and awards 20 points and
        /// a headshot stat for a headshot, otherwise 10 points.
        /// </summary>
        void ProcessAddPlayerShotPointsMessage(Message message)
        {
            AddPlayerShotPointsMessage m = message as AddPlayerShotPointsMessage;
            m.GunFiredFrom.HitPlayer();
            if (m.Headshot)
            {
                Instance.GameScreen.HUD.PointsEarned(20, "Headshot");
                Instance.PlayerStats.Headshots++;
            }
            else
            {
                Instance.GameScreen.HUD.PointsEarned(10, "");
            }
        }

        /// <summary>
        /// You were hit by a player
        /// </summary>
        /// <param name="message"></param>
        void ProcessPlayerHitMessage(Message message)
        {
            // Sent by the shooter to us as the victim; the shooter is credited through
            // AddPlayerShotPointsMessage and we apply the damage.
            PlayerHitMessage m = message as PlayerHitMessage;

            // Confirm we aren't updating some host...
            if (message.Sender.Tag != null)
            {
                Player creditedWithHit = message.Sender.Tag as Player;
                
                // While our shield is up the shooter earns no hit points, though the damage below
                // is still applied.
                if (!LocalPlayer.Shielded)
                {
                    AddPlayerShotPointsMessage.Send(MyNetworkGamer, creditedWithHit.Gamer, m.GunFiredFrom, m.Headshot);
                }

                Player player = message.Sender.Tag as Player;
                GameScreen.HUD.HitByGun(m.GunFiredFrom);
                // Headshots double the gun's damage. Example: DamageAmount 0.25 becomes 0.5 on a
                // headshot.
                float dam = m.GunFiredFrom.DamageAmount;
                if (m.Headshot)
                {
                    dam *= 2;
                }
                
                GameScreen.HUD.HitByReflectedShot = m.ReflectedShot;

                // ApplyDamage returns true when this hit caused our death, which the gun then
                // records.
                if (GameScreen.HUD.ApplyDamage(dam, player.Gamer.Id, player.LocalPosition))
                {
                    m.GunFiredFrom.CausedDeath();
                }
            }
        }

        /// <summary>
        /// Applies melee damage from the sending player: a full 1 when the attacker's direction
        /// falls in the wide band described below, otherwise 0.5; a death from either counts a
        /// melee death.
        /// </summary>
        void ProcessPlayerHitMeleeMessage(Message message)
        {
            // Confirm we aren't updating some host...
            if (message.Sender.Tag != null)
            {
                Player player = message.Sender.Tag as Player;

                Vector3 v = player.LocalPosition - LocalPlayer.LocalPosition;
                
                // Puts the attacker offset into our local frame so the angle is measured relative
                // to our facing.
                v = Vector3.TransformNormal(v, LocalPlayer.WorldToLocal);
                Angle angle = Angle.ATan2(v.X, -v.Z);
               
                GameScreen.HUD.HitByMelee();

                // If the angle's greater than 55 degrees then they are coming up behind at an awkward angle?...
                if (angle.Degrees < -125 || angle.Degrees > 125)
                {
                    if (GameScreen.HUD.ApplyDamage(1, player.Gamer.Id, player.LocalPosition))
                    {
                        PlayerStats.MeleeDeaths++;
                    }
                }
                else
                {
                    if (GameScreen.HUD.ApplyDamage(.5f, player.Gamer.Id, player.LocalPosition))
                    {
                        PlayerStats.MeleeDeaths++;
                    }
                }
            }
        }

        /// <summary>
        /// Sent by the player who died: credits our kill or assist when the victim is on another
        /// team and its list of gamers who hit it is non-empty.
        /// </summary>
        void ProcessPlayerKilledMessage(Message message)
        {
            PlayerKilledMessage m = message as PlayerKilledMessage;

            // Confirm we aren't updating some host...
            if (message.Sender.Tag != null)
            {
                Player player = message.Sender.Tag as Player;

                if (player.Team != LocalPlayer.Team && m.HitFromGamerIDs?.Count > 0)
                {
                    // The last id in the hit list is taken as the killer.
                    Byte killedByID = m.HitFromGamerIDs[m.HitFromGamerIDs.Count - 1];
                    bool gotAssist = false;
                    int bonusPoints = 0;
                    // Each entry matching us adds 10, but only when we are not the killer.
                    // Example: list [3, 7, 3, 9] with us as 3 and killer 9 gives 20 assist points.
                    for (int i = 0; i < m.HitFromGamerIDs.Count; i++)
                    {
                        if (m.HitFromGamerIDs[i] == LocalPlayer.Gamer.Id && killedByID != LocalPlayer.Gamer.Id)
                        {
                            bonusPoints += 10;
                            gotAssist = true;
                        }
                    }

                    // When we are the killer the loop above added nothing, so the tag is worth 100
                    // points.
                    if (killedByID == LocalPlayer.Gamer.Id)
                    {
         
                        if (!GameScreen.MicroGravTimer.Expired)
                        {
                            PlayerStats.TagsInMicroGrav++;
                        }

                        if (!player.ConcussionTimer.Expired)
                        {
                            PlayerStats.StunnedOpponentTags++;
                        }

                        if (LocalPlayer.Cloak)
                        {
                            PlayerStats.TagsWhileUsingOpticCamo++;
                        }

                        if (LocalPlayer.Shielded)
                        {
                            PlayerStats.TagsWhileUsingShield++;
                        }

                        if (m.KilledByReflectiveShot)
                        {
                            PlayerStats.TagsWithReflectedShot++;
                        }

                        GameScreen.HUD.PointsEarned(100+bonusPoints, "Tag");
                        LocalPlayer.Kills++;
                        GameScreen.HUD.killStreakManager.AddKill();

                        // Cleared so a kill is never also counted as an assist.
                        gotAssist = false;
                        if (m.KilledByWeapon == AllWeaponTypes.Grenade)
                        {
                            BroadcastTextMessage.Send(MyNetworkGamer, MyNetworkGamer.Gamertag + " Tagged " + player.Gamer.Gamertag + " With A Grenade");
                            PlayerStats.GrenadeKills++;
                            GameScreen.HUD.MeleeInARowKills = 0;
                            GameScreen.HUD.SingleGrenadeKills++;

                            // Records the best single-grenade kill count seen on the HUD counter.
                            if (PlayerStats.SingleGrenadeKills < GameScreen.HUD.SingleGrenadeKills)
                            {
                                PlayerStats.SingleGrenadeKills = GameScreen.HUD.SingleGrenadeKills;
                            }

                        }
                        else if (m.KilledByWeapon == AllWeaponTypes.Melee)
                        {
                            BroadcastTextMessage.Send(MyNetworkGamer, MyNetworkGamer.Gamertag + " Tagged " + player.Gamer.Gamertag + " With A Melee");
                            PlayerStats.MeleeKills++;
                            GameScreen.HUD.MeleeInARowKills++;

                            if (PlayerStats.MeleeKillsInARow < GameScreen.HUD.MeleeInARowKills)
                            {
                                PlayerStats.MeleeKillsInARow = GameScreen.HUD.MeleeInARowKills;
                            }
                        } 
                        else
                        {
                            // Any other weapon value is read as a GunID and credited to that gun
                            // type.
                            BroadcastTextMessage.Send(MyNetworkGamer, MyNetworkGamer.Gamertag + " Tagged " + player.Gamer.Gamertag + " With A " + GunClass.GetGunType((GunID)m.KilledByWeapon).GunName);
                            GameScreen.HUD.MeleeInARowKills = 0;
                            GunClass.GetGunType((GunID)m.KilledByWeapon).KilledPlayer();
                        }
                    }

                    // Assist bonus is awarded separately from the kill, using the points summed
                    // above.
                    if (gotAssist)
                    {
                        GameScreen.HUD.PointsEarned(bonusPoints, "Assist");
                        LocalPlayer.Assists++;
                        PlayerStats.KillAssists++;
                    }
                }
            }
        }

        /// <summary>
        /// Sent by a player one of our grenades hit: ECM and Flash hits only update stats, and
        /// other grenades also score 10 points when the target was not shielded.
        /// </summary>
        void ProcessGrenadeHitPlayerMessage(Message message)
        {
            GrenadeHitPlayerMessage m = message as GrenadeHitPlayerMessage;

            // Confirm we aren't updating some host...
            if (message.Sender.Tag != null)
            {
                Player player = message.Sender.Tag as Player;

                if (player.Team != LocalPlayer.Team)
                {
                    if (m.GrenadeType == GrenadeTypes.ECM)
                    {
                        PlayerStats.ShieldsTakenDownWithECMGrenade++;
                    }
                    else if (m.GrenadeType == GrenadeTypes.Flash)
                    {
                        GameScreen.HUD.OpponentsFlashedAtOnce++;
                        // The HUD counter is compared with the stored record, which keeps the
                        // highest value seen.
                        if (GameScreen.HUD.OpponentsFlashedAtOnce > PlayerStats.OpponentsFlashedAtOnce)
                        {
                            PlayerStats.OpponentsFlashedAtOnce = GameScreen.HUD.OpponentsFlashedAtOnce;
                        }
                    }
                    else
                    {
                        if (!player.Shielded)
                        {
                            PlayerStats.GrenadePlayerHits++;
                            GameScreen.HUD.PointsEarned(10, ""); 
                        }
                        // The hit indicator is shown even when the shield stopped the points.
                        GameScreen.HUD.drawHitIndicator = true;
                    }
                }
            }
        }

        void ProcessGameStateMessage(Message message)
        {
            GameStateMessage m = message as GameStateMessage;
            // The message applies its own state changes to the game.
            m.ApplyStateChanges(this);
        }

        void ProcessBroadcastTextMessage(Message message)
        {
            BroadcastTextMessage m = message as BroadcastTextMessage;
            Console.WriteLine(m.Message);
        }

        /// <summary>
        /// Dispatches each received message to its handler after checking that the session's
        /// version matches ours; messages arriving before MyNetworkGamer is set are dropped.
        /// </summary>
        protected override void OnMessage(Message message)
        {
            LocalNetworkGamer local = MyNetworkGamer;

            if (local == null)
                return;

            // An echo is our own message returning to us; several handlers use it to skip work or
            // to take the local-player path.
            bool isEcho = message.Sender == local;

            // A version mismatch ends the game and shows a dialog instead of handling the message.
            if (NetworkVersion != CurrentNetworkSession.SessionProperties[(int)NetworkProps.Version].Value)
            {
                EndGame();
                FrontEnd.ShowUIDialog("Session Ended", "You have a different version of the game than the host.", false);
                return;
            }

            // Kept outside the else-if chain below, so a PlayerExistsMessage can also reach that
            // chain if its type matches another check there.
            if (message is PlayerExistsMessage)
            {
                ProcessPlayerExistsMessage(message, isEcho, local);
            }

            if (message is ShowPlayerOnRadarMessage)
            {
                ProcessShowPlayerOnRadarMessage(message);
            }
            else if (message is HighScoreMessage)
            {
                ProcessHighScoreMessage(message, isEcho);
            }
            else if (message is PlayerStatsMessage)
            {
                ProcessPlayerStatsMessage(message, isEcho);
            }
            else if (message is FreeForAllGameMessage)
            {
                ProcessFreeForAllGameMessage(message);
            }
            else if (message is TeamAssignmentMessage)
            {
                ProcessTeamAssignmentMessage(message);
            }
            else if (message is PlayerHitMessage)
            {
                ProcessPlayerHitMessage(message);
            }
            else if (message is AddPlayerShotPointsMessage)
            {
                ProcessAddPlayerShotPointsMessage(message);
            }
            else if (message is PlayerHitMeleeMessage)
            {
                ProcessPlayerHitMeleeMessage(message);
            }
            else if (message is PlayerKilledMessage)
            {
                ProcessPlayerKilledMessage(message);
            }
            else if (message is GrenadeHitPlayerMessage)
            {
                ProcessGrenadeHitPlayerMessage(message);
            }
            else if (message is GameStateMessage)
            {
                ProcessGameStateMessage(message);
            }
            else if (message is BroadcastTextMessage)
            {
                ProcessBroadcastTextMessage(message);
            }
            // Checked separately from the chain, so an ALW2Message can also have been handled
            // above.
            if (message is ALW2Message)
            {
                ALW2Message m = message as ALW2Message;
                switch (m.MessageType)
                {
                    // Player updates go to the sender's Player; senders without a Player yet are
                    // skipped.
                    case ALW2Message.MessageTypes.PlayerUpdate:
                        {
                            // Confirm we aren't updating some host...
                            if (message.Sender.Tag != null)
                            {
                                Player player = message.Sender.Tag as Player;
                                player.ProcessMessage(message);
                            }
                            break;
                        }
                    case ALW2Message.MessageTypes.KillstreakMessage:
                        {
                            GameScreen.HUD.killStreakManager.ProcessMessage(message);
                            break;
                        }
                }
            }

            // The base handler runs for every message that passes the version check.
            base.OnMessage(message);
        }

        /// <summary>
        /// Losing the signed-in gamer clears the selection, leaves any game and returns to the
        /// start screen.
        /// </summary>
        protected override void OnPlayerSignedOut(SignedInGamer gamer)
        {
            Screen.SelectedPlayerIndex = null;

            EndGame();
            FrontEnd.PopToStartScreen();

            base.OnPlayerSignedOut(gamer);
        }

        /// <summary>
        /// Prepares state for a newly selected gamer: fresh stats seeded from the profile, then
        /// whatever LoadPlayerData adopts, then brightness, a new achievement manager, the avatar
        /// and promo codes.
        /// </summary>
        public void SetupNewGamer(SignedInGamer gamer, PlayerSaveDevice saveDevice)
        {
            PlayerStats = new ALW2PlayerStats();
            PlayerStats.GamerTag = gamer.Gamertag;
            PlayerStats.InvertYAxis = gamer.GameDefaults.InvertYAxis;

            // Replaces the stats made above when a matching save exists, and otherwise builds its
            // own defaults.
            LoadPlayerData();
            // Applied after loading so the saved brightness is used.
            Brightness = PlayerStats.brightness;

            AchievementManager = new ALW2AchievementManager(this);
            // EndGetFromGamer right after BeginGetFromGamer blocks this thread until the avatar is
            // fetched.
            IAsyncResult result = AvatarDescription.BeginGetFromGamer(gamer, null, null);
            _myAvatarDescription = AvatarDescription.EndGetFromGamer(result);
            FrontEnd.InitPromoCodes(gamer, saveDevice);
        }

        /// <summary>
        /// Leaves the session, silences game sounds, folds our stats into the high scores, resets
        /// round state, saves, removes the GameScreen and returns to the front end.
        /// </summary>
        public void EndGame()
        {
            LeaveGame();
            DefaultSounds.Stop(AudioStopOptions.Immediate);
            EarRingSound.Stop(AudioStopOptions.Immediate);
            if (Screen.SelectedPlayerIndex != null)
            {
                // An empty list merges nothing from others but still passes in our own stats.
                HighScores.UpdateScores(new List<ALW2PlayerStats>(), PlayerStats);                
            }

            SendPlayerStatsTimer.Reset();

            CurrentGameState = GameState.InMenus;
            // A fresh round timer, so the next game starts with the full GameTimeLength.
            GameTimeTimer = new OneShotTimer(GameTimeLength);
            if (LocalPlayer != null)
            {
                // Runs before GameScreen is cleared below, because SaveData returns without saving
                // when GameScreen is null.
                SaveData();
            }

            // The GameScreen is popped only if it is on top.
            if (ScreenManager.CurrentScreen == GameScreen)
            {
                ScreenManager.PopScreen();
            }
            GameScreen = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Restores the attract-mode background that the local-player echo removed.
            FrontEnd.BackgroundScreenGroup.PushScreen(new AttractModeBackgroundScreen(Instance));

            // With no signed-in gamer the start screen is shown; otherwise the main menu for that
            // gamer.
            if (Screen.CurrentGamer == null)
            {
                FrontEnd.PopToStartScreen();
            }
            else
            {
                FrontEnd.PopToMainMenu(Screen.CurrentGamer, null);
            }
        }

        /// <summary>
        /// Tears down through EndGame before telling the player they were disconnected.
        /// </summary>
        public override void OnSessionEnded(NetworkSessionEndReason reason)
        {   
            EndGame();
            FrontEnd.ShowUIDialog("Session Ended", "You have been disconnected from the network session.", false);

            base.OnSessionEnded(reason);
        }

        /// <summary>
        /// Indexes into the session properties; peers read and write these slots by number, so the
        /// order of members must not change.
        /// </summary>
        public enum NetworkProps
        {
            Version,
            GameMode
        }

        /// <summary>
        /// Current background music cue; PlayMusic replaces it and UpdateMusic fades it.
        /// </summary>
        public Cue ThemeCue;
        /// <summary>
        /// Set in the constructor and read by the message handlers and EndGame.
        /// </summary>
        public static AvatarLaserWars2Game Instance;
        /// <summary>
        /// End-of-round cue, kept so Update does not start it again while it is playing or
        /// preparing.
        /// </summary>
        private Cue _gameOverMusicCue;
    }
}
