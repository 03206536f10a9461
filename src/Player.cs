/*
 * Represents one networked participant in the match, whether it is driven by local input or by
 * messages from another machine. For the local player, ProcessInput feeds UpdateAnimation, which
 * chooses layered avatar animations on numbered channels and also sets the physics velocity;
 * ResolveCollsion then pushes that velocity out of the world's collision geometry in sub-steps.
 * Remote players are driven by ProcessMessage, which applies state, score and team updates and
 * spawns bullets and grenades at the gun's barrel. OnUpdate ticks the power-up and radar timers,
 * the sprint budget, recoil decay, audio and the ground shadow each frame. Many steps branch on
 * IsLocal, and on FPSMode, which moves the avatar between this player and the first-person scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;

using DRARAVAN.Drawing;
using DRARAVAN;
using DRARAVAN.Audio;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Timers;

using DRARAVAN.Avatars;
using DRARAVAN.Drawing.Collision;
using DRARAVAN.Drawing.Lights;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.AvatarLaserWars2.Environment;

namespace DRARAVAN.AvatarLaserWars2
{
	/// <summary>
	/// A player in the game
	/// </summary>
    public class Player : FPSRig
    {
        /// <summary>
        /// Horizontal radius of the collision shapes built by PlayerEllipsoid, PlayerCapsule and
        /// InnerResolveCollision, so the player is 0.5 units wide for collision.
        /// </summary>
        public const float CollisionRadius = 0.25f;
        public const float CollisionRadiusSq = CollisionRadius*CollisionRadius;

        private const float FALL_DAMAGE_MIN_VELOCITY = 15f;
        private const float FALL_DAMAGE_VELOCITY_MULTIPLIER = 0.06666667f;

        //Score
        public Int32 Points = 0;  
        /// <summary>
        /// Like Points, these score counters are overwritten from PlayerPointsMessage for remote
        /// players only; nothing in this class changes them for the local player.
        /// </summary>
        public Int32 Kills = 0;
        public Int32 Deaths = 0;
        public Int32 Assists = 0;
        /// <summary>
        /// Backing value used only for remote players; the local player's perk is read from and
        /// written to PlayerStats instead.
        /// </summary>
        private Perks _perk = Perks.ClipSize;

        //General Client Info
        public TimeSpan TimeConnected = TimeSpan.Zero;
        private int _rank = 0;
        /// <summary>
        /// The local player's rank is read from RankManager on every get and offset by one, so an
        /// underlying value of 0 reports 1. The setter always stores into _rank, but only remote
        /// players report that stored value.
        /// </summary>
        public int RankNumber
        {
            get
            {
                if(IsLocal)
                    return (int)RankManager.LocalPlayerRank + 1;
                else
                    return _rank;
            }
            set
            {
                _rank = value;
            }
        }
        
        //Speed Timer 
        const float maxMoveDelta = .005f;

        //Team
        public Team Team;

        //Shield Fields
        ShieldBubble ShieldBubble;

        /// <summary>
        /// Box from the feet up: 0.7 units wide and deep, centred on the player, and 1.7 units
        /// tall.
        /// </summary>
        public BoundingBox PlayerAABB = new BoundingBox(new Vector3(-0.35f, 0, -0.35f), new Vector3(0.35f, 1.7f, 0.35f));

        /// <summary>
        /// UpdateAnimation switches between these angles while shouldering: the world camera
        /// narrows by the gun's magnification, and the avatar cameras go from 90 to 45 degrees.
        /// </summary>
        public Angle DefaultFOV = Angle.FromDegrees(73);
        public Angle DefaultAvatarFOV = Angle.FromDegrees(90);
        public Angle ShoulderedAvatarFOV = Angle.FromDegrees(45);

        public float AccuracyMult = 1.0f;

        /// <summary>
        /// Attached under the avatar's eye-point camera in the constructor; its field of view
        /// tracks the eye camera, and its WorldToLocal is part of the first-person barrel transform
        /// in ProcessMessage.
        /// </summary>
        public PerspectiveCamera AvatarHandsCamera = new PerspectiveCamera();

        /// <summary>
        /// Grenades this player has in flight. Grenade messages look entries up by ID, so IDs must
        /// be unique within this list.
        /// </summary>
        public List<Grenade> Grenades = new List<Grenade>();
        /// <summary>
        /// ID given to the next grenade the local player throws; it counts 0 to 50 and then wraps
        /// back to 0, so 51 values are in use.
        /// </summary>
        private int currentGrenadeID = 0;

        #region Properties
        //Clustermods
        public Perks Perk
        {
            // The local player's perk is stored in PlayerStats so it stays with the saved stats;
            // remote players use _perk.
            get
            {
                if(IsLocal)
                    return AvatarLaserWars2Game.Instance.PlayerStats.Perk;
                else return _perk;
            }
            set
            {
                _perk = value;
                // Writes _perk every time, and also updates PlayerStats when local, so both stores
                // agree for the local player.
                if(IsLocal)
                    AvatarLaserWars2Game.Instance.PlayerStats.Perk = value;
            }
        }

        public bool UAVJammerEnabled
        {
            get
            {
                // True while the jammer power-up timer is still running, or at any time with the
                // BlindEye perk.
                return !UAVJammerTimer.Expired || Perk == Perks.BlindEye;
            }
        }

        public bool drawUAVlocation
        {
            get
            {
                // A recent shot reveals the player for 3 seconds unless the Silencer perk is
                // active; a team sighting reveals the player for 3 seconds whatever the perk.
                if((!gunFiredUAVtimer.Expired && Perk != Perks.Silencer) || !teamVisualUAVtimer.Expired)
                    return true;

                return false;
            }
        }
        #endregion

        public void RadarScan()
        {
            // Takes a snapshot of the current transform and position; these stay fixed between
            // scans and do not follow the player as it moves.
            UAVLocalToWorld = LocalToWorld;
            UAVLocalPosition = LocalPosition;
        }


        /// <summary>
        /// The network gamer
        /// </summary>
        public NetworkGamer Gamer;
        /// <summary>
        /// Filled from the gamer profile callback in the constructor; stays null until that
        /// completes, and stays null for good if loading fails, because the catch block swallows
        /// the error.
        /// </summary>
        public Texture2D GamerPicture;
        public GamerProfile Profile = null;
        public Avatar Avatar;
        public bool ReadyToThrowGrenade = false;


        /// <summary>
        /// Blob shadow child. OnUpdate moves it onto the ground below the player and scales and
        /// fades it by height.
        /// </summary>
        public ModelEntity _shadow;

        /// <summary>
        /// Loaded in a static initializer, so the game instance and its content manager must exist
        /// before Player is first used.
        /// </summary>
        static Model _shadowModel = AvatarLaserWars2Game.Instance.Content.Load<Model>("Shadow");

        
        #region Client Pointing Stuff
        public IntVector3 FocusCrate;
        public Point FocusCrateItem;
        /// <summary>
        /// While true, each UpdateAnimation call replays the gun's use animation, restarts the
        /// fired-gun radar timer and takes a new radar snapshot.
        /// </summary>
        public bool UsingGun = false;
        /// <summary>
        /// Requested aim state; UpdateAnimation moves currentAnimState through Shouldering and
        /// Shouldered toward it at the gun's shoulder speed.
        /// </summary>
        public bool Shouldering = false;
        /// <summary>
        /// Set true to request a reload; FinishReload sets it to the result of CurrentGun.Reload()
        /// for the local player and clears it for remote players.
        /// </summary>
        public bool Reloading = false;
        public Entity RightHand;
        public Entity LeftHand;
        public GunEntity GunEntityInHand;

        #endregion

        /// <summary>
        /// Copied from the gun's PlayerAnimationMode whenever PutItemInHand runs.
        /// </summary>
        public PlayerMode _playerMode = PlayerMode.Gun;

        /// <summary>
        /// Recomputed on every UpdateAnimation call; UpdateAudio reads them for footstep timing,
        /// and InnerResolveCollision uses _isMoveing to decide whether to stop a settled player.
        /// </summary>
        private bool _isWalkingFast;
        private bool _isMoveing;

        #region Sprint Specific Fields
        /// <summary>
        /// Cleared by OnUpdate when the sprint budget reaches SprintMax, and by UpdateAnimation
        /// when the stick is released.
        /// </summary>
        public bool Sprint = false;

        #endregion

        /// <summary>
        /// This class only ever clears it, in ProcessInput once the stick is near rest.
        /// </summary>
        public bool LockedFromFalling = false;

        /// <summary>
        /// Shown for a single frame on a shot in first-person view; OnAfterFrame hides it again.
        /// </summary>
        private PointLight _muzzleFlashLight;

        /// <summary>
        /// Set when a PlayerUpdateMessage arrives while the player is visible. DrawNametag will not
        /// show the tag or act on a set until this is true.
        /// </summary>
        private bool playerUpdateMessageRecieved = false;

        /// <summary>
        /// The torso tilt animation is kept paused, and its Progress is set directly each frame to
        /// pose the torso at the current pitch.
        /// </summary>
        private DRARAVAN.Drawing.Animation.AnimationPlayer _torsoPitchAnimation;
                
        /// <summary>
        /// Layeredanimations allow me to create different animations for various body parts. 
        /// </summary>
        public enum AnimChannels
        {
            /// <summary>
            /// Each value is an index into Avatar.Animations, so several animations can run at once
            /// on different body parts.
            /// </summary>
            Lower = 0,
            Tilt = 1,
            Upper = 2,
            UpperUse=3,
            Head=4,
            Death=5,
            LeftArm = 6,
        }

        /// <summary>
        /// Shortcuts into Avatar.Animations by channel index. The channel can be null once it has
        /// been cleared, as the null checks in UpdateAnimation show.
        /// </summary>
        private DRARAVAN.Drawing.Animation.AnimationPlayer LowerAnimation
        {
            get
            {
                return this.Avatar.Animations[(int)AnimChannels.Lower];
            }
        }
        private DRARAVAN.Drawing.Animation.AnimationPlayer UpperAnimation
        {
            get
            {
                return this.Avatar.Animations[(int)AnimChannels.Upper];
            }
        }
        private DRARAVAN.Drawing.Animation.AnimationPlayer HeadAnimation
        {
            get
            {
                return this.Avatar.Animations[(int)AnimChannels.Head];
            }
        }

        /// <summary>
        /// Shows the name tag for a while and reveals the player on the radar.
        /// </summary>
        public bool DrawNametag
        {
            get
            {
                // The tag shows only while the 3-second timer runs, the player is visible and a
                // position update has arrived since the last hide.
                return !NameTagTimer.Expired && Visible && playerUpdateMessageRecieved;
            }
            set
            {
                // Without a received update the set does nothing at all, which is why the
                // constructor's DrawNametag = false has no effect.
                if (playerUpdateMessageRecieved)
                {
                    if (value)
                    {
                        NameTagTimer.Reset();

                        // In team deathmatch the sighting is sent over the network and the method
                        // returns, so the local radar timer and snapshot are not touched here.
                        if (AvatarLaserWars2Game.Instance.GameMode == GameMode.TeamDeathmatch)
                        {
                            Net.ShowPlayerOnRadarMessage.Send(AvatarLaserWars2Game.Instance.MyNetworkGamer, Gamer.Id);
                            return;
                        }

                        teamVisualUAVtimer.Reset();
                        RadarScan();
                    }
                    else
                    {
                        // Advancing the timer by its full 3-second length expires it at once.
                        // Clearing the flag means the tag cannot reappear until another
                        // PlayerUpdateMessage arrives.
                        NameTagTimer.Update(TimeSpan.FromSeconds(3));
                        playerUpdateMessageRecieved = false;
                    }
                }
            }
        }
        
        #region Misc Player Flags
        /// <summary>
        /// Reads through Gamer, so it is only usable once the constructor has assigned Gamer.
        /// </summary>
        public bool IsLocal { get { return Gamer.IsLocal; } }
        
        /// <summary>
        /// When this is true you are in first person mode
        /// </summary>
        public bool FPSMode
        {
            get
            {
                // First-person mode is defined purely by where the avatar is attached: it is true
                // whenever the avatar is not one of this player's children.
                return !Children.Contains(Avatar);
            }
			set
            {
                // The avatar is detached before being re-added, so it belongs to only one scene
                // tree. In first person it is drawn by the first-person scene with its head
                // hidden.
                if (value) /// In first person, put the avatar in the FPSCamera scene
                {
                
                    if(Avatar.Parent != null)
                        Avatar.RemoveFromParent();
                    AvatarLaserWars2Game.Instance.GameScreen._fpsScene.Children.Add(Avatar);
                    Avatar.HideHead = true;
                }
                else       /// In third person, put the avatar back on the player
                {
                    if (Avatar.Parent != null)
                        Avatar.RemoveFromParent();
                    Children.Add(Avatar);
                    Avatar.HideHead = false;
                }
            }
        }
        /// <summary>
        /// In fly mode OnUpdate removes gravity, and UpdateAnimation sets the world velocity along
        /// the camera axes instead of the ground-plane velocity.
        /// </summary>
        public bool _flyMode = false;
        public bool FlyMode { get { return _flyMode; } set { _flyMode = value; } }

        /// <summary>
        /// Checks to see if our gamer object is still valid for calling things on.
        /// </summary>
        public bool ValidGamer
        {
            get
            {
                // The checks run in order, so IsDisposed and HasLeftSession are never read on a
                // null gamer.
                return Gamer != null && !Gamer.IsDisposed && !Gamer.HasLeftSession;
            }
        }

        protected override bool CanJump
        {
            get
            {
                return base.CanJump;
            }
        }

        /// <summary>
        /// Checks to see if we are alive and still well conected.
        /// </summary>
        public bool ValidLivingGamer 
        {
            get
            {
                // False for dead players as well as for players whose gamer is null, disposed or
                // has left the session.
                return !Dead && ValidGamer;
            }
        }
        
        #endregion
                
        /// <summary>
        /// Creates a new player object.
        /// </summary>
        /// <param name="gamer">The Gamer used to identify this player.</param>
        /// <param name="description">Description of the player's avatar.</param>
        public Player(NetworkGamer gamer, AvatarDescription description, Color color)
        {
            // The avatar, hands, cameras, light, physics, timers, profile picture, shadow and
            // starting pistol are set up here in turn. PutItemInHand must come after RightHand is
            // assigned, because it adds the gun under that bone.
            this.LaserColor = color;

            this.Gamer = gamer;
            
            this.Avatar = new Avatar(description);
            this.Avatar.Tag = this;
            this.RightHand = Avatar.GetAvatarPart(AvatarBone.HandRight);
            this.LeftHand = Avatar.GetAvatarPart(AvatarBone.HandLeft);
            
            // Both avatar cameras start at the unshouldered 90 degrees that UpdateAnimation uses
            // as DefaultAvatarFOV.
            Avatar.EyePointCamera.FieldOfView = Angle.FromDegrees(90);
            AvatarHandsCamera.FieldOfView = Angle.FromDegrees(90);


            // Attaching the avatar here means a new player starts in third person, since FPSMode
            // is false while the avatar is a child.
            Children.Add(Avatar);

            _muzzleFlashLight = new PointLight();
            _muzzleFlashLight.FallOff = FallOffType.Linear;
            _muzzleFlashLight.InnerRadius = .5f;
            _muzzleFlashLight.OuterRadius = 4.0f;
            _muzzleFlashLight.LightColor = new Color(255, 255, 190);
            _muzzleFlashLight.LocalPosition = new Vector3(0, 1, -.25f);
            // The light sits 1 unit up and 0.25 units forward, and stays hidden until a shot turns
            // it on for one frame.
            _muzzleFlashLight.Visible = false;

            Children.Add(_muzzleFlashLight);

            Avatar.DrawPriority = -4;
            // Must run after the avatar exists; it fills the animation channels that later code
            // reads by index.
            SetupAnimation();

            Avatar.EyePointCamera.Children.Add(AvatarHandsCamera);
            // The physics object is created before gravity is assigned to it; OnUpdate then
            // reassigns gravity or zero every frame, depending on fly mode.
            this.Physics = new BasicPhysics(this);
            this.PlayerPhysics.WorldAcceleration = Gravity;

            this.FlyMode = false;

            this.Collider = true;
            this.Collidee = true;

            // Each timer is advanced by its full length, so all of them start expired: no radar
            // reveal, jammer, speed boost or camouflage at spawn.
            this.gunFiredUAVtimer.Update(TimeSpan.FromSeconds(3));
            this.teamVisualUAVtimer.Update(TimeSpan.FromSeconds(3));
            this.UAVJammerTimer.Update(TimeSpan.FromSeconds(30));
            this.RunFasterTimer.Update(TimeSpan.FromSeconds(30));
            this.OpticCamoTimer.Update(TimeSpan.FromSeconds(30));

			DrawNametag = false;

            // The profile is fetched asynchronously. Any failure to load it or decode the picture
            // is swallowed, leaving Profile or GamerPicture null.
            Gamer.BeginGetProfile((result) =>
            {
                try
                {
                    this.Profile = Gamer.EndGetProfile(result);
                    using (System.IO.Stream imageStream = this.Profile.GetGamerPicture())
                        this.GamerPicture = Texture2D.FromStream(AvatarLaserWars2Game.Instance.GraphicsDevice, imageStream);
                }
                catch { }
                
            }, null);

            // The shadow sits just above the feet, is alpha blended and only reads depth, so it
            // does not hide anything drawn after it.
            _shadow = new ModelEntity(_shadowModel);
            _shadow.LocalPosition = new Vector3(0, 0.05f, 0);
            _shadow.BlendState = BlendState.AlphaBlend;
            _shadow.DepthStencilState = DepthStencilState.DepthRead;
            _shadow.DrawPriority = -1;
            
            Children.Add(_shadow);


            //By Default players spawn Pistol
            PutItemInHand(GunID.Pistol);

            // Storing the player on the gamer lets code that only holds a NetworkGamer get back to
            // this Player.
            Gamer.Tag = this;
        }

        public override void Draw(GraphicsDevice device, GameTime gameTime, Matrix view, Matrix projection)
        {
            // For remote players whose avatar is marked invisible, the default description is
            // applied again before drawing.
            if(!IsLocal && Avatar.IsInvisible)
                Avatar.SetDescription(Avatar.DefaultDescription);

            base.Draw(device, gameTime, view, projection);
        }

        #region Shield
        
        public bool Shielded
        {
            get
            {
                // False until a bubble has been created, which only happens on the first set.
                if (this.ShieldBubble == null)
                    return false;

                return this.ShieldBubble.ShowShield;
            }
            set
            {
                // The bubble is created on first use, so setting Shielded false on a fresh player
                // still builds a hidden bubble.
                if (this.ShieldBubble == null)
                    CreateShieldBubble();

                this.ShieldBubble.ShowShield = value;
            }
        }

        private void CreateShieldBubble()
        {
            // The bubble is centred 1 unit above the feet, scaled 1.5 times, tilted 4 degrees and
            // tinted with the current laser color. Later color changes do not update it.
            this.ShieldBubble = new ShieldBubble(AvatarLaserWars2Game.Instance, AvatarLaserWars2Game.Instance.GameScreen.WorldEnvMap, this);

            this.ShieldBubble.ShieldColor = LaserColor;
            this.ShieldBubble.LocalPosition = new Vector3(0, 1.0f, 0);
            this.ShieldBubble.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Left, Angle.FromDegrees(4.0f).Radians);
            this.ShieldBubble.LocalScale = new Vector3(1.5f, 1.5f, 1.5f);

            this.Children.Add(this.ShieldBubble);
        }

        public void StopSounds()
        {
            // Only stops the bubble's sound while the shield is showing.
            if (Shielded)
                ShieldBubble.StopSound();
        }

        #endregion

        public BoundedLookAtCamera _frontCamera;
        public void SetupFrontCamera()
        {
            // The camera sits 1.5 units up and 2 units along the player's forward (-Z) axis, and
            // looks back at an invisible entity at the same height. The world collision tree and a
            // distance of 4 are passed to BoundedLookAtCamera.
            int maxDist = 4;

			var bspTree = AvatarLaserWars2Game.Instance.GameScreen._environment._collsion;
            _frontCamera = new BoundedLookAtCamera(bspTree, maxDist);
            _frontCamera.NearPlane = .1f;
            _frontCamera.LocalPosition = new Vector3(0, 1.5f, -2.0f);

            Entity lookat = new Entity();
            
            lookat.LocalPosition = new Vector3(0, 1.5f, 0);
            Children.Add(lookat);


            _frontCamera.LookAtEntity = lookat;

            Children.Add(_frontCamera);
        }

        public void UpdateGunEyePointCamera(Vector2 location)
        {
            // Only X and Y are replaced; the camera's Z offset is kept as it was.
            Vector3 position = AvatarHandsCamera.LocalPosition;
            position.X = location.X;
            position.Y = location.Y;
            AvatarHandsCamera.LocalPosition = position;
        }

        public void SetupAnimation()
        {
            // Starts the standing, tilt, idle and head channels at once with no blend. The tilt
            // player is paused straight away so UpdateAnimation can drive its Progress directly.
            Avatar.Animations.Play("Stand", (int)AnimChannels.Lower, TimeSpan.Zero);

            _torsoPitchAnimation = Avatar.Animations.Play("Tilt", (int)AnimChannels.Tilt, TimeSpan.Zero);
            _torsoPitchAnimation.Pause();

            Avatar.Animations.Play("GenericIdle", (int)AnimChannels.Upper, TimeSpan.Zero);
            Avatar.Animations.Play("IdleHead", (int)AnimChannels.Head, TimeSpan.Zero);
            HeadAnimation.PingPong = true;
        }

        public override void OnAfterFrame()
        {
            // Runs after every frame, so a muzzle flash light turned on by a shot message lasts
            // exactly one frame.
            _muzzleFlashLight.Visible = false;
  
            base.OnAfterFrame();
        }
        private void SimulateTalking(bool talking, GameTime gameTime)
        {
            // While the gamer is talking, a new random entry from mouthLevels is applied each time
            // the timer expires. When silent, entry 0 is applied every frame.
            if (talking)
            {
                mouthTimer.Update(gameTime.ElapsedGameTime);

                if (mouthTimer.Expired)
                {
                    mouthTimer.Reset();
                    // The next change comes after 0.05 to 0.15 seconds, picked at random each
                    // time.
                    mouthTimer.MaxTime = TimeSpan.FromSeconds(rand.NextDouble() * 0.1 + 0.05);

                    //Make a random mouth movement
                     Avatar.Expression = mouthLevels[rand.Next(mouthLevels.Length)];
                }
            }
            else
            {
                Avatar.Expression = mouthLevels[0];
            }
        }

        /// <summary>
        /// Four expressions filled in by the static constructor; SimulateTalking uses entry 0 when
        /// silent and picks randomly among all four while talking.
        /// </summary>
        private static AvatarExpression[] mouthLevels = new AvatarExpression[4];
        /// <summary>
        /// Its MaxTime is reset after each step by UpdateAudio: 0.5 s walking, 0.4 s walking fast,
        /// and 0.3 to 0.4 s sprinting.
        /// </summary>
        private OneShotTimer _footStepTimer = new OneShotTimer(TimeSpan.FromSeconds(.5));

        //Walk speed constant
        public float _walkSpeed = 1.0f;

        /// <summary>
        /// Loaded once for all players; the cloak proxy built in Cloak uses it.
        /// </summary>
        private static Microsoft.Xna.Framework.Graphics.Model AvatarProxyModel = AvatarLaserWars2Game.Instance.Content.Load<Model>("AvatarProxy");
        /// <summary>
        /// Per player, so one player's gravity can differ from the default; OnUpdate applies it
        /// every frame unless fly mode is on.
        /// </summary>
        public Vector3 Gravity = BasicPhysics.Gravity;

        /// <summary>
        /// Built the first time Cloak is set true and reused afterwards.
        /// </summary>
        private DistortSkinnedModelEntity proxyModel = null;
        private bool _cloak;
        public bool Dead=false;
		#region Animation code
		/// <summary>
		/// Static field initializers, including the mouthLevels array, run before this body, so the
		/// elements exist to be filled here.
		/// </summary>
		static Player()
		{
			mouthLevels[0].Mouth = (AvatarMouth)0;
			mouthLevels[0].LeftEye = (AvatarEye)0;
			mouthLevels[0].RightEye = (AvatarEye)0;
			mouthLevels[1].Mouth = (AvatarMouth)9;
			mouthLevels[1].LeftEye = (AvatarEye)0;
			mouthLevels[1].RightEye = (AvatarEye)0;
			mouthLevels[2].Mouth = (AvatarMouth)8;
			mouthLevels[2].LeftEye = (AvatarEye)0;
			mouthLevels[2].RightEye = (AvatarEye)0;
			mouthLevels[3].Mouth = (AvatarMouth)5;
			mouthLevels[3].LeftEye = (AvatarEye)13;
			mouthLevels[3].RightEye = (AvatarEye)13;
		}


		private OneShotTimer mouthTimer = new OneShotTimer(TimeSpan.FromSeconds(.1));
		public Random rand = new Random();

		/// <summary>
		/// Supplies the random factors used by ApplyRecoil.
		/// </summary>
		private FastRand _fastRand = new FastRand();

        /// <summary>
        /// How much do we want to recoil per frame based on the gun
        /// </summary>
        /// <param name="amount">A value between 0 and 1.0f for how much recoil to add per bullet fired</param>
        public void ApplyRecoil(Angle amount)
        {
            // The sideways kick is a random fraction between -0.25 and 0.25 of the amount, and the
            // upward kick a random fraction between 0.5 and 1. For 2 degrees, that gives up to 0.5
            // degrees left or right and 1 to 2 degrees up.
            Quaternion x = Quaternion.CreateFromAxisAngle(Vector3.UnitY, _fastRand.GetNextValue(-.25f, .25f) * amount.Radians);
            Quaternion y = Quaternion.CreateFromAxisAngle(Vector3.UnitX, _fastRand.GetNextValue(0.5f, 1f) * amount.Radians);

            // Each shot multiplies onto the existing rotation, so rapid fire adds up; OnUpdate
            // then decays the total back toward identity.
            RecoilRotation = RecoilRotation * y * x;
        }

        /// <summary>
        /// How fast does the gun recover from recoil
        /// </summary>
        private Angle recoilDecay = Angle.FromDegrees(30.0f);


		/// <summary>
		/// Also used for bullets, the shield bubble and the gun's emissive color. LaserColorMessage
		/// replaces it with a fully saturated hue.
		/// </summary>
		public Color LaserColor = Color.Magenta;

        /// <summary>
        /// 3-second window during which DrawNametag reports true after a sighting.
        /// </summary>
        public OneShotTimer NameTagTimer = new OneShotTimer(TimeSpan.FromSeconds(3));

        
        
		/// <summary>
		/// An interrupted reload is cancelled first, and a state message is requested so other
		/// machines see it stop.
		/// </summary>
		public void Equip(GunClass gun)
		{
			if (Reloading)
			{
				Reloading = false;
				((AvatarLaserWars2Game)DRARAVANGame.Instance).SendStateMessage = true;
			}
			PutItemInHand(gun.ID);

            // The change is sent as the game's local player, not as this player's gamer, so
            // receivers apply it through ChangeGunMessage handling.
            Net.ChangeGunMessage.Send((LocalNetworkGamer)AvatarLaserWars2Game.Instance.LocalPlayer.Gamer, gun.ID);
		}

        public void PutItemInHand(GunID gunID)
        {
            // Clearing the hand first means only one item is ever held. GunEntityInHand and
            // CurrentGun are both replaced, so the shot handlers use the new gun's barrel and
            // speed.
            RightHand.Children.Clear();

            GunClass gun = GunClass.GetGunType(gunID);
            GunEntityInHand = gun.CreateEntity(true);
            RightHand.Children.Add(GunEntityInHand);

            _playerMode = gun.PlayerAnimationMode;
            CurrentGun = gun;
        }

        #region Sound and Gun

        public AudioEmitter SoundEmitter = new AudioEmitter();

        /// <summary>
        /// Set only by PutItemInHand; shot, reload and animation code all read its timings and
        /// animation names.
        /// </summary>
        public GunClass CurrentGun;

        #endregion

        /// <summary>
        /// Position snapshot taken by RadarScan; it does not follow the player between scans.
        /// </summary>
        public Vector3 UAVLocalPosition = Vector3.Zero;


        /// <summary>
        /// Seconds of sprint used up. It rises while sprinting, up to SprintMax, and falls back
        /// toward 0 at the same rate when not sprinting.
        /// </summary>
        private float SprintTimer = 0.0f;
        
        public OneShotTimer UAVJammerTimer = new OneShotTimer(TimeSpan.FromSeconds(30));
        /// <summary>
        /// OnUpdate ticks these only while they are unexpired, and for the local player requests a
        /// state message at the moment each one expires.
        /// </summary>
        public OneShotTimer FlashTimer = new OneShotTimer(TimeSpan.Zero);
        public OneShotTimer ConcussionTimer = new OneShotTimer(TimeSpan.Zero);

        #region Optic Camo

        /// <summary>
        /// Time left on the camouflage power-up. For the local player, OnUpdate turns Cloak on
        /// while it runs and off once it has expired.
        /// </summary>
        public OneShotTimer OpticCamoTimer = new OneShotTimer(TimeSpan.FromSeconds(30));
        private OneShotTimer CamoTimer = new OneShotTimer(TimeSpan.FromSeconds(30));
        public SoundCue3D OpticCamoSoundCue;

        /// <summary>
        /// Switching the cloak on attaches a distortion proxy to the avatar; switching it off
        /// detaches it, but keeps it for reuse.
        /// </summary>
        public bool Cloak
        {
            get
            {
                return _cloak;
            }
            set
            {
                _cloak = value;

                if (_cloak)
                {
                    // The proxy distorts the previous post-processed frame, at draw priority 6 and
                    // without blur.
                    if (proxyModel == null)
                    {
                        proxyModel = new DistortSkinnedModelEntity(AvatarLaserWars2Game.Instance, AvatarProxyModel, AvatarLaserWars2Game.Instance.GameScreen.postProcessView.LastFrame);
                        proxyModel.Blur = false;
                        proxyModel.DrawPriority = 6;
                    }

                    Avatar.ProxyModelEntity = proxyModel;
                }
                else
                    Avatar.ProxyModelEntity = null;
            }
        }

        #endregion

        #region Run Faster

        public OneShotTimer RunFasterTimer = new OneShotTimer(TimeSpan.FromSeconds(30));

        #endregion

        /// <summary>
        /// Both start at 3 seconds; drawUAVlocation reports true while either is running, subject
        /// to the Silencer rule for the fired-gun timer.
        /// </summary>
        public OneShotTimer gunFiredUAVtimer = new OneShotTimer(TimeSpan.FromSeconds(3));
        public OneShotTimer teamVisualUAVtimer = new OneShotTimer(TimeSpan.FromSeconds(3));
        /// <summary>
        /// Transform snapshot taken by RadarScan, alongside UAVLocalPosition.
        /// </summary>
        public Matrix UAVLocalToWorld;

		/// <summary>
		/// Network Messages
        /// 
        /// This is where you read messages sent from clients or the host
		/// </summary>
		/// <param name="message"></param>
		public virtual void ProcessMessage(DRARAVAN.Net.Message message)
		{
		    // Each message type is matched in turn and only the first match runs. Several branches
		    // ignore the message for the local player, whose own state is already current.
		    if(message is Net.PlayerUpdateMessage)
		    {
		        if(!Gamer.IsLocal)
		        {
		            Net.PlayerUpdateMessage update = (Net.PlayerUpdateMessage)message;
		            update.Apply(this);
					
					// Only updates received while visible arm the name tag, which DrawNametag
					// needs before it will show.
					if(Visible)
						playerUpdateMessageRecieved = true;
		        }
		    }
			else if (message is Net.PlayerTeamMessage)
			{
				Net.PlayerTeamMessage tmes = (Net.PlayerTeamMessage)message;

				this.Team = tmes.Team;
			}
			else if (message is Net.PlayerStateMessage)
			{
				Net.PlayerStateMessage sm = (Net.PlayerStateMessage)message;

				// When a hidden player becomes visible, the tag is hidden first. This runs for
				// local players too, before the remote-only Apply.
				if (!this.Visible && sm.Visible)
					DrawNametag = false;

				if (!Gamer.IsLocal)
                    sm.Apply(this);
            }
			else if (message is Net.PlayerPointsMessage)
			{
				// Score, kills, deaths, assists and rank are overwritten together for remote
				// players; the local player's values are left alone.
				if (!Gamer.IsLocal)
				{
					Net.PlayerPointsMessage points = (Net.PlayerPointsMessage)message;

					Points = points.Points;
					Kills = points.Kills;
					Deaths = points.Deaths;
                    Assists = points.Assists;
                    RankNumber = points.Rank;
				}
			}
			else if (message is Net.GunShotMessage)
			{
				// Builds the bullet from the shooter's own gun, aimed at the point carried in the
				// message, then plays the gun's sound and shows the muzzle flash.
				Net.GunShotMessage gs = (Net.GunShotMessage)message;

				//Ignore if somehow this client isn't spawned yet.
				if (Scene == null)
					return;

				// Returning early for a player not yet in a scene avoids adding a bullet to a null
				// scene.
				Bullet bullet = Bullet.Create(this, LaserColor, gs.Bounces, true);

                #region First-Person

                /// Compute the transformation from FPSCamera space to emitter space
                Matrix offsetMatrix = GunEntityInHand.LocalToWorld;

                // In first person the gun is drawn by a separate camera, so its world transform
                // does not match the real view. The hand transform is moved through the hands
                // camera's space into the first-person camera's world space.
                if (FPSMode)
                {
                    ///Get world transform of right hand
                    Matrix handLocalToWorld = RightHand.LocalToWorld;

                    ///Transform from emitter space to hand bone space
                    Matrix weaponToHand = AvatarHandsCamera.WorldToLocal; 

                    ///Transform from hand bone space to FPSCamera space which is the hand bone space drawn in view space of the FPSCamera
                    Matrix handToView = FPSCamera.LocalToWorld; 
                    offsetMatrix = handLocalToWorld * weaponToHand * handToView; 
                }

                #endregion


                // The gun's barrel tip offset is moved by that matrix to get the muzzle's world
                // position.
                Vector3 position = Vector3.Transform(CurrentGun.BarrelTipLocation, offsetMatrix);
                
                // Normalized so the rotation depends only on direction. If the target equals the
                // muzzle position, the vector is zero before normalizing.
                Vector3 direction = gs.ShootingAt - position;
                direction.Normalize();


                Scene.Children.Add(bullet);
                // The bullet is rotated to face the target and given speed along its local
                // forward, so it flies straight at ShootingAt at the gun's ProjectileSpeed.
                bullet.LocalRotation = MathTools.RotationBetween(Vector3.Forward, direction);
                bullet.SetInitalPosition(position);
                bullet.BulletPhysics.LocalVelocity = Vector3.Forward*CurrentGun.ProjectileSpeed;

                //Play sound effect
                if (CurrentGun.UseSound == null)
                    SoundManager.Instance.PlayInstance("GunShot3", SoundEmitter);
                else
                    SoundManager.Instance.PlayInstance(CurrentGun.UseSound, SoundEmitter);
				

                // The flash is only shown when the first child of the right hand is a gun entity;
                // the light is only lit in first person.
                if (RightHand.Children.Count > 0 && RightHand.Children[0] is GunEntity)
                {
                    GunEntity entity = (GunEntity)RightHand.Children[0];

                    entity.ShowMuzzleFlash();
						
					if(FPSMode)
						_muzzleFlashLight.Visible = true;
                }
			}
			else if (message is Net.ShotgunShotMessage)
			{
				// Works like the single shot, but builds five pellets, each aimed at its own entry
				// of ShootingAt.
				Net.ShotgunShotMessage gs = (Net.ShotgunShotMessage)message;

				//Ignore if somehow this client isn't spawned yet.
				if (Scene == null)
					return;

                #region Forward Vector
                // Pellet count; ShootingAt must hold at least five targets, and one muzzle
                // position is shared by all of them.
                const int mult = 5;

                //Compute the transformation from FPSCamera space to emitter space
                Matrix offsetMatrix = GunEntityInHand.LocalToWorld;

                if (FPSMode)
                {
                    // Get world transform of right hand
                    Matrix handLocalToWorld = RightHand.LocalToWorld;

                    // Transform from emitter space to hand bone space
                    Matrix weaponToHand = AvatarHandsCamera.WorldToLocal;

                    // Transform from hand bone space to FPSCamera space which is the hand
                    // bone space drawn in view space of the FPSCamera
                    Matrix handToView = FPSCamera.LocalToWorld;
                    offsetMatrix = handLocalToWorld * weaponToHand * handToView;
                }
                #endregion

                Vector3 position = Vector3.Transform(CurrentGun.BarrelTipLocation, offsetMatrix);
                Vector3 direction;

                for (int i = 0; i < mult; i++)
                {

                    // Only the first pellet is created with the final flag set; the single-shot
                    // branch always passes true.
                    Bullet bullet = Bullet.Create(this, LaserColor, gs.Bounces, i==0);

                    direction = gs.ShootingAt[i] - position;
                    direction.Normalize();


                    Scene.Children.Add(bullet);
                    bullet.LocalRotation = MathTools.RotationBetween(Vector3.Forward, direction);
                    bullet.SetInitalPosition(position);
                    bullet.BulletPhysics.LocalVelocity = Vector3.Forward * CurrentGun.ProjectileSpeed;
                }

                //Play sound effect
                if (CurrentGun.UseSound == null)
                    SoundManager.Instance.PlayInstance("GunShot3", SoundEmitter);
                else
                    SoundManager.Instance.PlayInstance(CurrentGun.UseSound, SoundEmitter);


                if (RightHand.Children.Count > 0 && RightHand.Children[0] is GunEntity)
                {
                    GunEntity entity = (GunEntity)RightHand.Children[0];

                    entity.ShowMuzzleFlash();

                    if (FPSMode)
                        _muzzleFlashLight.Visible = true;
                }
				
			}
			else if(message is Net.ChangeGunMessage)
			{
				Net.ChangeGunMessage sg = (Net.ChangeGunMessage)message;

                // The gun model, animation mode and CurrentGun all switch at once. This is also
                // what lets a remote player's gun-switch animation move on from Dropping.
                PutItemInHand(sg.gunID);
			}
            else if (message is Net.GrenadeStateMessage)
            {
                Net.GrenadeStateMessage gs = (Net.GrenadeStateMessage)message;

                // A Create message spawns the grenade at the sent position and velocity with the
                // sent cook time. Any other state explodes and removes the grenade with the
                // matching ID.
                if (gs.State == Net.GrenadeState.Create)
                {
                    //Ignore if somehow this client isn't spawned yet.
                    if (Scene == null)
                        return;

                    //Spawn a new grenade
                    this.LeftHand.Children.Clear();

                    // Clearing the left hand and resetting the left arm channel ends any
                    // grenade-hold pose before the thrown grenade exists in the scene.
                    Avatar.Animations.Play("Grenade_Reset", (int)AnimChannels.LeftArm, TimeSpan.Zero);

                    Grenade grenade = Grenade.Create(this, gs.Type);

                    grenade.UpdateCookTime(gs.CookTime);

                    Scene.Children.Add(grenade);
                    grenade.LocalPosition = gs.Location;
                    grenade.SetInitalPosition(gs.Location);
                    grenade.GrenadePhysics.LocalVelocity = gs.Velocity;
                    // The grenade model is drawn three times its authored size.
                    grenade.LocalScale = new Vector3(3, 3, 3);

                    grenade.ID = gs.ID;

                    /// Only one spawn grenade can be out at a time, so the old one goes off.
                    if (grenade.GrenadeType == GrenadeTypes.Spawn)
                    {
                        // Only the first existing spawn grenade found is exploded and removed
                        // before the new one is added.
                        for (int i = 0; i < Grenades.Count; i++)
                        {
                            if (Grenades[i].GrenadeType == GrenadeTypes.Spawn)
                            {
                                Grenades[i].Explode();
                                Grenades.RemoveAt(i);
                                break;
                            }
                        }
                    }


                    Grenades.Add(grenade);

                }
                else //Trigger explosion for specified grenade
                {
                    // Looks the grenade up by ID; if none matches, for example after it has
                    // already exploded, the message does nothing.
                    for (int i = 0; i < Grenades.Count; i++)
                    {
                        if (Grenades[i].ID == gs.ID)
                        {
                            if (IsLocal)
                            {
                                //Reset number of ZeroG and Regular Grenades achievements on death
                                if(Grenades[i].GrenadeType == GrenadeTypes.Normal
                                    || Grenades[i].GrenadeType == GrenadeTypes.Sticky
                                    || Grenades[i].GrenadeType == GrenadeTypes.ZeroGrav)
                                    AvatarLaserWars2Game.Instance.GameScreen.HUD.SingleGrenadeKills = 0;

                                //Reset number of flash opponents achievements on death
                                if(Grenades[i].GrenadeType == GrenadeTypes.Flash)
                                    AvatarLaserWars2Game.Instance.GameScreen.HUD.OpponentsFlashedAtOnce = 0;
                            }

                            Grenades[i].Explode();
                            Grenades.RemoveAt(i);
                            break;
                        }
                    }

                }
            }
			else if(message is Net.GrenadeUpdateMessage)
			{
				Net.GrenadeUpdateMessage gm = (Net.GrenadeUpdateMessage)message;

				// Corrects the matching grenade's position and velocity in place; unknown IDs are
				// ignored.
				for (int i = 0; i < Grenades.Count; i++)
				{
					if (Grenades[i].ID == gm.ID)
					{
						Grenades[i].LocalPosition = gm.Location;
						Grenades[i].GrenadePhysics.LocalVelocity = gm.Velocity;
						break;
					}
				}

			}
			else if (message is Net.PlayerPerksMessage)
			{
                Net.PlayerPerksMessage pm = (Net.PlayerPerksMessage)message;
                // Goes through the Perk setter, so for the local player this also writes
                // PlayerStats.
                this.Perk = pm.Perk;
            }
            else if (message is Net.LaserColorMessage)
            {
                Net.LaserColorMessage lcm = (Net.LaserColorMessage)message;

                // The message carries the hue as a fraction of a full turn, so 0.5 gives a hue of
                // 180 degrees at full saturation and brightness.
                this.LaserColor = (Color)ColorF.FromHSV(Angle.FromDegrees(360.0f * lcm.LaserHue), 1.0f, 1.0f);
            }
		}

        /// <summary>
        /// Runs each frame for every player: grenade cooking, heat, timers, camouflage, sprint,
        /// recoil decay, gravity, audio, ground and shadow, talking and out-of-world death, then
        /// the base update.
        /// </summary>
        protected override void OnUpdate(GameTime gameTime)
        {
            #region Grenade Cooking
            // Cook time only builds up while the grenade animation is requested and the throw is
            // not yet armed. After 4 seconds with a lethal grenade the throw is armed and other
            // machines are told.
            if (PlayGrenadeAnim && !ReadyToThrowGrenade)
            {
                grenadeCookTime += gameTime.ElapsedGameTime;

                if (AvatarLaserWars2Game.Instance.GameScreen.HUD._isThrowingLethalGrenade && grenadeCookTime >= TimeSpan.FromSeconds(4))
                {
                    ReadyToThrowGrenade = true;
                    AvatarLaserWars2Game.Instance.SendStateMessage = true;
                }
            }
            #endregion

            // The gun shows heat only while reloading, and never while the shield is up.
            if (Reloading && !Shielded)
                GunEntityInHand.EmitHeat = true;
            else
                GunEntityInHand.EmitHeat = false;

            #region Timers
            // Timers are only ticked while running, so an expired timer keeps its expired state
            // until something resets it.
            if (!gunFiredUAVtimer.Expired)
                gunFiredUAVtimer.Update(gameTime.ElapsedGameTime);

            if (!teamVisualUAVtimer.Expired)
                teamVisualUAVtimer.Update(gameTime.ElapsedGameTime);

            if (!UAVJammerTimer.Expired)
                UAVJammerTimer.Update(gameTime.ElapsedGameTime);

            if (!RunFasterTimer.Expired)
                RunFasterTimer.Update(gameTime.ElapsedGameTime);

            if (!FlashTimer.Expired)
            {
                FlashTimer.Update(gameTime.ElapsedGameTime);

                // Checked right after the tick, so the state message is requested once, on the
                // frame the effect ends.
                if (IsLocal && FlashTimer.Expired)
                    AvatarLaserWars2Game.Instance.SendStateMessage = true;
            }

            if (!ConcussionTimer.Expired)
            {
                ConcussionTimer.Update(gameTime.ElapsedGameTime);

                if (IsLocal && ConcussionTimer.Expired)
                    AvatarLaserWars2Game.Instance.SendStateMessage = true;
            }

            // Only the local player drives the cloak from this timer. Each edge, on or off, flips
            // Cloak once and requests a state message; the camouflage sound starts on the way in
            // and is stopped on the way out.
            if (IsLocal)
            {
                if (OpticCamoTimer.Expired)
                {
                    if (Cloak)
                    {
                        Cloak = false;
                        AvatarLaserWars2Game.Instance.SendStateMessage = true;

                        if (OpticCamoSoundCue != null && OpticCamoSoundCue.IsPlaying)
                            OpticCamoSoundCue.Stop(AudioStopOptions.AsAuthored);
                    }
                }
                else
                {
                    if (!Cloak)
                    {
                        Cloak = true;
                        AvatarLaserWars2Game.Instance.SendStateMessage = true;
                        OpticCamoSoundCue = SoundManager.Instance.PlayInstance("Cammo", AvatarLaserWars2Game.Instance.LocalPlayer.SoundEmitter);
                    }

                    OpticCamoTimer.Update(gameTime.ElapsedGameTime);
                }
            }

            // Counts the tag's 3-second window down once DrawNametag has reset it.
            if (!NameTagTimer.Expired)
                NameTagTimer.Update(gameTime.ElapsedGameTime);
            #endregion

            #region Sprint
            // Holding sprint spends the budget until SprintMax, then sprint is forced off;
            // otherwise the budget recovers. With SprintMax 5, five seconds of sprint need five
            // seconds of rest to fully recover.
            if (Sprint && SprintTimer < SprintMax)
                SprintTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            else if (Sprint)
                Sprint = false;
            else if (SprintTimer > 0)
                SprintTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            #endregion

            #region Recoil Recovery
            // Decays recoil at 30 degrees per second. For 6 degrees of recoil and a 1/60 second
            // frame, 0.5 degrees is removed, so the slerp keeps 5.5/6, about 92 percent, of the
            // rotation.
            Angle recoilAngle = MathTools.AngleBetween(Quaternion.Identity, RecoilRotation);

            if (recoilAngle > Angle.Zero)
            {
                Angle decay = recoilDecay * (float)gameTime.ElapsedGameTime.TotalSeconds;
                Angle remaining = recoilAngle - decay;

                if (remaining < Angle.Zero)
                    remaining = Angle.Zero;

                RecoilRotation = Quaternion.Slerp(Quaternion.Identity, RecoilRotation, remaining / recoilAngle);
            }
            #endregion

            // Set every frame, so switching FlyMode takes effect on the next update without any
            // other call.
            if (_flyMode)
                PlayerPhysics.WorldAcceleration = Vector3.Zero;
            else
                PlayerPhysics.WorldAcceleration = Gravity;

            UpdateAudio(gameTime);

            TimeConnected += gameTime.ElapsedGameTime;

            // Starts from what the last collision pass found, and may then be set true by the
            // ground ray below.
            InContact = onGround;

            #region Ground and Shadow
            // The ray starts 2 units above the feet and points straight down. A hit less than 2.5
            // units away, meaning ground within 0.5 units below the feet, counts as contact.
            Vector3 rayStart = WorldPosition + new Vector3(0, 2, 0);
            Ray groundRay = new Ray(rayStart, new Vector3(0, -1, 0));

            Triangle3D groundTriangle;
            float? groundDistance = AvatarLaserWars2Game.Instance.GameScreen._environment._collsion.CollidesWith(groundRay, out groundTriangle);

            if (groundDistance.HasValue)
            {
                if (groundDistance.Value < 2.5f)
                    InContact = true;

                GroundNormal = groundTriangle.GetPlane().Normal;
                GroundNormal.Normalize();

                _shadow.Visible = true;

                // The shadow is placed at the hit point, relative to the player, and lifted 0.08
                // units to sit just above the surface.
                Vector3 hitPoint = DrawingTools.Compute(groundRay, groundDistance.Value);
                Vector3 shadowOffset = hitPoint - WorldPosition;
                _shadow.LocalPosition = shadowOffset + new Vector3(0, 0.08f, 0);

                // Height above ground divided by 2 drives the size and fade. At 1 unit the shadow
                // is 2 times wider at 25 percent alpha; from 2 units up the alpha is 0.
                float height = Math.Abs(shadowOffset.Y);
                int maxShadowHeight = 2;
                float heightRatio = height / maxShadowHeight;

                _shadow.LocalScale = new Vector3(1 + 2 * heightRatio, 1, 1 + 2 * heightRatio);
                _shadow.EntityColor = new Color(1f, 1f, 1f, Math.Max(0f, 0.5f * (1f - heightRatio)));
            }
            else
            {
                _shadow.Visible = false;
            }
            #endregion

            // Uses the network voice state, so remote players' mouths move when they talk.
            SimulateTalking(Gamer.IsTalking, gameTime);

            //Falling out of the world kills the player
            if (LocalPosition.Y < -10 && IsLocal && !Dead)
            {
                AvatarLaserWars2Game.Instance.GameScreen.HUD.PlayerHealth = 0;
                AvatarLaserWars2Game.Instance.GameScreen.HUD.StartBreathing();
                AvatarLaserWars2Game.Instance.GameScreen.HUD.KillPlayer();
            }

            // Runs after all the player logic above, so the base update sees this frame's values.
            base.OnUpdate(gameTime);
        }


        /// <summary>
        /// The gun held when the drop animation started; the raise only begins once CurrentGun
        /// differs from it.
        /// </summary>
        private GunClass gunAtSwitchGunStart;

        /// <summary>
        /// This keeps track of animation states so we know what animations to transition to.
        /// </summary>
        enum AnimationState
        {
            /// <summary>
            /// States of the upper-body gun animation. Only one transition runs at a time, and
            /// reload or a gun switch can only begin from Unshouldered.
            /// </summary>
            Unshouldered,
            Shouldering,
            UnShouldering,
            Shouldered,
            Reloading,
            Raising,
            Dropping

        }

        /// <summary>
        /// Advanced only by UpdateAnimation; ShoulderedAnimationPlaying and the first-person FOV
        /// switch read it.
        /// </summary>
        AnimationState currentAnimState = AnimationState.Unshouldered;
        SoundCue3D _reloadCue;

        /// <summary>
        /// True from the frame a gun-use animation starts until that channel finishes and is
        /// cleared. Reload and gun switching wait while it is set.
        /// </summary>
        private bool usingAnimationPlaying = false;

        /// <summary>
        /// Keeps the 3D audio listener and this player's emitter at the current position and
        /// velocity, and plays footsteps at a rate set by movement.
        /// </summary>
        private void UpdateAudio(GameTime gameTime)
        {
            #region Compute Foward

            // The local -Z axis turned into world space gives the facing direction for both the
            // listener and the emitter.
            Vector3 forward = new Vector3(0, 0, -1);
            forward = Vector3.TransformNormal(forward, LocalToWorld);
            #endregion

            #region Update Footsteps


            // Only the local player moves the listener, placing it 1.8 units up as the ears, so
            // all other sounds are heard from there.
            if (IsLocal)
            {
                /// Update the listener to be at the location of this player.
                AvatarLaserWars2Game.Instance.Listener.Position = WorldPosition + new Vector3(0, 1.8f, 0);
                AvatarLaserWars2Game.Instance.Listener.Forward = forward;
                AvatarLaserWars2Game.Instance.Listener.Up = new Vector3(0, 1, 0);
                AvatarLaserWars2Game.Instance.Listener.Velocity = this.PlayerPhysics.WorldVelocity;

            }

            /// Update the emitter 
            SoundEmitter.Position = WorldPosition;
            // The emitter stays at the feet and is used for the footstep, gun, reload and grenade
            // sounds.
            SoundEmitter.Forward = forward;
            SoundEmitter.Up = Vector3.Up;

            SoundEmitter.Velocity = this.PlayerPhysics.WorldVelocity;


            if (_isMoveing)
            {
                // The timer advances by elapsed time scaled by _walkSpeed, so slow walking spaces
                // footsteps further apart; at half speed a 0.5 second interval takes 1 second.
                _footStepTimer.Update(TimeSpan.FromSeconds(gameTime.ElapsedGameTime.TotalSeconds*_walkSpeed));

                if (_footStepTimer.Expired)
                {
                    // Footsteps are silent in fly mode, in the air, or with the Recon perk, but
                    // the timer still resets so the rhythm continues.
                    if (!_flyMode && InContact && Perk != Perks.Recon)
                        SoundManager.Instance.PlayInstance("FootStep", SoundEmitter);

                    _footStepTimer.Reset();

                    // With a 5 second budget, sprinting at the start steps every 0.3 seconds and
                    // when the budget is nearly spent every 0.4 seconds.
                    if (Sprint)
                        _footStepTimer.MaxTime = TimeSpan.FromSeconds(.3 + .1*(SprintTimer/SprintMax));
                    else if (_isWalkingFast)
                        _footStepTimer.MaxTime = TimeSpan.FromSeconds(.4);                       
                    else
                        _footStepTimer.MaxTime = TimeSpan.FromSeconds(.5);                       

                }              


            }

            #endregion
        }

        /// <summary>
        /// This will add a grenade update to the grenade update message.
        /// </summary>
        public void SendGrenadeUpdateMessages()
        {
            // Sends one update for each grenade in flight, cast to a local gamer, so it is only
            // meant for the local player.
            for (int i = 0; i < this.Grenades.Count; i++)
            {
                DRARAVAN.AvatarLaserWars2.Net.GrenadeUpdateMessage.Send(
                    (LocalNetworkGamer)Gamer, Grenades[i].ID, Grenades[i].LocalPosition, Grenades[i].GrenadePhysics.LocalVelocity);

            }
        }

        /// <summary>
        /// Time held while cooking; OnUpdate accumulates it and it is sent with the Create message
        /// when the grenade is thrown.
        /// </summary>
        public TimeSpan grenadeCookTime = TimeSpan.Zero;
        public bool PlayGrenadeAnim = false;
        public bool PlayMeleeAnim = false;
        public bool SwitchGuns = false;

        /// <summary>
        /// True only once shouldering has fully finished, not during the Shouldering or
        /// UnShouldering transitions.
        /// </summary>
        public bool ShoulderedAnimationPlaying
        {
            get
            {
                return currentAnimState == AnimationState.Shouldered;
            }
        }

        /// <summary>
        /// Process user input from a generic FPS controller mapping object.
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="gameTime"></param>
        public override void ProcessInput(DRARAVAN.Input.FPSControllerMapping controller, GameTime gameTime)
        {
            // Dead players get zero movement, so the legs stop and the death channel keeps
            // playing.
            if (Dead)
            {
				UpdateAnimation(0, 0, TorsoPitch, _playerMode);
                return;
            }

            // Set before the base input step every call, so the base class always works with a
            // speed of 5.
            Speed=5f;
            base.ProcessInput(controller, gameTime);

            ALW2ControllerMapping gamerController = (ALW2ControllerMapping)controller;

            /// Update the animations to reflect walking and torso angle.
            if (controller.Movement.LengthSquared() < .1f)
                LockedFromFalling = false;

            // The stick's Y drives walking and its X drives strafing. The movement velocity is set
            // inside UpdateAnimation, not by UpdateVelocity.
            UpdateAnimation(controller.Movement.Y, controller.Movement.X, TorsoPitch, _playerMode);
        }

        /// <summary>
        /// Remote players always end with Reloading false. The local player asks the gun whether
        /// another reload is needed, and a state message goes out only if that changes the flag.
        /// </summary>
        public void FinishReload()
        {
            bool origReload = Reloading;
            Reloading = false;
            
            if (IsLocal)
            {
                Reloading = CurrentGun.Reload();
                if (origReload != Reloading)
                    AvatarLaserWars2Game.Instance.SendStateMessage = true;
            }
        }
        /// <summary>
        /// Base sprint budget of 5 seconds, doubled by ExtremeConditioning and doubled again while
        /// the speed boost runs, so at most 20.
        /// </summary>
        private float SprintMax
        {
            get
            {
                float max = 5;
                if (Perk == Perks.ExtremeConditioning)
                    max *= 2f;

                if(!RunFasterTimer.Expired)
                    max *= 2f;

                return max;
            }
        }
        /// <summary>
        /// Left empty, so the base class's velocity step does nothing here; UpdateAnimation sets
        /// PlayerPhysics velocity instead.
        /// </summary>
        protected override void UpdateVelocity(DRARAVAN.Input.FPSControllerMapping input, GameTime gameTime)
        {

        }

		/// <summary>
		/// This figures out which pose to show based on velocity
		/// </summary>
		/// <param name="walkAmount"></param>
		/// <param name="strafeAmount"></param>
		/// <param name="torsoPitch"></param>
		/// <param name="playerMode"></param>
		public void UpdateAnimation(float walkAmount, float strafeAmount, Angle torsoPitch, PlayerMode playerMode)
        {
            // Called every input frame with the stick values. It picks animations for the use,
            // left-arm, death, upper and lower channels, runs the reload, gun-switch and shoulder
            // state machine, sets the first-person FOV, sets the movement velocity and poses the
            // torso tilt.
            float walkMagnitude = Math.Abs(walkAmount);
            float strafeMagnitude = Math.Abs(strafeAmount);
            float absMag = Math.Max(walkMagnitude, strafeMagnitude);

            

            float walk = 0;
            float strafe = 0;
            const float strafeMult = .947f;
            const float walkMult = 4f;

            _isWalkingFast = false;

            // Stick input under 0.1 on both axes counts as standing still.
            _isMoveing = absMag >= .1f;

            


            DRARAVAN.Drawing.Animation.AnimationPlayer anim;
			float upperAnimationTime;

            // Firing replays the use animation, restarts the fired-gun radar timer and takes a
            // fresh radar snapshot. Once firing stops, the use channel is allowed to finish once
            // and is then cleared.
            if (UsingGun)
            {
                Avatar.Animations.Play(CurrentGun.UpperUsing(Shouldering), (int)AnimChannels.UpperUse, TimeSpan.Zero);

                usingAnimationPlaying = true;

                gunFiredUAVtimer.Reset();

                RadarScan();
            }
            else if (Avatar.Animations[(int)AnimChannels.UpperUse] != null)
            {
                this.Avatar.Animations[(int)AnimChannels.UpperUse].Looping = false;

                if (this.Avatar.Animations[(int)AnimChannels.UpperUse].Finished)
                {
                    this.Avatar.Animations.ClearAnimation((int)AnimChannels.UpperUse, TimeSpan.Zero);
                    usingAnimationPlaying = false;
                }
            }


            // A new melee or grenade-cook animation can only start when the left arm channel is
            // empty, so a running one is never cut off.
            if (PlayMeleeAnim && Avatar.Animations[(int)AnimChannels.LeftArm] == null)
            {
                Avatar.Animations.Play("GenericUse", (int)AnimChannels.LeftArm, TimeSpan.Zero);
            }
            else if (PlayGrenadeAnim && Avatar.Animations[(int)AnimChannels.LeftArm] == null)
            {
                SoundManager.Instance.PlayInstance("GrenadeArm", SoundEmitter);
                this.Avatar.Animations.Play("Grenade_Cook", (int)AnimChannels.LeftArm, TimeSpan.FromSeconds(0.25));
            }
            else if (Avatar.Animations[(int)AnimChannels.LeftArm] != null)
            {
                this.Avatar.Animations[(int)AnimChannels.LeftArm].Looping = false;

                // When a left-arm animation ends, melee is cleared. For grenades, a finished throw
                // ends the sequence, while a finished cook moves on to the throw only once
                // ReadyToThrowGrenade is set.
                if (this.Avatar.Animations[(int)AnimChannels.LeftArm].Finished)
                {
                    PlayMeleeAnim = false;

                    if (PlayGrenadeAnim)
                    {
                        // Only the local player computes the throw and sends it. Every machine,
                        // including this one, spawns the grenade when the Create message is
                        // handled in ProcessMessage.
                        if (this.Avatar.Animations[(int)AnimChannels.LeftArm].Name == "Grenade_Throw")
                        {

                            if (IsLocal)
                            {
                                #region Determine where to throw the Grenade

                                // The throw direction is the camera's forward tilted slightly
                                // upward, by 0.015 of the up vector. The grenade starts 0.5 units
                                // ahead of the camera at 20 units per second.
                                Matrix defaultMatrix = FPSCamera.LocalToWorld;
                                Vector3 forwardAndUp = defaultMatrix.Forward + defaultMatrix.Up * .015f;
                                Vector3 dirNormal = Vector3.Normalize(forwardAndUp);

                                Vector3 startGrenade = FPSCamera.WorldPosition
                                    + (dirNormal * .5f);

                                Vector3 grenadeVelocity = dirNormal * 20.0f;

                                #endregion

                                DRARAVAN.AvatarLaserWars2.Net.GrenadeStateMessage.Send(
                                    (LocalNetworkGamer)Gamer,
                                    currentGrenadeID,
                                    startGrenade,
                                    grenadeVelocity,
                                    DRARAVAN.AvatarLaserWars2.Net.GrenadeState.Create,
                                    AvatarLaserWars2Game.Instance.GameScreen.HUD.GrenadeToThrow(),
                                    this.grenadeCookTime);

                                AvatarLaserWars2Game.Instance.PlayerStats.GrenadesThrown++;

                                // Grenade IDs run from 0 to 50, then wrap to 0.
                                currentGrenadeID++;
                                if (currentGrenadeID > 50)
                                    currentGrenadeID = 0;
                            }

                            PlayGrenadeAnim = false;

                        }
                        else if (this.ReadyToThrowGrenade)
                        {
                            // Starts the throw after the cook animation has finished and the throw
                            // has been armed.
                            this.Avatar.Animations.Play("Grenade_Throw", (int)AnimChannels.LeftArm, TimeSpan.FromSeconds(0.25));
                        }
                    }
                    else
                        this.Avatar.Animations.ClearAnimation((int)AnimChannels.LeftArm, TimeSpan.FromSeconds(0.25));
                }
            }

            // The death animation starts once when dying and is blended out once the player is
            // alive again.
            if (Dead)
            {
                if (Avatar.Animations[(int)AnimChannels.Death] == null)
                    this.Avatar.Animations.Play("Die", (int)AnimChannels.Death, TimeSpan.FromSeconds(0.25));
            }
            else if (Avatar.Animations[(int)AnimChannels.Death] != null)
                this.Avatar.Animations.ClearAnimation((int)AnimChannels.Death, TimeSpan.FromSeconds(0.25));


            #region Shouldering and Reloading Code
            // A finished reload animation returns the state to Unshouldered, and FinishReload
            // decides whether another reload follows.
            if (currentAnimState == AnimationState.Reloading)
            {
                if (Avatar.Animations[(int)AnimChannels.Upper].Finished)
                {
                    currentAnimState = AnimationState.Unshouldered;
                    FinishReload();
                }
            }

            if (Reloading)
            {
                // A reload only begins from the idle, unshouldered state with no use animation
                // running. Guns without a reload animation finish at once.
                if (currentAnimState == AnimationState.Unshouldered && !usingAnimationPlaying)
                {

                    if(CurrentGun.ReloadAnim != null)
                    {
                        currentAnimState = AnimationState.Reloading;

                        anim = this.Avatar.Animations.Play(CurrentGun.ReloadAnim, (int)AnimChannels.Upper, TimeSpan.FromSeconds(0.25));

                        upperAnimationTime = (float)CurrentGun.ReloadTime.TotalSeconds;

                        if(this.Perk == Perks.SleightOfHand)
                            upperAnimationTime /= 2.0f;

                        // The animation is sped up so it lasts the gun's reload time. A 2 second
                        // clip with a 1.5 second reload plays at 1.33; with SleightOfHand halving
                        // it to 0.75 seconds, at 2.67.
                        anim.Speed = (float)(anim.Duration.TotalSeconds / upperAnimationTime);

                        if (CurrentGun.ID != GunID.Shotgun)//Shotgun has its own sound when shot.
                            _reloadCue = SoundManager.Instance.PlayInstance("AirRelease", SoundEmitter);

                        if (CurrentGun.ReloadSound == null)
                            _reloadCue = SoundManager.Instance.PlayInstance("AssaultReload", SoundEmitter);
                        else
                            _reloadCue = SoundManager.Instance.PlayInstance(CurrentGun.ReloadSound, SoundEmitter);
                    }
                    else
                        FinishReload(); /// This weapon isn't going to have a reload animation
                }


            }
            else if (currentAnimState == AnimationState.Reloading)
            {
                currentAnimState = AnimationState.Unshouldered;
                if(_reloadCue != null && _reloadCue.IsPlaying)
                    _reloadCue.Stop(AudioStopOptions.Immediate);
            }

            // A switch plays the take-out animation in reverse to lower the gun, lets the HUD
            // change weapons, then plays it forward to raise the new gun. It can interrupt a
            // reload, but waits while a use animation runs or the gun is shouldered.
            if (SwitchGuns)
            {
                if (currentAnimState == AnimationState.Reloading)
                {
                    //If its reloading stop the sound
                    if(_reloadCue != null && _reloadCue.IsPlaying)
                        _reloadCue.Stop(AudioStopOptions.Immediate);

                    gunAtSwitchGunStart = CurrentGun;
                    currentAnimState = AnimationState.Dropping;

                    anim = this.Avatar.Animations.Play(CurrentGun.TakeOutAnim, (int)AnimChannels.Upper, TimeSpan.FromSeconds(0.25));
                    anim.Reversed = true;

                    upperAnimationTime = (float)CurrentGun.DropTime.TotalSeconds;

                    anim.Speed = (float)(anim.Duration.TotalSeconds / upperAnimationTime);

                }
                else if (currentAnimState == AnimationState.Unshouldered && !usingAnimationPlaying)
                {
                    gunAtSwitchGunStart = CurrentGun;
                    currentAnimState = AnimationState.Dropping;

                    anim = this.Avatar.Animations.Play(CurrentGun.TakeOutAnim, (int)AnimChannels.Upper, TimeSpan.FromSeconds(0.25));
                    anim.Reversed = true;

                    upperAnimationTime = (float)CurrentGun.DropTime.TotalSeconds;

                    anim.Speed = (float)(anim.Duration.TotalSeconds / upperAnimationTime);

                }
                else if (currentAnimState == AnimationState.Dropping)
                {
                    // Once the drop finishes, the local player's HUD switches the gun. A remote
                    // player stays in Dropping until a ChangeGunMessage changes CurrentGun.
                    if (Avatar.Animations[(int)AnimChannels.Upper].Finished)
                    {
                        if (IsLocal)
                            AvatarLaserWars2Game.Instance.GameScreen.HUD.SwitchGuns();

                        // Holding the same gun after the drop leaves the state in Dropping, so no
                        // raise plays until the gun really changes.
                        if (gunAtSwitchGunStart != CurrentGun)
                        {
                            currentAnimState = AnimationState.Raising;

                            anim = this.Avatar.Animations.Play(CurrentGun.TakeOutAnim, (int)AnimChannels.Upper, TimeSpan.FromSeconds(0.25));

                            upperAnimationTime = (float)CurrentGun.RaiseTime.TotalSeconds;

                            anim.Speed = (float)(anim.Duration.TotalSeconds / upperAnimationTime);
                        }

                    }
                }
                else if (currentAnimState == AnimationState.Raising)
                {
                    if (Avatar.Animations[(int)AnimChannels.Upper].Finished)
                    {
                        currentAnimState = AnimationState.Unshouldered;
                        SwitchGuns = false;
                    }
                }

            }

            // Shouldering runs the gun's shoulder animation over ShoulderTime, halved with
            // QuickDraw; lowering plays the same clip in reverse.
            if (Shouldering && currentAnimState == AnimationState.Unshouldered)
            {
                currentAnimState = AnimationState.Shouldering;
                anim = this.Avatar.Animations.Play(CurrentGun.ShoulderAnim, (int)AnimChannels.Upper, TimeSpan.FromSeconds(0.25));

                upperAnimationTime = (float)CurrentGun.ShoulderTime.TotalSeconds;

                if(this.Perk == Perks.QuickDraw)
                    upperAnimationTime /= 2.0f;

                anim.Speed = (float)(anim.Duration.TotalSeconds / upperAnimationTime);
            }

            if (!Shouldering && currentAnimState == AnimationState.Shouldered)
            {
                currentAnimState = AnimationState.UnShouldering;

                anim = this.Avatar.Animations.Play(CurrentGun.ShoulderAnim, (int)AnimChannels.Upper, TimeSpan.FromSeconds(0.25));
                anim.Reversed = true;

                upperAnimationTime = (float)CurrentGun.ShoulderTime.TotalSeconds;

                if(this.Perk == Perks.QuickDraw)
                    upperAnimationTime /= 2.0f;

                anim.Speed = (float)(anim.Duration.TotalSeconds / upperAnimationTime);
            }

            // Transitions finish when the upper channel reports Finished, moving on to the resting
            // Shouldered or Unshouldered state.
            if (currentAnimState == AnimationState.Shouldering)
            {
                if (Avatar.Animations[(int)AnimChannels.Upper].Finished)
                {
                    currentAnimState = AnimationState.Shouldered;
                }
            }

            if (currentAnimState == AnimationState.UnShouldering)
            {
                if (Avatar.Animations[(int)AnimChannels.Upper].Finished)
                {
                    currentAnimState = AnimationState.Unshouldered;
                }
            }


            

            if (!Reloading)
            {

                // Outside transitions and reloads, the upper body loops the gun's walk or idle
                // pose. It is restarted only when the name differs, so it is not reset every
                // frame.
                if (currentAnimState == AnimationState.Unshouldered || currentAnimState == AnimationState.Shouldered)
                {
                    if (_isMoveing)
                    {
                        if (this.Avatar.Animations[(int)AnimChannels.Upper] == null || this.Avatar.Animations[(int)AnimChannels.Upper].Name != CurrentGun.UpperWalk(Shouldering))
                        {
                            if (Shouldering)
                                this.Avatar.Animations.Play(CurrentGun.UpperWalk(Shouldering), (int)AnimChannels.Upper, TimeSpan.FromSeconds(0.1));
                            else
                                this.Avatar.Animations.Play(CurrentGun.UpperWalk(Shouldering), (int)AnimChannels.Upper, TimeSpan.FromSeconds(0.25));
                        }

                        // The upper walk plays at the stronger stick axis, so a half-tilted stick
                        // gives half-speed arm motion.
                        if (this.Avatar.Animations[(int)AnimChannels.Upper] != null && this.Avatar.Animations[(int)AnimChannels.Upper].Name == CurrentGun.UpperWalk(Shouldering))
                            this.Avatar.Animations[(int)AnimChannels.Upper].Speed = Math.Max(walkMagnitude, strafeMagnitude);
                    }
                    else if (this.Avatar.Animations[(int)AnimChannels.Upper] == null || this.Avatar.Animations[(int)AnimChannels.Upper].Name != CurrentGun.UpperIdle(Shouldering))
                    {
                        if (Shouldering)
                            this.Avatar.Animations.Play(CurrentGun.UpperIdle(Shouldering), (int)AnimChannels.Upper, TimeSpan.FromSeconds(0.1));
                        else
                            this.Avatar.Animations.Play(CurrentGun.UpperIdle(Shouldering), (int)AnimChannels.Upper, TimeSpan.FromSeconds(0.25));
                    }
                }
            }


            #endregion




			
            // When idle, sprint is cancelled, the third-person legs go back to Stand, and no
            // velocity is computed, so walk and strafe stay 0.
            if (absMag < .1f)
            {
                Sprint = false;

                if (!FPSMode)
                {
					if (Avatar.Animations[(int)AnimChannels.Lower] == null || Avatar.Animations[(int)AnimChannels.Lower].Name != "Stand")
					{
						this.Avatar.Animations.Play("Stand", (int)AnimChannels.Lower, TimeSpan.FromSeconds(0.25));
					}
					
				}

                _isMoveing = false;
            }
            else
            {
                // Strafing always uses a factor of 4; walk gets its sign and size below. Negative
                // walk moves along -Z, which is forward.
                walk = 0;
                strafe = walkMult;


                // Sprint speed starts at 8 and falls toward 4 as the budget is used; halfway
                // through a 5 second budget it is 6.
                if (Sprint && SprintTimer< SprintMax)
                {
                    float sprintAmount = walkMult + walkMult *(1-(SprintTimer/SprintMax));
                    if (walkAmount < 0)
                        walk = sprintAmount;
                    else
                        walk = -sprintAmount;
                }
                else
                {
                    if (walkMagnitude < .8f)
                    {
                        // Below 0.8 on the stick the walk speed scales from 0 at 0.1: 0.5 gives a
                        // factor of 1, times 0.947, for a speed of 0.947.
                        float animRange = (walkMagnitude - 0.1f) / 0.4f;

                        if (walkAmount < 0)
                            walk = animRange * strafeMult;
                        else
                            walk = -animRange * strafeMult;
                    }
                    else
                    {
                        // From 0.8 up this equals the stick value, so full tilt gives 1 times 4, a
                        // speed of 4, and marks the player as walking fast.
                        float animRange = 0.8f + (walkMagnitude - 0.8f);

                        if (walkAmount < 0)
                            walk = animRange * walkMult;
                        else
                            walk = -animRange * walkMult;
                        _isWalkingFast = true;
                    }

                    // Shouldering halves the speed unless the Stalker perk is active.
                    if (Shouldering && Perk != Perks.Stalker)
                        walk /= 2;


                }

                // In first person the legs are not visible, so only _walkSpeed, the footstep rate,
                // is computed, using the same ranges as walking.
                if(FPSMode)
                {
                    if (walkMagnitude < .8f)
                    {
                        float animRange = (walkMagnitude - 0.1f) / 0.4f;
                        _walkSpeed = animRange;
                    }
                    else
                    {
                        float animRange = 0.8f + (walkMagnitude - 0.8f);
                        _walkSpeed = animRange;
                        
                    }

                    if (Shouldering && Perk != Perks.Stalker)
                        _walkSpeed /= 2;

                 }

                else if(!_flyMode)
                {


                    // In third person, mostly forward input picks Walk or Run and sets its
                    // playback speed. Mostly sideways input picks by absMag and plays at the
                    // strafe strength.
                    if (walkMagnitude > strafeMagnitude)
                    {
                        if (walkMagnitude < .8f)
                        {

                            if (Avatar.Animations[(int)AnimChannels.Lower] == null || Avatar.Animations[(int)AnimChannels.Lower].Name != "Walk")
                                this.Avatar.Animations.Play("Walk", (int)AnimChannels.Lower, TimeSpan.FromSeconds(0.25));

                            // Value that determines how to interpolate between walk and stand animations
                            float animRange = (walkMagnitude - 0.1f) / 0.4f;

                            if (Shouldering && Perk != Perks.Stalker)
                                animRange /= 2f;

                            _walkSpeed = Avatar.Animations[(int)AnimChannels.Lower].Speed = animRange;


                        }
                        else
                        {
                            if (Avatar.Animations[(int)AnimChannels.Lower] == null || Avatar.Animations[(int)AnimChannels.Lower].Name != "Run")
                                this.Avatar.Animations.Play("Run", (int)AnimChannels.Lower, TimeSpan.FromSeconds(0.25));

                            // Value that determines how to interpolate between walk and stand animations
                            float animRange = 0.8f + (walkMagnitude - 0.8f);

                            if (Shouldering && Perk != Perks.Stalker)
                                animRange /= 2f;

                            _walkSpeed = Avatar.Animations[(int)AnimChannels.Lower].Speed = animRange;

                        }
                        
                    }
                    else
                    {
                        if (strafeMagnitude > .1f)
                        {
                            if (absMag > .8f)
                            {
                                if (Avatar.Animations[(int)AnimChannels.Lower] == null || Avatar.Animations[(int)AnimChannels.Lower].Name != "Run")
                                    this.Avatar.Animations.Play("Run", (int)AnimChannels.Lower, TimeSpan.FromSeconds(0.25));
                            }
                            else if (Avatar.Animations[(int)AnimChannels.Lower] == null || Avatar.Animations[(int)AnimChannels.Lower].Name != "Walk")
                                this.Avatar.Animations.Play("Walk", (int)AnimChannels.Lower, TimeSpan.FromSeconds(0.25));
                        }

                        // If neither strafe nor walk is over 0.1 this reuses the lower animation
                        // already on the channel.
                        this.Avatar.Animations[(int)AnimChannels.Lower].Speed = strafeMagnitude;
                    }
                    // Backward stick input plays the leg cycle in reverse rather than using a
                    // separate animation.
                    this.Avatar.Animations[(int)AnimChannels.Lower].Reversed = walkAmount < 0;
                }
            }


            // In first person the view narrows as the gun is shouldered. With a magnification of
            // 2, the 73 degree view becomes 36.5 when shouldered and 54.75 halfway through the
            // transition. Sensitivity drops to 0.25 while shouldering.
            if (FPSMode)
            {
                float DefaultMagnification = CurrentGun.ShoulderMagnification;

                switch (currentAnimState)
                {
                    case AnimationState.Unshouldered:
                        FPSCamera.FieldOfView = DefaultFOV;
                        Avatar.EyePointCamera.FieldOfView = DefaultAvatarFOV;
                        AvatarHandsCamera.FieldOfView = DefaultAvatarFOV;
                        ControlSensitivity = 1.0f;
                        break;
                    case AnimationState.Shouldered:
                        FPSCamera.FieldOfView = DefaultFOV / DefaultMagnification;
                        Avatar.EyePointCamera.FieldOfView = ShoulderedAvatarFOV;
                        AvatarHandsCamera.FieldOfView = ShoulderedAvatarFOV;
                        ControlSensitivity = .25f;
                        break;
                    case AnimationState.UnShouldering:
                        FPSCamera.FieldOfView = Angle.Lerp(DefaultFOV / DefaultMagnification, DefaultFOV, Avatar.Animations[(int)AnimChannels.Upper].Progress);

                        Avatar.EyePointCamera.FieldOfView = Angle.Lerp(ShoulderedAvatarFOV, DefaultAvatarFOV, Avatar.Animations[(int)AnimChannels.Upper].Progress);
                        AvatarHandsCamera.FieldOfView = Avatar.EyePointCamera.FieldOfView;
                        ControlSensitivity = .25f;
                        break;
                    case AnimationState.Shouldering:
                        FPSCamera.FieldOfView = Angle.Lerp(DefaultFOV, DefaultFOV / DefaultMagnification, Avatar.Animations[(int)AnimChannels.Upper].Progress);

                        Avatar.EyePointCamera.FieldOfView = Angle.Lerp(DefaultAvatarFOV, ShoulderedAvatarFOV, Avatar.Animations[(int)AnimChannels.Upper].Progress);
                        AvatarHandsCamera.FieldOfView = Avatar.EyePointCamera.FieldOfView;
                        ControlSensitivity = .25f;
                        break;
                }
            }

			/// Move the objects based on velocity vectors.
			const float walkVelocityMult = 8.0f;
			// In fly mode the velocity follows the camera, including its pitch, with walk and
			// strafe scaled by 8, so full forward tilt flies at 32 units per second.
			if (_flyMode)
			{
				Matrix flyMat = FPSCamera.LocalToWorld;

				Vector3 vel = Vector3.Multiply(flyMat.Right, strafeAmount * strafe * walkVelocityMult);
				vel += Vector3.Multiply(flyMat.Forward, -walk * walkVelocityMult);

				this.PlayerPhysics.WorldVelocity = vel;
			}
			else if (this.InContact)
            {
                // On the ground, horizontal speed is scaled by how level the ground is: 1 on flat
                // ground, about 0.87 on a 30 degree slope. Vertical velocity is kept so gravity
                // and jumps still work. In the air, velocity is left alone.
                float normal = Math.Abs(Vector3.Dot(GroundNormal, Vector3.Up));

                this.PlayerPhysics.LocalVelocity = new Vector3(strafeAmount * strafe * normal, this.PlayerPhysics.LocalVelocity.Y, walk * normal);
            }


			/// Use the torso tilt animation to reflect the pitch of the torso.
			this.Avatar.Animations.PlayAnimation((int)AnimChannels.Tilt, _torsoPitchAnimation, TimeSpan.Zero);
            
            // In first person the legs are held at Stand, the head animation is cleared and the
            // torso is left at neutral tilt. In third person the tilt follows the look pitch.
            if (FPSMode)
            {
                if (Avatar.Animations[(int)AnimChannels.Lower] == null || Avatar.Animations[(int)AnimChannels.Lower].Name != "Stand")
                    this.Avatar.Animations.Play("Stand", (int)AnimChannels.Lower, TimeSpan.Zero);

                this.Avatar.Animations.ClearAnimation((int)AnimChannels.Head, TimeSpan.FromSeconds(0.25));
                _torsoPitchAnimation.Progress = (0.5f);
            }
            else
            {
                // Pitch from -90 to 90 degrees maps onto animation progress from 0 to 1, so level
                // is 0.5 and 45 degrees up is 0.75.
                float percent = ((torsoPitch.Degrees + 90.0f) / 180.0f);
                _torsoPitchAnimation.Progress = percent;
            }
        }

        /// <summary>
        /// This stores contact points that will be prevented from penetrated
        /// </summary>
        List<CollisionMap.ContactPoint> bspContacts = new List<CollisionMap.ContactPoint>();
		

        /// <summary>
        /// Used to store contacts representing objects that can be penetrated.
        /// </summary>
		List<Contact> contacts = new List<Contact>();

        /// <summary>
        /// This is all the contacts that are unused in the game.
        /// </summary>
		Stack<Contact> oldContacts = new Stack<Contact>();

        /// <summary>
        /// This returns a prealocated contact.
        /// </summary>
        /// <returns></returns>
		private Contact AllocContact()
		{
			// Reuses a contact pushed back by InnerResolveCollision when one is available, and
			// only creates a new one when the pool is empty.
			if (oldContacts.Count == 0)
				return new Contact();

			return oldContacts.Pop();
		}

        /// <summary>
        /// This is the player's ellipsoid
        /// </summary>
        public Ellipsoid PlayerEllipsoid
        {
            // The ellipsoid is 0.15 units taller than the avatar and centred at half that height,
            // so its bottom touches the feet.
            get
            {
                /// How tall is the player?
                float avatarHeight = Avatar.AvatarHeight + .15f;

                return new Ellipsoid(
                    this.WorldPosition + new Vector3(0, avatarHeight / 2, 0),
                    new Vector3(CollisionRadius, avatarHeight / 2, CollisionRadius),
                    Quaternion.Identity);
            }
        }

        /// <summary>
        /// This is the player's capsule.
        /// </summary>
        public Capsule PlayerCapsule
        {
            get
            {
                // The core segment is inset by the radius at both ends, so the capsule spans from
                // the feet to exactly the avatar's height.
                return new Capsule(
                    new LineF3D(this.LocalPosition + new Vector3(0, Player.CollisionRadius, 0),
                    this.LocalPosition + new Vector3(0, Avatar.AvatarHeight - Player.CollisionRadius, 0)),
                    Player.CollisionRadius);
            }
        }
		/// <summary>
		/// Move does nothing, so an entity using this physics is never advanced by it.
		/// </summary>
		public class NoMovePhysics : BasicPhysics
		{
			public NoMovePhysics(Entity e) : base(e) { }

			public override void Move(TimeSpan dt) { }
		}
        /// <summary>
        /// This tries to resolve collisions between us and the world
        /// </summary>
        /// <param name="env"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        bool InnerResolveCollision(World env, float dt, ref Vector3 position, ref Vector3 velocity)
        {
            // Moves position by velocity over dt while keeping the player's ellipsoid out of the
            // world and railing collision. If a step moves more than the limit, dt is halved again
            // and again; the return value is true when the move was split.
            const float maxMoveDelta = 0.005f;

            bool subframeCollision = false;
            // Move us backwards in the resolve delta first.

            float magSq = (velocity * dt).LengthSquared();

            // The limit applies to the squared step length. At 10 units per second and a 1/60
            // second frame the squared step is 0.028, so it splits into 1/120, still 0.0069, then
            // 1/240, 0.0017, giving four resolved sub-steps.
            if (dt > 0 && magSq > maxMoveDelta)
            {///Recursive code to compute subframes of the movement so it will not jump through collision.

                float halfdt = dt / 2.0f;

                //Step once
                InnerResolveCollision(env, halfdt, ref position, ref velocity);

                //Step twice
                if ((dt * velocity).LengthSquared() > .00001f)
                    InnerResolveCollision(env, halfdt, ref position, ref velocity);

                // Position and velocity have already been moved by the sub-steps, and the caller
                // rebuilds velocity from the net change in position.
                subframeCollision = true;
            }
            else   
            { /// Compute a simple collision when the step is under the max.

                // Same shape as PlayerEllipsoid, but built at the sub-step position rather than at
                // the entity's position.
                float avatarHeight = Avatar.AvatarHeight + .15f;

                Ellipsoid ellipsoid = new Ellipsoid(
                    position + new Vector3(0, avatarHeight / 2, 0),
                    new Vector3(CollisionRadius, avatarHeight / 2, CollisionRadius),
                    Quaternion.Identity);

                var bspTree = env._collsion;
                //Loop though contact points in the BSP tree.
                bspTree.FindCollisions(ellipsoid, bspContacts);

                //Get railing collisions
                env._railingCollsion.AppendCollisions(ellipsoid, bspContacts);

                // With no contacts the velocity is used unchanged. With contacts, the previous
                // frame's contacts are returned to the pool and one contact is built for each new
                // touch.
                if (bspContacts.Count > 0)
                {
                    for (int i = 0; i < contacts.Count; i++)
                        oldContacts.Push(contacts[i]);
                    contacts.Clear();
                    
                    // All contacts adjust this one shared velocity, so the pushes from every
                    // surface add up on a single vector.
                    Contact.velocity = velocity;

                    for (int i = 0; i < bspContacts.Count; i++)
                    {
                        Contact con = AllocContact();


                        con.Init(bspContacts[i]);
                        contacts.Add(con);

                        // A contact that pushes mostly upward, with Y over 0.6428, is treated as
                        // standing ground.
                        if (bspContacts[i].PenetrationDirection.Y > .6428f)
                        {
                            this.onGround = true;
                            this.InContact = true;
                        }
                    }
								
					//Reduces jiggle
					if ((onGround && (Dead || !_isMoveing) && base.PlayerPhysics.WorldVelocity.Y < 0f))
					{
						// A player on the ground who is dead or not moving and is moving downward
						// is stopped completely instead of being pushed out, so it stays still.
						velocity = Vector3.Zero;
					}
					else
					{

                    bool solved = false;
                    int count = 0;

                    // Each pass lets every contact push the velocity out of its surface. It stops
                    // when all contacts report settled, or after 10 passes.
                    while (!solved && count < 10)
                    {
                        count++;
                        solved = true;

                        for (int i = 0; i < contacts.Count; i++)
                        {
                            if (!contacts[i].StepContact())
                                solved = false;
                        }
                    }

                    velocity = Contact.velocity;
					}
                }

                // The resolved velocity moves the position for this sub-step, and the new velocity
                // carries into the next sub-step.
                position = position + (velocity * dt);

                subframeCollision = false;
            }


            return subframeCollision;
        }

        #region Contact 
        /// <summary>
        /// One touching surface during collision solving, holding its push direction and the last
        /// correction applied, so that correction can be undone and recomputed on the next pass.
        /// </summary>
        private class Contact
        {
            /// <summary>
            /// Shared by every contact and set before solving; all corrections are applied to it,
            /// and the solver reads the result from here.
            /// </summary>
            public static Vector3 velocity;
            Vector3 lastDelta;
            Vector3 normal;
            float lastDot;
            bool lastDeltaIsValid = false;
            


            public Contact() { }

            /// <summary>
            /// Clears the previous correction, so a pooled contact starts fresh for the new
            /// surface.
            /// </summary>
            public void Init(CollisionMap.ContactPoint contact)
            {
                lastDelta = Vector3.Zero;
                lastDot = 0;
                lastDeltaIsValid = false;

                normal = contact.PenetrationDirection;
            }

            /// <summary>
            /// Takes back its last push, then checks whether the velocity still moves into the
            /// surface. For normal (0,1,0) and velocity (3,-5,0), the dot is -5, so 5.01 is added
            /// upward, giving (3,0.01,0).
            /// </summary>
            public bool StepContact()
            {
                bool finished = false;

                if (lastDeltaIsValid)
                    velocity -= lastDelta;
                float dot = Vector3.Dot(normal, velocity);


                if (dot < 0)
                {
                    // The extra 0.01 leaves the velocity moving slightly away from the surface
                    // rather than exactly along it.
                    Vector3 delta = Vector3.Multiply(normal, -dot + 0.01f);

                    velocity += delta;

                    // The contact counts as settled once the penetration it sees changes by less
                    // than 0.01 between passes; on its first push it never counts as settled.
                    if (lastDeltaIsValid)
                        finished = Math.Abs(lastDot - dot) < 0.01f;
                    else finished = false;
                    lastDeltaIsValid = true;

                    lastDelta = delta;
                    lastDot = dot;
                }
                else
                {
                    // A velocity already moving away from or along the surface needs no push, and
                    // the next pass has nothing to undo.
                    lastDeltaIsValid = false;
                    finished = true;
                }

                return finished;
            }
        }
        #endregion

        /// <summary>
        /// true for ground, false for air
        /// </summary>
        private bool onGround = false;
        
        /// <summary>
        /// Will resolve a collision with a BSP tree that has been added to the Player.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public override bool ResolveCollsion(Entity e, out Plane collsionPlane, GameTime dt)
        {
            // Only World entities get the sub-stepped solve; every entity, World or not, then goes
            // on to the base resolve.
            if (e is World)
            {
                World env = (World)e;

                // Reset before solving, so it ends true only if this frame's contacts include
                // ground.
                onGround = false;


                Vector3 position = this.WorldPosition;
                Vector3 velocity = this.PlayerPhysics.WorldVelocity;
                float time = (float)dt.ElapsedGameTime.TotalSeconds;


                // When the move was split, velocity becomes the net displacement divided by the
                // frame time, e.g. 0.15 units in 1/60 second gives 9 units per second. A zero
                // frame time is never split, so this division only happens when time is above
                // zero.
                if (InnerResolveCollision(env, time, ref position, ref velocity))
                {
                    Vector3 newVelo = position - this.WorldPosition;

                    PlayerPhysics.WorldVelocity = newVelo * 1 / time;
                }
                else
                      PlayerPhysics.WorldVelocity = velocity;
            }
            // Called after the player's velocity has been replaced, so the base class works from
            // the resolved values.
            return base.ResolveCollsion(e, out collsionPlane, dt);
        }

        /// <summary>
        /// Every frame the avatar's lighting source is set to the game screen's lighting, and the
        /// held gun's glow is set to the current laser color.
        /// </summary>
        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            //All avatars will take order from the World's avatarLightingManager to be lit.
            Avatar.LightingManager = AvatarLaserWars2Game.Instance.GameScreen.AvatarLighting;

            if (GunEntityInHand != null)
                GunEntityInHand.EmissiveColor = LaserColor;

            base.Update(game, gameTime);
        }
        #endregion
    }
}
