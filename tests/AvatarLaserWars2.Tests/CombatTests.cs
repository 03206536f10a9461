/*
 * Drives the running game from the test thread to check combat. Each test opens an arena or a
 * Practice match with a chosen loadout. Where it needs an opponent, it joins a second in-process
 * gamer. It then sends key presses and asserts on guns, HUD state, sound cues, grenades, points
 * and the messages that gamer receives. The constructor subscribes to the cue event and saves the
 * player's points and killstreaks. Dispose unsubscribes, disposes any joined gamer and puts back
 * the loadout and saved values, so the next test starts from the same stats in the one shared
 * game. When an opponent is needed, Join is called after NewMatch or ToArena, since it reads the
 * HUD and local player of a match already running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DRARAVAN.Audio;
using DRARAVAN.Avatars;
using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.AvatarLaserWars2.Weapons;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Net;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace AvatarLaserWars2.Tests
{
    /// <summary>
    /// Placed in the Game collection with the other classes that drive the one shared game
    /// instance.
    /// </summary>
    [Collection("Game")]
    public class CombatTests : IDisposable
    {
        /// <summary>
        /// The fixture starts the game once, and every test reuses it, so each test must leave the
        /// game usable.
        /// </summary>
        GameFixture F = GameFixture.Shared;
        /// <summary>
        /// Cue names heard since this instance was created; xUnit makes a new instance per test, so
        /// the list covers only the current test.
        /// </summary>
        List<string> _cues = new List<string>();
        /// <summary>
        /// Null until Join runs; Dispose closes its session.
        /// </summary>
        Remote _tester;
        int _points;
        List<KillStreaks> _killstreaks;

        public CombatTests()
        {
            SoundManager.Instance.CueStarted += Heard;
            _points = F.Game.PlayerStats.TotalGamePoints;
            // ToList takes a copy, so later changes to the stats' list cannot alter what Dispose
            // puts back.
            _killstreaks = F.Game.PlayerStats.KillstreaksList.ToList();
        }

        public void Dispose()
        {
            // Unsubscribes first, because the sound manager outlives this instance and would
            // otherwise keep adding cues to a finished test's list.
            SoundManager.Instance.CueStarted -= Heard;
            // Tests that never call Join leave this null.
            _tester?.Dispose();
            ALW2PlayerStats stats = F.Game.PlayerStats;
            // Back to the loadout NewMatch uses by default.
            stats.PrimaryWeapon = GunID.AssaultRifle;
            stats.LethalGrenade = GrenadeTypes.Normal;
            stats.TacticalGrenade = GrenadeTypes.None;
            stats.TotalGamePoints = _points;
            stats.KillstreaksList = _killstreaks;
        }

        void Heard(string cue)
        {
            // Locked because cues may be reported from the game thread while a test reads the
            // list.
            lock (_cues)
                _cues.Add(cue);
        }

        bool WasHeard(string cue)
        {
            lock (_cues)
                return _cues.Contains(cue);
        }

        Player Me { get { return F.Game.LocalPlayer; } }
        InGameHUD Hud { get { return F.Game.GameScreen.HUD; } }
        /// <summary>
        /// Runs the scene query on the game thread and copies it, so the children list is not read
        /// while an update changes it.
        /// </summary>
        List<T> InScene<T>() { return F.OnGame(() => Me.Scene.Children.OfType<T>().ToList()); }

        /// <summary>
        /// Reads a private instance field by reflection; a wrong name makes GetField return null
        /// and the call throw.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>A new Practice match for a Commander with this loadout, chosen as the equip screens leave it, spawned.</summary>
        InGameHUD NewMatch(GunID primary = GunID.AssaultRifle, GrenadeTypes lethal = GrenadeTypes.Normal, GrenadeTypes tactical = GrenadeTypes.None)
        {
            // The loadout is written at the main menu, before ToArena starts the match that uses
            // it.
            F.ToMainMenu();
            ALW2PlayerStats stats = F.Game.PlayerStats;
            stats.TotalGamePoints = 268200;
            stats.PrimaryWeapon = primary;
            stats.LethalGrenade = lethal;
            stats.TacticalGrenade = tactical;
            return F.ToArena();
        }

        /// <summary>Once the local player is back to full health, joins the second gamer this far in front of them, facing them.</summary>
        Remote Join(float ahead)
        {
            // Waits up to ten seconds for full health, so damage from earlier in the test does not
            // skew later checks.
            F.WaitFor(() => Hud.PlayerHealth == 1, 10);
            _tester = F.Join("Tester");
            _tester.Stand(ahead);
            // F.Join returns once the game has made a player; this also waits for that player to
            // be visible.
            F.WaitFor(() => Opponent != null && Opponent.Visible);
            return _tester;
        }

        /// <summary>The second gamer as the game sees it.</summary>
        Player Opponent
        {
            get { return _tester.InGame; }
        }

        /// <summary>What the HUD has drawn in this part of the screen, read back after its next frame.</summary>
        Color[] Drawn(Rectangle area)
        {
            // One colour per pixel of the area; for a 320 by 160 panel, that is 51,200 entries.
            Color[] pixels = new Color[area.Width * area.Height];
            bool done = false;
            InGameHUD hud = Hud;
            // Declared before it is assigned, so the handler can refer to itself and unsubscribe.
            EventHandler<DrawEventArgs> grab = null;
            grab = delegate(object sender, DrawEventArgs e)
            {
                // Removing itself first means only one frame's back buffer is read.
                hud.AfterDraw -= grab;
                e.Device.GetBackBufferData(area, pixels, 0, pixels.Length);
                done = true;
            };
            hud.AfterDraw += grab;
            // Blocks until the game thread has run the handler and filled the array.
            F.WaitFor(() => done);
            return pixels;
        }


        [Fact]
        public void G7_G8_H1_H4_FiringSpendsTheClipShownWidensTheCrosshairAndAnEmptyClipOrXReloads()
        {
            NewMatch();
            GunClass gun = Hud.ActiveGun;
            int fired = F.Game.PlayerStats.AssaultRifleShotsFired;
            // Lets the crosshair settle, so still is its resting spread.
            F.Frames(10);
            float still = Hud.CrosshairTickDrawLocation;
            // The lower-left panel is read before and after a shot; it must contain bluish pixels
            // and must change once a round is spent.
            Rectangle panel = new Rectangle(0, 560, 320, 160);
            Color[] full = Drawn(panel);
            Assert.Contains(full, c => c.B > 100);
            // Holding Up for ten frames pitches the view up, so the shot is aimed at the sky.
            F.Hold(Keys.Up);
            F.Frames(10);
            F.Release(Keys.Up);
            Vector3 looking = F.OnGame(() => Me.FPSCamera.LocalToWorld.Forward);
            F.Press(Keys.F);
            // Press holds F for two frames, so the automatic rifle spends one to three of its 30
            // rounds, leaving 27 to 29.
            Assert.InRange(gun.RoundsInClip, 27, 29);
            // Aimed at the sky, where the view hits nothing, the bolt still flies the way the player looks.
            Assert.True(Vector3.Dot(Vector3.Transform(Vector3.Forward, InScene<Bullet>().First().LocalRotation), looking) > 0.99f);
            F.OnGame(() => Me.TorsoPitch = DRARAVAN.Angle.Zero);
            Assert.NotEqual(full, Drawn(panel));
            Assert.True(WasHeard("GunShot3"));
            // The counter rises by the rounds spent; with 28 left, it grows by 2.
            Assert.Equal(fired + 30 - gun.RoundsInClip, F.Game.PlayerStats.AssaultRifleShotsFired);

            F.Hold(Keys.F);
            F.Frames(1);
            // One frame of sustained fire must more than double the resting crosshair spread.
            Assert.True(Hud.CrosshairTickDrawLocation > still * 2);
            // Holding fire until the clip is empty must start a reload without pressing R.
            F.WaitFor(() => gun.RoundsInClip == 0);
            F.Release(Keys.F);
            Assert.True(Me.Reloading);
            F.WaitFor(() => !Me.Reloading);
            // After the automatic reload, the clip is full at 30 with 90 left in reserve.
            Assert.Equal(new[] { 30, 90 }, new[] { gun.RoundsInClip, gun.AmmoCount });
            Assert.True(WasHeard("AirRelease") && WasHeard("AssaultReload"));

            F.Press(Keys.F);
            F.Press(Keys.R);
            Assert.True(Me.Reloading);
            F.WaitFor(() => !Me.Reloading);
            Assert.Equal(30, gun.RoundsInClip);
            // R refills the clip from reserve, so the reserve drops by the one to three rounds
            // just fired, from 90 to 87 to 89.
            Assert.InRange(gun.AmmoCount, 87, 89);
            // The spread must fall back to within one unit of its resting value.
            F.WaitFor(() => Hud.CrosshairTickDrawLocation < still + 1);
        }

        [Theory]
        [InlineData(GunID.AssaultRifle, "GunShot3", 1)]
        [InlineData(GunID.Pistol, "GunShot4", 1)]
        [InlineData(GunID.Shotgun, "GunShot3", 5)]
        [InlineData(GunID.Sniper, "GunShot1", 1)]
        [InlineData(GunID.SMG, "GunShot2", 1)]
        [InlineData(GunID.LightMachineGun, "GunShot2", 1)]
        public void G7a_G7f_H4_EachGunAimedFiresItsBoltsWithItsCueAndHitsTheGamerAhead(GunID id, string cue, int bolts)
        {
            NewMatch(id);
            GunClass gun = Hud.ActiveGun;
            Assert.Equal(id, gun.ID);
            Assert.Same(gun, Me.CurrentGun);
            Assert.NotNull(gun.HUDsprite);
            Join(2);
            // V shoulders the gun; firing waits until the aim animation plays and the fire-rate
            // timer has expired, so the first F fires at once.
            F.Hold(Keys.V);
            F.WaitFor(() => Me.ShoulderedAnimationPlaying && Hud.ActiveGun.FireRateTimer.Expired);
            int most = 0;
            // Runs on the game thread each update and records the most Bullet objects alive at
            // once.
            EventHandler<UpdateEventArgs> count = delegate { most = Math.Max(most, Me.Scene.Children.OfType<Bullet>().Count()); };
            F.Game.ScreenManager.Updating += count;
            // The finally removes the counter and releases V even if the wait times out.
            try
            {
                F.Hold(Keys.F);
                F.Release(Keys.F);
                F.WaitFor(() => _tester.Got<PlayerHitMessage>().Count > 0);
                F.Frames(3);
            }
            finally
            {
                F.Game.ScreenManager.Updating -= count;
                F.Release(Keys.V);
            }
            // Rounds spent from the clip give the number of shots fired.
            int shots = gun.ClipCapacity - gun.RoundsInClip;
            // Hold and Release keep F down for four frames, so an automatic gun may fire up to
            // three shots; others fire one.
            Assert.InRange(shots, 1, gun.Automatic ? 3 : 1);
            Assert.True(WasHeard(cue));
            // For the shotgun, one shot must show at least 5 bolts, and at most 5 per shot fired.
            Assert.InRange(most, bolts, bolts * shots);
            // Every hit the opponent reports must name this gun as its source.
            Assert.All(_tester.Got<PlayerHitMessage>(), hit => Assert.Same(gun, hit.GunFiredFrom));
        }

        [Fact]
        public void G9_G9a_AimingTheSniperZoomsThroughItsScopeWhichHidesTheHands()
        {
            NewMatch(GunID.Sniper);
            F.Hold(Keys.V);
            Assert.True(Me.Shouldering);
            F.WaitFor(() => Me.ShoulderedAnimationPlaying);
            F.Frames(2);
            // The scope's field of view is 73 divided by 2.5, or 29.2 degrees, checked to one
            // decimal place.
            Assert.Equal(73 / 2.5, Me.FPSCamera.FieldOfView.Degrees, 1);
            Assert.Equal(45, Me.AvatarHandsCamera.FieldOfView.Degrees, 1);
            Assert.False(Me.Avatar.Visible);
            F.Release(Keys.V);
            // Letting go must restore the hands and a field of view back near 73 degrees.
            F.WaitFor(() => !Me.Shouldering && Me.Avatar.Visible && Me.FPSCamera.FieldOfView.Degrees > 72.9);
        }

        [Fact]
        public void G10_YPutsTheGunAwayAndRaisesTheOtherTellingTheOthers()
        {
            InGameHUD hud = F.ToArena();
            Join(5);
            GunClass before = hud.ActiveGun;
            // Counts the switch messages already received, so exactly one more is expected.
            int told = _tester.GotNames().Count(n => n == "ChangeGunMessage");
            F.Press(Keys.Q);
            Assert.True(Me.SwitchGuns);
            F.WaitFor(() => !Me.SwitchGuns);
            Assert.NotSame(before, hud.ActiveGun);
            Assert.Contains(hud.ActiveGun, hud.PlayersGuns);
            Assert.Same(hud.ActiveGun, Me.CurrentGun);
            F.WaitFor(() => _tester.GotNames().Count(n => n == "ChangeGunMessage") == told + 1);
            // A second switch must bring back the first gun.
            F.Press(Keys.Q);
            F.WaitFor(() => !Me.SwitchGuns);
            Assert.Same(before, hud.ActiveGun);
        }

        [Fact]
        public void G11_H2_MeleeStrikesTheGamerWithinReachForTenPoints()
        {
            F.ToArena();
            // Waits until no reload or gun switch is still under way before the melee.
            F.WaitFor(() => !Me.Reloading && !Me.SwitchGuns);
            // A distance of zero places the opponent on the player, within melee reach.
            Join(0);
            ALW2PlayerStats stats = F.Game.PlayerStats;
            int points = Me.Points, melees = stats.Melees, hits = stats.MeleeHits;
            F.Press(Keys.C);
            F.WaitFor(() => _tester.Got<PlayerHitMeleeMessage>().Count == 1);
            // A melee hit pays 10 points.
            Assert.Equal(points + 10, Me.Points);
            Assert.Equal(new[] { melees + 1, hits + 1 }, new[] { stats.Melees, stats.MeleeHits });
            Assert.True(WasHeard("Hit"));
            // A running hit-indicator timer shows the HUD marked the hit.
            Assert.False(Field<DRARAVAN.Timers.OneShotTimer>(Hud, "HitTargetIndicatorTimer").Expired);
        }

        [Theory]
        [InlineData(GrenadeTypes.Normal)]
        [InlineData(GrenadeTypes.Sticky)]
        [InlineData(GrenadeTypes.ZeroGrav)]
        public void G12_RBCooksAndThrowsEachLethalGrenadeWhichGoesOff(GrenadeTypes type)
        {
            NewMatch(lethal: type);
            int thrown = F.Game.PlayerStats.GrenadesThrown;
            // Holding G cooks the grenade, which sits in the left hand with the chosen type.
            F.Hold(Keys.G);
            Assert.True(Me.PlayGrenadeAnim);
            Assert.Equal(type, F.OnGame(() => Me.LeftHand.Children.OfType<Grenade>().Single().GrenadeType));
            F.Frames(3);
            Assert.True(WasHeard("GrenadeArm"));
            F.Release(Keys.G);
            Grenade g = null;
            // g is assigned inside the condition, so it holds the first grenade found in the
            // scene.
            F.WaitFor(() => (g = InScene<Grenade>().FirstOrDefault()) != null);
            Assert.Equal(type, g.GrenadeType);
            Assert.Equal(thrown + 1, F.Game.PlayerStats.GrenadesThrown);
            // The starting height lets the zero-gravity case check that the grenade does not fall.
            float y = g.LocalPosition.Y;
            // Each lethal kind is checked by its own behaviour: a normal grenade bounces, a sticky
            // one stops with no gravity and near-zero speed, and a zero-gravity one holds its
            // height for five frames.
            if (type == GrenadeTypes.Normal)
                F.WaitFor(() => WasHeard("Ricochet"));
            if (type == GrenadeTypes.Sticky)
                F.WaitFor(() => g.Gravity == Vector3.Zero && g.GrenadePhysics.WorldVelocity.Length() < 0.01f);
            if (type == GrenadeTypes.ZeroGrav)
            {
                F.Frames(5);
                Assert.True(g.LocalPosition.Y >= y);
            }
            // A null parent means the grenade was removed from the scene once it went off.
            F.WaitFor(() => g.Parent == null);
            Assert.True(WasHeard("grenadeBlast"));
        }

        /// <summary>Tactical grenades thrown at one's own feet: flash and concussion reach their thrower (for half as long), ECM spares them.</summary>
        [Theory]
        [InlineData(GrenadeTypes.Flash, "EarRing")]
        [InlineData(GrenadeTypes.Concussion, "grenadeBlast")]
        [InlineData(GrenadeTypes.Smoke, "grenadeBlast")]
        [InlineData(GrenadeTypes.Spawn, "RadarBeep")]
        [InlineData(GrenadeTypes.ECM, "Emp")]
        public void G13_LBThrowsEachTacticalGrenade(GrenadeTypes type, string cue)
        {
            NewMatch(tactical: type);
            // Pitching the view below −60 degrees throws the grenade at the player's own feet.
            F.Hold(Keys.Down);
            F.WaitFor(() => Me.TorsoPitch.Degrees < -60);
            F.Release(Keys.Down);
            F.Press(Keys.E);
            Grenade g = null;
            F.WaitFor(() => (g = InScene<Grenade>().FirstOrDefault()) != null);
            Assert.Equal(type, g.GrenadeType);
            F.WaitFor(() => WasHeard(cue), 15);
            // The spawn grenade stays in the scene as a spawn point instead of being removed.
            if (type == GrenadeTypes.Spawn)
                Assert.True(((SpawnPointGrenade)g).SpawnPointReady);
            else
                F.WaitFor(() => g.Parent == null);
            // Only flash starts the flash timer and only concussion starts the concussion timer;
            // an ECM grenade never starts the HUD's ECM timer for its thrower.
            Assert.Equal(type == GrenadeTypes.Flash, !Me.FlashTimer.Expired);
            Assert.Equal(type == GrenadeTypes.Concussion, !Me.ConcussionTimer.Expired);
            Assert.True(Hud.ECMGrenadeTimer.Expired);
            Assert.Equal(1, Hud.PlayerHealth);
            if (type == GrenadeTypes.Flash || type == GrenadeTypes.Concussion)
                Assert.Equal(4, (type == GrenadeTypes.Flash ? Me.FlashTimer : Me.ConcussionTimer).MaxTime.TotalSeconds);
            if (type == GrenadeTypes.Smoke)
                Assert.NotEmpty(InScene<ParticleEmitter>());
        }

        [Fact]
        public void G14_H3_HitsHurtHealthComesBackAndThreeHitsTagThePlayerWhoRespawns()
        {
            F.ToArena();
            Join(5);
            Rectangle sky = new Rectangle(600, 100, 80, 40);
            // Average red of a patch of sky, taken as a baseline before the hit.
            double red = Drawn(sky).Average(c => c.R);
            F.OnGame(() => _tester.Shoot(false));
            F.WaitFor(() => Hud.PlayerHealth < 1);
            // One hit leaves two thirds of full health, so three more hits from full health reach
            // zero.
            Assert.Equal(2 / 3f, Hud.PlayerHealth, 3);
            // After the hit, average red must rise by more than 10.
            Assert.True(Drawn(sky).Average(c => c.R) > red + 10);
            Assert.True(WasHeard("GunShot4") && WasHeard("Hit") && WasHeard("Breath"));
            F.WaitFor(() => WasHeard("Splat"));
            Assert.NotEmpty(Field<System.Collections.IList>(Hud, "_damageIndicator"));
            F.WaitFor(() => Hud.PlayerHealth == 1, 10);

            int deaths = Me.Deaths;
            // Three hits from full health take it from 1 to 2/3, 1/3, then 0.
            F.OnGame(() => { _tester.Shoot(false); _tester.Shoot(false); _tester.Shoot(false); });
            F.WaitFor(() => Me.Dead);
            Assert.Equal(deaths + 1, Me.Deaths);
            Assert.True(WasHeard("Fall"));
            Assert.Equal(GameState.ReadyToRespawn, F.Game.CurrentGameState);
            F.WaitFor(() => _tester.Got<PlayerKilledMessage>().Count == 1);
            byte id = _tester.Gamer.Id;
            // The kill report lists the shooter's id once for each of the three hits.
            Assert.Equal(new[] { id, id, id }, _tester.Got<PlayerKilledMessage>()[0].HitFromGamerIDs);
            // The game pays the shooter once for each hit: 1 earlier plus 3 here makes 4 payment
            // messages.
            Assert.Equal(4, _tester.GotNames().Count(n => n == "AddPlayerShotPointsMessage"));
        }

        [Fact]
        public void G15_H2_H6_H12_HitsOnTheSpottedGamerAheadItsTagAndGrenadeHitsEarnPoints()
        {
            F.ToArena();
            Join(2);
            // Shots score only once the opponent is spotted, shown by its nametag being drawn.
            F.WaitFor(() => Opponent.DrawNametag);
            int points = Me.Points, kills = Me.Kills;
            F.Hold(Keys.V);
            F.WaitFor(() => Me.ShoulderedAnimationPlaying && Hud.ActiveGun.FireRateTimer.Expired);
            F.Press(Keys.F);
            F.Release(Keys.V);
            F.WaitFor(() => _tester.Got<PlayerHitMessage>().Count > 0);
            F.Frames(5);
            List<PlayerHitMessage> hits = _tester.Got<PlayerHitMessage>();
            // Each hit is worth 10, or 20 as a headshot; one body hit earns 10.
            int earned = hits.Sum(h => h.Headshot ? 20 : 10);
            F.WaitFor(() => Me.Points == points + earned);
            Assert.False(Field<DRARAVAN.Timers.OneShotTimer>(Hud, "HitTargetIndicatorTimer").Expired);
            Assert.Equal(earned, Field<int>(Hud, "pointsToDraw"));
            Assert.Equal(hits.Any(h => h.Headshot) ? "Headshot" : "", Field<string>(Hud, "pointsToDrawString"));

            byte me = F.Game.MyNetworkGamer.Id;
            // The opponent reports its tag with the local id repeated once for each hit it took.
            F.OnGame(() => _tester.Die(Enumerable.Repeat(me, hits.Count).ToArray()));
            F.WaitFor(() => Me.Kills == kills + 1);
            // A tag adds 100 to the points earned for the hits.
            Assert.Equal(points + earned + 100, Me.Points);
            Assert.Equal("Tag", Field<string>(Hud, "pointsToDrawString"));
            F.WaitFor(() => _tester.Got<BroadcastTextMessage>().Any(m => m.Message == F.Game.MyNetworkGamer.Gamertag + " Tagged Tester With A X15 PL Assault Rifle"));

            int grenadeHits = F.Game.PlayerStats.GrenadePlayerHits;
            // A grenade hit on the opponent adds 10 more, making 110 above the hits' points.
            F.OnGame(() => GrenadeHitPlayerMessage.Send(_tester.Gamer, _tester.Host, GrenadeTypes.Normal));
            F.WaitFor(() => Me.Points == points + earned + 110);
            Assert.Equal(grenadeHits + 1, F.Game.PlayerStats.GrenadePlayerHits);
        }

        [Fact]
        public void AHeadshotDoublesTheDamageOfTheGunFiredFrom()
        {
            F.ToArena();
            Join(5);
            // The opponent switches to the sniper, so its hit uses that gun's damage.
            F.OnGame(() => Remote.Send("ChangeGunMessage", _tester.Gamer, GunID.Sniper));
            F.WaitFor(() => Opponent.CurrentGun.ID == GunID.Sniper);
            F.OnGame(() => _tester.Shoot(true));
            F.WaitFor(() => Hud.PlayerHealth < 1);
            // The headshot takes 2/3 of full health, leaving 1/3.
            Assert.Equal(1 - 2 / 3f, Hud.PlayerHealth, 3);
        }

        [Fact]
        public void AnAssistPaysTenForEachOfYourHitsOnAGamerTaggedByAnotherAndAFallPaysNobody()
        {
            F.ToArena();
            Join(5);
            byte me = F.Game.MyNetworkGamer.Id;
            int points = Me.Points, kills = Me.Kills, assists = Me.Assists;
            // A report with no ids is a fall, and must pay nobody.
            F.OnGame(() => _tester.Die());
            // Two hits by the local player, with the tag credited to another id, give an assist at
            // 10 per hit: 2 × 10 = 20, and no kill.
            F.OnGame(() => _tester.Die(me, me, 9));
            F.WaitFor(() => Me.Assists == assists + 1);
            Assert.Equal(points + 20, Me.Points);
            Assert.Equal(kills, Me.Kills);
            Assert.Equal("Assist", Field<string>(Hud, "pointsToDrawString"));
        }

        [Fact]
        public void TeammatesAreSparedShotsAndLethalGrenadesAndFlashedForHalfAsLong()
        {
            F.ToArena();
            Join(2);
            // Puts the opponent on the local player's team before anything is fired.
            F.OnGame(() => PlayerTeamMessage.Send(_tester.Gamer, Me.Team));
            F.WaitFor(() => Opponent.Team == Me.Team);
            F.Hold(Keys.V);
            F.WaitFor(() => Me.ShoulderedAnimationPlaying && Hud.ActiveGun.FireRateTimer.Expired);
            F.Press(Keys.F);
            F.Release(Keys.V);
            // Waits for every bolt to leave the scene, then checks that none was reported as a
            // hit.
            F.WaitFor(() => InScene<Bullet>().Count == 0);
            Assert.Empty(_tester.Got<PlayerHitMessage>());

            Vector3 head = Me.LocalPosition + Vector3.Up;
            F.OnGame(() => _tester.Grenade(GrenadeTypes.Normal, head));
            F.OnGame(() => _tester.Grenade(GrenadeTypes.Flash, head));
            F.WaitFor(() => !Me.FlashTimer.Expired);
            Assert.Equal(4, Me.FlashTimer.MaxTime.TotalSeconds);
            // The lethal grenade at the player's head does no damage, and the flash lasts 4
            // seconds instead of 8.
            Assert.Equal(1, Hud.PlayerHealth);
        }

        [Fact]
        public void AnEnemyGrenadeActsOnThePlayerByKindWithinItsReach()
        {
            F.ToArena();
            // The opponent stands 20 ahead, away from where the grenades go off.
            Join(20);
            Vector3 head = Me.LocalPosition + Vector3.Up, ahead = Vector3.Transform(Vector3.Forward, Me.LocalRotation);
            F.OnGame(() => _tester.Grenade(GrenadeTypes.Normal, head + ahead * 12));
            F.OnGame(() => _tester.Grenade(GrenadeTypes.Smoke, head + ahead * 2));
            F.OnGame(() => _tester.Grenade(GrenadeTypes.Normal, head + ahead * 8));
            // Only the normal grenade 8 ahead hits; the one 12 ahead is out of reach, and smoke is
            // never reported as a hit.
            F.WaitFor(() => _tester.Got<GrenadeHitPlayerMessage>().Count == 1);
            Assert.Equal(GrenadeTypes.Normal, _tester.Got<GrenadeHitPlayerMessage>()[0].GrenadeType);
            // At 8 units, health becomes 1 − 2 × (1 − 8/10) = 0.6.
            Assert.Equal(1 - 2 * (1 - 8 / 10f), Hud.PlayerHealth, 3);

            // Flash still reaches the player from 15 units and concussion from 5; both last 8
            // seconds, and the ECM starts the HUD's timer.
            F.OnGame(() => _tester.Grenade(GrenadeTypes.Flash, head + ahead * 15));
            F.OnGame(() => _tester.Grenade(GrenadeTypes.Concussion, head + ahead * 5));
            F.OnGame(() => _tester.Grenade(GrenadeTypes.ECM, head + ahead * 5));
            F.WaitFor(() => !Hud.ECMGrenadeTimer.Expired);
            Assert.Equal(8, Me.FlashTimer.MaxTime.TotalSeconds);
            // When checked, 3 to 4 seconds of the 8-second flash are still left.
            Assert.InRange((Me.FlashTimer.MaxTime - Me.FlashTimer.ElaspedTime).TotalSeconds, 3, 4);
            Assert.Equal(8, Me.ConcussionTimer.MaxTime.TotalSeconds);
            Assert.True(WasHeard("EarRing") && WasHeard("PowerDown"));
        }

        [Fact]
        public void K9_TheShieldKillstreakStopsDamageTillAnECMTakesItDownAndArmorHalvesIt()
        {
            NewMatch();
            Join(5);
            F.OnGame(() =>
            {
                // Armor is queued before Shield, so the first L deploys armor and the second
                // deploys the shield.
                Hud.killStreakManager.AddKillStreak(KillStreaks.Armor);
                Hud.killStreakManager.AddKillStreak(KillStreaks.Shield);
            });
            // Four tags are reported before the first killstreak is used.
            _tester.TaggedBy(4);
            F.Press(Keys.L);
            Assert.False(Hud.ArmorTimer.Expired);
            F.OnGame(() => _tester.Shoot(false));
            F.WaitFor(() => Hud.PlayerHealth < 1);
            // Armor halves a one-third hit to 1/6, leaving 5/6.
            Assert.Equal(1 - 1 / 6f, Hud.PlayerHealth, 3);

            _tester.TaggedBy();
            F.Press(Keys.L);
            Assert.True(Me.Shielded);
            Assert.True(WasHeard("KillStreakDeploy") && WasHeard("Sparks"));
            F.WaitFor(() => Hud.PlayerHealth == 1, 10);
            int paid = _tester.GotNames().Count(n => n == "AddPlayerShotPointsMessage");
            F.OnGame(() => _tester.Shoot(false));
            F.Frames(5);
            Assert.Equal(1, Hud.PlayerHealth);
            // While shielded, a shot neither hurts nor leads to a payment message to the shooter.
            Assert.Equal(paid, _tester.GotNames().Count(n => n == "AddPlayerShotPointsMessage"));

            // An ECM grenade at the player's head must remove the shield and be reported as an ECM
            // hit.
            F.OnGame(() => _tester.Grenade(GrenadeTypes.ECM, Me.LocalPosition + Vector3.Up));
            F.WaitFor(() => !Me.Shielded);
            F.WaitFor(() => _tester.Got<GrenadeHitPlayerMessage>().Any(m => m.GrenadeType == GrenadeTypes.ECM));
        }

        [Fact]
        public void AMeleeFromTheFrontHurtsHalfAndFromBehindTags()
        {
            F.ToArena();
            Join(1);
            int deaths = F.Game.PlayerStats.MeleeDeaths;
            F.OnGame(() => PlayerHitMeleeMessage.Send(_tester.Gamer, _tester.Host));
            F.WaitFor(() => Hud.PlayerHealth < 1);
            // A melee from the front halves health.
            Assert.Equal(0.5f, Hud.PlayerHealth, 3);
            // Moves the opponent one unit behind the player; the next frames carry that position
            // to the game in its state updates.
            F.OnGame(() => _tester.Player.LocalPosition = Me.LocalPosition - Vector3.Transform(Vector3.Forward, Me.LocalRotation));
            F.Frames(3);
            F.OnGame(() => PlayerHitMeleeMessage.Send(_tester.Gamer, _tester.Host));
            F.WaitFor(() => Me.Dead);
            // The tag from behind is counted as a melee death and reported with the melee weapon.
            Assert.Equal(deaths + 1, F.Game.PlayerStats.MeleeDeaths);
            F.WaitFor(() => _tester.Got<PlayerKilledMessage>().Any(m => m.KilledByWeapon == AllWeaponTypes.Melee));
        }

        [Fact]
        public void TheShotgunReloadsOneShellACycle()
        {
            InGameHUD hud = NewMatch(GunID.Shotgun);
            GunClass gun = hud.ActiveGun;
            for (int i = 0; i < 2; i++)
            {
                F.WaitFor(() => gun.FireRateTimer.Expired);
                F.Press(Keys.F);
            }
            // Two shots take the six-shell clip to 4.
            Assert.Equal(4, gun.RoundsInClip);
            F.Press(Keys.R);
            // The clip reaches 5 while still reloading, so shells go in one at a time.
            F.WaitFor(() => gun.RoundsInClip == 5);
            Assert.True(Me.Reloading);
            F.WaitFor(() => !Me.Reloading);
            // Both spent shells are replaced from reserve, leaving 6 in the clip and 22 in
            // reserve.
            Assert.Equal(new[] { 6, 22 }, new[] { gun.RoundsInClip, gun.AmmoCount });
            Assert.True(WasHeard("Reload"));
            // AirRelease, heard on the rifle's empty-clip reload, must not play for the shotgun.
            Assert.False(WasHeard("AirRelease"));
        }
    }
}
