/*
 * Configures the three automatic guns, Assault Rifle, SMG and Light Machine Gun, and records
 * per-gun statistics. The constructor sets the ID and the Automatic flag, then a switch on that ID
 * fills timings, ammunition, damage, accuracy cones, animation names and sound cues. An ID outside
 * these three cases leaves those properties at whatever GunClass gives them. The clip then starts
 * full. Each override of Shoot, HitPlayer, KilledPlayer and CausedDeath increments the matching
 * counter in the game's PlayerStats for the current ID, then calls the base method.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Timers;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.Drawing;

namespace DRARAVAN.AvatarLaserWars2.Weapons
{
    class AutomaticGun : GunClass
    {
        public AutomaticGun(GunID gunID, Model model)
            : base(model)
        {
            // setting the ID and Automatic properties
            ID = gunID;
            // Automatic is set to true for every ID before the switch runs.
            Automatic = true;

            // setting up properties
            switch (ID)
            {
                case GunID.AssaultRifle:

                    // properties that vary per gun 
                    GunName = "X15 PL Assault Rifle";
                    GunDefinition = "The X15 is a highly mobile automatic pulse laser weapon, ideal for field combat.";
                    sprite = AvatarLaserWars2Game.Instance._dxtIconSprites["AssaultRifle"];
                    HUDsprite = AvatarLaserWars2Game.Instance._uiSprites["AssaultHUD"];
                    // A 0.06-second interval between shots is about 16.7 shots per second. The
                    // LMG's 0.11 seconds is about 9.1.
                    FireRateTimer = new OneShotTimer(TimeSpan.FromSeconds(.06f));
                    ReloadTime = TimeSpan.FromSeconds(2.5f);
                    RaiseTime = TimeSpan.FromSeconds(.7);
                    DropTime = TimeSpan.FromSeconds(.75f);
                    ShoulderTime = TimeSpan.FromSeconds(.25f);
                    // The chained assignment sets both values to 30, so a reload refills the clip
                    // to the same size.
                    RoundsPerReload = ClipCapacity = 30;
                    ReserveCapacity = 120;
                    ProjectileSpeed = 250.0f;
                    DamageAmount = .33333334f;
                    ShoulderMagnification = 2.0f;
                    // The shouldered cone, 1.25 to 2.15 degrees, is tighter at both ends than the
                    // hip-fire cone of 1.875 to 5.375 degrees.
                    ShoulderedMinAccuracy = Angle.FromDegrees(1.25);
                    ShoulderedMaxAccuracy = Angle.FromDegrees(2.15);
                    MinInnaccuracy = Angle.FromDegrees(1.875);
                    MaxInnaccuracy = Angle.FromDegrees(5.375);
                    Recoil = Angle.FromDegrees(3.0f);
                    ShoulderAnim = "GunShoulder";
                    ReloadAnim = "GunReload";
                    TakeOutAnim = "GunTakeOut";
                    _upperIdleShoulder = "GunShoulderIdle";
                    _upperWalkShoulder = "GunShoulderWalk";
                    _upperUsingShoulder = "GunShoulderShoot";
                    _upperIdle = "GunIdle";
                    _upperWalk = "GunRun";
                    _upperUsing = "GunShoot";
                    _shootCue = "GunShot3";
                    _reloadSound = "AssaultReload";
                    break;
                case GunID.SMG:

                    // properties that vary per gun 
                    GunName = "SpreadFire SC";
                    GunDefinition = "The Spreadfire SC is a close-range automatic laser pistol with a quick fire rate and reload time.";
                    sprite = AvatarLaserWars2Game.Instance._dxtIconSprites["SMG"];
                    HUDsprite = AvatarLaserWars2Game.Instance._uiSprites["SMGHUD"];
                    // Only the SMG and LMG set UnlockRank. The assault rifle keeps the value from
                    // the base class.
                    UnlockRank = RankLevels.Major2;
                    FireRateTimer = new OneShotTimer(TimeSpan.FromSeconds(.06f));
                    ReloadTime = TimeSpan.FromSeconds(2.05f);
                    RaiseTime = TimeSpan.FromSeconds(.7f);
                    DropTime = TimeSpan.FromSeconds(.6f);
                    ShoulderTime = TimeSpan.FromSeconds(.2f);
                    // This is 20 rounds per clip, with 100 in reserve.
                    RoundsPerReload = ClipCapacity = 20;
                    ReserveCapacity = 100;
                    ProjectileSpeed = 250.0f;
                    DamageAmount = .25f;
                    // This is a 1.1 magnification when shouldered, against the rifle's 2.0.
                    ShoulderMagnification = 1.1f;
                    ShoulderedMinAccuracy = Angle.FromDegrees(.625);
                    ShoulderedMaxAccuracy = Angle.FromDegrees(1f);
                    MinInnaccuracy = Angle.FromDegrees(.875);
                    MaxInnaccuracy = Angle.FromDegrees(2.125);
                    Recoil = Angle.FromDegrees(3f);
                    ShoulderAnim = "SMGShoulder";
                    ReloadAnim = "SMGReload";
                    TakeOutAnim = "SMGTakeOut";
                    _upperIdleShoulder = "SMGShoulderIdle";
                    _upperWalkShoulder = "SMGShoulderWalk";
                    _upperUsingShoulder = "SMGShoulderShoot";
                    _upperIdle = "SMGIdle";
                    _upperWalk = "SMGWalk";
                    _upperUsing = "SMGShoot";
                    _shootCue = "GunShot2";
                    _reloadSound = "Reload";
                    break;
                case GunID.LightMachineGun:

                    // properties that vary per gun 
                    GunName = "FK Eliminator HP";
                    GunDefinition = "The FK-E is a powerful automatic heavy pulse laser weapon with a very large clip size.";
                    sprite = AvatarLaserWars2Game.Instance._dxtIconSprites["LMG"];
                    HUDsprite = AvatarLaserWars2Game.Instance._uiSprites["LMGHUD"];
                    UnlockRank = RankLevels.SergeantFirstClass;
                    FireRateTimer = new OneShotTimer(TimeSpan.FromSeconds(.11f));
                    // At 9.7 seconds, this reload is almost four times the rifle's 2.5 seconds,
                    // balanced by a 100-round clip.
                    ReloadTime = TimeSpan.FromSeconds(9.7f);
                    RaiseTime = TimeSpan.FromSeconds(.95f);
                    DropTime = TimeSpan.FromSeconds(.6f);
                    ShoulderTime = TimeSpan.FromSeconds(.35f);
                    RoundsPerReload = ClipCapacity = 100;
                    ReserveCapacity = 100;
                    ProjectileSpeed = 250.0f;
                    // The damage of 0.5 per projectile is the highest of the three guns, with the
                    // SMG's 0.25 the lowest.
                    DamageAmount = .5f;
                    ShoulderMagnification = 1.1f;
                    ShoulderedMinAccuracy = Angle.FromDegrees(1.25);
                    ShoulderedMaxAccuracy = Angle.FromDegrees(3.4);
                    MinInnaccuracy = Angle.FromDegrees(2.5);
                    MaxInnaccuracy = Angle.FromDegrees(6.875);
                    Recoil = Angle.FromDegrees(3f);
                    ShoulderAnim = "LMGShoulder";
                    ReloadAnim = "LMGReload";
                    TakeOutAnim = "LMGTakeOut";
                    _upperIdleShoulder = "LMGShoulderIdle";
                    _upperWalkShoulder = "LMGShoulderWalk";
                    _upperUsingShoulder = "LMGShoulderShoot";
                    _upperIdle = "LMGIdle";
                    _upperWalk = "LMGWalk";
                    _upperUsing = "LMGShoot";
                    _shootCue = "GunShot2";
                    _reloadSound = "Reload";
                    break;
            }

            // setting remaining variables
            RoundsInClip = ClipCapacity;
        }

        /// <summary>
        /// Counts the shot before the base class fires it. An ID outside the three cases only
        /// reaches the base call.
        /// </summary>
        public override void Shoot(InGameHUD hud)
        {
            switch (ID)
            {
                case GunID.AssaultRifle:
                    AvatarLaserWars2Game.Instance.PlayerStats.AssaultRifleShotsFired++;
                    break;
                case GunID.LightMachineGun:
                    AvatarLaserWars2Game.Instance.PlayerStats.LightMachineGunShotsFired++;
                    break;
                case GunID.SMG:
                    AvatarLaserWars2Game.Instance.PlayerStats.SMGShotsFired++;
                    break;
            }
            base.Shoot(hud);
        }

        /// <summary>
        /// Adds to the hit counter for the current gun, then runs base hit handling.
        /// </summary>
        public override void HitPlayer()
        {
            switch (ID)
            {
                case GunID.AssaultRifle:
                    AvatarLaserWars2Game.Instance.PlayerStats.AssaultRiflePlayerHits++;
                    break;
                case GunID.LightMachineGun:
                    AvatarLaserWars2Game.Instance.PlayerStats.LightMachineGunPlayerHits++;
                    break;
                case GunID.SMG:
                    AvatarLaserWars2Game.Instance.PlayerStats.SMGPlayerHits++;
                    break;
            }

            base.HitPlayer();
        }

        /// <summary>
        /// Adds to the kill counter for the current gun before base handling.
        /// </summary>
        public override void KilledPlayer()
        {
            switch (ID)
            {
                case GunID.AssaultRifle:
                    AvatarLaserWars2Game.Instance.PlayerStats.AssaultRifleKills++;
                    break;
                case GunID.LightMachineGun:
                    AvatarLaserWars2Game.Instance.PlayerStats.LightMachineGunKills++;
                    break;
                case GunID.SMG:
                    AvatarLaserWars2Game.Instance.PlayerStats.SMGKills++;
                    break;
            }

            base.KilledPlayer();
        }

        /// <summary>
        /// Adds to the per-gun Deaths counter. For the light machine gun this is the
        /// LightMachineDeaths field, before the base call runs.
        /// </summary>
        public override void CausedDeath()
        {
            switch (ID)
            {
                case GunID.AssaultRifle:
                    AvatarLaserWars2Game.Instance.PlayerStats.AssaultRifleDeaths++;
                    break;
                case GunID.LightMachineGun:
                    AvatarLaserWars2Game.Instance.PlayerStats.LightMachineDeaths++;
                    break;
                case GunID.SMG:
                    AvatarLaserWars2Game.Instance.PlayerStats.SMGDeaths++;
                    break;
            }

            base.CausedDeath();
        }
    }
}
