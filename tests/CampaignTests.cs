/*
 * Each test plays the campaign the way a player would, through a GameDriver. The driver presses
 * pad buttons for a few frames, steps frames until a screen of a given type is active, and reads
 * or sets the screens' private fields by reflection. Menu entries are chosen by counting DPadDown
 * presses from the top, so these tests depend on the order of the menus. Two tests build a second
 * GameDriver on the first one's StorageRoot, so what they check is only what the game saved to
 * that folder before it quit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Solrizo.Tests
{
    /// <summary>
    /// The campaign through the game's own screens: a won level leads to the next with score and
    /// lives kept, "Land Ho and Save!" is resumed by Continue Saved Game after a restart, and the
    /// last life lost leads to the name entry and the high-score table.
    /// </summary>
    public class CampaignTests
    {
        [Fact]
        public void WinningALevelStartsTheNextWithScoreAndLivesKept()
        {
            using (var g = new GameDriver())
            {
                // A new campaign starts with 3 lives. SinkShip takes one (3 to 2) and the barrel
                // adds 50, so the asserts below expect 2 and 50.
                GameplayScreen first = StartNewCampaign(g);
                Player player = first.Players[0];
                Assert.Equal(3, player.Lives);
                SinkShip(g, player);
                CollectMoneyBarrel(g, first);
                Assert.Equal(2, player.Lives);
                Assert.Equal(50, player.Score);
                // The second level object is read before the win, so that Assert.Same can check
                // that the new screen holds that same instance, not an equal copy.
                Level secondLevel = GameDriver.Field<List<Level>>(first, "levels")[1];

                g.WinLevel(first);
                // Passing the first screen makes EnterLevel skip it, even if it is still active,
                // and return the newly pushed level.
                GameplayScreen second = g.EnterLevel(first);

                Assert.Same(secondLevel, GameDriver.Field<Level>(second, "currentLevel"));
                Assert.Equal(2, second.Players[0].Lives);
                Assert.Equal(50, second.Players[0].Score);
                // After one won level the count is 1; the time-out test below expects 0 because no
                // level was won.
                Assert.Equal(1, g.Screens.levelsPlayed);
            }
        }

        [Fact]
        public void LandHoAndSaveIsResumedByContinueSavedGameAfterARestart()
        {
            // These are declared outside the using so that the second driver can compare against
            // them.
            string storage;
            string secondLevelName;
            using (var g = new GameDriver())
            {
                storage = g.StorageRoot;
                GameplayScreen first = StartNewCampaign(g);
                SinkShip(g, first.Players[0]);
                CollectMoneyBarrel(g, first);
                g.WinLevel(first);
                GameplayScreen second = g.EnterLevel(first);
                secondLevelName = GameDriver.Field<Level>(second, "currentLevel").levelName;

                // Start opens the pause menu. Two DPadDown presses move to its third entry, A
                // picks it, and the A on the message box confirms.
                g.Press(PlayerIndex.One, Buttons.Start);
                g.Until<PauseMenuSingleScreen>();
                g.Press(PlayerIndex.One, Buttons.DPadDown);
                g.Press(PlayerIndex.One, Buttons.DPadDown);
                g.Press(PlayerIndex.One, Buttons.A);
                g.Until<MessageBoxScreen>();
                g.Press(PlayerIndex.One, Buttons.A);
                g.Until<MainMenuScreen>();
                // Quitting ends the first game, so the second driver starts from nothing but what
                // is in the storage folder.
                QuitFromMainMenu(g);
            }

            // The same storage root makes the new game find the save that the first game wrote.
            using (var g = new GameDriver(storage))
            {
                g.Until<MainMenuScreen>();
                GameplayScreen resumed = ChooseContinueSavedGame(g);

                Assert.Equal(secondLevelName, GameDriver.Field<Level>(resumed, "currentLevel").levelName);
                Assert.Equal(20, GameDriver.Field<List<Level>>(resumed, "levels").Count);
                Assert.Equal(2, resumed.Players[0].Lives);
                Assert.Equal(50, resumed.Players[0].Score);
                Assert.Equal(1, g.Screens.levelsPlayed);
            }
        }

        [Fact]
        public void LosingTheLastLifeTakesANameIntoTheHighScoresKeptAfterARestart()
        {
            string storage;
            using (var g = new GameDriver())
            {
                storage = g.StorageRoot;
                // A score of 20000 with a single life means the next sinking ends the game.
                GameplayScreen level = ContinueSavedGame(g, 20000, 1);

                SinkShip(g, level.Players[0]);
                // The name entry opens a few frames after the ship sinks; 600 frames caps the
                // wait.
                for (int i = 0; i < 600 && !Guide.IsVisible; i++)
                    g.Frames(1);
                Assert.True(Guide.IsVisible);
                // One Backspace per character of "Player Name" empties the entry before the new
                // name is typed.
                for (int i = 0; i < "Player Name".Length; i++)
                    Guide.SendKey(ConsoleKey.Backspace, '\b');
                // Only the char carries the letter here; ConsoleKey.A is passed with every
                // character.
                foreach (char c in "Ann")
                    Guide.SendKey(ConsoleKey.A, c);
                Guide.SendKey(ConsoleKey.Enter, '\r');
                HighScoreScreen shown = g.Until<HighScoreScreen>();

                // A true "won" means the result made it into the table.
                Assert.True(GameDriver.Field<bool>(shown, "won"));
            }

            using (var g = new GameDriver(storage))
            {
                g.Until<MainMenuScreen>();
                // A name the font cannot draw is shown as a stock one.
                g.Screens.data.PlayerName[0] = "Admiral Ørsted";
                // Three DPadDown presses and A choose the fourth entry of the main menu.
                g.ChooseEntry(3);
                HighScoreScreen table = g.Until<HighScoreScreen>();

                FileUtility.HighScoreData data = GameDriver.Field<FileUtility.HighScoreData>(table, "data");
                // 20000 goes in the fifth slot, index 4, and is still there after the restart.
                Assert.Equal("Ann", data.PlayerName[4]);
                Assert.Equal(20000, data.Score[4]);
                Assert.Equal("Pirate Pete", data.PlayerName[0]);
            }
        }

        [Fact]
        public void CancellingTheNameEntryAsksNoMoreAndAReturnsToTheMainMenu()
        {
            using (var g = new GameDriver())
            {
                GameplayScreen level = ContinueSavedGame(g, 20000, 1);

                SinkShip(g, level.Players[0]);
                for (int i = 0; i < 600 && !Guide.IsVisible; i++)
                    g.Frames(1);
                // Escape cancels the keyboard; the 30 frames give it time to close.
                Guide.SendKey(ConsoleKey.Escape, '\u001b');
                g.Frames(30);
                Assert.False(Guide.IsVisible);

                g.Press(PlayerIndex.One, Buttons.A);
                g.Until<MainMenuScreen>();
                // A cancelled entry must not put the score into the table.
                Assert.DoesNotContain(20000, g.Screens.data.Score);
            }
        }

        [Fact]
        public void AResultEqualToTheFifthScoreIsNoNewHighScore()
        {
            using (var g = new GameDriver())
            {
                // 10000 ties the fifth score, so it must not replace that entry: "Sailor Quill"
                // stays at index 4.
                GameplayScreen level = ContinueSavedGame(g, 10000, 1);

                SinkShip(g, level.Players[0]);
                HighScoreScreen shown = g.Until<HighScoreScreen>();

                Assert.False(GameDriver.Field<bool>(shown, "won"));
                Assert.Equal("Sailor Quill", g.Screens.data.PlayerName[4]);
            }
        }

        [Fact]
        public void RunningOutOfTimeWithLivesLeftPlaysTheSameLevelAgain()
        {
            using (var g = new GameDriver())
            {
                GameplayScreen first = StartNewCampaign(g);
                SinkShip(g, first.Players[0]);
                Level firstLevel = GameDriver.Field<Level>(first, "currentLevel");

                // One tick below zero means time has run out. SinkShip has already taken a life,
                // so 2 lives remain and the same level is expected again.
                GameDriver.SetField(first, "remainingTime", TimeSpan.FromTicks(-1));
                GameplayScreen again = g.EnterLevel(first);

                Assert.Same(firstLevel, GameDriver.Field<Level>(again, "currentLevel"));
                Assert.Equal(2, again.Players[0].Lives);
                Assert.Equal(0, g.Screens.levelsPlayed);
            }
        }

        #region Helpers

        /// <summary>Main menu, Play the Campaign, Start a New Game; returns the first level.</summary>
        static GameplayScreen StartNewCampaign(GameDriver g)
        {
            // The second main-menu entry followed by the first SetupScreen entry starts a new
            // game.
            g.Until<MainMenuScreen>();
            g.Press(PlayerIndex.One, Buttons.DPadDown);
            g.Press(PlayerIndex.One, Buttons.A);
            g.Until<SetupScreen>();
            g.Press(PlayerIndex.One, Buttons.A);
            return g.EnterLevel<GameplayScreen>(null);
        }

        /// <summary>
        /// Puts a save of level 1 with the given score and lives where the storage device put the
        /// table, as "Land Ho and Save!" does, then continues it from the main menu.
        /// </summary>
        static GameplayScreen ContinueSavedGame(GameDriver g, int score, int lives)
        {
            g.Until<MainMenuScreen>();
            // Writes into the ScreenManager's save data directly, standing in for a save made
            // during play.
            g.Screens.data.Level = 1;
            g.Screens.data.myScore = score;
            g.Screens.data.Lives = lives;
            GameplayScreen level = ChooseContinueSavedGame(g);
            Assert.Equal(score, level.Players[0].Score);
            Assert.Equal(lives, level.Players[0].Lives);
            return level;
        }

        /// <summary>From the main menu, Play the Campaign, Continue Saved Game; returns the level.</summary>
        static GameplayScreen ChooseContinueSavedGame(GameDriver g)
        {
            // The same main-menu entry as a new game, but the second SetupScreen entry.
            g.Press(PlayerIndex.One, Buttons.DPadDown);
            g.Press(PlayerIndex.One, Buttons.A);
            g.Until<SetupScreen>();
            g.Press(PlayerIndex.One, Buttons.DPadDown);
            g.Press(PlayerIndex.One, Buttons.A);
            return g.EnterLevel<GameplayScreen>(null);
        }

        /// <summary>Takes the ship's health away and steps frames until it has sunk and lost a life.</summary>
        static void SinkShip(GameDriver g, Player player)
        {
            int lives = player.Lives;
            // Zero health makes the game sink the ship. Up to 1200 frames are stepped until a life
            // is lost, and the assert then requires exactly one.
            player.myShip.myHealth = 0;
            for (int i = 0; i < 1200 && player.Lives == lives; i++)
                g.Frames(1);
            Assert.Equal(lives - 1, player.Lives);
        }

        /// <summary>Brings a money barrel to the ship, which collects it for 50 gold.</summary>
        static void CollectMoneyBarrel(GameDriver g, GameplayScreen level)
        {
            // The first money pickup is turned on and moved onto the ship's position, so the
            // single frame that follows collects it.
            Pickup barrel = GameDriver.Field<Pickup[]>(level, "moneyPickups")[0];
            barrel.isActive = true;
            barrel.myBoundingSphere.Center = level.Players[0].myShip.position;
            g.Frames(1);
        }

        /// <summary>Main menu cancel, then yes to "Are you sure you want to quit?".</summary>
        static void QuitFromMainMenu(GameDriver g)
        {
            // Back on the main menu opens the quit message box, and A confirms it.
            g.Press(PlayerIndex.One, Buttons.Back);
            g.Until<MessageBoxScreen>();
            g.Press(PlayerIndex.One, Buttons.A);
        }

        #endregion
    }
}
