/*
 * Walks the front-end menus with key presses through the shared fixture and checks that each item
 * opens its screen and that B returns. The screens covered are awards, high scores, redeem, the
 * options submenus and settings. Paid-only items need Guide.SimulateTrialMode off; it is set back
 * on in a finally, since later tests use the same game. The settings test changes four values,
 * checks they apply, are saved and reach a match, then restores and saves the originals.
 */
using System;
using System.IO;
using System.Reflection;
using DRARAVAN.AvatarLaserWars2;
using DRARAVAN.AvatarLaserWars2.UI;
using DRARAVAN.Drawing.UI;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AvatarLaserWars2.Tests
{
    /// <summary>
    /// Placed in the Game collection with the other classes that drive the one shared game
    /// instance.
    /// </summary>
    [Collection("Game")]
    public class FrontEndMenuTests
    {
        GameFixture F = GameFixture.Shared;

        MainMenu ToMainMenu()
        {
            MainMenu menu = F.ToMainMenu();
            // Returns only once the Guide is no longer showing over the menu.
            F.WaitFor(() => !Guide.IsVisible);
            return menu;
        }

        /// <summary>Presses B and waits for the screen of this class (OptionsMenu is internal) to be on top.</summary>
        void BackTo(string screen)
        {
            F.Press(Keys.Back);
            F.WaitFor(() => F.Top.GetType().Name == screen);
        }

        MenuScreen ToOptions()
        {
            F.Choose(ToMainMenu(), MainMenuItems.Options);
            F.WaitFor(() => F.Top.GetType().Name == "OptionsMenu");
            return (MenuScreen)F.Top;
        }

        [Fact]
        public void F5_AwardsListsTheAchievementsTheCursorMovesAndBReturns()
        {
            F.Choose(ToMainMenu(), MainMenuItems.Awards);
            F.WaitFor(() => F.Top is AchievementScreen<ALW2PlayerStats>);
            Assert.Equal(36, F.Game.AchievementManager.AchievementList.Count);
            // Reads the awards screen's private selection index to see the cursor move.
            FieldInfo selected = F.Top.GetType().GetField("_selected", BindingFlags.NonPublic | BindingFlags.Instance);
            F.Press(Keys.K);
            Assert.Equal(1, selected.GetValue(F.Top));
            BackTo("MainMenu");
        }

        [Fact]
        public void F6_PaidHighScoresOpensTheTableAndBReturns()
        {
            try
            {
                // High scores need the paid game; the finally restores trial mode for later tests.
                Guide.SimulateTrialMode = false;
                F.Choose(ToMainMenu(), MainMenuItems.HighScores);
                F.WaitFor(() => F.Top is HighScoresScreen);
                Assert.False(Guide.IsVisible);
                BackTo("MainMenu");
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void F7_PaidRedeemRefusesTheCodeWithInvalidCodeAndItsReason()
        {
            // The redeem refusal is written to the console, so output is captured until the reason
            // appears.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                Guide.SimulateTrialMode = false;
                MainMenu menu = ToMainMenu();
                Console.SetOut(output);
                F.Choose(menu, MainMenuItems.Redeem);
                F.WaitFor(() => output.ToString().Contains("Invalid Code"));
                // After the refusal, the main menu must still be on top.
                Assert.Same(menu, F.Top);
            }
            finally
            {
                // The console is put back before trial mode is restored.
                Console.SetOut(console);
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void F8_F9_F11_OptionsOpensControlsAndCreditsAndBackReturns()
        {
            MenuScreen options = ToOptions();
            F.Choose(options, OptionsMenuItems.Controls);
            F.WaitFor(() => F.Top is ControllerScreen);
            BackTo("OptionsMenu");
            F.Choose(options, OptionsMenuItems.Credits);
            F.WaitFor(() => F.Top is ALWCreditsScreen);
            BackTo("OptionsMenu");
            F.Choose(options, OptionsMenuItems.MainMenu);
            F.WaitFor(() => F.Top is MainMenu);
        }

        [Fact]
        public void F10_SettingsReachMusicBrightnessAndPlayAndAreSaved()
        {
            AvatarLaserWars2Game game = F.Game;
            ALW2PlayerStats old = game.PlayerStats;
            ALW2HighScoresManager oldScores = game.HighScores;
            float volume = old.musicVolume, brightness = old.brightness, sensitivity = old.controllerSensitivity;
            bool invert = old.InvertYAxis;
            try
            {
                F.Choose(ToOptions(), OptionsMenuItems.Settings);
                F.WaitFor(() => F.Top is SettingsMenu);
                FieldInfo selected = typeof(SettingsMenu).GetField("selectedIndex", BindingFlags.NonPublic | BindingFlags.Instance);
                // For each of the four rows, presses K until that row is selected. Then J lowers
                // music on row 0, and L raises brightness and sensitivity and flips Y inversion on
                // the other rows.
                for (int row = 0; row < 4; row++)
                {
                    while ((int)selected.GetValue(F.Top) != row)
                        F.Press(Keys.K);
                    F.Press(row == 0 ? Keys.J : Keys.L);
                }
                Assert.Equal(volume - .1f, old.musicVolume, 3);
                // Reads the music category's private volume array; its first entry must match the
                // stored music volume.
                float[] music = (float[])typeof(AudioCategory).GetField("_volume", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.MusicSounds);
                Assert.Equal(old.musicVolume, music[0]);
                Assert.Equal(brightness + .05f, game.Brightness, 3);
                Assert.Equal(sensitivity + .1f, old.controllerSensitivity, 3);
                Assert.Equal(!invert, old.InvertYAxis);
                BackTo("OptionsMenu");

                // Loading replaces PlayerStats with a new object read back from storage, so
                // matching values show the settings were saved.
                game.LoadPlayerData();
                ALW2PlayerStats loaded = game.PlayerStats;
                Assert.NotSame(old, loaded);
                Assert.Equal(old.musicVolume, loaded.musicVolume);
                Assert.Equal(old.brightness, loaded.brightness);
                Assert.Equal(old.controllerSensitivity, loaded.controllerSensitivity);
                Assert.Equal(old.InvertYAxis, loaded.InvertYAxis);

                // Puts back the objects that were in use before the load, then enters a match to
                // check the controller mapping takes the new sensitivity and inversion.
                game.PlayerStats = old;
                game.HighScores = oldScores;
                F.ToArena();
                F.Frames(2);
                Assert.Equal(old.controllerSensitivity, game._controllerMapping.Sensitivity);
                Assert.Equal(old.InvertYAxis, game._controllerMapping.InvertY);
            }
            finally
            {
                // Restores and saves the original settings whether or not the test passed, then
                // leaves the game at the main menu.
                game.PlayerStats = old;
                game.HighScores = oldScores;
                old.musicVolume = volume;
                old.brightness = game.Brightness = brightness;
                old.controllerSensitivity = sensitivity;
                old.InvertYAxis = invert;
                game.MusicSounds.SetVolume(volume);
                game.SavePlayerStats(old);
                F.ToMainMenu();
            }
        }
    }
}
