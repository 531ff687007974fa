/*
 * Drives the game through a GameDriver by stepping frames and pressing pad buttons, then checks
 * the screen stack, the screen manager's high-score data and the files under the driver's storage
 * root. HighScoreFile finds the saved table under a root. The exit test hands that root to a
 * second driver, so the second start reads what the first one saved. Each test builds and disposes
 * its own driver.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Solrizo.Tests
{
    /// <summary>
    /// Start-up, the high-score table kept in storage, its reset, the credits, and quitting from the
    /// main menu.
    /// </summary>
    public class MainMenuTests
    {
        static string HighScoreFile(string storageRoot)
        {
            // Single throws when no file or more than one file named "High Scores" lies anywhere
            // under the root, so the helper also asserts there is exactly one save file.
            return Directory.GetFiles(storageRoot, "High Scores", SearchOption.AllDirectories).Single();
        }

        [Fact]
        public void StartUpShowsTheSplashThenTheMainMenuWithTheHighScoresLoaded()
        {
            using (GameDriver g = new GameDriver())
            {
                g.Frames(1);
                // After only one frame, the splash screen is the whole stack.
                Assert.IsType<SplashScreen>(g.Stack.Single());

                g.Until<MainMenuScreen>();
                g.Frames(2);
                Assert.IsType<BackgroundScreen>(g.Stack[0]);
                Assert.True(g.Screens.useDevice);
                // Index 0 of the loaded table holds the starting table's top name.
                Assert.Equal("Admiral Brinewood", g.Screens.data.PlayerName[0]);
                Assert.True(File.Exists(HighScoreFile(g.StorageRoot)));
            }
        }

        [Fact]
        public void ExitAsksAndOnYesEndsTheGameAndTheScoresAreSavedForTheNextStart()
        {
            // Declared outside the using block so the path outlives the first driver and can be
            // passed to the second one.
            string root;
            using (GameDriver g = new GameDriver())
            {
                root = g.StorageRoot;
                bool exited = false;
                // The Exiting handler only sets this flag, which is checked after each answer to
                // the exit question.
                g.Game.Exiting += delegate { exited = true; };
                g.Until<MainMenuScreen>();
                g.Frames(2);
                g.Screens.AddHighScore("Anne Bonny", 60000);

                // B on the main menu asks; B again declines and the menu stays.
                g.Press(PlayerIndex.One, Buttons.B);
                Assert.IsType<MessageBoxScreen>(g.Stack.Last());
                g.Press(PlayerIndex.One, Buttons.B);
                // Thirty frames pass so the declined message box is gone before the top of the
                // stack is read.
                g.Frames(30);
                Assert.IsType<MainMenuScreen>(g.Stack.Last());
                Assert.False(exited);

                // Exit is the last entry: up from the first wraps to it.
                g.Press(PlayerIndex.One, Buttons.DPadUp);
                g.Press(PlayerIndex.One, Buttons.A);
                g.Until<MessageBoxScreen>();
                g.Press(PlayerIndex.One, Buttons.A);
                Assert.True(exited);
            }

            // Read after the first driver is disposed, so the name must already be in the file on
            // disk.
            Assert.Contains("Anne Bonny", File.ReadAllText(HighScoreFile(root)));
            using (GameDriver g = new GameDriver(root))
            {
                g.Until<MainMenuScreen>();
                g.Frames(2);
                // Index 2 means the added 60000 ranks third in the table read back from the file.
                Assert.Equal("Anne Bonny", g.Screens.data.PlayerName[2]);
                Assert.Equal(60000, g.Screens.data.Score[2]);
            }
        }

        [Fact]
        public void ResetHighScoresAsksThenRestoresTheStartingTableButKeepsTheSavedGame()
        {
            using (GameDriver g = new GameDriver())
            {
                g.Until<MainMenuScreen>();
                g.Frames(2);
                g.Screens.AddHighScore("Anne Bonny", 90000);
                g.Screens.data.Level = 4;

                // Reset High Scores is the fifth entry.
                for (int i = 0; i < 4; i++)
                    g.Press(PlayerIndex.One, Buttons.DPadDown);
                // Four presses down from the first entry leave the selection on the fifth entry.
                g.Press(PlayerIndex.One, Buttons.A);
                g.Until<MessageBoxScreen>();
                g.Press(PlayerIndex.One, Buttons.A);
                g.Frames(30);

                Assert.IsType<MainMenuScreen>(g.Stack.Last());
                Assert.Equal("Admiral Brinewood", g.Screens.data.PlayerName[0]);
                // Checked against the whole name array, so the added name must be gone from every
                // slot and not just moved.
                Assert.DoesNotContain("Anne Bonny", g.Screens.data.PlayerName);
                Assert.Equal(4, g.Screens.data.Level);
            }
        }

        [Fact]
        public void CreditsOpenFromTheMenuXFlipsToTheLegalOverlayAndAReturnsToTheMainMenu()
        {
            using (GameDriver g = new GameDriver())
            {
                MainMenuScreen menu = g.Until<MainMenuScreen>();
                g.Frames(2);

                // Credits is the sixth entry; the A that chose it is no press on the credits.
                g.ChooseEntry(5);
                CreditsScreen credits = g.Until<CreditsScreen>();
                // Field reads the credits screen's private flag by name.
                Assert.False(GameDriver.Field<bool>(credits, "showLegal"));

                // X from pad two turns the overlay on and X from pad one turns it off, so either
                // pad toggles it.
                g.Press(PlayerIndex.Two, Buttons.X);
                Assert.True(GameDriver.Field<bool>(credits, "showLegal"));
                g.Press(PlayerIndex.One, Buttons.X);
                Assert.False(GameDriver.Field<bool>(credits, "showLegal"));

                // Well before the screen's own 45 seconds run out; A held on loads the menu once.
                g.HoldAAndLoadOnce();
                // Waits up to 120 frames. The menu that comes back must be a new instance and not
                // the one first shown.
                MainMenuScreen next = g.Until<MainMenuScreen>(120);
                Assert.NotSame(menu, next);
                Assert.DoesNotContain(g.Stack, s => s is CreditsScreen);
            }
        }
    }
}
