using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.UI;
using Xunit;

namespace AvatarLaserWars2.Tests
{
    [Collection("Game")]
    public class PracticeTests
    {
        GameFixture F = GameFixture.Shared;

        [Fact]
        public void F3_N3_N7_PracticeSpawnsThePlayerInTheArenaAndMainMenuLeavesTheMatch()
        {
            InGameHUD hud = F.ToArena();
            Assert.NotNull(F.Game.LocalPlayer);
            Assert.True(F.Game.LocalPlayer.Visible);
            F.ToMainMenu();
            Assert.Null(F.Game.CurrentNetworkSession);
        }
    }
}
