/*
 * Grenade subtype that flies with zero acceleration, bounces off whatever it hits at reduced
 * speed, and on detonation damages the local player by distance and spawns flash, spark and smoke
 * effects. Its Update lets only the shooter's machine start the explosion through a network
 * message once the fuse runs out, and it removes the grenade if it still exists a full lifetime
 * after that.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Animation;
using DRARAVAN.Drawing.Collision;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Audio;
using DRARAVAN.AvatarLaserWars2.Net;

namespace DRARAVAN.AvatarLaserWars2.Weapons.Grenades
{
    public class ZeroGravGrenade : Grenade
    {
        public ZeroGravGrenade(Player shooter)
            : base(shooter)
        {
            GrenadeType = GrenadeTypes.ZeroGrav;
            // Both gravities are set to zero; OnUpdate copies one of them into the physics each
            // frame, so the grenade flies straight from its first update.
            this.Gravity = Vector3.Zero;
            this.MicroGravity = Vector3.Zero;
        }

        protected override TimeSpan TotalLifeTime
        {
            get
            {
                return TimeSpan.FromSeconds(5);
            }
        }

        /// <summary>
        /// Only the local shooter sends the explode message, and the detonated flag keeps it from
        /// sending twice.
        /// </summary>
        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            if (!InHand)
            {
                if (_lifeTime <= TimeSpan.Zero && _shooter == AvatarLaserWars2Game.Instance.LocalPlayer && !detonated)
                {
                    SendExplodeMessage();
                }
                else if (_lifeTime <= -TotalLifeTime)
                {
                    this.RemoveFromParent();
                }
            }
            base.Update(game, gameTime);            
        }

        public override void Explode()
        {
            this.LocalRotation = Quaternion.Identity;
            // Damage is applied only to this machine's own player, and only if that player is
            // alive and is either the thrower or on another team.
            if (!_game.LocalPlayer.Dead)
            {
                if (_shooter == _game.LocalPlayer || _shooter.Team != _game.LocalPlayer.Team)
                {
                    //First test the collsion
                    LineF3D line = new LineF3D(this.LocalPosition, AvatarLaserWars2Game.Instance.LocalPlayer.LocalPosition + Vector3.UnitY);
                    // Damage is dealt only within MaxDamageRadius and only if no environment
                    // geometry lies between the grenade and a point one unit above the player.
                    if (line.Length < MaxDamageRadius)
                    {
                        float? hit = AvatarLaserWars2Game.Instance.GameScreen._environment._collsion.CollidesWith(line);

                        if (!hit.HasValue)
                        {
                            AvatarLaserWars2Game.Instance.GameScreen.HUD.HitByGrenade();
                            float damage = DamageAmount;

                            if (AvatarLaserWars2Game.Instance.LocalPlayer.Perk == Perks.BlastShield)
                            {
                                damage /= 2;
                            }

                            // Linear falloff: with DamageAmount 2 at distance 4 and radius 10, (1
                            // − 0.4) × 2 = 1.2, or 0.6 with BlastShield halving the base.
                            float dam = (1 - (line.Length / MaxDamageRadius)) * damage;

                            // ApplyDamage returning true counts a grenade death in the player's
                            // stats.
                            if(AvatarLaserWars2Game.Instance.GameScreen.HUD.ApplyDamage(dam, _shooter.Gamer.Id, this.LocalPosition))
                            {
                                AvatarLaserWars2Game.Instance.PlayerStats.GrenadeDeaths++;
                            }


                            // Tells the shooter's machine that this player was hit by a
                            // zero-gravity grenade.
                            GrenadeHitPlayerMessage.Send((LocalNetworkGamer)AvatarLaserWars2Game.Instance.LocalPlayer.Gamer, this._shooter.Gamer, GrenadeTypes.ZeroGrav);
                        }
                    }

                }
            }

            ParticleEmitter flash = _spashEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            flash.Reset();
            flash.Emitting = true;
            flash.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Left, Angle.FromDegrees(90).Radians);

            ParticleEmitter spark = _sparkEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            spark.Reset();
            spark.Emitting = true;
            spark.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Left, Angle.FromDegrees(90).Radians);

            ParticleEmitter smoke = _smokeEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            smoke.Reset();
            smoke.Emitting = true;
            smoke.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Left, Angle.FromDegrees(90).Radians);

            Vector3 reflect = Vector3.Reflect(GrenadePhysics.WorldVelocity, this.explodingPlane.Normal);
            reflect.Normalize();

            flash.LocalPosition = this.WorldPosition;
            spark.LocalPosition = this.WorldPosition;
            smoke.LocalPosition = this.WorldPosition;

            // The effects go into the parent before base.Explode removes the grenade, so they
            // outlive it.
            this.Parent.Children.Add(flash);
            this.Parent.Children.Add(spark);
            this.Parent.Children.Add(smoke);

            base.Explode();
        }

        /// <summary>
        /// Bounce response: remember the plane for Explode, step back to the last position, reflect
        /// the velocity and skip the next collision pass.
        /// </summary>
        public override void OnCollisionWith(Entity e, Microsoft.Xna.Framework.Plane collsionPlane)
        {
            if (this.Parent != null)
            {
                this.explodingPlane = collsionPlane;
                this.LocalPosition = this._lastPosition;
                this.GrenadePhysics.Reflect(collsionPlane.Normal, 1);
                this._noCollideFrame = true;

                // The speed check runs before halving, so a component of 0.6 still plays a
                // ricochet even though it leaves the bounce at 0.3.
                if (Math.Abs(GrenadePhysics.LocalVelocity.Y) > 0.4f || Math.Abs(GrenadePhysics.LocalVelocity.X) > 0.4f || Math.Abs(GrenadePhysics.LocalVelocity.Z) > 0.4f)
                {
                    SoundManager.Instance.PlayInstance("Ricochet", this.SoundEmitter);
                }

                // Every bounce halves the speed, so with no gravity the grenade slows down only by
                // hitting things.
                this.GrenadePhysics.LocalVelocity *= 0.5f;
            }
        }
    }
}
