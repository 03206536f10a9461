/*
 * Grenade that marks a spawn point instead of exploding. Once thrown it glows red until its
 * eight-second readiness timer runs out, and beeps at that moment. After that it flashes green for
 * the first tenth of a second of each one-second flash cycle, and shows the shooter's laser colour
 * the rest of the time. Explode only removes it and clears detonated. It has no trail effect, and
 * a bounce almost stops it where it lands.
 */
using System;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework.Content;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.Timers;
using DRARAVAN.Audio;

namespace DRARAVAN.AvatarLaserWars2.Weapons.Grenades
{
    public class SpawnPointGrenade : Grenade
    {
        OneShotTimer _flashTimer = new OneShotTimer(TimeSpan.FromSeconds(1));
        /// <summary>
        /// Advanced only while the grenade is out of the hand and not yet expired, so time held in
        /// the hand does not count. SpawnPointReady reads its Expired flag.
        /// </summary>
        OneShotTimer _readyToSpawnTimer = new OneShotTimer(TimeSpan.FromSeconds(8));

        public bool SpawnPointReady
        {
            get { return this._readyToSpawnTimer.Expired; }
        }

        public SpawnPointGrenade(Player shooter)
            : base(shooter)
        {
            this.GrenadeType = GrenadeTypes.Spawn;
            this.Gravity = new Vector3(0, -10, 0);
            this.MicroGravity = new Vector3(0, -2f, 0);
            // AutoReset lets the one-second flash timer repeat, so the green flash recurs every
            // cycle.
            this._flashTimer.AutoReset = true;
        }

        protected override TimeSpan TotalLifeTime
        {
            get { return TimeSpan.FromSeconds(2); }
        }

        public override void Explode()
        {
            this.RemoveFromParent();
            this.detonated = false;
        }

        protected override ParticleEmitter CreateTrailEffect(Color color)
        {
            // Supplies no emitter for the trail.
            return null;
        }

        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            // The light's outer radius is reassigned on every update.
            this._light.OuterRadius = .25f;

            this._flashTimer.Update(gameTime.ElapsedGameTime);

            if (!InHand)
            {
                if (this._readyToSpawnTimer.Expired)
                {
                    // Green is shown only while the flash timer's elapsed time is under 0.1
                    // seconds.
                    if (this._flashTimer.ElaspedTime.TotalSeconds < .1f)
                    {
                        this._grenadeEmitter.EntityColor = Color.Green;
                        this._light.LightColor = Color.Green;
                    }
                    else
                    {
                        this._grenadeEmitter.EntityColor = this._shooter.LaserColor;
                        this._light.LightColor = this._shooter.LaserColor;
                    }
                }
                else
                {
                    this._grenadeEmitter.EntityColor = Color.Red;
                    this._light.LightColor = Color.Red;

                    this._readyToSpawnTimer.Update(gameTime.ElapsedGameTime);

                    // Checked straight after this frame's update. Once expired, this branch is
                    // never entered again, so the beep plays exactly once, on the frame the timer
                    // runs out.
                    if (this._readyToSpawnTimer.Expired)
                    {
                        SoundManager.Instance.PlayInstance("RadarBeep", this.SoundEmitter);
                    }
                }
            }
            else
            {
                // While held in the hand the grenade is always shown red, and the readiness timer
                // does not advance.
                this._grenadeEmitter.EntityColor = Color.Red;

                this._light.LightColor = Color.Red;
            }

            base.Update(game, gameTime);
        }

        public override void OnCollisionWith(Entity e, Plane collsionPlane)
        {
            if (this.Parent != null)
            {
                this.explodingPlane = collsionPlane;
                this.LocalPosition = _lastPosition;
                this.GrenadePhysics.Reflect(collsionPlane.Normal, 1f);

                this._noCollideFrame = true;

                // play sound!
                if (Math.Abs(this.GrenadePhysics.LocalVelocity.Y) > 0.4f || Math.Abs(this.GrenadePhysics.LocalVelocity.X) > 0.4f || Math.Abs(this.GrenadePhysics.LocalVelocity.Z) > 0.4f)
                {
                    SoundManager.Instance.PlayInstance("Ricochet", this.SoundEmitter);
                }

                // Scaling the velocity by 0.0001 instead of 0.5 leaves the grenade almost still
                // after its first impact, so it settles where it lands.
                this.GrenadePhysics.LocalVelocity *= .0001f;
            }
        }
    }
}
