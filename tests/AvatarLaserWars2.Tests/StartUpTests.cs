/*
 * Checks start-up and the front end on the shared game: how long the load screen stays up, the
 * attract scene behind the menus, the upsell and advert screens behind the title, trial-mode
 * marketplace prompts, and quitting back to the start screen. A separate class ends the game from
 * the advert screen and checks that the game thread finishes.
 */
using System;
using System.Linq;
using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.AttractMode;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarLaserWars2.Tests
{
    [Collection("Game")]
    public class StartUpTests
    {
        GameFixture F = GameFixture.Shared;

        [Fact]
        public void S1_S2_LoadScreenPlaysTheIntroCrawlThenTheFrontEndShows()
        {
            // the crawl types both lines and waits 2 + 2.8 s before the load screen may finish
            Assert.True(F.LoadScreenShownFor.TotalSeconds > 4.8, F.LoadScreenShownFor.ToString());
            // Loaded UI sprites and a playing theme cue show the front end has come up.
            Assert.NotNull(F.Game._uiSprites);
            Assert.True(F.Game.ThemeCue.IsPlaying);
        }

        [Fact]
        public void S3_AttractModeFliesTheCameraOverTheArenaWithItsAvatars()
        {
            // The attract background must hold six avatars and one camera. The camera's world
            // position must change while the test sleeps, as the game runs on its own thread.
            AttractModeBackgroundScreen attract = (AttractModeBackgroundScreen)F.Game.FrontEnd.BackgroundScreenGroup.CurrentScreen;
            Scene scene = attract.Scenes[0];
            Assert.Equal(6, scene.Children.OfType<AttractPlayer>().Count());
            Camera camera = scene.Children.OfType<Camera>().Single();
            Vector3 before = camera.WorldPosition;
            System.Threading.Thread.Sleep(1000);
            Assert.NotEqual(before, camera.WorldPosition);
        }

        [Fact]
        public void S4_S5_AdvertAndUpsellScreensBehindTheTitle()
        {
            // From the start screen, Back reaches the upsell screen, where Enter opens the guide.
            // Back then reaches the advert screen, and Tab returns to the start screen.
            F.Choose(F.ToMainMenu(), MainMenuItems.Quit);
            F.WaitFor(() => F.Top is StartScreen);
            F.Press(Keys.Back);
            F.WaitFor(() => F.Top == F.Game.FrontEnd._upSellScreen);
            F.Press(Keys.Enter);
            Assert.True(Guide.IsVisible);
            F.Press(Keys.Back);
            F.WaitFor(() => F.Top == F.Game.FrontEnd._adScreen);
            F.Press(Keys.Tab);
            F.WaitFor(() => F.Top is StartScreen);
            // Popping the start screen directly brings the upsell screen back. Tab then returns
            // from it as well.
            F.Game.FrontEnd._uiGroup.PopScreen();
            F.WaitFor(() => F.Top == F.Game.FrontEnd._upSellScreen);
            F.Press(Keys.Tab);
            F.WaitFor(() => F.Top is StartScreen);
        }

        [Theory]
        [InlineData(MainMenuItems.Purchase)]
        [InlineData(MainMenuItems.PlayOnline)]
        [InlineData(MainMenuItems.HighScores)]
        [InlineData(MainMenuItems.Redeem)]
        public void F2_F4_F6_F7_InTrialTheseOpenTheMarketplaceAndTheGameStaysUnpaid(MainMenuItems item)
        {
            // In trial, each of these items must open the guide while the same main menu stays on
            // top.
            MainMenu menu = F.ToMainMenu();
            F.WaitFor(() => !Guide.IsVisible);
            F.Choose(menu, item);
            Assert.True(Guide.IsVisible);
            Assert.Same(menu, F.Top);
        }

        [Fact]
        public void F12_ExitReturnsToPressStart()
        {
            F.Choose(F.ToMainMenu(), MainMenuItems.Quit);
            F.WaitFor(() => F.Top is StartScreen);
        }
    }

    /// <summary>
    /// Ending the game thread leaves the shared fixture with no running game, so this test sits
    /// apart from the Game collection.
    /// </summary>
    [Collection("Zz Exit")]
    public class ExitTests
    {
        [Fact]
        public void S4_StartOnTheAdvertScreenQuitsTheGame()
        {
            GameFixture f = GameFixture.Shared;
            f.Choose(f.ToMainMenu(), MainMenuItems.Quit);
            f.WaitFor(() => f.Top is StartScreen);
            // Two Back presses from the start screen pass the upsell screen and reach the advert
            // screen.
            f.Press(Keys.Back);
            f.Press(Keys.Back);
            f.WaitFor(() => f.Top == f.Game.FrontEnd._adScreen);
            f.Press(Keys.Enter);
            // Enter on the advert screen must end the game thread within 20 seconds.
            Assert.True(f.GameThread.Join(TimeSpan.FromSeconds(20)));
        }
    }
}
