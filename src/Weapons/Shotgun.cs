/*
 * Configures a non-automatic gun through the inherited GunClass fields (timings, damage, a
 * six-round clip refilled one round per reload, spread angles, animation and sound names). Each
 * shot becomes one ShotgunShotMessage sent from the local gamer. Shoot reads the HUD's
 * InnaccuracyMultiplier and then sets it back to 1. The hit, kill and death overrides each bump a
 * shotgun counter in PlayerStats before calling the base method.
 */
using System;
using DRARAVAN.Timers;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.AvatarLaserWars2.UI;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

namespace DRARAVAN.AvatarLaserWars2.Weapons
{
    public class Shotgun : GunClass
    {
        public Shotgun(GunID gunID, Model model)
            : base(model)
        {
            ID = gunID;
            Automatic = false;

            GunName = "Breacher 12 Pulse Shotgun";
            GunDefinition = "The Breacher 12 fires a wide spread of laser pulses. " +
                "Devastating up close, it reloads one shell at a time.";

            sprite = AvatarLaserWars2Game.Instance._dxtIconSprites["Shotgun"];
            HUDsprite = AvatarLaserWars2Game.Instance._uiSprites["ShotgunHUD"];

            UnlockRank = RankLevels.FirstLieutenant2;

            FireRateTimer = new OneShotTimer(TimeSpan.FromSeconds(.8));
            ReloadTime = TimeSpan.FromSeconds(.5);
            RaiseTime = TimeSpan.FromSeconds(.6);
            DropTime = TimeSpan.FromSeconds(.5);
            ShoulderTime = TimeSpan.FromSeconds(.25);

            DamageAmount = .25f;
            ClipCapacity = 6;
            RoundsPerReload = 1;
            ReserveCapacity = 24;

            ProjectileSpeed = 200;

            ShoulderMagnification = 1.2f;

            ShoulderedMinAccuracy = Angle.FromDegrees(3);
            ShoulderedMaxAccuracy = Angle.FromDegrees(4);

            MinInnaccuracy = Angle.FromDegrees(5);
            MaxInnaccuracy = Angle.FromDegrees(7);

            Recoil = Angle.FromDegrees(10);

            ShoulderAnim = "RifleShoulder";
            ReloadAnim = "PumpShotgunReload";
            TakeOutAnim = "RifleTakeOut";

            _upperIdleShoulder = "RifleShoulderIdle";
            _upperWalkShoulder = "RifleShoulderWalk";
            _upperUsingShoulder = "PumpShotgunShoulderShoot";

            _upperIdle = "RifleIdle";
            _upperWalk = "RifleWalk";
            _upperUsing = "PumpShotgunShoot";

            _shootCue = "GunShot3";
            _reloadSound = "Reload";

            // This must come after the ClipCapacity assignment. Placed earlier, it would copy
            // whatever ClipCapacity held before, and the gun would not start with a full clip of
            // 6.
            RoundsInClip = ClipCapacity;
        }

        public override void Shoot(InGameHUD hud)
        {
            AvatarLaserWars2Game.Instance.PlayerStats.ShotGunShotsFired++;

            Angle innaccuracy;
            if (hud.LocalPlayer.Shouldering)
            {
                // Shouldered spread runs linearly from 3° at multiplier 0 to 4° at 1, so 0.5 gives
                // 3.5°. CrosshairSizeMultiplier plays no part here.
                innaccuracy = ShoulderedMinAccuracy +
                    hud.InnaccuracyMultiplier * (ShoulderedMaxAccuracy - ShoulderedMinAccuracy);
            }
            else
            {
                // Equals (Min + m × (Max − Min)) × CrosshairSizeMultiplier. With m = 1 and a
                // crosshair multiplier of 1.5, this gives 7° × 1.5 = 10.5°.
                innaccuracy = MinInnaccuracy * hud.CrosshairSizeMultiplier +
                    hud.InnaccuracyMultiplier * (MaxInnaccuracy - MinInnaccuracy) * hud.CrosshairSizeMultiplier;
            }

            int bounces = 0;
            // The bounce count sent is 3 while ReflectShotsTimer has not expired, and 0 otherwise.
            if (!hud.ReflectShotsTimer.Expired) bounces += 3;

            // The explicit cast throws InvalidCastException if LocalPlayer.Gamer is not a
            // LocalNetworkGamer.
            ShotgunShotMessage.Send((LocalNetworkGamer)hud.LocalPlayer.Gamer, innaccuracy, bounces);
            // This is reset after sending, so the next shot uses the top of its range (4°
            // shouldered, 7° × crosshair multiplier otherwise) unless other code lowers the
            // multiplier first.
            hud.InnaccuracyMultiplier = 1;
        }

        public override void HitPlayer()
        {
            AvatarLaserWars2Game.Instance.PlayerStats.ShotGunPlayerHits++;

            base.HitPlayer();
        }

        public override void KilledPlayer()
        {
            AvatarLaserWars2Game.Instance.PlayerStats.ShotGunKills++;

            base.KilledPlayer();
        }

        public override void CausedDeath()
        {
            AvatarLaserWars2Game.Instance.PlayerStats.ShotGunDeaths++;

            base.CausedDeath();
        }
    }
}
