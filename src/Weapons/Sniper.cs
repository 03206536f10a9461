/*
 * Sets up the sniper rifle on top of GunClass. The constructor fills in stats, timings, sprites,
 * animation names and sounds for the GunID.Sniper case, then fills the clip. Each combat hook adds
 * one to a sniper-specific counter in the shared PlayerStats before running the base behaviour.
 */
using System;
using DRARAVAN.Timers;
using DRARAVAN.AvatarLaserWars2.Achievements;
using DRARAVAN.AvatarLaserWars2.UI;

namespace DRARAVAN.AvatarLaserWars2.Weapons
{
    class Sniper : GunClass
    {
        public Sniper(GunID gunID, Microsoft.Xna.Framework.Graphics.Model model)
            : base(model)
        {
            ID = gunID;
            Automatic = false;
            // Only GunID.Sniper is handled; any other ID keeps the base values, and the clip is
            // still set from whatever ClipCapacity holds.
            switch (ID)
            {
                case GunID.Sniper:
            {
                GunName = "T8 Marksman PL Rifle";

                GunDefinition = "The T8 MPLR is a highly accurate pulse " +
                    "laser rifle, equipped with an optical scope.";

                sprite = AvatarLaserWars2Game.Instance._dxtIconSprites["Sniper"];
                HUDsprite = AvatarLaserWars2Game.Instance._uiSprites["SniperHUD"];

                UnlockRank = RankLevels.CommandSergeantMajor;

                FireRateTimer = new OneShotTimer(TimeSpan.FromSeconds(.26));
                ReloadTime = TimeSpan.FromSeconds(2.95);
                RaiseTime = TimeSpan.FromSeconds(1.15);
                DropTime = TimeSpan.FromSeconds(.85);
                ShoulderTime = TimeSpan.FromSeconds(.4);

                DamageAmount = .5f;
                ReserveCapacity = 30;
                RoundsPerReload = ClipCapacity = 10;

                ProjectileSpeed = 375;

                ShoulderMagnification = 2.5f;

                // Shouldered spread runs from 0.375 to 1 degree, far tighter than the hip-fire
                // range below of 6.875 to 10 degrees.
                ShoulderedMinAccuracy = Angle.FromDegrees(.375f);
                ShoulderedMaxAccuracy = Angle.FromDegrees(1f);

                MinInnaccuracy = Angle.FromDegrees(6.875f);
                // 20 / 2 evaluates to 10 degrees.
                MaxInnaccuracy = Angle.FromDegrees(20f / 2f);

                Recoil = Angle.FromDegrees(12);

                ShoulderAnim = "RifleShoulder";
                ReloadAnim = "RifleReload";
                TakeOutAnim = "RifleTakeOut";

                _upperIdleShoulder = "RifleShoulderIdle";
                _upperWalkShoulder = "RifleShoulderWalk";
                _upperUsingShoulder = "RifleShoulderShoot";

                _upperIdle = "RifleIdle";
                _upperWalk = "RifleWalk";
                _upperUsing = "RifleShoot";

                _shootCue = "GunShot1";
                _reloadSound = "AssaultReload";
            } break;
            }

            // Runs after the switch, so the gun starts with a full clip of the capacity just
            // assigned, 10 rounds for the sniper.
            RoundsInClip = ClipCapacity;
        }

        /// <summary>
        /// Each hook increments its counter before calling the base method, so the stat is already
        /// updated when the base logic runs.
        /// </summary>
        public override void Shoot(InGameHUD hud)
        {
            AvatarLaserWars2Game.Instance.PlayerStats.SniperShotsFired++;

            base.Shoot(hud);
        }

        public override void HitPlayer()
        {
            AvatarLaserWars2Game.Instance.PlayerStats.SniperShotsPlayerHits++;

            base.HitPlayer();
        }

        public override void KilledPlayer()
        {
            AvatarLaserWars2Game.Instance.PlayerStats.SniperShotsKills++;

            base.KilledPlayer();
        }

        public override void CausedDeath()
        {
           AvatarLaserWars2Game.Instance.PlayerStats.SniperShotsDeaths++;

            base.CausedDeath();
        }
    }
}
