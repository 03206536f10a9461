/*
 * Builds a non-interactive 3D fly-through of the arena to show behind the attract-mode menus. The
 * static constructor loads the arena models, the collision and railing trees, the night-sky cube
 * map and the sky effect once per process. The constructor then builds the scene: lights, world,
 * an animated camera path, a quarter-size render target, three views and a sky sphere. On the
 * first construction only, it also places avatars at named spawn bones. Each Update copies the
 * animated path bone's transform onto the camera. OnPoped flushes the attract-mode bullets before
 * the base class runs.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Animation;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.AvatarLaserWars2.Environment;
using DRARAVAN.Timers;
using System.Text.RegularExpressions;
using DRARAVAN.Drawing.Collision;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class AttractModeBackgroundScreen : SceneScreen
    {
        /// <summary>
        /// Shared by every instance and filled only by the static constructor, so each new screen
        /// reuses the same loaded assets.
        /// </summary>
        static Model arenaNodes;
        static Model arenaVisual;
        static Model arenaAlpha;
        static Model arenaadd;
        static BSPTree arenaCollsion;
        static BSPTree arenaRailings;

        static TextureCube nightSkyTexture;
        static Effect skySphereEffect;

        AvatarLaserWars2Game _game;
        PerspectiveCamera camera;
        ModelEntity cameraPath;

        Scene _mainScene;

        RenderTarget2D _renderTargetPreDistortNoHands;

        static bool FirstLoad = true;

        World _environment;
        ALWAvatarLightManager _lighting;

        /// <summary>
        /// Runs before the first instance is built or a static member is read, and loads through
        /// AvatarLaserWars2Game.Instance, so that instance must already exist by then.
        /// </summary>
        static AttractModeBackgroundScreen()
        {
            arenaNodes = AvatarLaserWars2Game.Instance.Content.Load<Model>("Environment\\BaseNodes");
            arenaVisual = AvatarLaserWars2Game.Instance.Content.Load<Model>("Environment\\BaseVisual");
            arenaAlpha = AvatarLaserWars2Game.Instance.Content.Load<Model>("Environment\\BaseAlpha");
            arenaadd = AvatarLaserWars2Game.Instance.Content.Load<Model>("Environment\\BaseAdditive");
            arenaCollsion = AvatarLaserWars2Game.Instance.Content.Load<BSPTree>("Environment\\BaseCol");
            arenaRailings = AvatarLaserWars2Game.Instance.Content.Load<BSPTree>("Environment\\CatwalkRailings");
            nightSkyTexture = AvatarLaserWars2Game.Instance.Content.Load<TextureCube>("Environment\\NightSky");
            skySphereEffect = AvatarLaserWars2Game.Instance.Content.Load<Effect>("SkySphere");
        }

        /// <summary>
        /// One-shot 15-second timer, advanced by elapsed game time in Update.
        /// </summary>
        OneShotTimer _cameraTiltTimer = new OneShotTimer(TimeSpan.FromSeconds(15));

        public AttractModeBackgroundScreen(AvatarLaserWars2Game game)
            : base(false, false)
        {
            _game = game;

            // create the lights
            _lighting = new ALWAvatarLightManager(arenaCollsion);

            TimeFactor = 0.05f;

            // creating the camera
            Model flythroughModel = _game.Content.Load<Model>("Environment\\Camera_Flythrough");
            cameraPath = new ModelEntity(flythroughModel);
            // Update reads the "Camera_Path_Node" bone of this entity every frame, so this clip
            // must animate that bone.
            AnimationPlayer player = cameraPath.PlayClip("Take 001", true, TimeSpan.Zero);
            player.Speed = 4f;

            PresentationParameters pp = _game.GraphicsDevice.PresentationParameters;
            // Each side is a quarter of the back buffer, so a 1280x720 buffer gives 320x180. The
            // same target feeds ReactorCore, renderView and every avatar gun's environment map.
            _renderTargetPreDistortNoHands = new RenderTarget2D(_game.GraphicsDevice, pp.BackBufferWidth / 4, pp.BackBufferHeight / 4,
                false, pp.BackBufferFormat, pp.DepthStencilFormat, 1, RenderTargetUsage.DiscardContents);

            ReactorCore reactorCore = new ReactorCore(_renderTargetPreDistortNoHands);

            _environment = new World(arenaVisual, arenaAlpha, arenaCollsion, arenaRailings, arenaadd, arenaNodes, reactorCore);

            _mainScene = new Scene();
            Scenes.Add(_mainScene);

            camera = new PerspectiveCamera();
            camera.NearPlane = 0.1f;
            // The camera is a sibling of the path entity, not its child, so Update must copy the
            // bone transform across each frame.
            _mainScene.Children.Add(camera);
            _mainScene.Children.Add(cameraPath);

            PostProcessView camView = new PostProcessView(_game);
            // Only this view uses Filter, so guns are left out of the small target that the guns
            // themselves sample.
            CameraView renderView = new CameraView(_renderTargetPreDistortNoHands, camera, Filter);
            CameraView reactorView = new CameraView(camView.OffScreenTarget, camera);

            Views.Add(renderView);
            Views.Add(reactorView);
            Views.Add(camView);

            // Parented to the camera, so the 500-unit sphere stays centred on the viewer as the
            // camera flies the path.
            SkySphere skyBox = new SkySphere(_game.GraphicsDevice, 500f, Vector3.Zero, 20, skySphereEffect, nightSkyTexture);
            skyBox.DrawPriority = -10;
            camera.Children.Add(skyBox);

            _mainScene.Children.Add(_environment);

            // FirstLoad is static, so only the first screen built in the process gets dummy
            // avatars, and later instances show the arena empty.
            if (FirstLoad)
            {
                PlaceDummyAvatars(arenaNodes);
                FirstLoad = false;
            }
        }

        public override void OnPoped()
        {
            AttractMode.AttractBullet.Flush();
            base.OnPoped();
        }

        /// <summary>
        /// Excludes every GunEntity and leaves all other entities to CameraView.FilterDistortions.
        /// </summary>
        private static bool Filter(Entity e)
        {
            if (e is GunEntity)
                return false;

            return CameraView.FilterDistortions(e);
        }

        /// <summary>
        /// Matches "avatar_spawn" followed by digits anywhere in a bone name. For example,
        /// "avatar_spawn12" captures AvatarNum "12".
        /// </summary>
        public static Regex _findAvatarName = new Regex(@"avatar_spawn(?<AvatarNum>\d+)"
            , RegexOptions.CultureInvariant | RegexOptions.Compiled);

        private void PlaceDummyAvatars(Model model)
        {
            List<AttractMode.AttractPlayer> players = new List<AttractMode.AttractPlayer>();

            foreach (ModelBone bone in model.Bones)
            {
                Match match = _findAvatarName.Match(bone.Name);
                if (match.Success)
                {
                    // The captured digits become both the player number and the Tag. A digit run
                    // too long for an int makes Int32.Parse throw.
                    int avatarNum = Int32.Parse(match.Groups["AvatarNum"].Value);
                    AttractMode.AttractPlayer avatar = new AttractMode.AttractPlayer(avatarNum);
                    avatar.Tag = avatarNum;
                    players.Add(avatar);

                    // The bone's own transform is used directly as the avatar's parent-relative
                    // transform, and scale is reset to one.
                    avatar.LocalToParent = bone.Transform;
                    avatar.LocalScale = Vector3.One;
                    avatar.LightingManager = _lighting;
                    avatar.GunEntityInHand.EnvironementMap = _renderTargetPreDistortNoHands;
                    avatar.GunEntityInHand.EmissiveColor = avatar.LaserColor;

                    _mainScene.Children.Add(avatar);
                }
            }

            // Blocks the thread building the screen, polling every 50 ms, until no avatar renderer
            // reports Loading. The constructor does not return before then.
            foreach (AttractMode.AttractPlayer avatar in players)
            {
                while (avatar.AvatarRenderer.State == Microsoft.Xna.Framework.GamerServices.AvatarRendererState.Loading)
                {
                    Thread.Sleep(50);
                }
            }
        }

        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            base.Update(game, gameTime);

            _cameraTiltTimer.Update(gameTime.ElapsedGameTime);

            // Looked up by name each frame. The camera takes the bone's current transform, and its
            // scale is forced back to one.
            Bone camPath = cameraPath.Skeleton["Camera_Path_Node"];

            camera.LocalToParent = camPath.Transform;
            camera.LocalScale = Vector3.One;
        }
    }
}
