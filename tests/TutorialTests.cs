using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Solrizo.Tests
{
    /// <summary>
    /// The tutorial from the main menu: a won level gives way to the next, a lost one starts again.
    /// </summary>
    public class TutorialTests
    {
        static object Field(object screen, string name)
        {
            return typeof(TutorialGameplayScreen).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
        }

        static void SetField(object screen, string name, object value)
        {
            typeof(TutorialGameplayScreen).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(screen, value);
        }

        /// <summary>
        /// Waits for the level's popup, closes it and returns the level screen under it.
        /// </summary>
        static TutorialGameplayScreen StartLevel(GameDriver g)
        {
            g.Until<TutorialPopupScreen>();
            g.Press(PlayerIndex.One, Buttons.A);
            g.Frames(2);
            TutorialGameplayScreen level = g.Stack.OfType<TutorialGameplayScreen>().Single();
            Assert.True(level.IsActive);
            return level;
        }

        [Fact]
        public void WinningTheFirstLevelStartsTheSecondAndRunningOutOfTimeRestartsIt()
        {
            using (GameDriver g = new GameDriver())
            {
                g.Until<MainMenuScreen>();
                g.Press(PlayerIndex.One, Buttons.A);
                g.Until<SetupScreen>();
                g.Press(PlayerIndex.One, Buttons.A);

                TutorialGameplayScreen first = StartLevel(g);
                Assert.Equal(Level.LoadLevelInformation("Tuts\\lvl1.txt").levelName, ((Level)Field(first, "currentLevel")).levelName);
                g.Frames(30);
                Assert.Same(first, g.Stack.OfType<TutorialGameplayScreen>().Single());

                // The first level is won once its merchant is gone.
                foreach (WanderMerchant merchant in (WanderMerchant[])Field(first, "wanderMerchs"))
                    merchant.noLives = true;
                TutorialGameplayScreen second = StartLevel(g);
                Assert.NotSame(first, second);
                string secondName = Level.LoadLevelInformation("Tuts\\lvl2.txt").levelName;
                Assert.Equal(secondName, ((Level)Field(second, "currentLevel")).levelName);

                SetField(second, "remainingTime", TimeSpan.FromSeconds(-1));
                TutorialGameplayScreen again = StartLevel(g);
                Assert.NotSame(second, again);
                Assert.Equal(secondName, ((Level)Field(again, "currentLevel")).levelName);
            }
        }
    }
}
