/*
 * Concussion grenade with a two-second fuse. The shooter's machine sends the explode message.
 * Explode on each machine then checks whether its own local player is within 20 units with nothing
 * blocking the line between them. If so, it starts a concussion timer whose length depends on team
 * and distance. A bounce reflects the grenade, halves its speed and plays a ricochet sound if it
 * is still moving fast.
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
    public class ConcussionGrenade : Grenade
    {
        public ConcussionGrenade(Player shooter)
            : base(shooter)
        {
            this.GrenadeType = GrenadeTypes.Concussion;
            this.MaxDamageRadius = 20f;
            this.Gravity = new Vector3(0, -10, 0);
            this.MicroGravity = new Vector3(0, -2f, 0);
        }

        protected override TimeSpan TotalLifeTime
        {
            get { return TimeSpan.FromSeconds(2); }
        }

        public override void Update(DRARAVANGame game, GameTime gameTime)
        {

            if (!InHand)
            {
                // Only the shooter's own machine sends the explode message, and only while
                // detonated is false. Otherwise the grenade is removed once its lifetime has run 5
                // seconds past zero.
                if (this._lifeTime <= TimeSpan.Zero && this._shooter == AvatarLaserWars2Game.Instance.LocalPlayer && this.detonated == false)
                {
                    this.SendExplodeMessage();
                }
                else
                    if (this._lifeTime <= TimeSpan.FromSeconds(-5))
                    {
                        this.RemoveFromParent();
                    }
            }

            base.Update(game, gameTime);
        }

        public override void Explode()
        {
            this.LocalRotation = Quaternion.Identity;

            if (!this._game.LocalPlayer.Dead)
            {
                // The line runs from the grenade to one unit above the player's position. Any
                // collision hit along it blocks the stun.
                LineF3D line = new LineF3D(this.LocalPosition, this._game.LocalPlayer.LocalPosition + Vector3.UnitY);

                if (line.Length < MaxDamageRadius)
                {
                    float? hit;

                    hit = AvatarLaserWars2Game.Instance.GameScreen._environment._collsion.CollidesWith(line);

                    if (hit.HasValue == false)
                    {
                        // Players on the shooter's team are stunned for 4 seconds, everyone else
                        // for 8.
                        float time = this._shooter.Team == this._game.LocalPlayer.Team ? 4 : 8f;

                        this._game.LocalPlayer.ConcussionTimer = new OneShotTimer(TimeSpan.FromSeconds(time));

                        SoundManager.Instance.SetGlobalVarible("Stunned", 1);

                        // Beyond 10 units the stun shrinks linearly to nothing at 20. At 15 units
                        // from an enemy, remaining is (20 - 15) / 10 * 8 = 4, so the timer is
                        // advanced by 8 - 4 = 4 seconds.
                        if (line.Length > 10)
                        {
                            float remaining = (20 - line.Length) / 10f;
                            remaining = remaining * time;

                            this._game.LocalPlayer.ConcussionTimer.Update(TimeSpan.FromSeconds(time - remaining));
                        }

                        this._game.SendStateMessage = true;

                    }

                }
            }

            base.Explode();
        }

        public override void OnCollisionWith(Entity e, Plane collsionPlane)
        {
            // Collisions are handled only while the grenade has a parent. It is moved back to its
            // last position before reflecting off the plane, and _noCollideFrame is set after the
            // bounce.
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

                this.GrenadePhysics.LocalVelocity *= .5f;
            }
        }
    }
}
