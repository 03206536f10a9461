/*
 * Runs the local player's in-game heads-up display and much of that player's per-round state:
 * health and regeneration, grenade counts, the two carried guns, timed power-ups, radar, score
 * popups, and promotion and achievement banners. OnPlayerInput turns controller input into aiming,
 * spread, grenades, melee and gun actions. OnUpdate advances timers, finds the aim point,
 * regenerates health and saves data periodically. OnDraw renders overlays from the state those two
 * leave behind. Damage enters through ApplyDamage, which can call KillPlayer; RespawnPlayer then
 * restores the player, and StartRound and EndRound bracket a match and settle stats. Timers are
 * often advanced by their whole length so they start, or are forced, into the expired state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using DRARAVAN;
using DRARAVAN.Audio;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Animation;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Timers;
using DRARAVAN.Input;
using DRARAVAN.Text;
using DRARAVAN.Drawing.Collision;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using DRARAVAN.AvatarLaserWars2.Net;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    /// <summary>
    /// The constructor stores each new HUD in the static Instance, so a HUD built later replaces
    /// the earlier one for every caller that goes through Instance.
    /// </summary>
    public class InGameHUD : Screen
    {
        /// <summary>
        /// Full health. PlayerHealth stays between 0 and this value, and OnDraw's red overlay
        /// scales with the missing part.
        /// </summary>
        public const float MaxHealth = 1.0f;
        /// <summary>
        /// Assigned in the constructor and used by other code to reach the current HUD.
        /// </summary>
        public static InGameHUD Instance;
        AvatarLaserWars2Game _game;
        /// <summary>
        /// Turned on by ActivateUAV and turned off by UpdateRadar once UAVTimer has expired.
        /// </summary>
        public bool UAVenabled;
        public bool AdvRadarEnabled;
        /// <summary>
        /// Seconds into UAVTimer at which the last periodic scan fired. UpdateRadar adds 3 each
        /// time it scans, so scans stay on a 3-second grid.
        /// </summary>
        float lastRadarScan;
        /// <summary>
        /// True while a lethal grenade is in hand and false for a tactical one. It chooses what
        /// GrenadeToThrow returns and which button release arms the throw.
        /// </summary>
        public bool _isThrowingLethalGrenade;
        /// <summary>
        /// Blend factor from 0 to 1 between the active gun's minimum and maximum inaccuracy.
        /// Movement or being airborne raises it, standing still on the ground lowers it, and
        /// ApplyDamage sets it straight to 1.
        /// </summary>
        public float InnaccuracyMultiplier;
        public int SingleGrenadeKills;
        public int MeleeInARowKills;
        public int OpponentsFlashedAtOnce;

        /// <summary>
        /// One melee object, reused for every melee. It is added to the scene and repositioned on
        /// each melee press.
        /// </summary>
        DRARAVAN.AvatarLaserWars2.Weapons.Melee melee;
        /// <summary>
        /// Grenades left until the next respawn. They index the 3-slot HUD sprite arrays as count
        /// minus 1, so counts above 3 would fall outside them; RespawnPlayer sets at most 2 lethal
        /// and 3 tactical.
        /// </summary>
        private int NumberOfLethalGrenades = 1;
        private int NumberOfTacticalGrenades = 2;

        /// <summary>
        /// Sum of points earned while the current "+N" popup is showing. OnUpdate sets it back to 0
        /// when drawPointsTimer expires.
        /// </summary>
        int pointsToDraw;
        /// <summary>
        /// Fade levels from 0 to 1 for the points popup and the level-up banner. OnUpdate moves
        /// them at 4 per second and OnDraw uses them as color and alpha.
        /// </summary>
        float drawPointsTransparency;
        float drawLevelUpTransparency;

        public KillStreakManager killStreakManager = new KillStreakManager();

        Sprite _crosshairTick;
        Sprite[] _hudLethalGrenadeSprites = new Sprite[3];
        Sprite[] _hudTacticalGrenadeSprites = new Sprite[3];

        Sprite _hitTargetIndicator;
        /// <summary>
        /// One-frame request. OnUpdate consumes it by restarting HitTargetIndicatorTimer and
        /// clearing the flag.
        /// </summary>
        public bool drawHitIndicator = false;

        /// <summary>
        /// UAV lasts 30 seconds and advanced radar lasts 45. Both are driven only by UpdateRadar.
        /// </summary>
        public OneShotTimer UAVTimer = new OneShotTimer(TimeSpan.FromSeconds(30));
        public OneShotTimer AdvRadarTimer = new OneShotTimer(TimeSpan.FromSeconds(45));

        /// <summary>
        /// Kept so StartBreathing does not start a second breathing cue while one is playing, and
        /// so StopBreathing can stop it.
        /// </summary>
        Cue _breathCue;
        /// <summary>
        /// Achievement banner now on screen. While it is null, UpdateAcheivements may take the next
        /// one from AchievementsToDraw.
        /// </summary>
        AchievementManager<ALW2PlayerStats>.Achievement displayedAcheivement;

        /// <summary>
        /// What the latest promotion unlocked. UnlockedNextRank sets these, and the second half of
        /// the level-up banner shows them; each may be null before any promotion.
        /// </summary>
        Sprite justUnlockedSprite;
        string justUnlockedString;

        ConsoleElement console;

        /// <summary>
        /// Slot 0 holds the sidearm and slot 1 the primary weapon, both built from PlayerStats in
        /// the constructor.
        /// </summary>
        public GunClass ActiveGun
        {
            get
            {
                return PlayersGuns[_currentGunIndex];
            }
        }

        /// <summary>
        /// World point under the crosshair, recomputed each OnUpdate. Null when the view ray hits
        /// neither the level nor a nearby player.
        /// </summary>
        Vector3? _lookAtPoint;

        /// <summary>
        /// The SteadyAim perk scales the hip-fire minimum and maximum inaccuracy by 0.65, so a 3°
        /// spread draws as 1.95°. The shouldered minimum lerps from this scaled hip value, while
        /// the shouldered maximum is not scaled.
        /// </summary>
        public float CrosshairSizeMultiplier
        {
            get
            {
                if (LocalPlayer.Perk == Perks.SteadyAim)
                {
                    return .65f;
                }
                else
                    return 1.0f;
            }
        }

        public float DamageAmount
        {
            get
            {
                return ActiveGun.DamageAmount;
            }
        }

        /// <summary>
        /// With no hit point found, falls back to a point 100 units straight ahead of the
        /// first-person camera.
        /// </summary>
        public Vector3 LookingAt
        {
            get
            {
                if (!_lookAtPoint.HasValue)
                    return LocalPlayer.FPSCamera.WorldPosition + LocalPlayer.FPSCamera.LocalToWorld.Forward * 100;

                return _lookAtPoint.Value;
            }
        }

        /// <summary>
        /// Takes the vector from the camera to LookingAt and rotates it by two angles from
        /// RandomFloat between -spread and +spread: first about the world X axis, then about the
        /// world Y axis. The length is kept, so the shot lands at the same distance as the aim
        /// point, scattered in direction only.
        /// </summary>
        public Vector3 GetShootingTarget(Angle spread)
        {
            Vector3 temp = LookingAt - LocalPlayer.FPSCamera.WorldPosition;
            Matrix rotX = Matrix.CreateRotationX(MathTools.RandomFloat(-spread.Radians, spread.Radians));
            rotX *= Matrix.CreateRotationY(MathTools.RandomFloat(-spread.Radians, spread.Radians));
            temp = Vector3.TransformNormal(temp, rotX);
            return (LocalPlayer.FPSCamera.WorldPosition + temp);
        }

        /// <summary>
        /// While ArmorTimer runs, ApplyDamage halves damage. ShieldTimer's expiry in OnUpdate
        /// clears LocalPlayer.Shielded. While ECMGrenadeTimer runs, OnDraw skips the damage arrows,
        /// crosshair and lower HUD.
        /// </summary>
        public OneShotTimer ArmorTimer = new OneShotTimer(TimeSpan.FromSeconds(30.0f));
        public OneShotTimer ShieldTimer = new OneShotTimer(TimeSpan.FromSeconds(30.0f));
        public OneShotTimer ECMGrenadeTimer = new OneShotTimer(TimeSpan.FromSeconds(5.0f));

        public OneShotTimer ReflectShotsTimer = new OneShotTimer(TimeSpan.FromSeconds(30));

        /// <summary>
        /// Largest sway of the gun eye point per unit of aiming input; halved while shouldering.
        /// </summary>
        float maxGunCameraShift = .04f;
        /// <summary>
        /// Current sway offset. OnPlayerInput eases it toward the aiming input, and OnUpdate passes
        /// it to UpdateGunEyePointCamera.
        /// </summary>
        Vector2 GunEyePointCameraLocation = Vector2.Zero;
        public GunClass[] PlayersGuns = new GunClass[2];
        /// <summary>
        /// Starts at 1, so the primary weapon is equipped first. StartRound returns the index to 1.
        /// </summary>
        int _currentGunIndex = 1;

        string pointsToDrawString = "";
        OneShotTimer drawPointsTimer = new OneShotTimer(TimeSpan.FromSeconds(2));

        OneShotTimer drawLevelUpTimer = new OneShotTimer(TimeSpan.FromSeconds(7.25f));

        /// <summary>
        /// IDs of players who hurt the local player since the last respawn or full heal. Repeat
        /// hits add duplicate entries, and the whole list goes into the kill message.
        /// </summary>
        List<byte> playersThatHitMe = new List<byte>();
        OneShotTimer HitTargetIndicatorTimer = new OneShotTimer(TimeSpan.FromSeconds(3));

        // Every 2 minutes save
        OneShotTimer _periodicSaveTimer = new OneShotTimer(TimeSpan.FromMinutes(2.0f));

        /// <summary>
        /// Achievements wait here and are shown one at a time for achievementDisplayTimer's 10
        /// seconds each.
        /// </summary>
        Queue<AchievementManager<ALW2PlayerStats>.Achievement> AchievementsToDraw = new Queue<AchievementManager<ALW2PlayerStats>.Achievement>();
        OneShotTimer achievementDisplayTimer = new OneShotTimer(TimeSpan.FromSeconds(10.0f));
        Vector2 _achievementLocation;
        float _crosshairTickDrawLocation;
        /// <summary>
        /// Only the Y value is used. DrawAchievement centers the banner horizontally on its own.
        /// </summary>
        Vector2 achievementDisplayLocation = new Vector2(453, 439);
        string _achievementText1 = "";
        string _achievementText2 = "";

        /// <summary>
        /// One arrow per hit. Arrows are timed and removed in OnDraw, and cleared on respawn.
        /// </summary>
        List<DamageIndicator> _damageIndicator = new List<DamageIndicator>();
        Sprite _damageArrow;

        public float PlayerHealth = MaxHealth;
        /// <summary>
        /// After 3 seconds without damage, health returns at 0.75 per second, so a refill from 0
        /// takes about 1.33 seconds.
        /// </summary>
        public float HealthRecoverRate = .75f;
        public OneShotTimer HealthRecoverTimer = new OneShotTimer(TimeSpan.FromSeconds(3));

        /// <summary>
        /// Set by outside code before damage arrives. KillPlayer includes it in the kill message,
        /// and ApplyDamage clears it on its unshielded paths.
        /// </summary>
        public bool HitByReflectedShot;

        /// <summary>
        /// Delay between death and the summary screen; OnUpdate shows the summary once it has
        /// expired.
        /// </summary>
        OneShotTimer DeathTransitionTimer = new OneShotTimer(TimeSpan.FromSeconds(3));
        /// <summary>
        /// Weapon reported in the kill message. It is whatever the last HitByGun, HitByGrenade or
        /// HitByMelee call recorded.
        /// </summary>
        AllWeaponTypes _killedByWeapon;

        public Player LocalPlayer
        {
            get
            {
                return _game.LocalPlayer;
            }
        }

        Cue _levelUpCue;

        EulerAngle freeFlyCameraRotation = new EulerAngle();

        /// <summary>
        /// Sets Instance first, then builds both guns from PlayerStats before Equip(ActiveGun),
        /// because ActiveGun reads PlayersGuns. The UAV, shield, popup, level-up and hit-indicator
        /// timers are advanced by their full length so nothing shows as active at start. The
        /// console sits at the title-safe top-left and takes 30% by 25% of the back buffer.
        /// </summary>
        public InGameHUD(AvatarLaserWars2Game game)
            : base(true, false)
        {
            Instance = this;
            _game = game;

            melee = new Melee(_game);

            // Starts the UAV timer expired, so UpdateRadar reports the UAV as off until
            // ActivateUAV.
            UAVTimer.Update(TimeSpan.FromSeconds(30));

            _hudLethalGrenadeSprites[0] = _game._uiSprites["Grenade1"];
            _hudLethalGrenadeSprites[1] = _game._uiSprites["Grenade2"];
            _hudLethalGrenadeSprites[2] = _game._uiSprites["Grenade3"];

            _hudTacticalGrenadeSprites[0] = _game._uiSprites["Tact1"];
            _hudTacticalGrenadeSprites[1] = _game._uiSprites["Tact2"];
            _hudTacticalGrenadeSprites[2] = _game._uiSprites["Tact3"];

            ShieldTimer.Update(TimeSpan.FromSeconds(30));
            drawPointsTimer.Update(TimeSpan.FromSeconds(2));
            drawLevelUpTimer.Update(TimeSpan.FromSeconds(7.25f));

            PlayersGuns[0] = GunClass.GetGunType(game.PlayerStats.Sidearm);
            PlayersGuns[1] = GunClass.GetGunType(game.PlayerStats.PrimaryWeapon);

            // _currentGunIndex is 1 here, so the primary weapon is equipped.
            LocalPlayer.Equip(ActiveGun);

            _crosshairTick = _game._uiSprites["CrossHairTick"];
            _hitTargetIndicator = _game._uiSprites["HitIndicator"];

            _damageArrow = _game._uiSprites["DamageArrow"];

            Viewport vp = _game.GraphicsDevice.Viewport;
            Rectangle rec = vp.TitleSafeArea;

            console = new ConsoleElement(_game._consoleFont);
            console.GrabConsole();
            console.Location = new Vector2(rec.Left, rec.Top);
            console.Size = new Vector2(_game.GraphicsDevice.PresentationParameters.BackBufferWidth * .3f, _game.GraphicsDevice.PresentationParameters.BackBufferHeight * .25f);

            HitTargetIndicatorTimer.Update(TimeSpan.FromSeconds(3));
        }

        /// <summary>
        /// Returns true only when this hit kills the local player; dead players are ignored.
        /// Recoil, full inaccuracy and a damage arrow apply even when shielded, because they come
        /// before the shield check, which then blocks the damage. Armor halves the hit. Example:
        /// health 1.0 with armor and a 0.6 hit leaves 0.7; a second such hit leaves 0.4.
        /// </summary>
        public bool ApplyDamage(float damageAmount, byte fromPlayerID, Vector3 damageSource)
        {
            if (!LocalPlayer.Dead)
            {
                InnaccuracyMultiplier = 1.0f;
                LocalPlayer.ApplyRecoil(Angle.FromDegrees(5.0f));

                _damageIndicator.Add(new DamageIndicator(damageSource));

                if (LocalPlayer.Shielded)
                    return false;

                if (ArmorTimer.Expired == false)
                {
                    damageAmount /= 2.0f;
                }

                // Recorded before health is reduced, so the killing player is in the list
                // KillPlayer sends.
                playersThatHitMe.Add(fromPlayerID);

                SoundManager.Instance.PlayInstance("Hit");

                // Any damage restarts the 3-second wait before regeneration.
                HealthRecoverTimer.Reset();
                PlayerHealth -= damageAmount;
                if (PlayerHealth <= 0)
                {
                    // Clamped to 0 so the red overlay in OnDraw never goes past its full-damage
                    // values.
                    PlayerHealth = 0;
                    KillPlayer();
                    // Cleared after KillPlayer has sent it, so the next hit starts unflagged.
                    HitByReflectedShot = false;
                    return true;
                }
                else
                {
                    StartBreathing();
                }
            }
            HitByReflectedShot = false;
            return false;
        }

        /// <summary>
        /// The gun's ID is cast straight to AllWeaponTypes, so gun IDs must line up with those enum
        /// values.
        /// </summary>
        public void HitByGun(GunClass gun)
        {
            _killedByWeapon = (AllWeaponTypes)gun.ID;
        }

        public void HitByGrenade()
        {
            _killedByWeapon = AllWeaponTypes.Grenade;
        }

        public void HitByMelee()
        {
            _killedByWeapon = AllWeaponTypes.Melee;
        }

        /// <summary>
        /// Stops breathing, counts the death, sends the kill message, then marks the player dead
        /// and out of FPS mode. It sets ReadyToRespawn, cancels any active shield, and in Team
        /// Deathmatch may move the player to the smaller team.
        /// </summary>
        public void KillPlayer()
        {
            StopBreathing();

            // Calls SwitchCameras when FPSViewEnabled is false. OnPlayerInput uses this same
            // pairing to return to the first-person view.
            if (_game.GameScreen.FPSViewEnabled == false)
            {
                _game.GameScreen.SwitchCameras();
            }

            LocalPlayer.Deaths += 1;
            _game.SendPointsMessage = true;
            LocalPlayer.Reloading = false;

            // Sent before the local flags change. It carries every recorded attacker, the last
            // recorded weapon and the reflected-shot flag.
            PlayerKilledMessage.Send((LocalNetworkGamer)LocalPlayer.Gamer, playersThatHitMe, _killedByWeapon, this.HitByReflectedShot);

            LocalPlayer.FPSMode = false;
            LocalPlayer.Avatar.HideHead = true;
            LocalPlayer.Dead = true;

            SoundManager.Instance.PlayInstance("Fall");

            // OnUpdate runs this 3-second timer while the player is dead, then shows the summary.
            DeathTransitionTimer.Reset();

            _game.CurrentGameState = GameState.ReadyToRespawn;

            // A running shield is ended at death by expiring its timer, and the change is
            // broadcast.
            if (ShieldTimer.Expired == false)
            {
                ShieldTimer.Update(TimeSpan.FromSeconds(30));
                LocalPlayer.Shielded = false;
                _game.SendStateMessage = true;
            }

            // Counts every gamer with a Player tag, the local player included, per team. The local
            // player switches only when its team has at least two more: 4 versus 2 becomes 3
            // versus 3, while 3 versus 2 stays.
            if (_game.GameMode == GameMode.TeamDeathmatch)
            {
                int myTeamCount = 0;
                int otherTeamCount = 0;

                for (int i = 0; i < _game.CurrentNetworkSession.AllGamers.Count; i++)
                {
                    NetworkGamer gamer = _game.CurrentNetworkSession.AllGamers[i];
                    if (gamer.Tag != null)
                    {
                        Player p = (Player)gamer.Tag;
                        if (p.Team == LocalPlayer.Team)
                            myTeamCount++;
                        else
                            otherTeamCount++;
                    }
                }

                if (myTeamCount >= (otherTeamCount + 2))
                {
                    LocalPlayer.Team = LocalPlayer.Team == Team.One ? Team.Two : Team.One;
                    PlayerTeamMessage.Send((LocalNetworkGamer)LocalPlayer.Gamer, LocalPlayer.Team);
                }
            }
        }

        /// <summary>
        /// Sets, rather than adds, each gun's reserve ammo. The Ammo perk doubles it: a reserve
        /// capacity of 90 becomes 180.
        /// </summary>
        public void RefillReserveAmmo()
        {
            if (LocalPlayer.Perk == Perks.Ammo)
            {
                PlayersGuns[0].AmmoCount = PlayersGuns[0].ReserveCapacity * 2;
                PlayersGuns[1].AmmoCount = PlayersGuns[1].ReserveCapacity * 2;
            }
            else
            {
                PlayersGuns[0].AmmoCount = PlayersGuns[0].ReserveCapacity;
                PlayersGuns[1].AmmoCount = PlayersGuns[1].ReserveCapacity;
            }
        }

        /// <summary>
        /// The rank is read before and after TotalGamePoints grows. A promotion caused by these
        /// points calls UnlockedNextRank once, even if more than one rank was passed.
        /// </summary>
        public void PointsEarned(int points, string description)
        {
            LocalPlayer.Points += points;
            RankLevels before = RankManager.LocalPlayerRank;

            _game.PlayerStats.TotalGamePoints += points;

            RankLevels after = RankManager.LocalPlayerRank;
            if (before != after)
            {
                UnlockedNextRank();
            }
            _game.SendPointsMessage = true;
            // Points add up while the popup is still showing: earning 50 and then 10 within 2
            // seconds shows "+60" with the later description. An empty description keeps the
            // previous text.
            pointsToDraw += points;

            if (description != "")
                pointsToDrawString = description;

            drawPointsTimer.Reset();
        }

        /// <summary>
        /// Plays the level-up cue unless it is already playing, restarts the 7.25-second banner and
        /// broadcasts "&lt;gamertag&gt; Promoted: Level N &lt;rank&gt;", where N is the rank value
        /// plus 1. It then picks what the new rank unlocked by checking perk, kill-streak and
        /// grenade unlock tables, then five guns in a fixed order. The first match wins, and the
        /// pistol is the fallback.
        /// </summary>
        public void UnlockedNextRank()
        {
            if (_levelUpCue == null || (_levelUpCue.IsPlaying == false))
            {
                _levelUpCue = SoundManager.Instance.PlayInstance("LevelUp");
            }

            RankLevels newRank = RankManager.LocalPlayerRank;
            drawLevelUpTimer.Reset();

            // sbuilder is cleared before use because OnDraw builds its texts in the same instance.
            sbuilder.Length = 0;
            sbuilder.Append(LocalPlayer.Gamer.Gamertag);
            sbuilder.Append(" Promoted: Level ");
            sbuilder.Concat((int)newRank + 1);
            sbuilder.Append(" ");
            sbuilder.Append(RankManager.RankString(newRank));

            BroadcastTextMessage.Send((LocalNetworkGamer)LocalPlayer.Gamer, sbuilder.ToString());
            
            // Table position i is cast to Perks and also indexes Sprites, so UnlockRanks, Sprites
            // and the enum must share one order. The same holds for the kill-streak and grenade
            // tables below.
            for (int i = 0; i < PerksManager.UnlockRanks.Length; i++)
            {
                if (newRank == PerksManager.UnlockRanks[i])
                {
                    justUnlockedString = PerksManager.PerkString((Perks)i);
                    justUnlockedSprite = PerksManager.Sprites[i];
                    return;
                }
            }

            for (int i = 0; i < KillStreakManager.UnlockRanks.Length; i++)
            {
                if (newRank == KillStreakManager.UnlockRanks[i])
                {
                    justUnlockedString = KillStreakManager.KillstreakString((KillStreaks)i);
                    justUnlockedSprite = KillStreakManager.Sprites[i];
                    return;
                }
            }

            for (int i = 0; i < Grenade.UnlockRanks.Length; i++)
            {
                if (newRank == Grenade.UnlockRanks[i])
                {
                    justUnlockedString = Grenade.GrenadeName((GrenadeTypes)i) + " Grenade";

                    justUnlockedSprite = Grenade.Sprites[i];
                    return;
                }
            }


            // Guns are checked one by one in this order. If two shared an unlock rank, the earlier
            // one would be the one shown.
            if (newRank == GunClass.GetGunType(GunID.LightMachineGun).UnlockRank)
            {
                justUnlockedString = GunClass.GetGunType(GunID.LightMachineGun).GunName;
                justUnlockedSprite = GunClass.GetGunType(GunID.LightMachineGun).sprite;
                return;
            }

            if (newRank == GunClass.GetGunType(GunID.Shotgun).UnlockRank)
            {
                justUnlockedString = GunClass.GetGunType(GunID.Shotgun).GunName;
                justUnlockedSprite = GunClass.GetGunType(GunID.Shotgun).sprite;
                return;
            }

            if (newRank == GunClass.GetGunType(GunID.SMG).UnlockRank)
            {
                justUnlockedString = GunClass.GetGunType(GunID.SMG).GunName;
                justUnlockedSprite = GunClass.GetGunType(GunID.SMG).sprite;
                return;
            }

            if (newRank == GunClass.GetGunType(GunID.Sniper).UnlockRank)
            {
                justUnlockedString = GunClass.GetGunType(GunID.Sniper).GunName;
                justUnlockedSprite = GunClass.GetGunType(GunID.Sniper).sprite;
                return;
            }

            if (newRank == GunClass.GetGunType(GunID.AssaultRifle).UnlockRank)
            {
                justUnlockedString = GunClass.GetGunType(GunID.AssaultRifle).GunName;
                justUnlockedSprite = GunClass.GetGunType(GunID.AssaultRifle).sprite;
                return;
            }

            // Reached when no table or gun matched the new rank.
            justUnlockedString = GunClass.GetGunType(GunID.Pistol).GunName;
            justUnlockedSprite = GunClass.GetGunType(GunID.Pistol).sprite;
        }

        /// <summary>
        /// Serves both the first spawn of a match (GameStarted false) and later respawns. It first
        /// clears timed effects, recharges ammo and resets grenade counts. The position, health and
        /// kill-streak reset run only once the game has started or the player is in ReadyToRespawn.
        /// The first spawn also makes the player visible and sets GameStarted.
        /// </summary>
        public void RespawnPlayer()
        {
            DeathTransitionTimer.Update(TimeSpan.FromSeconds(3));

            MeleeInARowKills = 0;

            // The gun is re-equipped only when the summary screen asks for it or on the first
            // spawn; otherwise the loadout object stays as it was.
            if (_game.GameScreen.SummaryScreen.SendEquipGunMessage || (_game.GameStarted == false))
                LocalPlayer.Equip(ActiveGun);

            if (_game.GameScreen.SummaryScreen.SendPerkMessage)
                PlayerPerksMessage.Send((LocalNetworkGamer)LocalPlayer.Gamer, LocalPlayer);

            if (_game.GameScreen.SummaryScreen.SendColorMessage)
            {
                LaserColorMessage.Send((LocalNetworkGamer)LocalPlayer.Gamer, _game.PlayerStats.HuePercentage);
            }

            // These timers are expired by advancing them their full length, ending armor, ECM,
            // reflection, flash, concussion, speed and camouflage effects from the previous life.
            ECMGrenadeTimer.Update(TimeSpan.FromSeconds(5));
            ArmorTimer.Update(TimeSpan.FromSeconds(30));
            ReflectShotsTimer.Update(TimeSpan.FromSeconds(30));

            LocalPlayer.FlashTimer.Update(TimeSpan.FromSeconds(8));

            _game.EarRingSound.SetVolume(0);
            LocalPlayer.ConcussionTimer.Update(TimeSpan.FromSeconds(8));

            LocalPlayer.RunFasterTimer.Update(TimeSpan.FromSeconds(30));
            LocalPlayer.OpticCamoTimer.Update(TimeSpan.FromSeconds(30));

            PlayersGuns[0].RechargeAmmo();
            PlayersGuns[1].RechargeAmmo();

            // The Grenades perk gives 2 lethal and 3 tactical grenades instead of 1 and 2.
            // Choosing no tactical grenade sets that count to 0.
            if (LocalPlayer.Perk == Perks.Grenades)
            {
                NumberOfLethalGrenades = 2;
                NumberOfTacticalGrenades = 3;
            }
            else
            {
                NumberOfLethalGrenades = 1;
                NumberOfTacticalGrenades = 2;
            }


            if (_game.PlayerStats.TacticalGrenade == GrenadeTypes.None)
            {
                NumberOfTacticalGrenades = 0;
            }

            if (_game.GameStarted || _game.CurrentGameState == GameState.ReadyToRespawn)
            {
                AvatarLaserWars2Game.Instance.CurrentGameState = GameState.Playing;

                // Only the first spawn-type grenade in the player's list is used. If it is ready,
                // the player spawns at its position; either way it is told to explode.
                bool spawning = false;
                for (int i = 0; i < LocalPlayer.Grenades.Count; i++)
                {
                    if (LocalPlayer.Grenades[i].GrenadeType == GrenadeTypes.Spawn)
                    {
                        SpawnPointGrenade spawn = (SpawnPointGrenade)LocalPlayer.Grenades[i];
                        if (spawn.SpawnPointReady)
                        {
                            spawning = true;
                            LocalPlayer.LocalPosition = LocalPlayer.Grenades[i].LocalPosition;

                            List<CollisionMap.ContactPoint> conPoints = new List<CollisionMap.ContactPoint>();
                            bool found = false;
                            // Up to three passes push the player's ellipsoid out of the level
                            // along the deepest contact. A pass ends the search when there is no
                            // contact, or when the deepest push was under 0.1. Example: a depth of
                            // 0.4 moves the player 0.4 and tests again; still 0.1 or more after
                            // the third pass sends the player to a random spawn point.
                            for (int j = 0; j < 3; j++)
                            {
                                conPoints.Clear();
                                _game.GameScreen._environment._collsion.FindCollisions(LocalPlayer.PlayerEllipsoid, conPoints);

                                if (conPoints.Count == 0)
                                {
                                    found = true;
                                    break;
                                }

                                CollisionMap.ContactPoint pen = conPoints[0];
                                for (int cp = 1; cp < conPoints.Count; cp++)
                                {
                                    if (conPoints[cp].PenetrationDepth > pen.PenetrationDepth)
                                    {
                                        pen = conPoints[cp];
                                    }
                                }

                                LocalPlayer.LocalPosition += pen.PenetrationDirection * pen.PenetrationDepth;

                                if (pen.PenetrationDepth < .1f)
                                {
                                    found = true;
                                    break;
                                }
                            }


                            // A position below Y = -10 is rejected even if free of contacts.
                            if (LocalPlayer.LocalPosition.Y < -10)
                                found = false;

                            if (found == false)
                            {
                                SpawnPoint sp = _game.GameScreen.GetRandomSpawnPoint();
                                LocalPlayer.LocalPosition = sp.Position;
                                LocalPlayer.LocalRotation = sp.Rotation;
                            }

                            // Counted whenever a ready spawn grenade was used, including when the
                            // position fell back to a random spawn point.
                            _game.PlayerStats.SpawnPointsUsed++;
                        }

                        LocalPlayer.Grenades[i].SendExplodeMessage();
                        break;
                    }
                }

                // No ready spawn grenade, so a random spawn point is used.
                if (spawning == false)
                {
                    SpawnPoint spawnPoint = _game.GameScreen.GetRandomSpawnPoint();
                    LocalPlayer.LocalPosition = spawnPoint.Position;
                    LocalPlayer.LocalRotation = spawnPoint.Rotation;
                }

                LocalPlayer.Dead = false;
                LocalPlayer.FPSMode = true;

                // New life: full health, no attackers, no damage arrows, hit indicator expired and
                // kill streak reset.
                PlayerHealth = MaxHealth;
                playersThatHitMe.Clear();
                _damageIndicator.Clear();

                HitTargetIndicatorTimer.Update(TimeSpan.FromSeconds(3));

                killStreakManager.Reset();
            }

            if (_game.GameStarted == false)
            {
                LocalPlayer.Visible = true;
                LocalPlayer.Avatar.Visible = true;
                _game.GameStarted = true;
            }

            // Always requests a state broadcast, even when only the timers and loadout changed.
            _game.SendStateMessage = true;
        }

        public void StopBreathing()
        {
            if (_breathCue != null && _breathCue.IsPlaying)
            {
                // AsAuthored lets the XACT cue finish as it was authored instead of cutting it
                // off.
                _breathCue.Stop(AudioStopOptions.AsAuthored);
            }
        }

        /// <summary>
        /// Picks the male or female breathing cue from the avatar. It does nothing while one is
        /// already playing, so repeated hits do not stack cues.
        /// </summary>
        public void StartBreathing()
        {
            if (_breathCue == null || (_breathCue.IsPlaying == false))
            {
                if (LocalPlayer.Avatar.IsMale)
                {
                    _breathCue = SoundManager.Instance.PlayInstance("Breath");

                }
                else
                {
                    _breathCue = SoundManager.Instance.PlayInstance("FemaleBreath");

                }
            }
        }

        /// <summary>
        /// Clears the local shield, micro-gravity and breathing, restores gravity for every player,
        /// explodes and removes each player's first spawn grenade, and then switches to Review with
        /// the summary screen. With more than one gamer it awards placement and team results, then
        /// checks for a promotion. Finally it records the best match score and sends the player's
        /// stats.
        /// </summary>
        public void EndRound()
        {
            if (ShieldTimer.Expired == false)
            {
                ShieldTimer.Update(TimeSpan.FromSeconds(30));
                LocalPlayer.Shielded = false;
                _game.SendStateMessage = true;
            }

            if (AvatarLaserWars2Game.Instance.GameScreen.MicroGravTimer.Expired == false)
            {
                AvatarLaserWars2Game.Instance.GameScreen.MicroGravTimer.Update(TimeSpan.FromSeconds(30));
            }

            StopBreathing();

            for (int i = 0; i < _game.CurrentNetworkSession.AllGamers.Count; i++)
            {
                NetworkGamer gamer = _game.CurrentNetworkSession.AllGamers[i];
                if (gamer.Tag != null)
                {
                    Player p = (Player)gamer.Tag;
                    p.Gravity = BasicPhysics.Gravity;

                    for (int j = 0; j < p.Grenades.Count; j++)
                    {
                        if (p.Grenades[j].GrenadeType == GrenadeTypes.Spawn)
                        {
                            p.Grenades[j].Explode();
                            p.Grenades.RemoveAt(j);
                            break;
                        }
                    }
                }
            }

            _game.CurrentGameState = GameState.Review;
            _game.GameScreen.ShowSummaryScreen();

            _game.GameStarted = false;

            LocalPlayer.Visible = false;
            LocalPlayer.Avatar.Visible = false;

            _game.SendStateMessage = true;
            _game.SendPointsMessage = true;

            // The local score is compared with HighScores at indices 1, 2 and 3. Beating index 1
            // adds 100 per remote gamer and counts a first place, index 2 adds 50 and index 3 adds
            // 25. With 5 gamers, that is 400, 200 or 100.
            if (_game.CurrentNetworkSession.AllGamers.Count > 1)
            {
                RankLevels before = RankManager.LocalPlayerRank;

                if (LocalPlayer.Points > _game.GameScreen.SummaryScreen.HighScores[1])
                {
                    _game.PlayerStats.PlacedFirst++;
                    _game.PlayerStats.TotalGamePoints += (100 * _game.CurrentNetworkSession.RemoteGamers.Count);
                }
                else if ((_game.CurrentNetworkSession.AllGamers.Count > 2) && (LocalPlayer.Points > _game.GameScreen.SummaryScreen.HighScores[2]))
                {
                    _game.PlayerStats.TotalGamePoints += (50 * _game.CurrentNetworkSession.RemoteGamers.Count);
                }
                else if ((_game.CurrentNetworkSession.AllGamers.Count > 3) && (LocalPlayer.Points > _game.GameScreen.SummaryScreen.HighScores[3]))
                {
                    _game.PlayerStats.TotalGamePoints += (25 * _game.CurrentNetworkSession.RemoteGamers.Count);
                }

                // Set once and kept. It needs at least four gamers and a score above
                // HighScores[3].
                if ((_game.PlayerStats.PlaceTop3 == false) && (_game.CurrentNetworkSession.AllGamers.Count >= 4) && (LocalPlayer.Points > _game.GameScreen.SummaryScreen.HighScores[3]))
                    _game.PlayerStats.PlaceTop3 = true;

                // A team tie counts as neither a win nor a loss. A win adds 100 points.
                if (_game.GameMode == GameMode.TeamDeathmatch && _game.GameScreen.SummaryScreen.Team1Points != _game.GameScreen.SummaryScreen.Team2Points)
                {
                    if (this.LocalPlayer.Team == Team.One)
                    {
                        if (_game.GameScreen.SummaryScreen.Team1Points > _game.GameScreen.SummaryScreen.Team2Points)
                        {
                            _game.PlayerStats.GamesWon++;
                            _game.PlayerStats.TotalGamePoints += 100;
                        }
                        else
                            _game.PlayerStats.GamesLost++;
                    }
                    else
                    {
                        if (_game.GameScreen.SummaryScreen.Team1Points > _game.GameScreen.SummaryScreen.Team2Points)
                            _game.PlayerStats.GamesLost++;
                        else
                        {
                            _game.PlayerStats.GamesWon++;
                            _game.PlayerStats.TotalGamePoints += 100;
                        }
                    }
                }

                // Placement and win points can push the rank up, so it is compared with the value
                // read before they were added.
                if (before != RankManager.LocalPlayerRank)
                {
                    UnlockedNextRank();
                }
            }

            if (_game.PlayerStats.HighestMatchPoints < LocalPlayer.Points)
                _game.PlayerStats.HighestMatchPoints = LocalPlayer.Points;

            _game.SendPlayerStatsMessage();
        }

        /// <summary>
        /// Clears the match score and kill streaks, selects the primary slot, counts a game played
        /// and turns both radars off.
        /// </summary>
        public void StartRound()
        {
            LocalPlayer.Kills = 0;
            LocalPlayer.Deaths = 0;
            LocalPlayer.Assists = 0;

            LocalPlayer.Points = 0;
            _game.SendPointsMessage = true;

            killStreakManager.NewGameReset();
            _currentGunIndex = 1;
            _game.PlayerStats.GamesPLayed++;

            UAVenabled = false;
            UAVTimer.Update(TimeSpan.FromSeconds(30));

            AdvRadarEnabled = false;
            AdvRadarTimer.Update(TimeSpan.FromSeconds(45));
        }

        /// <summary>
        /// Scans at once and sets lastRadarScan to 0, so UpdateRadar's next scan comes just after 3
        /// seconds.
        /// </summary>
        public void ActivateUAV()
        {
            UAVenabled = true;
            UAVTimer.Reset();
            RadarScan();
            lastRadarScan = 0;
        }

        /// <summary>
        /// Plays a beep and calls RadarScan on every remote gamer whose tag is a Player.
        /// </summary>
        void RadarScan()
        {
            SoundManager.Instance.PlayInstance("RadarBeep");

            for (int i = 0; i < _game.CurrentNetworkSession.RemoteGamers.Count; i++)
            {
                Player p = _game.CurrentNetworkSession.RemoteGamers[i].Tag as Player;
                if (p != null)
                    p.RadarScan();
            }
        }

        public void ActivateAdvRadar()
        {
            AdvRadarEnabled = true;
            AdvRadarTimer.Reset();
        }

        /// <summary>
        /// While the UAV runs, at most one scan fires per call, when elapsed time is strictly past
        /// the last scan plus 3. A 30-second UAV scans at activation and then after roughly 3, 6
        /// and so on up to 27 seconds. An expired timer only turns the flag off.
        /// </summary>
        public void UpdateRadar(TimeSpan elapsedGameTime)
        {
            if (UAVTimer.Expired)
            {
                UAVenabled = false;
            }
            else
            {
                UAVTimer.Update(elapsedGameTime);
                if (lastRadarScan + 3.0f < UAVTimer.ElaspedTime.TotalSeconds)
                {
                    lastRadarScan += 3.0f;
                    RadarScan();
                }
            }

            if (AdvRadarTimer.Expired)
            {
                AdvRadarEnabled = false;
            }
            else
            {
                AdvRadarTimer.Update(elapsedGameTime);
            }
        }

        /// <summary>
        /// Cycles through the two slots, so index 1 becomes 0 and 0 becomes 1, then equips the
        /// result.
        /// </summary>
        public void SwitchGuns()
        {
            _currentGunIndex = (_currentGunIndex + 1) % PlayersGuns.Length;
            LocalPlayer.Equip(ActiveGun);
        }

        public GrenadeTypes GrenadeToThrow()
        {
            if (!_isThrowingLethalGrenade)
                return _game.PlayerStats.TacticalGrenade;
            else
                return _game.PlayerStats.LethalGrenade;
        }

        /// <summary>
        /// Refreshes the controller mapping from saved settings each frame, then damps aiming
        /// during a concussion by the timer's PercentComplete, most at its start. It feeds the
        /// player, holds third-person view while SwitchCameras is held, eases gun sway, updates
        /// spread and handles menus and actions.
        /// </summary>
        protected override void OnPlayerInput(GameController controller, GameTime gameTime)
        {
            ALW2ControllerMapping mapping = _game._controllerMapping;
            mapping.InvertY = _game.PlayerStats.InvertYAxis;
            mapping.Sensitivity = _game.PlayerStats.controllerSensitivity;

            mapping.ProcessInput(controller);
            if (!LocalPlayer.ConcussionTimer.Expired)
                mapping.Aiming *= LocalPlayer.ConcussionTimer.PercentComplete;
            LocalPlayer.ProcessInput(mapping, gameTime);

            if (mapping.SwitchCameras.Held)
            {
                if (_game.GameScreen.FPSViewEnabled)
                    _game.GameScreen.SwitchCameras();
            }
            else
            {
                if (_game.GameScreen.FPSViewEnabled == false)
                    _game.GameScreen.SwitchCameras();
            }

            // Update the hud based on input
            float CameraLerpSpeed = 5.0f;
            // Sway eases toward aiming × 0.04 (0.02 while shouldering) at a rate of 5 per second.
            // At 60 frames per second about 1/12 of the remaining gap closes each frame.
            Vector2 gunShift = new Vector2(maxGunCameraShift, maxGunCameraShift);

            if (LocalPlayer.Shouldering)
            {
                gunShift /= 2;
            }

            Vector2 target = mapping.Aiming * gunShift;
            GunEyePointCameraLocation += (target - GunEyePointCameraLocation) * CameraLerpSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;

            // In the air, spread grows at the gun's InnaccuracySpeed. On the ground with the stick
            // past 0.1, it grows at the larger stick axis times that speed; stick X of 0.5 and a
            // speed of 2 gives 1 per second. Standing still shrinks it toward 0. Every result is
            // clamped to the 0 to 1 range.
            if (!LocalPlayer.InContact)
            {
                if (InnaccuracyMultiplier < 1.0f)
                {
                    InnaccuracyMultiplier += ActiveGun.InnaccuracySpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                if (InnaccuracyMultiplier > 1.0f)
                {
                    InnaccuracyMultiplier = 1.0f;
                }
            }
            else
            {
                if (mapping.Movement.X < -.1 || mapping.Movement.X > .1 || mapping.Movement.Y < -.1 || mapping.Movement.Y > .1)
                {
                    if (InnaccuracyMultiplier < 1.0f)
                    {
                        float speed = (MathHelper.Max(Math.Abs(mapping.Movement.X), Math.Abs(mapping.Movement.Y))) * ActiveGun.InnaccuracySpeed;
                        InnaccuracyMultiplier += speed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    if (InnaccuracyMultiplier > 1.0f)
                    {
                        InnaccuracyMultiplier = 1.0f;
                    }
                }
                else
                {
                    if (InnaccuracyMultiplier > 0.0f)
                    {
                        InnaccuracyMultiplier -= ActiveGun.InnaccuracySpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }

                    if (InnaccuracyMultiplier < 0.0f)
                    {
                        InnaccuracyMultiplier = 0;
                    }
                }
            }

            if (controller.PressedButtons.Start)
            {
                _game.GameScreen.ShowInGameMenu();
            }
            else if (controller.PressedButtons.Back)
            {
                _game.GameScreen.ShowSummaryScreen();
            }

            // The else-if chain allows one action per frame, in this priority: gun switch, grenade
            // start, grenade release, melee, kill-streak use, kill-streak cycle.
            if (LocalPlayer.Dead == false)
            {
                if (mapping.SwitchGuns.Pressed)
                {
                    // Only flags the switch on the player and broadcasts it; the gun slot is not
                    // changed here.
                    LocalPlayer.SwitchGuns = true;
                    _game.SendStateMessage = true;
                }
                else if (mapping.LethalGrenade.Pressed && NumberOfLethalGrenades > 0 && LocalPlayer.Reloading == false && LocalPlayer.Shouldering == false && LocalPlayer.PlayGrenadeAnim == false && LocalPlayer.PlayMeleeAnim == false)
                {
                    _isThrowingLethalGrenade = true;

                    NumberOfLethalGrenades--;

                    Grenade lethal = Grenade.Create(LocalPlayer, _game.PlayerStats.LethalGrenade);
                    lethal.InHand = true;
                    LocalPlayer.LeftHand.Children.Add(lethal);
                    lethal.LocalScale = new Vector3(3, 3, 3);
                    lethal.LocalPosition = new Vector3(.02f, .1f, 0);
                    lethal.GrenadePhysics.LocalVelocity = Vector3.Zero;

                    LocalPlayer.ReadyToThrowGrenade = false;
                    LocalPlayer.grenadeCookTime = TimeSpan.Zero;

                    LocalPlayer.PlayGrenadeAnim = true;
                    _game.SendStateMessage = true;
                }
                else if (mapping.TacticalGrenade.Pressed && NumberOfTacticalGrenades > 0 && LocalPlayer.Reloading == false && LocalPlayer.Shouldering == false && LocalPlayer.PlayGrenadeAnim == false && LocalPlayer.PlayMeleeAnim == false)
                {
                    _isThrowingLethalGrenade = false;
                    NumberOfTacticalGrenades--;

                    Grenade tact = Grenade.Create(LocalPlayer, _game.PlayerStats.TacticalGrenade);
                    tact.InHand = true;
                    LocalPlayer.LeftHand.Children.Add(tact);
                    tact.LocalScale = new Vector3(3, 3, 3);
                    tact.LocalPosition = new Vector3(.02f, .1f, 0);
                    tact.GrenadePhysics.LocalVelocity = Vector3.Zero;

                    LocalPlayer.ReadyToThrowGrenade = false;
                    LocalPlayer.grenadeCookTime = TimeSpan.Zero;

                    LocalPlayer.PlayGrenadeAnim = true;
                    _game.SendStateMessage = true;
                }
                else if (mapping.LethalGrenade.Released && LocalPlayer.PlayGrenadeAnim && LocalPlayer.ReadyToThrowGrenade == false && _isThrowingLethalGrenade == true)
                {
                    LocalPlayer.ReadyToThrowGrenade = true;
                    _game.SendStateMessage = true;
                }
                else if (mapping.TacticalGrenade.Released && LocalPlayer.PlayGrenadeAnim && LocalPlayer.ReadyToThrowGrenade == false && _isThrowingLethalGrenade == false)
                {
                    LocalPlayer.ReadyToThrowGrenade = true;
                    _game.SendStateMessage = true;
                }
                else if (mapping.Melee.Pressed && LocalPlayer.Reloading == false && LocalPlayer.Shouldering == false && LocalPlayer.PlayGrenadeAnim == false && LocalPlayer.PlayMeleeAnim == false)
                {
                    LocalPlayer.PlayMeleeAnim = true;
                    _game.SendStateMessage = true;
                    AvatarLaserWars2Game.Instance.PlayerStats.Melees += 1;

                    Matrix rot = LocalPlayer.FPSCamera.LocalToWorld;
                    Vector3 dir = Vector3.Normalize(rot.Forward + rot.Up * 0.015f);


                    Vector3 location = LocalPlayer.FPSCamera.WorldPosition - dir * .5f;
                    LocalPlayer.Scene.Children.Add(melee);
                    melee.SetPosition(location);

                    melee.MeleePhysics.LocalVelocity = dir * 25;
                    melee.LocalScale = new Vector3(3, 3, 3);

                }
                else if (mapping.UseKillStreak.Pressed)
                {
                    killStreakManager.UseKillStreak();
                }
                else if (mapping.NextKillStreak.Pressed)
                {
                    killStreakManager.NextKillStreak();
                }

                if (mapping.Sprint.Pressed)
                {
                    LocalPlayer.Sprint = true;
                }

                // Gun firing and reloading are ignored while a grenade or melee animation plays.
                if (LocalPlayer.PlayGrenadeAnim == false && LocalPlayer.PlayMeleeAnim == false)
                {
                    ActiveGun.ProcessInput(this, mapping);
                }
            }

            base.OnPlayerInput(controller, gameTime);
        }

        /// <summary>
        /// Runs one last input pass with a 1 ms GameTime on a new GameController for the selected
        /// player before losing focus. SelectedPlayerIndex must have a value, or .Value throws.
        /// </summary>
        public override void OnLostFocus()
        {
            GameTime gameTime = new GameTime(TimeSpan.FromSeconds(.001f), TimeSpan.FromSeconds(.001f));
            this.OnPlayerInput(new GameController(Screen.SelectedPlayerIndex.Value), gameTime);
            base.OnLostFocus();
        }

        public void DisplayAcheivement(AchievementManager<ALW2PlayerStats>.Achievement achievement)
        {
            AchievementsToDraw.Enqueue(achievement);
        }

        /// <summary>
        /// When no banner is up and one is queued, it plays the award sound, broadcasts the earned
        /// message, shows the name and unlock text, and restarts the 10-second timer. The timer
        /// advances only on later calls, and on expiry the next queued achievement is shown on the
        /// following call.
        /// </summary>
        void UpdateAcheivements(GameTime gameTime)
        {
            _game.AchievementManager.Update();

            if (displayedAcheivement == null)
            {
                if (AchievementsToDraw.Count > 0)
                {
                    SoundManager.Instance.PlayInstance("Award");

                    achievementDisplayTimer.Reset();
                    displayedAcheivement = AchievementsToDraw.Dequeue();

                    BroadcastTextMessage.Send(_game.MyNetworkGamer, LocalPlayer.Gamer.Gamertag + " has earned '" + displayedAcheivement.Name + "'");
                    _achievementText2 = displayedAcheivement.HowToUnlock;
                    _achievementText1 = displayedAcheivement.Name;
                }
            }
            else
            {
                achievementDisplayTimer.Update(gameTime.ElapsedGameTime);
                if (achievementDisplayTimer.Expired)
                {
                    displayedAcheivement = null;
                }
            }
        }

        void DrawAcheivements(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (displayedAcheivement != null)
            {
                DrawAchievement(device, spriteBatch);
            }
        }

        void DrawAchievement(GraphicsDevice device, SpriteBatch spriteBatch)
        {
            Rectangle safeArea = device.Viewport.TitleSafeArea;

            Sprite left = _game._uiSprites["AwardEnd"];
            Sprite center = _game._uiSprites["AwardCenter"];
            Sprite circle = _game._uiSprites["AwardCircle"];

            float widthOfEnd = left.Width;

            Vector2 textOffset = new Vector2(79, 10);
            Vector2 textOffset2 = new Vector2(79, 37);

            float indentOfText = textOffset.X - widthOfEnd;

            Vector2 size1 = _game._systemFont.MeasureString(_achievementText1);
            Vector2 size2 = _game._systemFont.MeasureString(_achievementText2);
            float CenterWidth = Math.Max(size1.X, size2.X) + indentOfText;

            float width = CenterWidth + widthOfEnd * 2;

            float xs = safeArea.Center.X - width / 2.0f;
            float ys = (int)achievementDisplayLocation.Y;
            _achievementLocation = new Vector2(xs, ys);

            left.Draw(spriteBatch, new Vector2(xs, ys), Color.White);
            left.Draw(spriteBatch, new Vector2(xs + CenterWidth + widthOfEnd, ys), 1.0f, Color.White, SpriteEffects.FlipHorizontally);


            center.Draw(spriteBatch, new Rectangle((int)(xs + widthOfEnd) - 1, (int)ys, (int)CenterWidth + 2, center.Height), Color.White);
            circle.Draw(spriteBatch, new Vector2(xs, ys), Color.White);
            spriteBatch.DrawString(_game._systemFont, _achievementText1, textOffset + _achievementLocation, new Color(219, 219, 219));
            spriteBatch.DrawString(_game._systemFont, _achievementText2, textOffset2 + _achievementLocation, new Color(219, 219, 219));
        }

        /// <summary>
        /// Shared scratch builder for HUD and broadcast text; each user clears it with Length = 0
        /// first.
        /// </summary>
        StringBuilder sbuilder = new StringBuilder();

        /// <summary>
        /// One arrow per hit, pointing toward the damage source. Its 3-second timer is advanced
        /// only in OnDraw while ECM is off.
        /// </summary>
        public class DamageIndicator
        {
            public DamageIndicator(Vector3 source)
            {
                DamageSource = source;
                drawTimer = new OneShotTimer(TimeSpan.FromSeconds(3));
            }

            public Vector3 DamageSource;
            public OneShotTimer drawTimer;
            /// <summary>
            /// Full strength for the first 67% of the timer, then fading linearly to 0: at 80%, (1
            /// - 0.8) × 3 gives 0.6.
            /// </summary>
            public float fadeAmount
            {
                get
                {
                    if (drawTimer.PercentComplete < .67f)
                    {
                        return 1.0f;
                    }
                    else
                    {
                        return (1.0f - drawTimer.PercentComplete) * 3.0f;
                    }
                }
            }
        }

        public float CrosshairTickDrawLocation
        {
            get
            {
                return _crosshairTickDrawLocation;
            }
        }

        /// <summary>
        /// Draws nothing during the free-fly camera. Otherwise it draws the console and, in one
        /// sprite batch, the scope, damage tint, popups, ECM-gated HUD and achievements, then the
        /// minimap in an additive batch.
        /// </summary>
        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (_game.GameScreen.FreeFlyCameraEnabled)
                return;

            console.Draw(device, spriteBatch, gameTime, false);

            Rectangle safeArea = device.Viewport.TitleSafeArea;

            spriteBatch.Begin();

            // Hides the avatar while the sniper scope is up. Visibility is set every frame, so the
            // avatar returns once shouldering ends.
            if (ActiveGun is Sniper && LocalPlayer.ShoulderedAnimationPlaying)
            {
                spriteBatch.Draw(_game.sniperScope, Vector2.Zero, Color.White);
                LocalPlayer.Avatar.Visible = false;
            }
            else
                LocalPlayer.Avatar.Visible = true;

            // Red tint grows as health drops: at health 0.5 the alpha is 60 and red is 51. It
            // covers a fixed 1280 × 720 area.
            int pAlpha = (int)((1.0f - PlayerHealth) * 120);
            int red = (int)((1.0f - PlayerHealth) * 102);

            if (pAlpha > 0)
                spriteBatch.Draw(_game.DummyTexture, new Rectangle(0, 0, 1280, 720), new Color(red, 0, 0, pAlpha));

            if (drawPointsTimer.Expired == false)
            {
                Color textColor = new Color(drawPointsTransparency, drawPointsTransparency, drawPointsTransparency, drawPointsTransparency);
                Color textBorder = new Color(0, 0, 0, drawPointsTransparency);

                sbuilder.Length = 0;
                sbuilder.Append("+");
                sbuilder.Concat(pointsToDraw);
                DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, sbuilder, new Vector2(safeArea.Center.X, safeArea.Center.Y - 100), textColor, textBorder, 1);
                DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, pointsToDrawString, new Vector2(safeArea.Center.X + _game._medFont.MeasureString("+").X, safeArea.Center.Y - 110 + _game._medFont.MeasureString(sbuilder).Y), textColor, textBorder, 1);
            }

            // For the first 3.5 seconds the banner shows the rank sprite and level, then what was
            // unlocked. OnUpdate fades it out between 3.25 and 3.75 seconds to hide the swap.
            if (drawLevelUpTimer.Expired == false)
            {
                Color textColor = new Color(drawLevelUpTransparency, drawLevelUpTransparency, drawLevelUpTransparency, drawLevelUpTransparency);
                Color textBorder = new Color(0, 0, 0, drawLevelUpTransparency);

                Rectangle size = new Rectangle(safeArea.Center.X - 25, safeArea.Top, 50, 50);

                RankLevels newRank = RankManager.LocalPlayerRank;

                TimeSpan e = drawLevelUpTimer.ElaspedTime;
                if (e.TotalSeconds < 3.5f)
                {
                    spriteBatch.Draw(RankManager.Sprites[(int)newRank], size, textColor);
                    sbuilder.Length = 0;
                    sbuilder.Append("Promoted: Level ");
                    sbuilder.Concat((int)newRank + 1);
                    Vector2 measure = _game._smallFont.MeasureString(sbuilder);
                    DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, sbuilder, new Vector2(safeArea.Center.X - measure.X / 2.0f, safeArea.Top + 55), textColor, textBorder, 1);
                    DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, RankManager.LocalPlayerRankString, new Vector2(safeArea.Center.X - _game._medFont.MeasureString(RankManager.LocalPlayerRankString).X / 2.0f, safeArea.Top + 45 + measure.Y), textColor, textBorder, 1);
                }
                else
                {
                    if (justUnlockedSprite != null)
                        spriteBatch.Draw(justUnlockedSprite, size, textColor);
                    Vector2 measure = _game._smallFont.MeasureString("Unlocked:");
                    DrawingTools.DrawOutlinedText(spriteBatch, _game._smallFont, "Unlocked:", new Vector2(safeArea.Center.X - measure.X / 2.0f, safeArea.Top + 55), textColor, textBorder, 1);
                    if (justUnlockedString != null)
                        DrawingTools.DrawOutlinedText(spriteBatch, _game._medFont, justUnlockedString, new Vector2(safeArea.Center.X - _game._medFont.MeasureString(justUnlockedString).X / 2.0f, safeArea.Top + 45 + measure.Y), textColor, textBorder, 1);
                }
            }

            // While an ECM effect runs, this whole block is skipped: no damage arrows, crosshair,
            // kill streaks, weapon, ammo or clock, and the arrows' timers pause.
            if (ECMGrenadeTimer.Expired)
            {
                Rectangle sizeRec = new Rectangle(0, 0, _damageArrow.Width, _damageArrow.Height);
                Vector2 origin = new Vector2(_damageArrow.Width / 2, _damageArrow.Height + 150);
                Vector2 drawLoc = new Vector2(safeArea.Center.X, safeArea.Center.Y);

                int i = 0;
                // Expired arrows are removed in place, and the index only advances past arrows
                // that are kept.
                while (i < _damageIndicator.Count)
                {
                    _damageIndicator[i].drawTimer.Update(gameTime.ElapsedGameTime);
                    if (_damageIndicator[i].drawTimer.Expired)
                    {
                        _damageIndicator.RemoveAt(i);
                        continue;
                    }

                    // The source direction is moved into the player's local frame, where XNA's
                    // forward is -Z. The 150-pixel origin offset makes the arrow circle the screen
                    // center at that angle.
                    Vector3 tar = _damageIndicator[i].DamageSource - LocalPlayer.LocalPosition;
                    tar = Vector3.TransformNormal(tar, LocalPlayer.WorldToLocal);
                    Angle ang = Angle.ATan2(tar.X, -tar.Z);


                    _damageArrow.Draw(spriteBatch, drawLoc, sizeRec, new Color((int)(139.0f * _damageIndicator[i].fadeAmount), 0, 0, (int)(255.0f * _damageIndicator[i].fadeAmount)), ang, origin, .75f);
                    i++;
                }

                if (!LocalPlayer.Dead && !LocalPlayer.ShoulderedAnimationPlaying && _game.GameScreen.FPSViewEnabled == true)
                {
                    // Ticks dim as spread grows, from full brightness at 0 to half at 1.
                    Color imageColor = new Color((1.0f - InnaccuracyMultiplier) / 2.0f + .5f, (1.0f - InnaccuracyMultiplier) / 2.0f + .5f, (1.0f - InnaccuracyMultiplier) / 2.0f + .5f, (1.0f - InnaccuracyMultiplier) / 2.0f + .5f);
                    Angle fov = LocalPlayer.FPSCamera.FieldOfView;
                    Angle offset;
                    // While shouldering, the minimum lerps from the hip minimum to the shouldered
                    // minimum as the upper-body animation progresses. The offset then moves toward
                    // the shouldered maximum by InnaccuracyMultiplier.
                    if (LocalPlayer.Shouldering && !LocalPlayer.Reloading)
                    {
                        Angle min = Angle.Lerp(ActiveGun.MinInnaccuracy * this.CrosshairSizeMultiplier, ActiveGun.ShoulderedMinAccuracy, (LocalPlayer.Avatar.Animations[(int)Player.AnimChannels.Upper]).Progress);
                        offset = min + this.InnaccuracyMultiplier * (ActiveGun.ShoulderedMaxAccuracy - min);
                    }
                    else
                        offset = ActiveGun.MinInnaccuracy * this.CrosshairSizeMultiplier + this.InnaccuracyMultiplier * (ActiveGun.MaxInnaccuracy * this.CrosshairSizeMultiplier - ActiveGun.MinInnaccuracy * this.CrosshairSizeMultiplier);

                    // Converts the spread angle to screen pixels across a 1280-wide view: a 2°
                    // spread with a 60° field of view puts each tick about 43 pixels from center.
                    _crosshairTickDrawLocation = offset / fov * 1280;

                    // Four ticks: right and left, the left one shifted by 9 pixels, then up and
                    // down rotated 90°.
                    spriteBatch.Draw(_crosshairTick, new Vector2(safeArea.Center.X + (int)_crosshairTickDrawLocation, safeArea.Center.Y - 1), imageColor);
                    spriteBatch.Draw(_crosshairTick, new Vector2(safeArea.Center.X - (9 + (int)_crosshairTickDrawLocation), safeArea.Center.Y - 1), imageColor);

                    spriteBatch.Draw(_crosshairTick, new Vector2(safeArea.Center.X + 1, safeArea.Center.Y - 8 - (int)_crosshairTickDrawLocation), imageColor, Angle.FromDegrees(90), Vector2.Zero, 1, SpriteEffects.None, 0);
                    spriteBatch.Draw(_crosshairTick, new Vector2(safeArea.Center.X + 1, safeArea.Center.Y + (int)_crosshairTickDrawLocation + 1), imageColor, Angle.FromDegrees(90), Vector2.Zero, 1, SpriteEffects.None, 0);

                    // The hit marker stays solid for the first third of its 3 seconds, then fades:
                    // at 50%, 0.5 / 0.67 gives about 0.75.
                    if (HitTargetIndicatorTimer.Expired == false)
                    {
                        Color border = Color.White;
                        if (HitTargetIndicatorTimer.PercentComplete > .33)
                        {
                            float prog = (1.0f - HitTargetIndicatorTimer.PercentComplete) / .67f;
                            border = new Color(prog, prog, prog, prog);
                        }
                        _hitTargetIndicator.Draw(spriteBatch, new Vector2(safeArea.Center.X - _hitTargetIndicator.Width / 2, safeArea.Center.Y - _hitTargetIndicator.Height / 2), border);
                    }
                }

                // Overlay with UI
                killStreakManager.Draw(device, spriteBatch, gameTime);
                // Weapon icon at the safe-area bottom-left. The lethal and tactical grenade icons
                // stack to its right, each chosen by count minus 1.
                spriteBatch.Draw(ActiveGun.HUDsprite, new Vector2(safeArea.Left, safeArea.Bottom - ActiveGun.HUDsprite.Height), Color.White);
                if (NumberOfLethalGrenades > 0)
                {
                    spriteBatch.Draw(_hudLethalGrenadeSprites[NumberOfLethalGrenades - 1], new Vector2(safeArea.Left + ActiveGun.HUDsprite.Width, safeArea.Bottom - _hudLethalGrenadeSprites[NumberOfLethalGrenades - 1].Height * 2), Color.White);
                }

                if (NumberOfTacticalGrenades > 0)
                {
                    spriteBatch.Draw(_hudTacticalGrenadeSprites[NumberOfTacticalGrenades - 1], new Vector2(safeArea.Left + ActiveGun.HUDsprite.Width, safeArea.Bottom - _hudTacticalGrenadeSprites[NumberOfTacticalGrenades - 1].Height), Color.White);
                }

                // Ammo text as "clip/reserve", centered above the weapon icon.
                sbuilder.Length = 0;
                sbuilder.Concat(ActiveGun.RoundsInClip, 3);
                sbuilder.Append("/");
                sbuilder.Concat(ActiveGun.AmmoCount, 3);
                DrawingTools.DrawOutlinedText(spriteBatch, _game._medSpaceFont, sbuilder,
                    new Vector2(safeArea.Left + ActiveGun.HUDsprite.Width / 2 - _game._medSpaceFont.MeasureString(sbuilder).X / 2.0f, safeArea.Bottom - ActiveGun.HUDsprite.Height - _game._medSpaceFont.MeasureString(sbuilder).Y),
                    ALW2Colors.HUDBlueGray, Color.Black, 1);

                // The label sits where "Time Left: 88:88" would end at the right edge. Minutes are
                // right-aligned against a seconds slot the width of ":88", and seconds fill that
                // slot; "Jj" sets the text height.
                DrawingTools.DrawOutlinedText(spriteBatch, _game._medSpaceFont, "Time Left: ",
                    new Vector2(safeArea.Right - _game._medSpaceFont.MeasureString("Time Left: 88:88").X, safeArea.Bottom - _game._medSpaceFont.MeasureString("Jj").Y),
                    ALW2Colors.HUDDarkTeal, Color.Black, 1);
                sbuilder.Length = 0;
                sbuilder.Concat(_game.GameTimeLeft.Minutes, 2);

                float secondsWidth = _game._medSpaceFont.MeasureString(":88").X;
                DrawingTools.DrawOutlinedText(spriteBatch, _game._medSpaceFont, sbuilder,
                    new Vector2(safeArea.Right - (_game._medSpaceFont.MeasureString(sbuilder).X + secondsWidth), safeArea.Bottom - _game._medSpaceFont.MeasureString("Jj").Y),
                    ALW2Colors.HUDBlueGray, Color.Black, 1);

                sbuilder.Length = 0;
                sbuilder.Append(":");
                sbuilder.Concat(_game.GameTimeLeft.Seconds, 2);
                DrawingTools.DrawOutlinedText(spriteBatch, _game._medSpaceFont, sbuilder,
                    new Vector2(safeArea.Right - secondsWidth, safeArea.Bottom - _game._medSpaceFont.MeasureString("Jj").Y),
                    ALW2Colors.HUDBlueGray, Color.Black, 1);
            }

            DrawAcheivements(device, spriteBatch, gameTime);

            spriteBatch.End();

            // Minimap target drawn additively, centered at (1077, 147), and hidden while dead or
            // shouldering.
            if (!LocalPlayer.Dead && !LocalPlayer.Shouldering)
            {
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive);

                Texture2D img = _game.GameScreen._minimapTarget;
                Vector2 dr = new Vector2(1077, 147) - new Vector2(img.Width / 2, img.Height / 2);

                spriteBatch.Draw(img, dr, Color.White);
                spriteBatch.End();
            }

            base.OnDraw(device, spriteBatch, gameTime);
        }

        /// <summary>
        /// Casts the view ray against the level, then against the capsules of visible remote
        /// players. The nearest player within 20 units (40 with Marksman), if closer than the level
        /// hit, becomes the aim point and shows a nametag. It then advances guns, radar, timers,
        /// popup fades, health regeneration, the death delay, periodic saves and achievements.
        /// </summary>
        protected override void OnUpdate(DRARAVANGame game, GameTime gameTime)
        {
            Ray findLookAt = new Ray(LocalPlayer.FPSCamera.WorldPosition, LocalPlayer.FPSCamera.LocalToWorld.Forward);
            float? TargetLookCollision = AvatarLaserWars2Game.Instance.GameScreen._environment._collsion.CollidesWith(findLookAt);

            if (TargetLookCollision.HasValue == false)
            {
                _lookAtPoint = null;
            }
            else
            {
                _lookAtPoint = DRARAVAN.Drawing.DrawingTools.Compute(findLookAt, TargetLookCollision.Value);
            }

            float minScale = float.MaxValue;
            Player closestPlayer = null;
            for (int i = 0; i < _game.CurrentNetworkSession.AllGamers.Count; i++)
            {
                NetworkGamer gamer = _game.CurrentNetworkSession.AllGamers[i];
                if (gamer.Tag != null && gamer.IsLocal == false)
                {
                    Player p = (Player)gamer.Tag;
                    if (p.Visible == false)
                        continue;

                    Capsule cap = p.PlayerCapsule;

                    Nullable<float> distance, distance1;
                    // A positive result means the ray hit the capsule, and distance holds the
                    // nearer hit.
                    if ((DrawingTools.Intersects(findLookAt, cap, out distance, out distance1) > 0) && distance.Value < minScale)
                    {
                        minScale = distance.Value;
                        closestPlayer = p;
                    }
                }
            }

            int tolerance = 20;
            if (LocalPlayer.Perk == Perks.Marksman)
                tolerance *= 2;

            if (closestPlayer != null && Math.Abs(minScale) < tolerance)
            {
                if (TargetLookCollision.HasValue == false || TargetLookCollision.Value > minScale)
                {
                    _lookAtPoint = DRARAVAN.Drawing.DrawingTools.Compute(findLookAt, minScale);
                    closestPlayer.DrawNametag = true;
                }
            }

            ActiveGun.Update(gameTime);

            UpdateRadar(gameTime.ElapsedGameTime);
            LocalPlayer.UpdateGunEyePointCamera(GunEyePointCameraLocation);

            _game.PlayerStats.PlayTime += gameTime.ElapsedGameTime;

            // Each effect timer advances only while running. The shield's expiry clears Shielded
            // and broadcasts; the ECM's expiry plays a power-up sound.
            if (ArmorTimer.Expired == false)
            {
                ArmorTimer.Update(gameTime.ElapsedGameTime);
            }

            if (ShieldTimer.Expired == false)
            {
                ShieldTimer.Update(gameTime.ElapsedGameTime);
                if (ShieldTimer.Expired)
                {
                    LocalPlayer.Shielded = false;
                    _game.SendStateMessage = true;
                }
            }

            if (ReflectShotsTimer.Expired == false)
            {
                ReflectShotsTimer.Update(gameTime.ElapsedGameTime);
            }

            if (ECMGrenadeTimer.Expired == false)
            {
                ECMGrenadeTimer.Update(gameTime.ElapsedGameTime);
                if (ECMGrenadeTimer.Expired)
                {
                    SoundManager.Instance.PlayInstance("PowerUp");
                }
            }

            // A new hit restarts the marker's 3 seconds; otherwise the running timer advances.
            if (drawHitIndicator)
            {
                HitTargetIndicatorTimer.Reset();
                drawHitIndicator = false;
            }
            else if (HitTargetIndicatorTimer.Expired == false)
            {
                HitTargetIndicatorTimer.Update(gameTime.ElapsedGameTime);
            }

            // Fades in at 4 per second, reaching full in 0.25 seconds, until 1.75 seconds, then
            // fades out over the last 0.25 of the 2-second timer. On expiry the summed points and
            // text are cleared.
            if (drawPointsTimer.Expired == false)
            {
                TimeSpan e = drawPointsTimer.ElaspedTime;
                if (e.TotalSeconds < 1.75f)
                {
                    if (drawPointsTransparency < 1.0f)
                    {
                        drawPointsTransparency += (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
                    }
                }
                else
                {
                    drawPointsTransparency -= (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
                }

                drawPointsTransparency = MathHelper.Clamp(drawPointsTransparency, 0, 1.0f);
                drawPointsTimer.Update(gameTime.ElapsedGameTime);
            }
            else
            {
                pointsToDraw = 0;
                pointsToDrawString = "";
            }

            // Visible except between 3.25 and 3.75 seconds and after 7.0, with quarter-second
            // fades at each edge.
            if (drawLevelUpTimer.Expired == false)
            {
                TimeSpan e = drawLevelUpTimer.ElaspedTime;
                if (e.TotalSeconds < 3.25f || (e.TotalSeconds > 3.75 && e.TotalSeconds < 7.00f))
                {
                    if (drawLevelUpTransparency < 1.0f)
                    {
                        drawLevelUpTransparency += (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
                    }
                }
                else
                {
                    if (drawLevelUpTransparency > 0.0f)
                    {
                        drawLevelUpTransparency -= (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
                    }
                }

                drawLevelUpTransparency = MathHelper.Clamp(drawLevelUpTransparency, 0, 1.0f);
                drawLevelUpTimer.Update(gameTime.ElapsedGameTime);
            }

            // After 3 seconds without damage, health 0.4 refills at 0.75 per second in 0.8
            // seconds. Reaching full clears the attacker list and stops the breathing cue.
            if (LocalPlayer.Dead == false)
            {
                HealthRecoverTimer.Update(gameTime.ElapsedGameTime);
                if (PlayerHealth < MaxHealth && HealthRecoverTimer.Expired)
                {
                    PlayerHealth += HealthRecoverRate * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (PlayerHealth >= MaxHealth)
                    {
                        PlayerHealth = MaxHealth;
                        playersThatHitMe.Clear();
                        if (_breathCue != null && _breathCue.IsPlaying)
                        {
                            StopBreathing();
                        }
                    }
                }
            }
            else
            {
                // After the 3-second delay, ShowSummaryScreen is called on every update while the
                // player stays dead.
                if (DeathTransitionTimer.Expired)
                {
                    _game.GameScreen.ShowSummaryScreen();
                }
                else
                {
                    DeathTransitionTimer.Update(gameTime.ElapsedGameTime);
                }
            }

            // only save every 2 minutes
            _periodicSaveTimer.Update(gameTime.ElapsedGameTime);
            // Reset before saving, so the next save comes two minutes after this one.
            if (_periodicSaveTimer.Expired)
            {
                _periodicSaveTimer.Reset();
                _game.SaveData();
            }

            UpdateAcheivements(gameTime);

            base.OnUpdate(game, gameTime);
        }
    }
}
