/*
 * Simulates a thrown smoke grenade with a 2-second TotalLifeTime and its own gravity settings.
 * Once the grenade is out of the hand and _lifeTime reaches zero, only the shooter's local machine
 * sends an explode message, repeating while detonated is false. Explode attaches a smoke particle
 * emitter to the grenade's parent at the grenade's world position. On a collision the grenade
 * steps back to its last position, reflects off the plane, and loses half its velocity. Five
 * seconds past zero the grenade removes itself.
 */
using System;
using Microsoft.Xna.Framework;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Audio;

namespace DRARAVAN.AvatarLaserWars2.Weapons.Grenades
{
    public class SmokeGrenade : Grenade
    {
        public SmokeGrenade(Player shooter)
            : base(shooter)
        {
            this.GrenadeType = GrenadeTypes.Smoke;
            this.Gravity = new Vector3(0, -10, 0);
            this.MicroGravity = new Vector3(0, -2f, 0);
        }

        protected override TimeSpan TotalLifeTime
        {
            get { return TimeSpan.FromSeconds(2); }
        }

        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            if (!this.InHand)
            {
                // Only the local shooter's copy sends the message, so remote copies never raise
                // the explosion themselves.
                if (this._lifeTime <= TimeSpan.Zero && this._shooter == AvatarLaserWars2Game.Instance.LocalPlayer && this.detonated == false)
                {
                    this.SendExplodeMessage();
                }
                else
                    if (this._lifeTime <= TimeSpan.FromSeconds(-5))
                    {
                        // While the local-shooter condition above holds, this removal branch is
                        // not reached.
                        this.RemoveFromParent();
                    }
            }

            base.Update(game, gameTime);
        }

        public override void Explode()
        {
            // Without a parent there is nowhere to attach the emitter, so the explosion is skipped
            // entirely.
            if (this.Parent == null)
                return;

            this.LocalRotation = Quaternion.Identity;

            ParticleEmitter smokeParticalEmitter = Grenade._smokeGrenadeEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            smokeParticalEmitter.Reset();
            smokeParticalEmitter.Emitting = true;
            // The emitter is tilted 90 degrees about Vector3.Left and placed at the grenade's
            // world position.
            smokeParticalEmitter.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Left, Angle.FromDegrees(90).Radians);
            smokeParticalEmitter.LocalPosition = this.WorldPosition;

            // The emitter is added as a sibling of the grenade, so removing the grenade from its
            // parent does not remove the smoke.
            this.Parent.Children.Add(smokeParticalEmitter);

            base.Explode();
        }

        public override void OnCollisionWith(Entity e, Plane collsionPlane)
        {
            if (this.Parent != null)
            {
                this.explodingPlane = collsionPlane;
                // The position is restored to the pre-collision point before the velocity is
                // reflected with factor 1.
                this.LocalPosition = _lastPosition;
                this.GrenadePhysics.Reflect(collsionPlane.Normal, 1f);

                this._noCollideFrame = true;

                // The ricochet sound plays only when some velocity component, measured after the
                // reflection and before the halving, exceeds 0.4.
                if (Math.Abs(this.GrenadePhysics.LocalVelocity.Y) > 0.4f || Math.Abs(this.GrenadePhysics.LocalVelocity.X) > 0.4f || Math.Abs(this.GrenadePhysics.LocalVelocity.Z) > 0.4f)
                {
                    SoundManager.Instance.PlayInstance("Ricochet", this.SoundEmitter);
                }

                // Each bounce halves the speed. A component of 0.8 still makes a sound, then drops
                // to 0.4. On the next bounce it is no longer above 0.4, so that bounce is silent.
                this.GrenadePhysics.LocalVelocity *= .5f;
            }
        }
    }
}
