/*
 * Starts the tutorial from the main menu, steps frames, and checks gameplay state read from
 * private fields by name. Expected level names come from the level files through
 * Level.LoadLevelInformation, not from fixed strings. WinLevel, EnterLevel and SetField force
 * outcomes, so a test can reach a later level or end a timer without playing it out. Ships are
 * moved by setting position and newPosition to the same point.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Solrizo.Tests
{
    /// <summary>
    /// The tutorial from the main menu: a won level gives way to the next, a lost one starts again,
    /// broadsides, mines and the wandering merchant work on the first level, and the last level's
    /// nautilus leads to the completion screen.
    /// </summary>
    public class TutorialTests
    {
        static string LevelName(TutorialGameplayScreen level)
        {
            // The name comes from the screen's private currentLevel field.
            return GameDriver.Field<Level>(level, "currentLevel").levelName;
        }

        static TutorialGameplayScreen StartTutorial(GameDriver g)
        {
            g.Until<MainMenuScreen>();
            g.Press(PlayerIndex.One, Buttons.A);
            g.Until<SetupScreen>();
            g.Press(PlayerIndex.One, Buttons.A);
            // Null is passed here, where later calls pass the level screen being left.
            return g.EnterLevel<TutorialGameplayScreen>(null);
        }

        [Fact]
        public void WinningTheFirstLevelStartsTheSecondAndRunningOutOfTimeRestartsIt()
        {
            using (GameDriver g = new GameDriver())
            {
                TutorialGameplayScreen first = StartTutorial(g);
                // The first level's expected name is read from Tuts\lvl1.txt.
                Assert.Equal(Level.LoadLevelInformation("Tuts\\lvl1.txt").levelName, LevelName(first));
                g.Frames(30);
                Assert.True(first.IsActive);

                g.WinLevel(first);
                TutorialGameplayScreen second = g.EnterLevel(first);
                string secondName = Level.LoadLevelInformation("Tuts\\lvl2.txt").levelName;
                Assert.Equal(secondName, LevelName(second));

                // A remaining time of minus one second means the clock has already run out. The
                // screen entered next is the same second level again.
                GameDriver.SetField(second, "remainingTime", TimeSpan.FromSeconds(-1));
                TutorialGameplayScreen again = g.EnterLevel(second);
                Assert.Equal(secondName, LevelName(again));
            }
        }

        [Fact]
        public void BroadsidesSinkTheMerchantForGoldAndTheNextLevelAndXDropsAMine()
        {
            using (GameDriver g = new GameDriver())
            {
                TutorialGameplayScreen first = StartTutorial(g);
                Player player = first.Players[0];
                WanderMerchant merchant = GameDriver.Field<WanderMerchant[]>(first, "wanderMerchs").Single();

                Assert.Equal(5, player.Mines);
                g.Press(PlayerIndex.One, Buttons.X);
                // One X press drops one mine: the count goes from 5 to 4.
                Assert.Equal(4, player.Mines);

                // The ship lies 300 off the merchant, square to its own heading, so a broadside
                // bears on it.
                Ship ship = player.myShip;
                // (vz, 0, −vx) is the horizontal heading turned a quarter turn about Y, so a
                // velocity of (0, 0, 1) gives a beam of (1, 0, 0). This needs some X or Z
                // velocity, because a zero vector cannot be normalized.
                Vector3 beam = Vector3.Normalize(new Vector3(ship.velocity.Z, 0, -ship.velocity.X));
                // The ship is placed 300 units along the beam from the merchant, at the ship's own
                // height.
                ship.position = ship.newPosition = new Vector3(merchant.position.X, ship.position.Y, merchant.position.Z) + beam * 300;

                // B is pressed every eighth frame and the merchant's health read every frame: each
                // side ball that hits takes three times its damage of 3.
                int hits = 0;
                // The loop stops when the merchant starts sinking or after 1200 frames.
                for (int frame = 0; frame < 1200 && !merchant.isSinking; frame++)
                {
                    // B is held on frames 0, 8, 16 and so on and released on the seven frames
                    // between, so each hold is a new press.
                    if (frame % 8 == 0)
                        g.Hold(PlayerIndex.One, Buttons.B);
                    else
                        g.Release(PlayerIndex.One);
                    int before = merchant.health;
                    g.Frames(1);
                    if (merchant.health < before)
                    {
                        // Each drop must be exactly 9, which is three times the damage of 3.
                        Assert.Equal(before - 9, merchant.health);
                        hits++;
                    }
                }
                g.Release(PlayerIndex.One);
                Assert.True(merchant.isSinking);
                // Twelve hits of 9 remove 108 health before the merchant sinks.
                Assert.Equal(12, hits);
                // Sinking the merchant scores 50.
                Assert.Equal(50, player.Score);

                // The sinking merchant is enough to move the tutorial on to the second level.
                TutorialGameplayScreen second = g.EnterLevel(first);
                Assert.Equal(Level.LoadLevelInformation("Tuts\\lvl2.txt").levelName, LevelName(second));
            }
        }

        [Fact]
        public void ABroadsideFromAShipHeadingStraightAlongZFiresBothBallsAbeam()
        {
            using (GameDriver g = new GameDriver())
            {
                Ship ship = StartTutorial(g).Players[0].myShip;
                // A heading straight along +Z, so by the beam rule above both balls should fly
                // along ±X.
                ship.velocity = new Vector3(0, 0, 0.1f);

                g.Press(PlayerIndex.One, Buttons.B);
                Projectile[] balls = ship.sideCannonBalls.Where(b => b.isActive).ToArray();
                Assert.Equal(2, balls.Length);
                // One ball faster than 9 toward +X and one faster than 9 toward −X shows a ball
                // fired off each side.
                Assert.Contains(balls, b => b.velocity.X > 9);
                Assert.Contains(balls, b => b.velocity.X < -9);
            }
        }

        [Fact]
        public void TheMerchantTurnsAsItWandersWithNoShipNear()
        {
            using (GameDriver g = new GameDriver())
            {
                WanderMerchant merchant = GameDriver.Field<WanderMerchant[]>(StartTutorial(g), "wanderMerchs").Single();
                // Stops at the first frame with a nonzero rotation, or after 600 frames.
                for (int frame = 0; frame < 600 && merchant.Yrotation == 0; frame++)
                    g.Frames(1);
                Assert.NotEqual(0, merchant.Yrotation);
            }
        }

        [Fact]
        public void TheNautilusRisesAMinuteAfterItsLastHitAndAHeldAOnTheCompletionScreenLoadsTheMenuOnce()
        {
            using (GameDriver g = new GameDriver())
            {
                TutorialGameplayScreen level = StartTutorial(g);
                // Three wins, each followed by entering the next level, carry the tutorial from
                // the first level to the fourth.
                for (int i = 0; i < 3; i++)
                {
                    g.WinLevel(level);
                    level = g.EnterLevel(level);
                }
                Nautilus nautilus = GameDriver.Field<Nautilus[]>(level, "nautiluz").Single();
                // 60.5 seconds is just past a minute since the nautilus last attacked.
                GameDriver.SetField(nautilus, "timeSinceLastAttack", TimeSpan.FromSeconds(60.5));
                float depth = nautilus.position.Y;
                g.Frames(1);
                // A higher Y after a single frame shows the nautilus has begun to rise.
                Assert.True(nautilus.position.Y > depth);

                g.WinLevel(level);
                g.Until<TutorialCompletedScreen>();
                // The held A must load the main menu, and the wait below must find it.
                g.HoldAAndLoadOnce();
                g.Until<MainMenuScreen>();
            }
        }
    }
}
