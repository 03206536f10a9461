/*
 * Base grenade entity: a projectile moved by BasicPhysics under normal or reduced gravity, which
 * sweeps its path each collision pass against the world mesh and other players' capsules and
 * passes the last hit to OnCollisionWith for subclasses to react to. A static constructor loads
 * shared particle effects and fills per-type icon and unlock-rank tables, and the static Create
 * factory builds the subclass for a GrenadeTypes value. The protected constructor attaches a
 * light, an optional trail sound, trail and body emitters and the physics. OnUpdate counts down
 * _lifeTime, which subclasses check before calling SendExplodeMessage or Explode. Explode plays
 * the blast, leaves a short light flash in the parent and removes the grenade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing.Animation;
using DRARAVAN.Drawing.Drawing2D;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Drawing.Collision;
using DRARAVAN.Drawing.Lights;
using DRARAVAN.AvatarLaserWars2.Environment;
using DRARAVAN.Audio;
using DRARAVAN.Text;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.AvatarLaserWars2.Net;

namespace DRARAVAN.AvatarLaserWars2.Weapons.Grenades
{
    public class Grenade : Entity
    {
        static List<Grenade> _garbage = new List<Grenade>();

        #region Dealing
        protected float MaxDamageRadius = 10;
        protected float DamageAmount = 2;
        #endregion
        
        #region Effects
        protected static ParticleEffect _grenadeEffect;
        protected static ParticleEffect _trailEffect;
        protected static ParticleEffect _spashEffect;
        protected static ParticleEffect _sparkEffect;
        protected static ParticleEffect _smokeEffect;
        protected static ParticleEffect _smokeGrenadeEffect;
		#endregion

        #region Properties
        /// <summary>
        /// Icon per grenade type, indexed by the enum value cast to int and filled by the static
        /// constructor.
        /// </summary>
        public static Sprite[] Sprites = new Sprite[(int)GrenadeTypes.Count];

        /// <summary>
        /// Rank at which each grenade type unlocks, indexed like Sprites; GrenadeUnlockString reads
        /// it.
        /// </summary>
        public static RankLevels[] UnlockRanks = new RankLevels[(int)GrenadeTypes.Count];
		public GrenadeTypes GrenadeType;
        protected AvatarLaserWars2Game _game;
        protected bool _noCollideFrame;
        protected Vector3 _lastPosition;
        public Player _shooter;
        
        /// <summary>
        /// Gravity and MicroGravity are swapped into the physics every OnUpdate, so a subclass that
        /// changes them after construction still takes effect from the first update.
        /// </summary>
        public Vector3 Gravity = new Vector3(0, -10, 0);
        public Vector3 MicroGravity = new Vector3(0, -2, 0);
        protected bool _firstUpdate = true;

        protected ParticleEmitter _trailEmmiter;
        protected ParticleEmitter _grenadeEmitter;

        public AudioEmitter SoundEmitter = new AudioEmitter();

        protected SoundCue3D _trailCue;

        protected string explosionSound = "grenadeBlast";

        protected PointLight _light = new PointLight();

        public bool InHand;

        /// <summary>
        /// Read by the base constructor to seed _lifeTime, so an override must not depend on fields
        /// a subclass constructor sets later.
        /// </summary>
        protected virtual TimeSpan TotalLifeTime
        {
            get { return TimeSpan.FromSeconds(5); }
        }

        /// <summary>
        /// Counts down in OnUpdate and may go negative; subclasses compare it with zero to
        /// detonate.
        /// </summary>
        protected TimeSpan _lifeTime;
        
        public int ID;
        #endregion

        #region Sounds
        /// <summary>
        /// A non-null cue name makes the constructor start that sound on SoundEmitter;
        /// OnParentChanged and Explode stop it.
        /// </summary>
        protected virtual string TrailSound
        {
            get { return null; }
        }
        #endregion

        /// <summary>
        /// Shortens the remaining fuse by the time the grenade was held before throwing.
        /// </summary>
        public void UpdateCookTime(TimeSpan cookTime)
        {
            this._lifeTime -= cookTime;

            // Clamps the fuse to at least one second: with 5 s left and 4.5 s cooked, the result
            // would be 0.5 s, so 1 s is used instead.
            if (_lifeTime < TimeSpan.FromSeconds(1))
                _lifeTime = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Runs once before the first Grenade is used and needs AvatarLaserWars2Game.Instance and
        /// its icon sprites to exist by then.
        /// </summary>
        static Grenade()
        {
            _grenadeEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>("ParticleEffects\\Grenade");
            _trailEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>("ParticleEffects\\GrenadeTrail");
            _spashEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>("ParticleEffects\\GrenadeFlash");
            _sparkEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>("ParticleEffects\\GrenadeSpark");
            _smokeEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>("ParticleEffects\\NormalGrenadeSmoke");
            _smokeGrenadeEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>("ParticleEffects\\SmokeGernade");

            Sprites[(int)GrenadeTypes.Concussion] = AvatarLaserWars2Game.Instance._dxtIconSprites["ConcussionGrenades"];
            Sprites[(int)GrenadeTypes.Flash] = AvatarLaserWars2Game.Instance._dxtIconSprites["FlashGrenades"];
            Sprites[(int)GrenadeTypes.Normal] = AvatarLaserWars2Game.Instance._dxtIconSprites["NormalGrenades"];
            Sprites[(int)GrenadeTypes.Smoke] = AvatarLaserWars2Game.Instance._dxtIconSprites["SmokeGrenades"];
            Sprites[(int)GrenadeTypes.Spawn] = AvatarLaserWars2Game.Instance._dxtIconSprites["SpawnPointGrenades"];
            Sprites[(int)GrenadeTypes.Sticky] = AvatarLaserWars2Game.Instance._dxtIconSprites["StickyGrenades"];
            Sprites[(int)GrenadeTypes.ZeroGrav] = AvatarLaserWars2Game.Instance._dxtIconSprites["ZeroGGrenades"];
            Sprites[(int)GrenadeTypes.ECM] = AvatarLaserWars2Game.Instance._dxtIconSprites["ECMGrenades"];
            // The None type shares the normal grenade's icon.
            Sprites[(int)GrenadeTypes.None] = AvatarLaserWars2Game.Instance._dxtIconSprites["NormalGrenades"];


			
			UnlockRanks[(int)GrenadeTypes.Concussion] = RankLevels.SergeantMajor;
			UnlockRanks[(int)GrenadeTypes.ECM] = RankLevels.BrigadierGeneral;
			UnlockRanks[(int)GrenadeTypes.Flash] = RankLevels.Corporal;
			UnlockRanks[(int)GrenadeTypes.Normal] = RankLevels.Private;
			UnlockRanks[(int)GrenadeTypes.Smoke] = RankLevels.FirstLieutenant;
			UnlockRanks[(int)GrenadeTypes.Spawn] = RankLevels.Captain;
            UnlockRanks[(int)GrenadeTypes.Sticky] = RankLevels.MasterSergeant2;
            UnlockRanks[(int)GrenadeTypes.ZeroGrav] = RankLevels.SecondLieutenant;
            UnlockRanks[(int)GrenadeTypes.None] = RankLevels.Private;
            
        }

        /// <summary>
        /// When the grenade is taken out of the scene, its trail sound is stopped so it does not
        /// keep playing without an owner.
        /// </summary>
        protected override void OnParentChanged(Entity oldParent, Entity newParent)
        {
            if (newParent == null && _trailCue != null && _trailCue.IsPlaying)
            {
                _trailCue.Stop(AudioStopOptions.AsAuthored);
            }

            base.OnParentChanged(oldParent, newParent);
        }

        public static string GrenadeUnlockString(GrenadeTypes grenade)
        {
            StringBuilder sb = new StringBuilder();
            sb.Length = 0;
            sb.Append("Unlock At: \n");
            // Shows the rank as its enum value plus one, so a rank with value 3 is shown as 4.
            sb.Concat((int)UnlockRanks[(int)grenade] + 1);
            sb.Append(" - ");
            sb.Append(RankManager.RankString(UnlockRanks[(int)grenade]));

            return sb.ToString();
        }

        /// <summary>
        /// Display name per type; None shows as "Locked", and any value without a case, such as
        /// Count, gives an empty string.
        /// </summary>
        public static string GrenadeName(GrenadeTypes grenade)
        {
            switch (grenade)
            {
                case GrenadeTypes.Concussion:
                    return "Concussion";
                case GrenadeTypes.ECM:
                    return "ECM";
                case GrenadeTypes.Flash:
                    return "Flash";
                case GrenadeTypes.Smoke:
                    return "Smoke";
                case GrenadeTypes.Spawn:
                    return "Spawn Point";
                case GrenadeTypes.None:
                    return "Locked";
                case GrenadeTypes.Normal:
                    return "Normal";
                case GrenadeTypes.Sticky:
                    return "Sticky";
                case GrenadeTypes.ZeroGrav:
                    return "Zero Gravity";

                default: return "";
            }

        }

        #region Physics
        /// <summary>
        /// Casts Physics, which the protected constructor sets to a BasicPhysics; an instance made
        /// with the parameterless constructor has none set there.
        /// </summary>
        public BasicPhysics GrenadePhysics
        {
            get
            {
                return (BasicPhysics)(Physics);
            }
        }
        #endregion

        public Grenade()
        {

        }

        /// <summary>
        /// Chooses reduced gravity while the game screen's MicroGravTimer is running and normal
        /// gravity once it has expired.
        /// </summary>
        protected override void OnUpdate(GameTime gameTime)
        {
            if (AvatarLaserWars2Game.Instance.GameScreen.MicroGravTimer.Expired)
            {
                GrenadePhysics.WorldAcceleration = Gravity;
            }
            else
            {
                GrenadePhysics.WorldAcceleration = MicroGravity;
            }

            // Keeps the 3D audio emitter at the grenade's position and velocity so sounds played
            // on it track the grenade.
            this.SoundEmitter.Velocity = GrenadePhysics.WorldVelocity;
            this.SoundEmitter.Position = this.LocalPosition;

            // Frame time is subtracted without a floor, so _lifeTime keeps falling below zero
            // after expiry.
            _lifeTime -= gameTime.ElapsedGameTime;
            
            base.OnUpdate(gameTime);
        }
        protected bool detonated;
        protected Plane explodingPlane;
        /// <summary>
        /// Marks the grenade as detonated and broadcasts an Explode state with its position and
        /// velocity through the shooter's gamer.
        /// </summary>
        public void SendExplodeMessage()
        {
            detonated = true;
            // The cast to LocalNetworkGamer holds only when the shooter is a local player, so
            // callers must send only for their own grenades.
            GrenadeStateMessage.Send((LocalNetworkGamer)_shooter.Gamer, ID, LocalPosition, GrenadePhysics.LocalVelocity, GrenadeState.Explode, GrenadeType, TimeSpan.Zero);
        }

        /// <summary>
        /// Does nothing if the grenade is no longer in the scene, which keeps a second call from
        /// producing a second blast.
        /// </summary>
        public virtual void Explode()
        {
            if (this.Parent == null)
                return;

            // Stops the trail immediately here, whereas removal through OnParentChanged lets it
            // end as authored.
            if (_trailCue != null && _trailCue.IsPlaying)
            {
                _trailCue.Stop(AudioStopOptions.Immediate);
            }

            SoundManager.Instance.PlayInstance(explosionSound, SoundEmitter);

            //Create explosion flash
            QuickFlash flash = new QuickFlash(new Color(1, 0.95f, 0.7f), TimeSpan.FromSeconds(.3));
            // The flash is added to the parent before RemoveFromParent, while Parent is still set,
            // and stays in the scene after the grenade is gone.
            flash.InnerRadius = 6;
            flash.OuterRadius = 12;
            this.Parent.Children.Add(flash);
            flash.LocalPosition = this.LocalPosition;

            // Removal raises OnParentChanged with a null parent.
            this.RemoveFromParent();

            detonated = false;
        }


        /// <summary>
        /// Factory that maps each grenade type to its subclass, passing the shooter to its
        /// constructor.
        /// </summary>
        static public Grenade Create(Player shooter, GrenadeTypes grenadeType)
        {
            switch (grenadeType)
            {
                case GrenadeTypes.Concussion:
                    return new ConcussionGrenade(shooter);
                case GrenadeTypes.ECM:
                    return new ECMGrenade(shooter);
                case GrenadeTypes.Flash:
                    return new FlashGrenade(shooter);
                case GrenadeTypes.Normal:
                    return new NormalGrenade(shooter);
                case GrenadeTypes.Smoke:
                    return new SmokeGrenade(shooter);
                case GrenadeTypes.Spawn:
                    return new SpawnPointGrenade(shooter);
                case GrenadeTypes.Sticky:
                    return new StickyGrenade(shooter);
                case GrenadeTypes.ZeroGrav:
                    return new ZeroGravGrenade(shooter);
            }

            // None, Count and any other value without a case fall back to a normal grenade.
            return new NormalGrenade(shooter);
        }

        /// <summary>
        /// Seeds the start of the first collision sweep with a known position and turns off the
        /// shooter-based first sweep; the trail emitter is given the same start.
        /// </summary>
        public void SetInitalPosition(Vector3 position)
        {
            _lastPosition = position;
            _firstUpdate = false;

            if (_trailEmmiter != null)
            {
                _trailEmmiter.SetInitalPosition(position);
            }
        }

        /// <summary>
        /// Setup order: light, fuse, trail sound, shooter, emitters, then physics, which starts
        /// with normal gravity until the first OnUpdate.
        /// </summary>
        protected Grenade(Player shooter)
        {
            _game = AvatarLaserWars2Game.Instance;
            this._light.LightColor = shooter.LaserColor;
            this._light.InnerRadius = 0.1f;
            this._light.OuterRadius = 2;
            this._light.FallOff = FallOffType.Linear;

            this.Children.Add(_light);

            // Calls the virtual TotalLifeTime, so the subclass override already applies here.
            this._lifeTime = TotalLifeTime;

            if (TrailSound != null && !this.InHand)
            {
                _trailCue = SoundManager.Instance.PlayInstance(TrailSound, SoundEmitter);
            }

            _shooter = shooter;
            _trailEmmiter = CreateTrailEffect(shooter.LaserColor);

            if (_trailEmmiter != null)
                this.Children.Add(_trailEmmiter);

            _grenadeEmitter = CreateObjectEffect(shooter.LaserColor);

            if (_grenadeEmitter != null)
                this.Children.Add(_grenadeEmitter);

            // Makes the grenade take part in collision passes that call ResolveCollsions.
            Collider = true;

            BasicPhysics phy = new BasicPhysics(this);
            phy.WorldAcceleration = Gravity;
            Physics = phy;             
        }

        protected virtual ParticleEmitter CreateTrailEffect(Color color)
        {
            ParticleEmitter trail = _trailEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            trail.DrawPriority = 5;
            trail.EntityColor = color;
            trail.Emitting = true;
            return trail;
        }

        protected virtual ParticleEmitter CreateObjectEffect(Color color)
        {
            ParticleEmitter emitter = _grenadeEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            emitter.DrawPriority = 5;
            emitter.EntityColor = color;
            emitter.Emitting = true;
            return emitter;
        }

        public override void OnCollisionWith(Entity e, Plane collsionPlane)
        {
            base.OnCollisionWith(e, collsionPlane);
        }

        /// <summary>
        /// Turns a 2D line into a vertical plane: 2D Y maps to world Z, and the third point one
        /// unit above the end point makes the plane stand upright.
        /// </summary>
        public static Plane FromLine(LineF2D line)
        {
            return new Plane(new Vector3(line.Start.X, 0, line.Start.Y), new Vector3(line.End.X, 0, line.End.Y), new Vector3(line.End.X, 1, line.End.Y));
        }
        List<Polygon2D.IntersectionData> intersections = new List<Polygon2D.IntersectionData>();
        List<Polygon2D> colPolys = new List<Polygon2D>();
        /// <summary>
        /// Sweeps the segment the grenade moved along since the last pass against each collidee,
        /// snaps the grenade to the hit point, builds a collision plane and, if anything was hit,
        /// calls OnCollisionWith once; a later hit in the list overwrites an earlier one.
        /// </summary>
        public override void ResolveCollsions(List<Entity> collidees, GameTime dt)
        {

            // A no-collide flag set by a subclass's collision response lasts only until the next
            // pass.
            if (_noCollideFrame)
            {
                _noCollideFrame = false;
            }

            Entity eHit = null;
            Plane collisionPlane = new Plane();

            for (int i = 0; i < collidees.Count; i++)
            {
                Entity e = collidees[i];
                if (!CollidesAgainist(e))
                    continue;

                LineF3D lineOfMovement;
                // Before any previous position is known, the sweep starts from the shooter's
                // horizontal position at the grenade's height.
                if (this._firstUpdate)
                {
                    lineOfMovement = new LineF3D(new Vector3(this._shooter.LocalPosition.X, this.LocalPosition.Y, this._shooter.LocalPosition.Z), this.LocalPosition);
                }
                else
                {
                    lineOfMovement = new LineF3D(_lastPosition, this.LocalPosition);
                }
               

                if (e is World)
                {
                    World w = (World)e;

                    Triangle3D tri;
                    // A non-null result locates the hit on the movement line and gives the
                    // triangle struck.
                    float? dis = w._collsion.CollidesWith(lineOfMovement, out tri);

                    colPolys.Clear();
                    {
                        if (dis != null)
                        {
                            // GetValue turns the hit distance back into a point on the movement
                            // line, and the triangle's plane becomes the bounce plane.
                            this.LocalPosition = lineOfMovement.GetValue(dis.Value);
                            collisionPlane = tri.GetPlane();
                            eHit = e;
                        }
                    }
                }
                else if (e is Player && e != _shooter && !_firstUpdate)
                {
                    // Players are tested only when they are not the shooter and after the first
                    // pass, so a grenade cannot hit its thrower.
                    Player p = (Player)e;
                    Capsule c = p.PlayerCapsule;

                    float? dis, dis2;

                    // If the previous position is already inside the capsule, the player is
                    // skipped so the grenade is not caught repeatedly inside it.
                    if (!c.Contains(this._lastPosition))
                    {
                        if (lineOfMovement.Intersects(c, out dis, out dis2) > 0)
                        {
                            float t = dis.Value;

                            // A hit at the very start of the segment resets the plane but records
                            // no hit entity.
                            if (t == 0)
                            {
                                collisionPlane = new Plane();
                            }
                            else
                            {
                                eHit = e;
                                this.LocalPosition = lineOfMovement.GetValue(t);

                                // Both points are flattened to y = 0, so the plane depends only on
                                // the horizontal offset between the player and the grenade.
                                Vector3 point1 = new Vector3(e.LocalPosition.X, 0, e.LocalPosition.Z);
                                Vector3 point2 = new Vector3(this.LocalPosition.X, 0, this.LocalPosition.Z);
                                Vector3 v = point1 - point2;
                                // Rotates the offset 90° in the XZ plane; a plane through the hit
                                // point, a point straight above it and this sideways direction is
                                // vertical and faces the player's centre, like a wall tangent to
                                // the capsule.
                                v = new Vector3(-v.Z, 0, v.X);
                                collisionPlane = new Plane(this.LocalPosition, new Vector3(this.LocalPosition.X, 1000, this.LocalPosition.Z), this.LocalPosition + v);
                            }

                        }
                    }
                }
            }

            // Only the last recorded hit is reported.
            if (eHit != null)
            {
                this.OnCollisionWith(eHit, collisionPlane);
            }

            // Stores the position, snapped to the hit point if there was one, as the start of the
            // next sweep and ends first-pass handling.
            this._lastPosition = this.LocalPosition;
            this._firstUpdate = false;
        }

    }
}
