/*
 * Standard grenade with a five-second fuse. The shooter's machine sends the explode message.
 * Explode on each machine then damages its own local player if in range with a clear line, reports
 * the hit, and spawns splash, spark and smoke emitters at the blast. Damage falls off linearly
 * with distance and is halved by the BlastShield perk. A bounce reflects the grenade and halves
 * its speed, playing a ricochet sound when it is still moving fast.
 */
using System;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Drawing;
using Microsoft.Xna.Framework.Content;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.Timers;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Audio;

namespace DRARAVAN.AvatarLaserWars2.Weapons.Grenades
{
    public class NormalGrenade : Grenade
    {
        public NormalGrenade(Player shooter)
            : base(shooter)
        {
            this.GrenadeType = GrenadeTypes.Normal;
            this.Gravity = new Vector3(0, -10, 0);
            this.MicroGravity = new Vector3(0, -2f, 0);
        }

        protected override TimeSpan TotalLifeTime
        {
            get { return TimeSpan.FromSeconds(5); }
        }

        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            if (!this.InHand)
            {
                if (this._lifeTime <= TimeSpan.Zero && this._shooter == AvatarLaserWars2Game.Instance.LocalPlayer && this.detonated == false)
                {
                    this.SendExplodeMessage();
                }
                else
                    if (this._lifeTime <= -this.TotalLifeTime)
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
                // Teammates' grenades do no damage, but the shooter's own grenade still damages
                // the shooter.
                if (this._shooter == this._game.LocalPlayer || this._shooter.Team != _game.LocalPlayer.Team)
                {
                    // Measured to one unit above the player's position, and the damage is skipped
                    // if the environment collides anywhere along this line.
                    LineF3D line = new LineF3D(this.LocalPosition, this._game.LocalPlayer.LocalPosition + Vector3.UnitY);

                    if (line.Length < MaxDamageRadius)
                    {
                        float? hit;

                        hit = this._game.GameScreen._environment._collsion.CollidesWith(line);

                        if (hit.HasValue == false)
                        {
                            // hit player!
                            this._game.GameScreen.HUD.HitByGrenade();

                            float totalDamage = this.DamageAmount;

                            if (_game.LocalPlayer.Perk == Perks.BlastShield)
                                totalDamage = totalDamage / 2;

                            // Damage falls off linearly with distance. At a quarter of
                            // MaxDamageRadius the player takes 75% of totalDamage. With
                            // BlastShield that is 37.5% of DamageAmount, and at the radius itself
                            // it is zero.
                            float actualDamage = (1 - (line.Length / MaxDamageRadius)) * totalDamage;

                            // When ApplyDamage returns true, the local player's stats count a
                            // grenade death.
                            if (this._game.GameScreen.HUD.ApplyDamage(actualDamage, this._shooter.Gamer.Id, this.LocalPosition))
                            {
                                this._game.PlayerStats.GrenadeDeaths++;
                            }

                            // Sends a hit notice naming the shooter's gamer and the grenade type
                            // whenever the player is hit, whether or not the hit was fatal.
                            GrenadeHitPlayerMessage.Send((LocalNetworkGamer)AvatarLaserWars2Game.Instance.LocalPlayer.Gamer, this._shooter.Gamer, GrenadeTypes.Normal);
                        }
                    }
                }
            }

            // All three emitters are set up the same way. Each is reset, started, rotated 90
            // degrees about Vector3.Left and placed at the grenade's world position.
            ParticleEmitter spashParticalEmitter = Grenade._spashEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            spashParticalEmitter.Reset();
            spashParticalEmitter.Emitting = true;
            spashParticalEmitter.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Left, Angle.FromDegrees(90).Radians);

            ParticleEmitter sparkParticalEmitter = Grenade._sparkEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            sparkParticalEmitter.Reset();
            sparkParticalEmitter.Emitting = true;
            sparkParticalEmitter.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Left, Angle.FromDegrees(90).Radians);

            ParticleEmitter smokeParticalEmitter = Grenade._smokeEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            smokeParticalEmitter.Reset();
            smokeParticalEmitter.Emitting = true;
            smokeParticalEmitter.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Left, Angle.FromDegrees(90).Radians);

            Vector3 r = Vector3.Reflect(this.GrenadePhysics.WorldVelocity, this.explodingPlane.Normal);
            r.Normalize();

            spashParticalEmitter.LocalPosition = this.WorldPosition;
            sparkParticalEmitter.LocalPosition = this.WorldPosition;
            smokeParticalEmitter.LocalPosition = this.WorldPosition;

            // The emitters are added to the grenade's parent rather than to the grenade. They
            // therefore stay in the scene after the grenade removes itself from that parent.
            this.Parent.Children.Add(spashParticalEmitter);
            this.Parent.Children.Add(sparkParticalEmitter);
            this.Parent.Children.Add(smokeParticalEmitter);

            base.Explode();
        }

        public override void OnCollisionWith(Entity e, Plane collsionPlane)
        {
            // Same bounce handling as the other grenades: step back to the last position, reflect,
            // skip one collision frame and halve the velocity.
            if (this.Parent != null)
            {
                this.explodingPlane = collsionPlane;
                this.LocalPosition = _lastPosition;
                this.GrenadePhysics.Reflect(collsionPlane.Normal, 1f);

                this._noCollideFrame = true;

                // play sound!
                if (Math.Abs(this.GrenadePhysics.LocalVelocity.Y) > 0.4f || Math.Abs(this.GrenadePhysics.LocalVelocity.X) > 0.4f || Math.Abs(this.GrenadePhysics.LocalVelocity.Z) > 0.4f)
                {
                    SoundManager.Instance.PlayInstance("Ricochet",this.SoundEmitter);
                }

                this.GrenadePhysics.LocalVelocity *= .5f;
            }
        }
    }
}
