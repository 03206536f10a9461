/*
 * Sets up a non-automatic gun from a GunID and records its use in the player statistics. The
 * constructor fills in stats, sprites, animation names and sounds only for GunID.Pistol, and any
 * other ID keeps the GunClass defaults. Each override bumps a pistol counter in PlayerStats and
 * then calls the GunClass version. Those base hooks are empty, except Shoot, which sends the shot.
 */
#region Using Statements

using System;

using DRARAVAN;
using DRARAVAN.Audio;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Animation;
using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.Input;
using DRARAVAN.Text;
using DRARAVAN.Timers;
using DRARAVAN.Drawing.Particles;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

#endregion

namespace DRARAVAN.AvatarLaserWars2.Weapons
{
    class SingleShotGun: GunClass
    {
        #region initialization

        public SingleShotGun( GunID gunID, Model model)
            : base(model)
        {
            // Set first, since the switch below picks its settings from it.
            ID = gunID;

            // Makes ProcessInput fire only on a fresh press of Shoot, not while it is held.
            Automatic = false;

            switch (ID)
            {
                case GunID.Pistol:
                    {
                        GunName = "Ranger 20mm HC";
                        GunDefinition = "This Ranger pistol is the standard issue semi-automatic sidearm.";
                        sprite = AvatarLaserWars2Game.Instance._dxtIconSprites["Pistol"];
                        HUDsprite = AvatarLaserWars2Game.Instance._uiSprites["PistolHUD"]; 
                        // ProcessInput fires only once this timer has expired and resets it after
                        // each shot, while Update advances it.
                        FireRateTimer = new OneShotTimer(TimeSpan.FromSeconds(.06f));

                        ReloadTime = TimeSpan.FromSeconds(1.25);
                        
                        RaiseTime = TimeSpan.FromSeconds(.25);
                        DropTime = TimeSpan.FromSeconds(.25);
                        ShoulderTime = TimeSpan.FromSeconds(.15f);

                        // Reload caps by RoundsPerReload only for Shotgun, so this gun refills the
                        // whole clip, limited by its reserve: with 2 rounds left and 35 in reserve
                        // it takes 5, leaving 7 and 30.
                        RoundsPerReload = ClipCapacity = 7; //magazine capacity
                        ReserveCapacity = 35;
                        ProjectileSpeed = 225f;
                        DamageAmount = 1.0f / 3.0f;
                        ShoulderMagnification = 1.2f;

                        // how accurate is this gun
                        ShoulderedMinAccuracy = Angle.FromDegrees(.625);
                        // Shouldered spread is the minimum plus InnaccuracyMultiplier times the
                        // gap, so a multiplier of 0.5 gives 0.9375 degrees.
                        ShoulderedMaxAccuracy = Angle.FromDegrees(1.25);
                        MinInnaccuracy = Angle.FromDegrees(1.25);
                        MaxInnaccuracy = Angle.FromDegrees(2.5);
                        Recoil = Angle.FromDegrees(3);

                        //Animations:

                        ShoulderAnim = "PistolShoulder";

                        ReloadAnim = "PistolReload";

                        TakeOutAnim = "PistolTakeOut";

                        _upperIdleShoulder = "PistolShoulderIdle";
                        _upperWalkShoulder = "PistolShoulderWalk";
                        _upperUsingShoulder = "PistolShoulderShoot";

                        _upperIdle = "PistolIdle";
                        _upperWalk = "PistolWalk";
                        _upperUsing = "PistolShoot";

                        _shootCue = "GunShot4";

                        _reloadSound = "Reload";

                        break;
                    }
            }

            // Placed after the switch so it reads the pistol's ClipCapacity of 7.
            RoundsInClip = ClipCapacity;

        }

        #endregion

        #region Logic

        public override void Shoot(InGameHUD hud)
        {
            // Counted before base.Shoot sends the shot message.
            AvatarLaserWars2Game.Instance.PlayerStats.PistolShotsFired++;

            base.Shoot(hud);
        }
        public override void HitPlayer()
        {
            AvatarLaserWars2Game.Instance.PlayerStats.PistolShotsPlayerHits++;
            base.HitPlayer();
        }
        public override void KilledPlayer()
        {
            AvatarLaserWars2Game.Instance.PlayerStats.PistolShotsKills++;
            base.KilledPlayer();
        }
        public override void CausedDeath()
        {
            AvatarLaserWars2Game.Instance.PlayerStats.PistolShotsDeaths++;
            base.CausedDeath();
        }
        #endregion
    }
}
