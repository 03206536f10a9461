/*
 * Checks that progress earned in play shows up as the player would see it: points, rank, unlock
 * and award banners, points sent to others, and saved stats. Each test uses a joined remote player
 * that the local player tags, or the save files under XDG_DATA_HOME. Tests that change saved data
 * take a snapshot first. In finally they return to the main menu and restore the snapshot, so
 * later tests on the shared game see the earlier stats.
 */
using System;
using System.IO;
using System.Linq;
using DRARAVAN;
using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.Achievements;
using DRARAVAN.AvatarLaserWars2.Net;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.Timers;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace AvatarLaserWars2.Tests
{
    [Collection("Game")]
    public class ProgressionInPlayTests
    {
        /// <summary>
        /// The same shared game the other Game-collection classes drive.
        /// </summary>
        GameFixture F = GameFixture.Shared;

        [Fact]
        public void P1_P2_P4_H7_H8_ATagPaysPointsAndXpPromotesWithTheBannerAndEarnsAnAward()
        {
            F.ToMainMenu();
            // The snapshot is taken at the main menu before any stats change, and it is restored
            // last in finally.
            byte[] saved = F.Snapshot();
            ALW2AchievementManager awards = F.Game.AchievementManager;
            Remote rival = null;
            try
            {
                ALW2PlayerStats stats = F.Game.PlayerStats;
                // Starts the player at 750 points with every kill count at zero. The new
                // achievement manager replaces the game's own, which is put back in finally.
                stats.TotalGamePoints = 750;
                stats.SMGKills = stats.AssaultRifleKills = stats.ShotGunKills = stats.LightMachineGunKills = 0;
                stats.SniperShotsKills = stats.PistolShotsKills = stats.GrenadeKills = stats.MeleeKills = 0;
                F.Game.AchievementManager = new ALW2AchievementManager(F.Game);
                InGameHUD hud = F.ToArena();
                rival = F.Join("Rival");
                rival.TaggedBy();

                // One tag pays 100 match points and must lift the rank to PrivateFirstClass.
                Assert.Equal(100, F.Game.LocalPlayer.Points);
                Assert.Equal(RankLevels.PrivateFirstClass, RankManager.LocalPlayerRank);
                // Private HUD fields show the level-up banner timer still running and "Clip Size"
                // named as the unlock.
                Assert.False(((OneShotTimer)hud.Field("drawLevelUpTimer")).Expired);
                Assert.Equal("Clip Size", hud.Field("justUnlockedString"));
                F.WaitFor(() => hud.Field("displayedAcheivement") != null);
                Assert.Equal("First Blood", ((AchievementManager<ALW2PlayerStats>.Achievement)hud.Field("displayedAcheivement")).Name);
                // Total points grow by 100 + 50, so 750 becomes 900.
                F.WaitFor(() => stats.TotalGamePoints == 750 + 100 + 50);
                PlayerPointsMessage points = null;
                // Keeps the latest points message the rival received until one carries 100. That
                // message must also report one kill and rank 2.
                F.WaitFor(() => (points = rival.Got<PlayerPointsMessage>().LastOrDefault()) != null && points.Points == 100);
                Assert.Equal((1, 2), (points.Kills, points.Rank));
                Assert.Equal(750 + 100 + 50, stats.TotalGamePoints);
            }
            finally
            {
                // The null check covers a failure before Join returns. The rival leaves first,
                // then the game returns to the menu, and only then are the old manager and the
                // saved data put back.
                rival?.Dispose();
                F.ToMainMenu();
                F.Game.AchievementManager = awards;
                F.Restore(saved);
            }
        }

        [Fact]
        public void P5_S6_S7_QuittingAndStartingAgainKeepsTheStats()
        {
            F.ToArena();
            byte[] saved = F.Snapshot();
            Remote rival = F.Join("Rival");
            ALW2PlayerStats before = F.Game.PlayerStats;
            try
            {
                rival.TaggedBy();
                rival.Dispose();
                // The time is taken before leaving, so the wait can tell a stats.sav written by
                // this quit from an older one.
                DateTime quit = DateTime.UtcNow;
                F.ToMainMenu();
                // Values are read from the old stats object after quitting to the menu. The tag
                // must have added at least one assault rifle kill.
                int points = before.TotalGamePoints, kills = before.AssaultRifleKills;
                Assert.True(kills > 0);
                // Searches every folder under XDG_DATA_HOME for a stats.sav newer than the quit
                // time.
                F.WaitFor(() => Directory.GetFiles(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "stats.sav", SearchOption.AllDirectories)
                    .Any(file => File.GetLastWriteTimeUtc(file) > quit));
                F.Frames(2);
                // Quitting to the start screen and coming back must load a new stats object that
                // holds the same points and kills.
                F.Choose((MainMenu)F.Top, MainMenuItems.Quit);
                F.WaitFor(() => F.Top is StartScreen);
                F.ToMainMenu();

                Assert.NotSame(before, F.Game.PlayerStats);
                Assert.Equal(points, F.Game.PlayerStats.TotalGamePoints);
                Assert.Equal(kills, F.Game.PlayerStats.AssaultRifleKills);
            }
            finally
            {
                rival.Dispose();
                F.ToMainMenu();
                F.Restore(saved);
            }
        }

        [Fact]
        public void N10_RemovingTheStorageEndsTheMatchReloadsThePlayerInfoAndTheNextQuitSavesAgain()
        {
            F.ToArena();
            ALW2PlayerStats before = F.Game.PlayerStats;
            // Single() requires exactly one save folder. Deleting it while in the arena must close
            // the match and return to the main menu.
            string folder = Directory.GetDirectories(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "Avatar Laser Wars 2 Save", SearchOption.AllDirectories).Single();
            Directory.Delete(folder, true);
            // After the deletion the game loads a new stats object, which must keep the same gamer
            // tag.
            F.WaitFor(() => F.Game.GameScreen == null && F.Top is MainMenu && F.Game.PlayerStats != before);
            Assert.Equal(before.GamerTag, F.Game.PlayerStats.GamerTag);

            // After one more match and a return to the menu, stats.sav must be written again at
            // the deleted folder's path, newer than the time taken here.
            string stats = Path.Combine(folder, "stats.sav");
            DateTime quit = DateTime.UtcNow;
            F.ToArena();
            F.ToMainMenu();
            F.WaitFor(() => File.Exists(stats) && File.GetLastWriteTimeUtc(stats) > quit);
        }
    }
}
