/*
 * Flash grenade with a 2-second fuse. Once thrown, only the shooter's own client calls
 * SendExplodeMessage when the fuse runs out, and the grenade removes itself 5 seconds after that.
 * Explode checks only the local player. If that player is within MaxDamageRadius (20) with no
 * level geometry blocking the line, it plays an ear-ring sound, sets deafness, and starts a flash
 * timer of 4 seconds for teammates or 8 for opponents, shortened with distance. It then reports
 * the hit. Each collision bounces the grenade and halves its speed.
 */
using System;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.Audio;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Lights;
using DRARAVAN.Timers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
namespace DRARAVAN.AvatarLaserWars2.Weapons.Grenades
{
    public class FlashGrenade : Grenade
    {
        protected override System.TimeSpan TotalLifeTime
        {
            get { return TimeSpan.FromSeconds(2); }
        
        }
        public FlashGrenade(Player shooter)
            : base(shooter)
        {
            GrenadeType = GrenadeTypes.Flash;
            MaxDamageRadius = 20;
            this.Gravity = new Vector3(0, -10, 0);
            this.MicroGravity = new Vector3(0, -2, 0);
        }

        
        public override void Update(DRARAVANGame game,  GameTime gameTime)
        {
            if (!InHand)
            {
                // Only the shooter's client triggers detonation, and the detonated flag stops it
                // from repeating. Because of the else, removal is checked only when that first
                // branch is not taken.
                if (_lifeTime <= TimeSpan.Zero && _shooter == AvatarLaserWars2Game.Instance.LocalPlayer && !detonated)
                {
                    SendExplodeMessage();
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
            base.LocalRotation = Quaternion.Identity;
            if (!_game.LocalPlayer.Dead)
            {
                // The ray runs from the grenade to one unit above the local player's position; its
                // length is the distance used for range and falloff.
                LineF3D ray = new LineF3D(LocalPosition, _game.LocalPlayer.LocalPosition + Vector3.UnitY);

                if (ray.Length < MaxDamageRadius)
                {
                    // A hit anywhere along the ray against the environment collision means the
                    // player is shielded and is not flashed at all.
                    if (!AvatarLaserWars2Game.Instance.GameScreen._environment._collsion.CollidesWith(ray).HasValue)
                    {
                        _game.EarRingSound.SetVolume(1f);
                        SoundManager.Instance.PlayInstance("EarRing");
                        SoundManager.Instance.SetGlobalVarible("Deafness", 1.0f);
                        float time = (_shooter.Team == _game.LocalPlayer.Team) ? 4 : 8;

                        _game.LocalPlayer.FlashTimer = new OneShotTimer(TimeSpan.FromSeconds(time));

                        // Between 10 and 20 units the timer is pre-advanced. At 15 units against
                        // an opponent, diff is 0.5 and remaining is 4, so 4 of the 8 seconds are
                        // consumed up front. At 19 units only 0.8 seconds remain, and at 10 units
                        // or closer the full time applies.
                        if (ray.Length > 10)
                        {
                            float diff = (20f - ray.Length) / 10f;
                            float remaining = diff * time;
                            _game.LocalPlayer.FlashTimer.Update(TimeSpan.FromSeconds(time - remaining));
                        }
                        // The state flag and the hit message are raised only when the local player
                        // was actually flashed.
                        _game.SendStateMessage = true;
                        GrenadeHitPlayerMessage.Send((LocalNetworkGamer)AvatarLaserWars2Game.Instance.LocalPlayer.Gamer, _shooter.Gamer, GrenadeTypes.Flash);
                    }         
                }
            }
            // base.Explode runs whether or not the local player was affected.
            base.Explode();
        }

        public override void OnCollisionWith(Entity e, Microsoft.Xna.Framework.Plane collsionPlane)
        {
            // Collisions are ignored once the grenade has no parent.
            if (Parent != null)
            {
                explodingPlane = collsionPlane;
                // The grenade steps back to its last position before reflecting, so it leaves the
                // surface along the plane normal with full restitution.
                LocalPosition = _lastPosition;
                GrenadePhysics.Reflect(collsionPlane.Normal, 1f);
                _noCollideFrame = true;

                // The ricochet sound plays only if some velocity axis is above 0.4 before damping,
                // so slow contacts stay silent.
                if (Math.Abs(GrenadePhysics.LocalVelocity.Y) > 0.4f || Math.Abs(GrenadePhysics.LocalVelocity.X) > 0.4f || Math.Abs(GrenadePhysics.LocalVelocity.Z) > 0.4f)
                {
                    SoundManager.Instance.PlayInstance("Ricochet", SoundEmitter);
                }
                // Each bounce halves the speed, for example 8 to 4 to 2, until contacts fall under
                // the 0.4 sound threshold.
                GrenadePhysics.LocalVelocity *= 0.5f;
            }
        }
    }
}
