using Microsoft.Xna.Framework;

namespace Solrizo
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        /// <summary>
        /// Static, so choices persist when the options screen is closed and opened again.
        /// </summary>
        static int playerNumber = 1;
        static int hunterNumber = 3;
        static int playTime = 3;
        MenuEntry timeMenuEntry;
        MenuEntry playerNumberMenuEntry;
        MenuEntry hunterMenuEntry;

        public OptionsMenuScreen(Game1 game)
            : base("Options")
        {
            this.game = game;
            // Create our menu entries.
            playerNumberMenuEntry = new MenuEntry(string.Empty);
            timeMenuEntry = new MenuEntry(string.Empty);
            hunterMenuEntry = new MenuEntry(string.Empty);

            SetMenuEntryText();
            MenuEntry back = new MenuEntry("Back");

            // Hook up menu event handlers.
            playerNumberMenuEntry.Selected += playerNumberMenuEntrySelected;
            timeMenuEntry.Selected += TimeMenuEntrySelected;
            hunterMenuEntry.Selected += HunterMenuEntrySelected;
            back.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(playerNumberMenuEntry);
            MenuEntries.Add(timeMenuEntry);
            MenuEntries.Add(hunterMenuEntry);
            MenuEntries.Add(back);
        }

        void SetMenuEntryText()
        {
            playerNumberMenuEntry.Text = "Number of Players: " + playerNumber;
            timeMenuEntry.Text = "Match Length: " + playTime + " minutes";
            hunterMenuEntry.Text = "Number of Hunters: " + hunterNumber;
        }

        void playerNumberMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Cycles through 1 to 4 players, wrapping back to 1.
            playerNumber++;
            if (playerNumber > 4)
                playerNumber = 1;
            SetMenuEntryText();
        }

        void TimeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Cycles through 2 to 10 minutes. It wraps to 2, not to the starting value of 3.
            playTime++;
            if (playTime > 10)
                playTime = 2;
            SetMenuEntryText();
        }

        void HunterMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Cycles through 2 to 8 hunters, wrapping to 2.
            hunterNumber++;
            if (hunterNumber > 8)
                hunterNumber = 2;
            SetMenuEntryText();
        }
    } //End of OptionsMenuScreen
}
