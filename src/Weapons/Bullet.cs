/*
 * A pooled projectile entity. Create reuses a bullet with no parent or makes a new one, and each
 * update counts down a three-second lifetime. ResolveCollsions sweeps the segment from the
 * previous position to the current one against world triangles and player capsules, moves the
 * bullet to the hit point and builds a collision plane. OnCollisionWith then spawns impact
 * effects, reports hits on enemies when the shooter is local, and either reflects the bullet while
 * bounces remain or stops it and removes it from its parent, which returns it to the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing.Lights;
using DRARAVAN.Drawing.Drawing2D;
using DRARAVAN.AvatarLaserWars2.Environment;
using DRARAVAN.Drawing.Collision;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.Audio;
using Microsoft.Xna.Framework.Audio;
using DRARAVAN.Collections;

namespace DRARAVAN.AvatarLaserWars2.Weapons
{
    public class Bullet:Entity
    {
        /// <summary>
        /// While true, the collision sweep starts at the shooter's horizontal position at the
        /// bullet's height rather than at _lastPosition, and player hits are ignored.
        /// </summary>
        bool _firstUpdate = true;

        public AudioEmitter Emitter = new AudioEmitter();

        /// <summary>
        /// Holds every bullet ever made. A bullet whose Parent is null counts as free, and no
        /// entries are removed here.
        /// </summary>
        static List<Bullet> _garbage = new List<Bullet>();

        static ParticleEffect _spashEffect;
        static ParticleEffect _sparkEffect;
        static ParticleEffect _smokeEffect;

        static Model _tracerModel;

        bool _headshot = false;

        TimeSpan _lifeTime = TotalLifeTime;
        /// <summary>
        /// Set after a reflection so the next ResolveCollsions call is skipped, which stops the
        /// bullet from hitting the same surface again straight away.
        /// </summary>
        bool _noCollideFrame = false;
        /// <summary>
        /// Start point of the next sweep segment. It is updated at the end of each ResolveCollsions
        /// call.
        /// </summary>
        Vector3 _lastPosition;

        Player _shooter;

        Color _color;
        public int Bounces = 0;
        bool ReflectedShot = false;

        List<Polygon2D.IntersectionData> intersections = new List<Polygon2D.IntersectionData>();

        static readonly TimeSpan TotalLifeTime = TimeSpan.FromSeconds(3);

        List<Polygon2D> colPolys = new List<Polygon2D>();

        /// <summary>
        /// Loads the shared tracer model and impact effects once, the first time Bullet is used, so
        /// the game's content manager must be ready by then.
        /// </summary>
        static Bullet()
        {
            _tracerModel = AvatarLaserWars2Game.Instance.Content.Load<Model>("Weapons\\Tracer_Bolt");
            _smokeEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>("ParticleEffects\\ShotSmoke");
            _sparkEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>("ParticleEffects\\Spark");
            _spashEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>("ParticleEffects\\Flash");
        }

        ModelEntity _tracer;
        GunClass GunFiredFrom;
        PointLight _bulletLight;


        public BasicPhysics BulletPhysics
        {
            get
            {
                return (BasicPhysics)Physics;
            }
        }

        public Bullet()
        {
        }

        protected override void OnUpdate(GameTime gameTime)
        {
            // Once the three seconds run out the bullet detaches, which makes it reusable by
            // Create. base.OnUpdate still runs on that frame.
            _lifeTime -= gameTime.ElapsedGameTime;

            if (_lifeTime <= TimeSpan.Zero)
            {
                this.RemoveFromParent();
            }

            base.OnUpdate(gameTime);
        }

        /// <summary>
        /// Scans the pool for the first bullet without a parent and resets its per-shot state. A
        /// bullet leaves the free pool only when it gets a parent, so two Create calls before
        /// attaching return the same instance.
        /// </summary>
        public static Bullet Create(Player shooter, Color color, int bounces, bool pointLightVisible)
        {
            Bullet b = null;

            for (int i = 0; i < _garbage.Count; i++)
                if (_garbage[i].Parent == null)
                {
                    b = _garbage[i];
                    break;
                }

            if (b == null)
            {
                b = new Bullet(shooter);
                _garbage.Add(b);
            }

            b._lifeTime = TotalLifeTime;
            b.Bounces = 0;


            b._color = color;
            b._shooter = shooter;
            b._tracer.EntityColor = color;
            b._bulletLight.Visible = pointLightVisible;
            b._bulletLight.LightColor = color;

            b.Bounces = bounces;
            b.ReflectedShot = false;

            // The sweep starts from the shooter unless SetInitalPosition is called before the
            // first collision pass.
            b._firstUpdate = true;
            b._noCollideFrame = false;


            // The gun is captured now, so a later weapon switch does not change the gun reported
            // with the hit.
            b.GunFiredFrom = shooter.CurrentGun;
            return b;
        }

        /// <summary>
        /// Setting both positions makes the first sweep zero-length and clears _firstUpdate, so
        /// player hits count from the next pass.
        /// </summary>
        public void SetInitalPosition(Vector3 position)
        {
            _lastPosition = this.LocalPosition = position;
            _firstUpdate = false;
        }

        /// <summary>
        /// Builds the tracer and light children once per pooled instance. Create only recolours
        /// them on reuse.
        /// </summary>
        Bullet(Player shooter)
        {
            _tracer = new ModelEntity(_tracerModel);
            _tracer.DrawPriority = 4;
            _tracer.BlendState = BlendState.Additive;
            _tracer.DepthStencilState = DepthStencilState.DepthRead;
            _tracer.RasterizerState = RasterizerState.CullNone;

            _tracer.LocalScale = new Vector3(1.5f, 1.5f, 8f);
            // The tracer is stretched and offset along local -Z, which LocalRotation lines up with
            // the velocity in OnCollisionWith.
            _tracer.LocalPosition = new Vector3(0, 0, -12);
            Children.Add(_tracer);

            _bulletLight = new PointLight();
            _bulletLight.FallOff = FallOffType.Smooth;
            _bulletLight.InnerRadius = 1;
            _bulletLight.OuterRadius = 4;
            _bulletLight.LocalPosition = new Vector3(0, 0, 0);

            Children.Add(_bulletLight);

            _shooter = shooter;

            Collider = true;

            Physics = new BasicPhysics(this);
        }

        public override void OnCollisionWith(Entity e, Plane collsionPlane)
        {
            // A bullet that has already detached ignores further collisions in this method.
            if (this.Parent != null)
            {
                bool reflect = false;

                if (e is Player && e != _shooter)
                {
                    Player p = (Player)e;

                    // Only the machine where the shooter is local sends the hit, so each hit is
                    // reported once. Dead players and teammates are not reported.
                    if (!p.Dead && ((_shooter.Gamer.IsLocal))
                        && (p.Team != _shooter.Team))
                    {
                        bool shielded = p.Shielded;

                        AvatarLaserWars2Game.Instance.GameScreen.HUD.drawHitIndicator = true;
                        PlayerHitMessage.Send((Microsoft.Xna.Framework.Net.LocalNetworkGamer)_shooter.Gamer, p.Gamer, GunFiredFrom, _headshot, ReflectedShot);
                    }
                }

                // The three emitters are added to the bullet's parent, so they stay in place after
                // the bullet removes itself.
                ParticleEmitter flash = _spashEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
                flash.Reset();
                flash.Emitting = true;

                ParticleEmitter spark = _sparkEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
                spark.Reset();
                spark.Emitting = true;

                ParticleEmitter smoke = _smokeEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
                smoke.Reset();
                smoke.Emitting = true;

                // The effects are oriented from the velocity mirrored about the surface normal, so
                // they face along the bounce direction.
                Vector3 refNormal = Vector3.Reflect(this.BulletPhysics.WorldVelocity, collsionPlane.Normal);
                refNormal.Normalize();
                Matrix m = Matrix.CreateWorld(this.WorldPosition, -refNormal, Vector3.Up);
                flash.LocalToParent = spark.LocalToParent = smoke.LocalToParent = m;

                this.Parent.Children.Add(flash);
                this.Parent.Children.Add(spark);
                this.Parent.Children.Add(smoke);


                //Play Bullet Hit Sound
                Emitter.Velocity = new Vector3(0, 0, 0);
                Emitter.Position = this.LocalPosition;
                Emitter.Up = new Vector3(0, 1, 0);
                Emitter.Forward = new Vector3(0.0f, 0.0f, 1.0f);

                // Each hit uses one bounce. With Bounces at 2, the first two hits reflect and the
                // third stops the bullet.
                if (Bounces > 0)
                {
                    Bounces--;
                    reflect = true;
                    ReflectedShot = true;
                }

                if (reflect)
                {
                    // Stepping back to the pre-hit position puts the bullet outside the surface
                    // before its velocity is mirrored. The rotation is then realigned so the
                    // tracer follows the new direction.
                    this.LocalPosition = _lastPosition;
                    BulletPhysics.Reflect(collsionPlane.Normal, 1);
                    this.LocalRotation = MathTools.RotationBetween(Vector3.Forward, BulletPhysics.WorldVelocity);

                    _noCollideFrame = true;
                    SoundManager.Instance.PlayInstance("Ricochet", Emitter);
                }
                else
                {
                    BulletPhysics.WorldVelocity = new Microsoft.Xna.Framework.Vector3(0, 0, 0);
                    // The splat plays only within 10 units of the local player (100 squared) and
                    // not for the local player's own shots.
                    if (Vector3.DistanceSquared(AvatarLaserWars2Game.Instance.LocalPlayer.LocalPosition, LocalPosition) < 100 && _shooter != AvatarLaserWars2Game.Instance.LocalPlayer)
                        SoundManager.Instance.PlayInstance("Splat", Emitter);
                    this.RemoveFromParent();
                }
            }

            base.OnCollisionWith(e, collsionPlane);
        }

        /// <summary>
        /// Builds a vertical plane through a 2D line, mapping 2D Y onto world Z, with the third
        /// point one unit above the line's end.
        /// </summary>
        public static Plane FromLine(LineF2D line)
        {
            return new Plane(new Vector3(line.Start.X, 0, 
                                         line.Start.Y),
                             new Vector3(line.End.X, 0, 
                                         line.End.Y),
                             new Vector3(line.End.X, 1, 
                                         line.End.Y));
        }

        public override void ResolveCollsions(List<Entity> collidees, GameTime dt)
        {
            if (_noCollideFrame)
            {
                _noCollideFrame = false;
                return;
            }

            Entity collidee = null;
            Plane collsionPlane = new Plane();

            for (int i = 0; i < collidees.Count; i++)
            {
                Entity e = collidees[i];

                if (CollidesAgainist(e))
                {
                    LineF3D lineCheck;

                    // On the first pass the bullet may not have a previous position yet, so the
                    // segment starts at the shooter at the bullet's height.
                    if (_firstUpdate)
                    {
                        lineCheck = new LineF3D(new Vector3(_shooter.LocalPosition.X,
                                                            this.LocalPosition.Y, 
                                                            _shooter.LocalPosition.Z),
                                                            this.LocalPosition);
                    }
                    else
                    {
                        lineCheck = new LineF3D(_lastPosition, 
                                                this.LocalPosition);
                    }

                    if (e is World)
                    {
                        World w = (World)e;
                        Triangle3D t;
                        float? intersection = w._collsion.CollidesWith(lineCheck, out t);

                        colPolys.Clear();

                        if (intersection.HasValue)
                        {
                            // On a world hit the bullet is moved to the intersection point, and
                            // the plane comes from the hit triangle.
                            this.LocalPosition = lineCheck.GetValue(intersection.Value);
                            collsionPlane = t.GetPlane();
                            collidee = e;
                        }
                    }
                    else if (e is Player && e != _shooter && !_firstUpdate)
                    {
                        Player p = (Player)e;
                        Capsule c = p.PlayerCapsule;

                        // The head is a 0.25-radius sphere at the top end of the capsule segment.
                        // A segment that touches it marks a headshot.
                        BoundingSphere head = new BoundingSphere(c.Segment.End, .25f);

                        // If the last position is already inside the capsule, the hit is skipped,
                        // which avoids a hit on a player the bullet started inside.
                        if (!c.Contains(_lastPosition))
                        {
                            float? entry;
                            float? exit;
                            if (lineCheck.Intersects(c, out entry, out exit) > 0)
                            {
                                float inte = entry.Value;

                                // An entry at the very start of the segment gives only an empty
                                // plane and no collidee, so it produces no hit.
                                if (inte == 0)
                                {
                                    collsionPlane = new Plane();
                                }
                                else
                                {

                                    if (lineCheck.Intersects(head))
                                    {
                                        _headshot = true;
                                    }
                                    else
                                    {
                                        _headshot = false;
                                    }

                                    collidee = e;
                                    this.LocalPosition = lineCheck.GetValue(inte);
                                    Vector3 position1 = new Vector3(e.LocalPosition.X, 0, e.LocalPosition.Z);
                                    Vector3 position2 = new Vector3(this.LocalPosition.X, 0, this.LocalPosition.Z);

                                    Vector3 dif = position1 - position2;

                                    // The horizontal offset to the player's centre is turned 90
                                    // degrees, so the plane is vertical with its normal along that
                                    // offset. For a player at the origin and a hit at (1, y, 0),
                                    // dif becomes (0, 0, -1) and the normal lies along X, so a
                                    // reflection bounces off the capsule like a wall.
                                    dif = new Vector3(-dif.Z, 0, dif.X);

                                    collsionPlane = new Plane(this.LocalPosition, new Vector3(this.LocalPosition.X, 1000, this.LocalPosition.Z), this.LocalPosition + dif);



                                }

                            }

                        }
                    }
                }
            }

            // When several collidees are hit in one pass, the later one in the list decides the
            // hit position and plane.
            if (collidee != null)
                OnCollisionWith(collidee, collsionPlane);

            // The next sweep starts where this pass left the bullet, either at the hit point or at
            // its moved position.
            _lastPosition = this.LocalPosition;
            _firstUpdate = false;
        }
    }
}
