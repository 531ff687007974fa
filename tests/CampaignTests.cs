using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
                GameplayScreen first = StartNewCampaign(g);
                Player player = first.Players[0];
                Assert.Equal(3, player.Lives);
                SinkShip(g, player);
                CollectMoneyBarrel(g, first);
                Assert.Equal(2, player.Lives);
                Assert.Equal(50, player.Score);
                Level secondLevel = Field<List<Level>>(first, "levels")[1];

                WinLevel(g, first);
                GameplayScreen second = EnterLevel(g, first);

                Assert.Same(secondLevel, Field<Level>(second, "currentLevel"));
                Assert.Equal(2, second.Players[0].Lives);
                Assert.Equal(50, second.Players[0].Score);
                Assert.Equal(1, g.Screens.levelsPlayed);
            }
        }

        [Fact]
        public void LandHoAndSaveIsResumedByContinueSavedGameAfterARestart()
        {
            string storage;
            string secondLevelName;
            using (var g = new GameDriver())
            {
                storage = g.StorageRoot;
                GameplayScreen first = StartNewCampaign(g);
                SinkShip(g, first.Players[0]);
                CollectMoneyBarrel(g, first);
                WinLevel(g, first);
                GameplayScreen second = EnterLevel(g, first);
                secondLevelName = Field<Level>(second, "currentLevel").levelName;

                g.Press(PlayerIndex.One, Buttons.Start);
                g.Until<PauseMenuSingleScreen>();
                g.Press(PlayerIndex.One, Buttons.DPadDown);
                g.Press(PlayerIndex.One, Buttons.DPadDown);
                g.Press(PlayerIndex.One, Buttons.A);
                g.Until<MessageBoxScreen>();
                g.Press(PlayerIndex.One, Buttons.A);
                g.Until<MainMenuScreen>();
                QuitFromMainMenu(g);
            }

            using (var g = new GameDriver(storage))
            {
                g.Until<MainMenuScreen>();
                g.Press(PlayerIndex.One, Buttons.DPadDown);
                g.Press(PlayerIndex.One, Buttons.A);
                g.Until<SetupScreen>();
                g.Press(PlayerIndex.One, Buttons.DPadDown);
                g.Press(PlayerIndex.One, Buttons.A);
                GameplayScreen resumed = EnterLevel(g, null);

                Assert.Equal(secondLevelName, Field<Level>(resumed, "currentLevel").levelName);
                Assert.Equal(20, Field<List<Level>>(resumed, "levels").Count);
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
                GameplayScreen level = ContinueSavedGame(g, 20000, 1);

                SinkShip(g, level.Players[0]);
                for (int i = 0; i < 600 && !Guide.IsVisible; i++)
                    g.Frames(1);
                Assert.True(Guide.IsVisible);
                for (int i = 0; i < "Player Name".Length; i++)
                    Guide.SendKey(ConsoleKey.Backspace, '\b');
                foreach (char c in "Ann")
                    Guide.SendKey(ConsoleKey.A, c);
                Guide.SendKey(ConsoleKey.Enter, '\r');
                HighScoreScreen shown = g.Until<HighScoreScreen>();

                Assert.True(Field<bool>(shown, "won"));
            }

            using (var g = new GameDriver(storage))
            {
                g.Until<MainMenuScreen>();
                for (int i = 0; i < 3; i++)
                    g.Press(PlayerIndex.One, Buttons.DPadDown);
                // One frame of A: the high-score screen leaves while A is held.
                g.Hold(PlayerIndex.One, Buttons.A);
                g.Frames(1);
                g.Release(PlayerIndex.One);
                HighScoreScreen table = g.Until<HighScoreScreen>();

                FileUtility.HighScoreData data = Field<FileUtility.HighScoreData>(table, "data");
                Assert.Equal("Ann", data.PlayerName[4]);
                Assert.Equal(20000, data.Score[4]);
            }
        }

        [Fact]
        public void AResultEqualToTheFifthScoreIsNoNewHighScore()
        {
            using (var g = new GameDriver())
            {
                GameplayScreen level = ContinueSavedGame(g, 10000, 1);

                SinkShip(g, level.Players[0]);
                HighScoreScreen shown = g.Until<HighScoreScreen>();

                Assert.False(Field<bool>(shown, "won"));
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
                Level firstLevel = Field<Level>(first, "currentLevel");

                SetField(first, "remainingTime", TimeSpan.FromTicks(-1));
                GameplayScreen again = EnterLevel(g, first);

                Assert.Same(firstLevel, Field<Level>(again, "currentLevel"));
                Assert.Equal(2, again.Players[0].Lives);
                Assert.Equal(0, g.Screens.levelsPlayed);
            }
        }

        #region Helpers

        /// <summary>Main menu, Play the Campaign, Start a New Game; returns the first level.</summary>
        static GameplayScreen StartNewCampaign(GameDriver g)
        {
            g.Until<MainMenuScreen>();
            g.Press(PlayerIndex.One, Buttons.DPadDown);
            g.Press(PlayerIndex.One, Buttons.A);
            g.Until<SetupScreen>();
            g.Press(PlayerIndex.One, Buttons.A);
            return EnterLevel(g, null);
        }

        /// <summary>
        /// Puts a save of level 1 with the given score and lives where the storage device put the
        /// table, as "Land Ho and Save!" does, then continues it from the main menu.
        /// </summary>
        static GameplayScreen ContinueSavedGame(GameDriver g, int score, int lives)
        {
            g.Until<MainMenuScreen>();
            g.Screens.data.Level = 1;
            g.Screens.data.myScore = score;
            g.Screens.data.Lives = lives;
            g.Press(PlayerIndex.One, Buttons.DPadDown);
            g.Press(PlayerIndex.One, Buttons.A);
            g.Until<SetupScreen>();
            g.Press(PlayerIndex.One, Buttons.DPadDown);
            g.Press(PlayerIndex.One, Buttons.A);
            GameplayScreen level = EnterLevel(g, null);
            Assert.Equal(score, level.Players[0].Score);
            Assert.Equal(lives, level.Players[0].Lives);
            return level;
        }

        /// <summary>
        /// Waits for a level screen other than previous, closes its level popup and waits until the
        /// level runs.
        /// </summary>
        static GameplayScreen EnterLevel(GameDriver g, GameplayScreen previous)
        {
            g.Until<TutorialPopupScreen>();
            g.Press(PlayerIndex.One, Buttons.A);
            for (int i = 0; i < 600; i++)
            {
                GameplayScreen level = g.Stack.OfType<GameplayScreen>()
                    .FirstOrDefault(s => s != previous && s.ScreenState == ScreenState.Active && s.IsActive);
                if (level != null)
                    return level;
                g.Frames(1);
            }
            throw new TimeoutException("no new level; stack: " + string.Join(", ", g.Stack.Select(s => s.GetType().Name)));
        }

        /// <summary>Takes the ship's health away and steps frames until it has sunk and lost a life.</summary>
        static void SinkShip(GameDriver g, Player player)
        {
            int lives = player.Lives;
            player.myShip.myHealth = 0;
            for (int i = 0; i < 1200 && player.Lives == lives; i++)
                g.Frames(1);
            Assert.Equal(lives - 1, player.Lives);
        }

        /// <summary>Brings a money barrel to the ship, which collects it for 50 gold.</summary>
        static void CollectMoneyBarrel(GameDriver g, GameplayScreen level)
        {
            Pickup barrel = Field<Pickup[]>(level, "moneyPickups")[0];
            barrel.isActive = true;
            barrel.myBoundingSphere.Center = level.Players[0].myShip.position;
            g.Frames(1);
        }

        /// <summary>
        /// Meets the level's win condition through its objects: every hunter, merchant and armada
        /// boss out of lives, every port taken by player 0's team, every nautilus sunk twice.
        /// </summary>
        static void WinLevel(GameDriver g, GameplayScreen level)
        {
            foreach (Hunter h in Field<Hunter[]>(level, "hunters"))
                h.noLives = true;
            foreach (WanderMerchant m in Field<WanderMerchant[]>(level, "wanderMerchs"))
                m.noLives = true;
            foreach (ArmadaBoss a in Field<ArmadaBoss[]>(level, "armadaBoss"))
                a.noLives = true;
            foreach (PortBuilding p in Field<PortBuilding[]>(level, "portBuildings"))
                p.respawn(level.Players[0].myTeam);
            foreach (Nautilus n in Field<Nautilus[]>(level, "nautiluz"))
                n.timesSunk = 2;
            g.Frames(1);
        }

        /// <summary>Main menu cancel, then yes to "Are you sure you want to quit?".</summary>
        static void QuitFromMainMenu(GameDriver g)
        {
            g.Press(PlayerIndex.One, Buttons.Back);
            g.Until<MessageBoxScreen>();
            g.Press(PlayerIndex.One, Buttons.A);
        }

        static T Field<T>(object owner, string name)
        {
            return (T)FindField(owner, name).GetValue(owner);
        }

        static void SetField(object owner, string name, object value)
        {
            FindField(owner, name).SetValue(owner, value);
        }

        static FieldInfo FindField(object owner, string name)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                    return f;
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        #endregion
    }
}
