using System;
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
        static string LevelName(TutorialGameplayScreen level)
        {
            return GameDriver.Field<Level>(level, "currentLevel").levelName;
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

                TutorialGameplayScreen first = g.EnterLevel<TutorialGameplayScreen>(null);
                Assert.Equal(Level.LoadLevelInformation("Tuts\\lvl1.txt").levelName, LevelName(first));
                g.Frames(30);
                Assert.True(first.IsActive);

                g.WinLevel(first);
                TutorialGameplayScreen second = g.EnterLevel(first);
                string secondName = Level.LoadLevelInformation("Tuts\\lvl2.txt").levelName;
                Assert.Equal(secondName, LevelName(second));

                GameDriver.SetField(second, "remainingTime", TimeSpan.FromSeconds(-1));
                TutorialGameplayScreen again = g.EnterLevel(second);
                Assert.Equal(secondName, LevelName(again));
            }
        }
    }
}
