/*
 * Drives the shared running game through key presses and direct state changes to check practice
 * play from end to end: spawning, movement, camera, jumping, the HUD console, post-processing, the
 * pause menu, the scoreboard and the round cycle. Every test works through GameFixture.Shared, so
 * each one starts by moving the game to a known screen with ToArena, ToSummary or ToMainMenu. Game
 * objects are changed inside F.OnGame, and results are read only after F.Frames or F.WaitFor has
 * given the game frames to act on those changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Timers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarLaserWars2.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection run one after another. That matters here because every
    /// class in it drives the one shared game.
    /// </summary>
    [Collection("Game")]
    public class PracticeTests
    {
        /// <summary>
        /// All tests share this one game, so held keys or the current screen carry into the next
        /// test unless a test releases or resets them.
        /// </summary>
        GameFixture F = GameFixture.Shared;
        /// <summary>
        /// Read on every access, so the test sees the game's current local player rather than one
        /// cached before a screen change.
        /// </summary>
        Player Me { get { return F.Game.LocalPlayer; } }

        /// <summary>In the arena, freshly spawned at the first spawn point, looking down -Z.</summary>
        InGameHUD Spawned()
        {
            // Respawning after ToArena puts the player in a known place. The two frames let the
            // respawn take effect before callers read position or rotation.
            InGameHUD hud = F.ToArena();
            F.OnGame(() => hud.RespawnPlayer());
            F.Frames(2);
            return hud;
        }

        [Fact]
        public void F3_N3_N7_PracticeSpawnsThePlayerInTheArenaAndMainMenuLeavesTheMatch()
        {
            // Starts from the summary screen, where Space spawns the player. The wait needs both
            // the HUD on top and the Playing state.
            F.ToSummary();
            F.Press(Keys.Space);
            F.WaitFor(() => F.GameTop is InGameHUD && F.Game.CurrentGameState == GameState.Playing);
            Assert.True(F.Game.LocalPlayer.Visible);
            // Leaving through the main menu must also end the network session.
            F.ToMainMenu();
            Assert.Null(F.Game.CurrentNetworkSession);
        }

        [Fact]
        public void G1_I8_AfterDeathTheSpawnScreenOffersTheLoadoutAndSpawnPutsThePlayerBackOnASpawnPoint()
        {
            InGameHUD hud = F.ToArena();
            int deaths = Me.Deaths;
            // Moving the player twenty units below the floor causes a death with no rival present.
            // The wait then expects the summary screen on top.
            F.OnGame(() => Me.LocalPosition = new Vector3(0, -20, 0));
            F.WaitFor(() => Me.Dead && F.GameTop is SummaryScreen);
            Assert.Equal(deaths + 1, Me.Deaths);
            Assert.Equal(GameState.ReadyToRespawn, F.Game.CurrentGameState);
            // R opens the loadout screen, which is checked only by its type name. Back must then
            // return to the summary screen.
            F.Press(Keys.R);
            Assert.Equal("EquipScreenGroup", F.GameTop.GetType().Name);
            F.Press(Keys.Back);
            Assert.IsType<SummaryScreen>(F.GameTop);
            F.Press(Keys.Space);
            F.WaitFor(() => F.GameTop is InGameHUD);
            Assert.False(Me.Dead);
            Assert.Equal(GameState.Playing, F.Game.CurrentGameState);
            // A fresh spawn restores full health and places the player within half a unit of one
            // of the arena's spawn points.
            Assert.Equal(InGameHUD.MaxHealth, hud.PlayerHealth);
            Assert.Contains(F.Game.GameScreen._spawnPoints, p => Vector3.Distance(p.Position, Me.LocalPosition) < 0.5f);
        }

        [Fact]
        public void G2_G5_TheLeftStickWalksThePlayerOnTheFloorAndSprintIsFaster()
        {
            Spawned();
            Vector3 start = Me.LocalPosition;
            // W is held outside the try so the finally can release it even when an assertion
            // fails. A key left held would keep the player walking in later tests.
            F.Hold(Keys.W);
            try
            {
                F.Frames(2);
                // Walking speed is sampled after two frames of holding W. Sprint must then beat it
                // by half again: a walk of 4 needs a sprint above 6.
                float walk = Me.PlayerPhysics.LocalVelocity.Length();
                F.Hold(Keys.LeftShift);
                Assert.True(Me.Sprint);
                Assert.True(Me.PlayerPhysics.LocalVelocity.Length() > walk * 1.5f, walk + " " + Me.PlayerPhysics.LocalVelocity);
            }
            finally
            {
                F.Release(Keys.LeftShift);
                F.Release(Keys.W);
            }
            // Since the spawn faces -Z, walking must lower Z by more than one unit, and the player
            // must stay within 0.1 of floor height.
            Assert.True(start.Z - Me.LocalPosition.Z > 1, start + " " + Me.LocalPosition);
            Assert.InRange(Me.LocalPosition.Y, -0.1f, 0.1f);
        }

        [Fact]
        public void G3_G6_TheRightStickTurnsAndPitchesTheViewAndDPadDownHoldsTheFrontCamera()
        {
            Spawned();
            Quaternion facing = Me.LocalRotation;
            float pitch = Me.TorsoPitch.Degrees;
            // Left turns the view and Down pitches it. Both are released before the checks, which
            // only require the rotation and pitch to differ from the saved values.
            F.Hold(Keys.Left);
            F.Hold(Keys.Down);
            F.Release(Keys.Left);
            F.Release(Keys.Down);
            Assert.NotEqual(facing, Me.LocalRotation);
            Assert.NotEqual(pitch, Me.TorsoPitch.Degrees);

            // While K is held the game must leave the first-person view. One frame after release
            // it must be back in it.
            F.Hold(Keys.K);
            Assert.False(F.Game.GameScreen.FPSViewEnabled);
            F.Release(Keys.K);
            F.Frames(1);
            Assert.True(F.Game.GameScreen.FPSViewEnabled);
        }

        [Fact]
        public void G4_SpaceJumpsAndThePlayerLandsOnTheFloor()
        {
            Spawned();
            float top = Me.LocalPosition.Y;
            F.Press(Keys.Space);
            // The predicate also tracks the highest Y seen. It passes only after the player has
            // risen above 0.3 and then touched the floor again within 0.1 of zero. A jump that
            // never rises or never lands keeps the wait going.
            F.WaitFor(() => (top = Math.Max(top, Me.LocalPosition.Y)) > 0.3f && Me.InContact && Math.Abs(Me.LocalPosition.Y) < 0.1f);
        }

        [Fact]
        public void H10_BroadcastTextShowsInTheHudConsole()
        {
            InGameHUD hud = F.ToArena();
            // The console and its line list are private, so reflection reaches them. Each entry
            // pairs a timestamp with a line of text.
            object console = typeof(InGameHUD).GetField("console", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hud);
            List<(DateTime, string)> lines = (List<(DateTime, string)>)console.GetType().GetField("_lines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(console);
            // The text is sent from the game side as a broadcast from the local gamer and must
            // turn up as a console line.
            F.OnGame(() => BroadcastTextMessage.Send(F.Game.MyNetworkGamer, "Practice Tagged Nobody"));
            // The list is read under a lock on itself because lines arrive while the test is still
            // checking.
            F.WaitFor(() => { lock (lines) return lines.Any(l => l.Item2 == "Practice Tagged Nobody"); });
        }

        [Fact]
        public void H13_DamageAndAFlashGrenadeChangeThePostProcessing()
        {
            InGameHUD hud = Spawned();
            PostProcessView post = F.Game.GameScreen.postProcessView;
            // Before any damage, the view's base intensity must equal the screen's baseline. The
            // damage check below compares against that baseline.
            Assert.Equal(F.Game.GameScreen.BaseIntensity, post.BaseIntensity);
            // After this damage and two frames, the base intensity must have dropped below the
            // baseline.
            F.OnGame(() => hud.ApplyDamage(0.5f, 0, Me.LocalPosition));
            F.Frames(2);
            Assert.True(post.BaseIntensity < F.Game.GameScreen.BaseIntensity, post.BaseIntensity.ToString());

            F.OnGame(() =>
            {
                // A flash grenade owned by the player is added to the scene and set off one unit
                // up and two along -Z from the player.
                Grenade flash = Grenade.Create(Me, GrenadeTypes.Flash);
                Me.Scene.Children.Add(flash);
                flash.LocalPosition = Me.LocalPosition + new Vector3(0, 1, -2);
                flash.Explode();
            });
            F.Frames(2);
            // The flash must start the player's flash timer and push bloom above 10.
            Assert.False(Me.FlashTimer.Expired);
            Assert.True(post.BloomIntensity > 10, post.BloomIntensity.ToString());
            // Respawning must end any running flash, so the timer reads expired right afterwards.
            F.OnGame(() => hud.RespawnPlayer());
            Assert.True(Me.FlashTimer.Expired);
        }

        [Fact]
        public void I1_I2_I3_StartPausesReturnGoesBackAndPurchaseInTrialOpensTheMarketplace()
        {
            F.ToArena();
            // Clears any guide still showing before Enter opens the pause menu.
            F.WaitFor(() => !Guide.IsVisible);
            F.Press(Keys.Enter);
            MenuScreen menu = (MenuScreen)F.GameTop;
            Assert.Equal("InGameMenu", menu.GetType().Name);
            // In trial, Purchase must open the guide. The test waits for the guide to close before
            // choosing Return.
            F.Choose(menu, InGameMenuItems.Purchase);
            Assert.True(Guide.IsVisible);
            F.WaitFor(() => !Guide.IsVisible);
            F.Choose(menu, InGameMenuItems.Return);
            F.WaitFor(() => F.GameTop is InGameHUD);
        }

        /// <summary>
        /// Runs once for each pairing of a pause-menu item with the screen type it must open.
        /// </summary>
        [Theory]
        [InlineData(InGameMenuItems.Controls, typeof(ControllerScreen))]
        [InlineData(InGameMenuItems.Settings, typeof(SettingsMenu))]
        public void I5_I6_PauseMenuOpensControlsAndSettingsAndBackReturnsToIt(InGameMenuItems item, Type screen)
        {
            F.ToArena();
            F.Press(Keys.Enter);
            MenuScreen menu = (MenuScreen)F.GameTop;
            F.Choose(menu, item);
            Assert.IsType(screen, F.GameTop);
            // Back must return to the very same pause-menu instance, not a new one.
            F.Press(Keys.Back);
            Assert.Same(menu, F.GameTop);
            F.Press(Keys.Back);
        }

        [Fact]
        public void I8_BackShowsTheScoreboardWithThePlayersPointsAndBReturnsToTheArena()
        {
            F.ToArena();
            // Points set directly on the player must show as the first score on the scoreboard
            // that Tab opens.
            F.OnGame(() => Me.Points = 30);
            F.Press(Keys.Tab);
            SummaryScreen summary = Assert.IsType<SummaryScreen>(F.GameTop);
            Assert.Equal(30, summary.HighScores[0]);
            // Back from the scoreboard returns to the HUD without leaving the Playing state.
            F.Press(Keys.Back);
            Assert.IsType<InGameHUD>(F.GameTop);
            Assert.Equal(GameState.Playing, F.Game.CurrentGameState);
        }

        [Fact]
        public void H5_R1_R2_R3_TheRoundClockRunsOutIntoTheSummaryAndTheNextRoundStartsWhenItsCountdownEnds()
        {
            F.ToArena();
            // The round clock must count down across two frames.
            TimeSpan left = F.Game.GameTimeLeft;
            F.Frames(2);
            Assert.True(F.Game.GameTimeLeft < left);

            // The private game-over cue is cleared first, so finding the RoundEnd cue a frame
            // later shows this round end set it. A two-second round timer makes the round finish
            // quickly.
            FieldInfo music = typeof(AvatarLaserWars2Game).GetField("_gameOverMusicCue", BindingFlags.NonPublic | BindingFlags.Instance);
            F.OnGame(() => { Me.Points = 40; music.SetValue(F.Game, null); F.Game.GameTimeTimer = new OneShotTimer(TimeSpan.FromSeconds(2)); });
            F.Frames(1);
            Assert.Equal("RoundEnd", ((Cue)music.GetValue(F.Game)).Name);
            F.WaitFor(() => F.Game.CurrentGameState == GameState.Review);
            SummaryScreen summary = Assert.IsType<SummaryScreen>(F.GameTop);
            // During review the player is hidden, and the summary countdown still has more than 25
            // seconds left.
            Assert.False(Me.Visible);
            Assert.True(summary.TimeLeft > TimeSpan.FromSeconds(25));

            // Cutting the summary timer to one second moves the game on to ReadyToRespawn. By then
            // the round clock must be back above ten minutes and the points reset to zero.
            F.OnGame(() => summary.Timer = new OneShotTimer(TimeSpan.FromSeconds(1)));
            F.WaitFor(() => F.Game.CurrentGameState == GameState.ReadyToRespawn);
            Assert.True(F.Game.GameTimeLeft > TimeSpan.FromMinutes(10));
            Assert.Equal(0, Me.Points);
            // Space spawns the player into the new round, and the player becomes visible again.
            F.Press(Keys.Space);
            F.WaitFor(() => F.GameTop is InGameHUD && F.Game.CurrentGameState == GameState.Playing);
            Assert.True(Me.Visible);
        }
    }
}
