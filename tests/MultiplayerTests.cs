using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Solrizo.Tests
{
    /// <summary>
    /// Multiplayer: team select, the level picker, the match and its results.
    /// </summary>
    public class MultiplayerTests
    {
        const PlayerIndex One = PlayerIndex.One;
        const PlayerIndex Two = PlayerIndex.Two;

        /// <summary>
        /// Steps frames until a screen of type T is on the stack and no load is pending. Team
        /// select and the level picker never run the base update, so they never turn Active.
        /// </summary>
        internal static T WaitFor<T>(GameDriver g, int maxFrames = 3000) where T : GameScreen
        {
            for (int i = 0; i < maxFrames; i++)
            {
                T screen = g.Stack.OfType<T>().FirstOrDefault();
                if (screen != null && !g.Stack.OfType<LoadingScreen>().Any())
                    return screen;
                g.Frames(1);
            }
            throw new TimeoutException(typeof(T).Name + " never came; stack: " +
                string.Join(", ", g.Stack.Select(s => s.GetType().Name)));
        }

        /// <summary>
        /// From the main menu to the team select screen. The A press that chooses the entry is
        /// still held when team select reads the pads, so it joins pad one at once.
        /// </summary>
        internal static void OpenTeamSelect(GameDriver g)
        {
            g.Press(One, Buttons.DPadDown);
            g.Press(One, Buttons.DPadDown);
            g.Press(One, Buttons.A);
            WaitFor<TeamSelectScreen>(g);
        }

        /// <summary>
        /// Pad two joins, both ready up and pad one starts: green against red.
        /// </summary>
        internal static SetupMultiplayerScreen JoinTwoAndStart(GameDriver g)
        {
            g.Press(Two, Buttons.A);
            g.Press(One, Buttons.A);
            g.Press(Two, Buttons.A);
            g.Press(One, Buttons.A);
            return WaitFor<SetupMultiplayerScreen>(g);
        }

        /// <summary>
        /// From the main menu, green against red on the trial level, which changeLevel may add
        /// to before it is chosen; returns the running match.
        /// </summary>
        static MultiplayerGameplayScreen StartMatch(GameDriver g, Action<Level> changeLevel = null)
        {
            g.Until<MainMenuScreen>();
            OpenTeamSelect(g);
            SetupMultiplayerScreen setup = JoinTwoAndStart(g);
            if (changeLevel != null)
                changeLevel(GameDriver.Field<List<Level>>(setup, "levels")[0]);
            g.Press(One, Buttons.A);
            return g.Until<MultiplayerGameplayScreen>();
        }

        static Player[] PlayersOf(MultiplayerGameplayScreen match)
        {
            return GameDriver.Field<Player[]>(match, "Players");
        }

        [Fact]
        public void TwoPlayersPlayTheTrialLevelUntilOneIsSunkThenResultsLeadToTheMainMenu()
        {
            using (var g = new GameDriver())
            {
                g.Until<MainMenuScreen>();
                OpenTeamSelect(g);
                SetupMultiplayerScreen setup = JoinTwoAndStart(g);

                // The trial offers only the first level, and right does not move past it.
                Assert.Single(GameDriver.Field<List<Level>>(setup, "levels"));
                g.Press(One, Buttons.DPadRight);
                Assert.Equal(0, GameDriver.Field<int>(setup, "selectedLevelIndex"));

                g.Press(One, Buttons.A);
                MultiplayerGameplayScreen match = g.Until<MultiplayerGameplayScreen>();
                Player[] players = PlayersOf(match);
                Assert.Equal(2, players.Length);
                Assert.Equal(Two, players[1].myControllerIndex);

                // Pad two's last boat goes down.
                players[1].myLives = 1;
                players[1].myShip.myHealth = 0;
                MultiplayerCompletedScreen results = g.Until<MultiplayerCompletedScreen>();

                Assert.True(players[1].noLives);
                Assert.Equal("Green Team wins!", GameDriver.Field<string>(results, "winnerText"));

                g.Press(Two, Buttons.A);
                MainMenuScreen menu = g.Until<MainMenuScreen>();
                Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen) },
                    g.Stack.Select(s => s.GetType()).ToArray());
            }
        }

        [Fact]
        public void TeamSelectStartsOnlyWithTwoPlayersAllReadyOnTwoTeams()
        {
            using (var g = new GameDriver())
            {
                g.Until<MainMenuScreen>();
                OpenTeamSelect(g);

                // Pad one alone, ready: no start.
                g.Press(One, Buttons.A);
                g.Press(One, Buttons.Start);
                Assert.DoesNotContain(g.Stack, s => s is LoadingScreen);

                // Pad two joins but is not ready: no start.
                g.Press(Two, Buttons.A);
                g.Press(One, Buttons.Start);
                Assert.DoesNotContain(g.Stack, s => s is LoadingScreen);

                // Pad two moves from red to green and readies: one team, so everyone is sent out.
                g.Press(Two, Buttons.DPadLeft);
                g.Press(Two, Buttons.A);
                g.Press(One, Buttons.Start);
                Assert.DoesNotContain(g.Stack, s => s is LoadingScreen);
                TeamSelectScreen teams = g.Stack.OfType<TeamSelectScreen>().Single();
                Assert.Equal("There must be at least two teams", GameDriver.Field<string>(teams, "currentMessage"));
                g.Frames(30);
                Assert.Equal("There must be at least two teams", GameDriver.Field<string>(teams, "currentMessage"));

                // The first A only clears that; then both join on their own teams, ready and start.
                g.Press(One, Buttons.A);
                g.Press(One, Buttons.A);
                g.Press(Two, Buttons.A);
                g.Press(One, Buttons.A);
                g.Press(Two, Buttons.A);
                g.Press(One, Buttons.Start);
                SetupMultiplayerScreen setup = WaitFor<SetupMultiplayerScreen>(g);

                PlayerInformation[] infos = GameDriver.Field<PlayerInformation[]>(setup, "players");
                Assert.Equal(new[] { Color.Green, Color.Red }, infos.Select(p => p.color).ToArray());
                Assert.Equal(new[] { One, Two }, infos.Select(p => p.playerIndex).ToArray());
            }
        }

        [Fact]
        public void MatchEndsWhenTimeRunsOutAndEvenPlayersOnTwoTeamsDraw()
        {
            using (var g = new GameDriver())
            {
                MultiplayerGameplayScreen match = StartMatch(g);

                // Both afloat with no gold: the clock is run down to its last second.
                GameDriver.SetField(match, "remainingTime", TimeSpan.FromSeconds(1));
                g.Frames(50);
                Assert.Contains(match, g.Stack);
                MultiplayerCompletedScreen results = g.Until<MultiplayerCompletedScreen>(200);

                Assert.All(PlayersOf(match), p => Assert.False(p.noLives));
                Assert.Equal("It's a draw!", GameDriver.Field<string>(results, "winnerText"));
            }
        }

        [Fact]
        public void MatchEndsAtOnceWhenTheLastTwoBoatsSinkTogether()
        {
            using (var g = new GameDriver())
            {
                MultiplayerGameplayScreen match = StartMatch(g);

                // Both last boats go down on the same frame, long before the clock runs out.
                foreach (Player player in PlayersOf(match))
                {
                    player.myLives = 1;
                    player.myShip.myHealth = 0;
                }
                MultiplayerCompletedScreen results = g.Until<MultiplayerCompletedScreen>(1000);

                Assert.All(PlayersOf(match), p => Assert.True(p.noLives));
                Assert.Equal("It's a draw!", GameDriver.Field<string>(results, "winnerText"));
            }
        }

        [Fact]
        public void ALevelsEnragedHuntersStartOnTheirOwnSpawns()
        {
            using (var g = new GameDriver())
            {
                Vector3 spawn = new Vector3(-3000, -200, 2500);
                MultiplayerGameplayScreen match = StartMatch(g, level =>
                {
                    level.numberOfEnragingHunters = 1;
                    level.enragingHunterSpawns = new[] { spawn };
                });

                EnrageHunter galleon = GameDriver.Field<EnrageHunter[]>(match, "enragedHunters").Single();
                Assert.Equal(spawn.X, galleon.position.X);
                Assert.Equal(spawn.Z, galleon.position.Z);
            }
        }

        [Fact]
        public void AGreenPortFiresAtRedPastANearerGreenShip()
        {
            using (var g = new GameDriver())
            {
                MultiplayerGameplayScreen match = StartMatch(g, level =>
                {
                    level.numberOfPorts = 1;
                    level.portSpawns = new[] { new Vector4 { X = 1012.5f, Y = -199.56f, W = 1.5708f } };
                });
                Player[] players = PlayersOf(match);
                PortBuilding port = GameDriver.Field<PortBuilding[]>(match, "portBuildings").Single();
                port.respawn(players[0].myTeam);

                // Green lies 300 off the port and red 600, both in its range of 700.
                for (int i = 0; i < 2; i++)
                {
                    Ship ship = players[i].myShip;
                    ship.position = ship.newPosition = new Vector3(port.position.X, ship.position.Y, port.position.Z - 300 * (i + 1));
                }
                bool fired = false;
                for (int frame = 0; frame < 60 && !fired; frame++)
                {
                    g.Frames(1);
                    fired = port.myPort.portCannonBalls.Any(b => b.isActive);
                }
                Assert.True(fired);
            }
        }
    }
}
