/*
 * Implements the ECM grenade: a thrown grenade with a flickering light and a spark trail. Once its
 * lifetime runs out (TotalLifeTime is two seconds), it detonates through a network message sent
 * only by the thrower's machine. On explosion, each machine checks its own local player: an enemy
 * within 20 units and in clear line of sight gets an ECM HUD timer scaled by distance and loses
 * any shield, and the shooter is told over the network. Burst and spark emitters are added to the
 * grenade's parent, and each bounce reflects and halves the velocity.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Lights;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Timers;
using DRARAVAN.Audio;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Weapons.Grenades
{
    public class ECMGrenade : Grenade
    {
        static ParticleEffect _explodeEffect, _trailEffectECM;
        static ECMGrenade()
        {
            _explodeEffect = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>("ParticleEffects\\EMPGrenadeBurst");
            _trailEffectECM = AvatarLaserWars2Game.Instance.Content.Load<ParticleEffect>("ParticleEffects\\EMPGrenadeTrail");
        }

        protected override TimeSpan TotalLifeTime
        {
            get
            {
                return TimeSpan.FromSeconds(2);
            }
        }

        protected override string TrailSound
        {
            get { return "Sparks"; }
        }

        FastRand frand = new FastRand();

        public ECMGrenade(Player shooter)
            : base(shooter)
        {
            GrenadeType = GrenadeTypes.ECM;
            MaxDamageRadius = 20f;
            explosionSound = "Emp";
            Gravity = new Vector3(0f, -10f, 0f);
            MicroGravity = new Vector3(0f, -2f, 0f);
        }

        protected override ParticleEmitter CreateTrailEffect(Color color)
        {
            ParticleEmitter emitter = _trailEffectECM.CreateEmitter(AvatarLaserWars2Game.Instance);
            emitter.DrawPriority = 5;
            emitter.EntityColor = color;
            emitter.Emitting = true;
            return emitter;
        }

        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            // The light flickers, staying hidden in any frame where the random value is 0.2 or
            // less.
            _light.Visible = frand.GetNextValue() > 0.2f;
            if (!InHand)
            {
                // Only the thrower's own machine sends the explode message, and only once the
                // lifetime is used up. Either way, the grenade stays in the scene until its
                // lifetime reaches minus 5 seconds.
                if (_lifeTime <= TimeSpan.Zero && _shooter == AvatarLaserWars2Game.Instance.LocalPlayer && !detonated)
                {
                    this.SendExplodeMessage();
                }
                else if (_lifeTime <= -TimeSpan.FromSeconds(5))
                {
                    RemoveFromParent();
                }
            }
            base.Update(game, gameTime);
        }

        public override void Explode()
        {
            LocalRotation = Quaternion.Identity;
            LineF3D line;

            if (!_game.LocalPlayer.Dead)
            {
                // The line runs from the grenade to a point 1 unit above the local player's
                // position. The same line is tested against level collision, so walls block the
                // effect.
                line = new LineF3D(LocalPosition, _game.LocalPlayer.LocalPosition + Vector3.UnitY);
                if (line.Length < MaxDamageRadius)
                {
                    float? hit = AvatarLaserWars2Game.Instance.GameScreen._environment._collsion.CollidesWith(line);
                    if (!hit.HasValue)
                        if (_shooter.Team != _game.LocalPlayer.Team)
                        {
                            _game.GameScreen.HUD.ECMGrenadeTimer = new OneShotTimer(TimeSpan.FromSeconds(5));
                            SoundManager.Instance.PlayInstance("PowerDown");
                            // Beyond 10 units the effect shortens linearly. At 15 units, remaining
                            // is (20 - 15) / 10 * 5 = 2.5, and the timer is updated by 5 - 2.5 =
                            // 2.5 seconds up front. At 10 units or less the full 5 seconds
                            // applies.
                            if (line.Length > 10f)
                            {
                                float remaining = ((20f - line.Length) / 10.0f) * 5.0f;
                                _game.GameScreen.HUD.ECMGrenadeTimer.Update(TimeSpan.FromSeconds(5f - remaining));
                            }

                            // The local player's shield is stripped, a state broadcast is flagged,
                            // and the shooter is told of the ECM hit.
                            if (_game.LocalPlayer.Shielded)
                            {
                                _game.LocalPlayer.Shielded = false;
                                _game.SendStateMessage = true;
                                GrenadeHitPlayerMessage.Send((LocalNetworkGamer)AvatarLaserWars2Game.Instance.LocalPlayer.Gamer, _shooter.Gamer, GrenadeTypes.ECM);
                            }
                        }
                }
            }

            // The effects are attached to the grenade's parent at its world position, so they do
            // not depend on the grenade staying in the scene. Parent must not be null here.
            ParticleEmitter emitter = _explodeEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            emitter.Reset();
            emitter.EntityColor = _shooter.LaserColor;
            emitter.Emitting = true;
            emitter.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Left,
                Angle.FromDegrees(90.0f).Radians);

            ParticleEmitter sparks = _sparkEffect.CreateEmitter(AvatarLaserWars2Game.Instance);
            sparks.Reset();
            sparks.Emitting = true;
            sparks.LocalRotation = Quaternion.CreateFromAxisAngle(Vector3.Left,
                Angle.FromDegrees(90.0f).Radians);

            emitter.LocalPosition = WorldPosition;
            sparks.LocalPosition = WorldPosition;
            Parent.Children.Add(emitter);
            Parent.Children.Add(sparks);
            base.Explode();
        }


        public override void OnCollisionWith(Entity e, Plane collsionPlane)
        {
            if (Parent != null)
            {
                // The grenade steps back to its last position before reflecting, so it leaves the
                // surface, and _noCollideFrame is set for the next frame.
                explodingPlane = collsionPlane;
                LocalPosition = _lastPosition;
                GrenadePhysics.Reflect(collsionPlane.Normal, 1f);
                _noCollideFrame = true;
                // The ricochet sound plays only when some velocity component exceeds 0.4 before
                // halving, so slow contacts stay silent.
                if (Math.Abs(GrenadePhysics.LocalVelocity.Y) > 0.4f || Math.Abs(GrenadePhysics.LocalVelocity.X) > 0.4f || Math.Abs(GrenadePhysics.LocalVelocity.Z) > 0.4f)
                {
                    SoundManager.Instance.PlayInstance("Ricochet", SoundEmitter);

                }
                // Each bounce halves the speed; for example, 8 becomes 4 and then 2.
                GrenadePhysics.LocalVelocity *= 0.5f;
            }
        }
    }
}
