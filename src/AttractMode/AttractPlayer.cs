/*
 * Fills the attract-mode arena with avatars that either pose or fire. Each instance gets a random
 * laser hue, puts an assault rifle in its right hand and picks an animation from its number, and
 * every fourth avatar fires. For firing avatars, OnUpdate runs a 0.15 second repeating timer that
 * calls Shoot. Shoot spawns a bullet in the avatar's scene at the barrel tip, heading along the
 * avatar's facing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.Avatars;
using DRARAVAN.Drawing;
using DRARAVAN.Timers;

namespace DRARAVAN.AvatarLaserWars2.AttractMode
{
    /// <summary>
    /// A dummy avatar standing in the attract mode arena, posing or shooting lasers.
    /// </summary>
    public class AttractPlayer : DRARAVAN.Avatars.Avatar
    {
        /// <summary>
        /// Shared by all instances, so avatars built within the same moment still draw different
        /// hues.
        /// </summary>
        static Random rand = new Random();

        GunClass _gun;
        GunEntity _gunEntity;
        Color _laserColor;
        bool _shooting;
        /// <summary>
        /// Shot interval, reset on each expiry, which gives about six or seven shots a second.
        /// </summary>
        OneShotTimer _shotTimer = new OneShotTimer(TimeSpan.FromSeconds(.15));

        public GunEntity GunEntityInHand
        {
            get { return _gunEntity; }
        }

        public Color LaserColor
        {
            get { return _laserColor; }
        }

        public AttractPlayer(int avatarNumber)
            : base(Avatar.DefaultDescription)
        {
            // Hue is a random whole degree from 0 to 359, at full saturation and value.
            _laserColor = ColorF.FromHSV(Angle.FromDegrees(rand.Next(360)), 1, 1);

            _gun = GunClass.GetGunType(GunID.AssaultRifle);
            _gunEntity = _gun.CreateEntity(false);
            // Parenting the gun to the hand bone makes it follow the hand through each animation.
            GetAvatarPart(AvatarBone.HandRight).Children.Add(_gunEntity);

            //every fourth avatar shoots, the others strike one of the intro poses
            _shooting = avatarNumber % 4 == 0;
            // The pose number is ((n + 15) % 16) + 1, so n = 1 gives pose 1 and n = 17 wraps back
            // to pose 1. Multiples of four take the shooting branch, so poses whose numbers are
            // multiples of four are never chosen.
            if (_shooting)
                Animations.Play("AttractAssaultShoot", 0, TimeSpan.Zero);
            else
                Animations.Play("AttractPose" + ((avatarNumber + 15) % 16 + 1), 0, TimeSpan.Zero);
        }

        protected override void OnUpdate(GameTime gameTime)
        {
            // Shoot adds bullets to Scene.Children, so firing waits until the avatar is in a
            // scene, and the timer does not advance before then.
            if (_shooting && Scene != null)
            {
                _shotTimer.Update(gameTime.ElapsedGameTime);
                if (_shotTimer.Expired)
                {
                    _shotTimer.Reset();
                    Shoot();
                }
            }

            base.OnUpdate(gameTime);
        }

        private void Shoot()
        {
            Matrix world = LocalToWorld;
            // The barrel tip is given in gun space; the gun's world matrix moves it to wherever
            // the hand currently holds the gun.
            Vector3 position = Vector3.Transform(_gun.BarrelTipLocation, _gunEntity.LocalToWorld);
            // Aim follows the body's facing, not the angle of the gun.
            Vector3 direction = Vector3.Normalize(world.Forward);

            AttractBullet bullet = AttractBullet.Create(position, _laserColor);
            Scene.Children.Add(bullet);
            bullet.LocalRotation = MathTools.RotationBetween(Vector3.Forward, direction);
            bullet.SetInitalPosition(position);
            // Velocity lies along Vector3.Forward, the axis that the rotation above turns onto the
            // firing direction.
            bullet.BulletPhysics.LocalVelocity = Vector3.Forward * _gun.ProjectileSpeed;

            _gunEntity.ShowMuzzleFlash();
        }
    }
}
