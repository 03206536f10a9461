using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.Achievements;
using Xunit;

namespace AvatarLaserWars2.Tests
{
    [Collection("Game")]
    public class ProgressionTests
    {
        GameFixture F = GameFixture.Shared;

        [Fact]
        public void RankIsReachedFromPoints()
        {
            ALW2PlayerStats stats = F.Game.PlayerStats;
            int points = stats.TotalGamePoints;
            try
            {
                stats.TotalGamePoints = 799;
                Assert.Equal(RankLevels.Private, RankManager.LocalPlayerRank);
                stats.TotalGamePoints = 800;
                Assert.Equal(RankLevels.PrivateFirstClass, RankManager.LocalPlayerRank);
                stats.TotalGamePoints = 268200;
                Assert.Equal(RankLevels.Commander, RankManager.LocalPlayerRank);
            }
            finally
            {
                stats.TotalGamePoints = points;
            }
        }

        [Fact]
        public void AnAchievementIsReachedFromItsStatisticOnceAndPaysItsPoints()
        {
            ALW2PlayerStats old = F.Game.PlayerStats;
            try
            {
                ALW2PlayerStats stats = F.Game.PlayerStats = new ALW2PlayerStats();
                ALW2AchievementManager manager = new ALW2AchievementManager(F.Game);
                manager.Update();
                Assert.Equal(0, stats.TotalGamePoints);

                stats.SMGKills = 1;
                manager.Update();
                manager.Update();
                Assert.Equal(50, stats.TotalGamePoints);
                Assert.Equal(1f, manager.Achievements[3].ProgressTowardsUnlock);
                Assert.Equal("(1/10) Tags", manager.Achievements[4].ProgressTowardsUnlockMessage);
            }
            finally
            {
                F.Game.PlayerStats = old;
            }
        }
    }
}
