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
    /// Purchase: the main menu's purchase entry, the purchase screen, and what the trial
    /// state does to the menus after it.
    /// </summary>
    public class PurchaseTests
    {
        const PlayerIndex One = PlayerIndex.One;

        /// <summary>The texts of a menu's entries, top to bottom.</summary>
        static string[] EntriesOf(MenuScreen menu)
        {
            var entries = (IList<MenuEntry>)typeof(MenuScreen)
                .GetProperty("MenuEntries", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
            return entries.Select(e => e.Text).ToArray();
        }

        /// <summary>
        /// From a trial main menu, the purchase entry is the seventh, just above Exit.
        /// </summary>
        static PurchaseScreen OpenPurchase(GameDriver g)
        {
            MainMenuScreen menu = g.Until<MainMenuScreen>();
            string[] entries = EntriesOf(menu);
            Assert.StartsWith("Purchase", entries[6]);
            Assert.Equal("Exit", entries[7]);

            for (int i = 0; i < 6; i++)
                g.Press(One, Buttons.DPadDown);
            g.Press(One, Buttons.A);
            return g.Until<PurchaseScreen>();
        }

        [Fact]
        public void MarketplaceLeavesTheTrialAndBackReturnsToAMenuThatStillOffersThePurchase()
        {
            using (var g = new GameDriver())
            {
                PurchaseScreen purchase = OpenPurchase(g);

                g.Press(One, Buttons.A);
                Assert.True(Guide.IsTrialMode);
                Assert.True(g.Screens.trialMode);
                Assert.Same(purchase, g.Stack.Last());

                g.Press(One, Buttons.B);
                MainMenuScreen menu = g.Until<MainMenuScreen>();
                Assert.DoesNotContain(purchase, g.Stack);
                Assert.Contains(EntriesOf(menu), e => e.StartsWith("Purchase"));
            }
        }

        [Fact]
        public void BoughtGameShowsNoPurchaseEntryAndMultiplayerOffersNineLevels()
        {
            using (var g = new GameDriver())
            {
                OpenPurchase(g);

                // The test's own call stands for a purchase made in the marketplace.
                Guide.SimulateTrialMode = false;
                try
                {
                    g.Press(One, Buttons.B);
                    MainMenuScreen menu = g.Until<MainMenuScreen>();
                    Assert.DoesNotContain(EntriesOf(menu), e => e.StartsWith("Purchase"));

                    MultiplayerTests.OpenTeamSelect(g);
                    SetupMultiplayerScreen setup = MultiplayerTests.JoinTwoAndStart(g);
                    Assert.Equal(9, GameDriver.Field<List<Level>>(setup, "levels").Count);
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            }
        }
    }
}
