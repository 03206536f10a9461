/*
 * Pooled tracer bullets for the attract sequence. Create hands out a recycled or new bullet whose
 * tracer model and point light are children, and each bullet lives at most half a second. On every
 * collision pass it sweeps a segment from its previous position (or its start location on the
 * first pass) to its current one against the world's collision mesh. On a hit it snaps to the hit
 * point and spawns flash, spark and smoke emitters on its parent. Removing a bullet from its
 * parent, by timeout or by impact, returns it to the pool, because Create reuses only bullets
 * whose Parent is null.
 */
using System;
using System.Collections.Generic;

using DRARAVAN.IO;

using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Drawing.Lights;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input.Touch;

using DRARAVAN.Drawing.Drawing2D;
using DRARAVAN.Drawing;

namespace DRARAVAN.AvatarLaserWars2.AttractMode
{
    public class AttractBullet : Entity
    {
        /// <summary>
        /// Every bullet ever built stays in this list, and an entry counts as free when it has no
        /// parent. The list never shrinks, so its size is the peak number of bullets alive at once.
        /// </summary>
        static List<AttractBullet> _garbage = new List<AttractBullet>();

        static ParticleEffect _spashEffect;
        static ParticleEffect _sparkEffect;
        static ParticleEffect _smokeEffect;

        static Model _tracerModel;

        bool _noCollideFrame = false;

        /// <summary>
        /// While true, the next sweep starts at _startLocation instead of _lastPosition.
        /// </summary>
        private bool _firstUpdate = true;
        /// <summary>
        /// End of the previous swept segment, written at the end of each ResolveCollsions and by
        /// SetInitalPosition.
        /// </summary>
        private Vector3 _lastPosition;
        private TimeSpan _lifeTime = TotalLifeTime;
        private Color _color;
        private static readonly TimeSpan TotalLifeTime = TimeSpan.FromSeconds(.5F);

        ModelEntity _tracer;
        PointLight _bulletLight;

        List<Polygon2D.IntersectionData> intersections = new List<Polygon2D.IntersectionData>();
        List<Polygon2D> colPolys = new List<Polygon2D>();

        Vector3 _startLocation;
        public BasicPhysics BulletPhysics { get { return (BasicPhysics)Physics; } }

        /// <summary>
        /// Only the smoke and spark effects are flushed here.
        /// </summary>
        public static void Flush()
        {
            _smokeEffect.Flush();
            _sparkEffect.Flush();
        }


        /// <summary>
        /// Loads the shared assets once, on first use of the class, through the game singleton's
        /// content manager, so AvatarLaserWars2Game.Instance must already exist by then.
        /// </summary>
        static AttractBullet()
        {
            _tracerModel = AvatarLaserWars2Game.Instance.Content.Load<Model>(@"Weapons\Tracer_Bolt");
            _smokeEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>(@"ParticleEffects\AttractShotSmoke");
            _sparkEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>(@"ParticleEffects\AttractSpark");
            _spashEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>(@"ParticleEffects\Flash");
        }

        private AttractBullet(Vector3 startLoc)
        {
            _startLocation = startLoc;
            //tracer model
            _tracer = new ModelEntity(_tracerModel);
            _tracer.DrawPriority = 4;
            _tracer.BlendState = BlendState.Additive;
            _tracer.DepthStencilState = DepthStencilState.DepthRead;
            _tracer.RasterizerState = RasterizerState.CullNone;
            // Stretches the bolt eight times along Z and offsets it 12 units along local -Z from
            // the bullet's origin.
            _tracer.LocalScale = new Vector3(1.5F, 1.5F, 8);
            _tracer.LocalPosition = new Vector3(0, 0, -12);
            this.Children.Add(_tracer);

            _bulletLight = new PointLight();
            _bulletLight.FallOff = FallOffType.Linear;
            _bulletLight.InnerRadius = 1;
            _bulletLight.OuterRadius = 4;
            _bulletLight.LocalPosition = new Vector3(0, 0, 0);
            this.Children.Add(_bulletLight);

            this.Collider = true;
            this.Physics = new BasicPhysics(this);
        }

        protected override void OnUpdate(GameTime gameTime)
        {
            // Example: with 1/60 s frames the 0.5 s lifetime runs out on about the 30th update,
            // after which the bullet is detached and free for reuse.
            _lifeTime -= gameTime.ElapsedGameTime;
            if (_lifeTime <= TimeSpan.Zero)
            {
                //start die
                this.RemoveFromParent();
            }
            base.OnUpdate(gameTime);
        }

        /// <summary>
        /// Create does not attach the bullet to a parent or set its position or velocity. Until the
        /// caller adds it to a parent the instance stays free, so a second Create would return the
        /// same bullet.
        /// </summary>
        public static AttractBullet Create(Vector3 startLoc, Color color)
        {
            AttractBullet b = null;
            for (int i = 0; i < _garbage.Count; i++)
            {
                if (_garbage[i].Parent == null)
                {
                    b = _garbage[i];
                    break;
                }
            }
            if (b == null)
            {
                b = new AttractBullet(startLoc);
                _garbage.Add(b);
            }
            // Resets every per-shot field so a recycled bullet carries nothing over from its
            // previous flight.
            b._lifeTime = TotalLifeTime;
            b._color = color;

            b._tracer.EntityColor = color;
            b._bulletLight.LightColor = color;
            b._firstUpdate = true;
            b._noCollideFrame = false;
            b._startLocation = startLoc;
            return b;
        }

        /// <summary>
        /// Gives the first sweep a real start: _lastPosition matches the new position and
        /// _firstUpdate is cleared, so _startLocation is no longer used as the segment start.
        /// </summary>
        public void SetInitalPosition(Vector3 position)
        {
            this.LocalPosition = _lastPosition = position;
            this._firstUpdate = false;
        }

        public override void OnCollisionWith(Entity e, Plane collsionPlane)
        {
            // The Parent check spawns the impact effects only while the bullet is still attached,
            // so a second call after removal adds nothing.
            if (this.Parent != null)
            {
                ParticleEmitter impactEffectFlash = _spashEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
                impactEffectFlash.Reset();
                impactEffectFlash.Emitting = true;

                ParticleEmitter impactEffectSpark = _sparkEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
                impactEffectSpark.Reset();
                impactEffectSpark.Emitting = true;

                ParticleEmitter impactEffectSmoke = _smokeEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
                impactEffectSmoke.Reset();
                impactEffectSmoke.Emitting = true;

                // Mirrors the incoming velocity about the struck surface. CreateWorld then builds
                // a frame whose local +Z axis points along that reflected direction, and all three
                // emitters share it.
                Vector3 dir = Vector3.Reflect(BulletPhysics.WorldVelocity, collsionPlane.Normal);
                dir.Normalize();
                Matrix matw = Matrix.CreateWorld(this.WorldPosition, -dir, Vector3.Up);
                impactEffectFlash.LocalToParent = matw;
                impactEffectSpark.LocalToParent = matw;
                impactEffectSmoke.LocalToParent = matw;

                impactEffectFlash.DrawPriority = 6;
                impactEffectSpark.DrawPriority = 6;
                impactEffectSmoke.DrawPriority = 5;

                // Effects go to the bullet's parent rather than to the bullet, so they outlive its
                // removal a few lines below.
                this.Parent.Children.Add(impactEffectSmoke);
                this.Parent.Children.Add(impactEffectFlash);
                this.Parent.Children.Add(impactEffectSpark);

                this.BulletPhysics.WorldVelocity = new Vector3(0, 0, 0);
                this.RemoveFromParent();
            }
            base.OnCollisionWith(e, collsionPlane);
        }

        /// <summary>
        /// Builds a vertical plane through a 2D segment by mapping its X,Y to world X,Z and lifting
        /// the end point one unit in Y. For example, (0,0)-(1,0) gives points (0,0,0), (1,0,0) and
        /// (1,1,0), which is the plane z = 0.
        /// </summary>
        public static Plane FromLine(LineF2D line)
        {
            return new Plane(new Vector3(line.Start.X, 0, line.Start.Y), new Vector3(line.End.X, 0, line.End.Y), new Vector3(line.End.X, 1, line.End.Y));
        }

        public override void ResolveCollsions(List<Entity> collidees, GameTime dt)
        {
            if (_noCollideFrame)
            {
                _noCollideFrame = false;
            }
            Entity collidee = null;
            Plane collsionPlane = new Plane();

            for (int i = 0; i < collidees.Count; i++)
            {
                var e = collidees[i];
                if (this.CollidesAgainist(e))
                {
                    LineF3D line;
                    // The segment covers the distance travelled since the last pass, so a fast
                    // bullet cannot skip through thin geometry between frames.
                    if (_firstUpdate)
                        line = new LineF3D(_startLocation, this.LocalPosition);
                    else
                        line = new LineF3D(_lastPosition, this.LocalPosition);

                    if (e is Environment.World)
                    {
                        Environment.World w = (Environment.World)e;
                        Triangle3D? col;
                        // dis is the hit value along the segment, or null for no hit, and col is
                        // read only when dis has a value.
                        var dis = w._collsion.CollidesWith(line, out col);
                        colPolys.Clear();
                        if (dis != null)
                        {
                            // Moving the bullet to the hit point also shortens the segment built
                            // for any later collidee, so a later hit can only be nearer and the
                            // last one recorded is the nearest.
                            this.LocalPosition = line.GetValue(dis.Value);
                            collsionPlane = col.Value.GetPlane();
                            collidee = e;
                        }
                    }
                }
            }

            // Collision handling runs once, after all collidees are tested, using the last hit
            // found.
            if (collidee != null)
                OnCollisionWith(collidee, collsionPlane);
            // Stored after any snap, so the next sweep starts at the impact point or the current
            // position.
            _lastPosition = this.LocalPosition;
            _firstUpdate = false;
        }
    }
}
