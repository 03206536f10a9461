/*
 * Sticky grenade with a 5-second fuse. On its first contact while still moving, it stops almost
 * dead where it hit. While armed it blinks red and beeps, and on explosion it damages the local
 * player. OnUpdate drives the blink with an auto-resetting timer. In the last 2 seconds it
 * switches from slow to fast beeping and shortens the blink period. It has only the shooter's
 * client call SendExplodeMessage at zero, and removes the grenade once its life reaches minus the
 * fuse length. Explode applies distance-scaled damage to the local player unless they are a
 * teammate of the shooter. It also spawns flash, spark and smoke emitters oriented by the
 * collision plane, and stops both beep cues, as OnParentChanged also does when the grenade leaves
 * the scene.
 */
using System;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Lights;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Timers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Audio;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.AvatarLaserWars2.Achievements;

namespace DRARAVAN.AvatarLaserWars2.Weapons.Grenades
{
    public class StickyGrenade : Grenade
    {
        protected override System.TimeSpan TotalLifeTime
        {
            get { return TimeSpan.FromSeconds(5); }
        }

        private SoundCue3D _slowBeepSoundCue;
        private SoundCue3D _fastBeepSoundCue;
        /// <summary>
        /// Sets the period of one blink cycle; the first part of each cycle shows red and the rest
        /// shows the shooter's laser color.
        /// </summary>
        private OneShotTimer _flashTimer = new OneShotTimer(TimeSpan.FromSeconds(0.416)); 
  
        public StickyGrenade(Player shooter)
            : base(shooter)
        {
            GrenadeType = GrenadeTypes.Sticky;
            this.Gravity = new Vector3(0, -10, 0);
            this.MicroGravity = new Vector3(0, -2, 0);
            // AutoReset makes the blink repeat every period instead of firing only once.
            _flashTimer.AutoReset = true;
        }

        protected override void OnParentChanged(DRARAVAN.Drawing.Entity oldParent, DRARAVAN.Drawing.Entity newParent)
        {
            // Both cues are stopped when the grenade is detached from the scene, so a removed
            // grenade stops beeping.
            if (newParent == null)
            {
                if (_slowBeepSoundCue != null && _slowBeepSoundCue.IsPlaying)
                    _slowBeepSoundCue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
                if (_fastBeepSoundCue != null && _fastBeepSoundCue.IsPlaying)
                    _fastBeepSoundCue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
            }

            base.OnParentChanged(oldParent, newParent);
        }

        protected override void OnUpdate(GameTime gameTime)
        {
            if (!InHand)
            {
                _light.OuterRadius = 1f;
                // Sets how much of each cycle is red. Normally that is 0.1 s of a 0.416 s period,
                // about a quarter. In the last 2 seconds it is 0.075 s of a 0.156 s period, about
                // half, so the blink looks faster and redder.
                float flashToRed = _lifeTime <= TimeSpan.FromSeconds(2) ? 0.075f : 0.1f;
                _flashTimer.Update(gameTime.ElapsedGameTime);
                if (_flashTimer.ElaspedTime.TotalSeconds < flashToRed)
                {
                    _grenadeEmitter.EntityColor = Color.Red;
                    _light.LightColor = Color.Red;
                }
                else
                {
                    _grenadeEmitter.EntityColor = _shooter.LaserColor;
                    _light.LightColor = _shooter.LaserColor;
                }

                // A slow beep starts only when neither cue is playing, so the slow beep never
                // overlaps the fast one; it restarts each time it ends.
                if (
                    (_slowBeepSoundCue == null || !_slowBeepSoundCue.IsPlaying) &&
                    (_fastBeepSoundCue == null || !_fastBeepSoundCue.IsPlaying))
                {
                    _slowBeepSoundCue = SoundManager.Instance.PlayInstance("BeepSlow", SoundEmitter);
                }
                
                // In the last 2 seconds the fast cue takes over. Whenever the fast cue needs
                // starting, the slow cue, possibly started just above in the same update, is
                // stopped first.
                if (_lifeTime <= TimeSpan.FromSeconds(2))
                {
                    if (_fastBeepSoundCue == null || !_fastBeepSoundCue.IsPlaying)
                    {
                        _slowBeepSoundCue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
                        _fastBeepSoundCue = SoundManager.Instance.PlayInstance("BeepFast", SoundEmitter);
                    }
                    // MaxTime is set on every update in this window, shortening the blink period
                    // from 0.416 s to 0.156 s.
                    _flashTimer.MaxTime = TimeSpan.FromSeconds(0.156);
                }
                // As with the other grenades, only the shooter's client starts detonation, and
                // only until detonated is set.
                if (_lifeTime <= TimeSpan.Zero && _shooter == AvatarLaserWars2Game.Instance.LocalPlayer && !detonated)
                {
                    SendExplodeMessage();
                }
                else if (_lifeTime <= -TotalLifeTime)
                {
                    RemoveFromParent();
                }

            }
            base.OnUpdate(gameTime);
        }

        public override void Explode()
        {   
            if (!_game.LocalPlayer.Dead)
            {
                // Damage applies to the shooter themself and to opponents, never to the shooter's
                // teammates.
                if (_shooter == _game.LocalPlayer || _shooter.Team != _game.LocalPlayer.Team)
                {
                    LineF3D ray = new LineF3D(LocalPosition, AvatarLaserWars2Game.Instance.LocalPlayer.LocalPosition + Vector3.UnitY);

                    if (ray.Length < MaxDamageRadius)
                    {
                        // Any environment hit along the ray blocks the blast completely; there is
                        // no partial damage through cover.
                        if(!AvatarLaserWars2Game.Instance.GameScreen._environment._collsion.CollidesWith(ray).HasValue)
                        {
                            AvatarLaserWars2Game.Instance.GameScreen.HUD.HitByGrenade();

                            // Damage falls off linearly with distance. For example, with a radius
                            // of 20 and DamageAmount 100, a player 5 units away takes (1 - 5/20) *
                            // 100 = 75, or 37.5 with BlastShield.
                            float damageAmount = DamageAmount;
                            if (AvatarLaserWars2Game.Instance.LocalPlayer.Perk == Perks.BlastShield)
                            {
                                damageAmount /= 2;
                            }
                            float damage = ((1f - ray.Length / MaxDamageRadius) * damageAmount);
                            // A true result from ApplyDamage increments the GrenadeDeaths stat.
                            if (AvatarLaserWars2Game.Instance.GameScreen.HUD.ApplyDamage(damage, _shooter.Gamer.Id, LocalPosition))
                            {
                                AvatarLaserWars2Game.Instance.PlayerStats.GrenadeDeaths++;
                            }

                            // The hit is reported whether or not the damage was lethal.
                            GrenadeHitPlayerMessage.Send((LocalNetworkGamer)AvatarLaserWars2Game.Instance.LocalPlayer.Gamer, _shooter.Gamer, GrenadeTypes.Sticky);
                        }
                    }
                }
            }

            // Each effect gets a new emitter that is reset and started.
            ParticleEmitter flash = _spashEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            flash.Reset();
            flash.Emitting = true;

            ParticleEmitter spark = _sparkEffect.CreateEmitter(AvatarLaserWars2Game.Instance);

            spark.Reset();
            spark.Emitting = true;

            ParticleEmitter smoke = _smokeEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            smoke.Reset();
            smoke.Emitting = true;
            // The emitters are placed at the grenade's world position, with forward along the
            // normal of the last collision plane.
            Matrix matrix = Matrix.CreateWorld(WorldPosition, explodingPlane.Normal, Vector3.Up);
            flash.LocalToParent = matrix;
            spark.LocalToParent = matrix;
            smoke.LocalToParent = matrix;
            // The emitters are added as siblings under the grenade's parent, not as children of
            // the grenade.
            Parent.Children.Add(flash);
            Parent.Children.Add(spark);
            Parent.Children.Add(smoke);

            // Any beep still playing is stopped at detonation so the sound ends with the blast.
            if (_slowBeepSoundCue != null && _slowBeepSoundCue.IsPlaying)
                _slowBeepSoundCue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
            if (_fastBeepSoundCue != null && _fastBeepSoundCue.IsPlaying)
                _fastBeepSoundCue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.AsAuthored);
            base.Explode();
        }

        public override void OnCollisionWith(Entity e, Microsoft.Xna.Framework.Plane collsionPlane)
        {
            if (Parent != null)
            {
                // The grenade sticks only on a contact made while moving faster than 0.1; slower
                // contacts are ignored, so once stuck it stays put.
                if (GrenadePhysics.LocalVelocity.Length() > 0.1f)
                {
                    explodingPlane = collsionPlane;
                    LocalPosition = _lastPosition;

                    // Unlike the flash grenade, the ricochet sound here plays on every contact
                    // that passes the speed check.
                    SoundManager.Instance.PlayInstance("Ricochet", SoundEmitter);
                    GrenadePhysics.Reflect(collsionPlane.Normal, 1f);
                    // Zeroing acceleration and both gravities and scaling velocity by 0.0001 pins
                    // the grenade. For example, a speed of 10 drops to 0.001, below the 0.1
                    // threshold, so later contacts do nothing.
                    this.GrenadePhysics.WorldAcceleration = Vector3.Zero;

                    this.Gravity = Vector3.Zero;
                    this.MicroGravity = Vector3.Zero;
                    GrenadePhysics.LocalVelocity *= 0.0001f;
                }
            }
        }
    }
}
