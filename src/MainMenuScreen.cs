using Microsoft.Xna.Framework;


namespace Solrizo
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Constructor and Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MainMenuScreen(Game1 game, bool trialMode) : base("Marauder Madness!")
        {
            this.game = game;

            // Create our menu entries.
            MenuEntry playTutorialMenuEntry = new MenuEntry("Play the Tutorial");
            MenuEntry playCampaignMenuEntry = new MenuEntry("Play the Campaign");
            MenuEntry playMultiplayerMenuEntry = new MenuEntry("Play Multiplayer");
            MenuEntry creditsMenuEntry = new MenuEntry("Credits");
            MenuEntry scoresMenuEntry = new MenuEntry("High Scores");
            MenuEntry resetScoresMenuEntry = new MenuEntry("Reset High Scores");
            MenuEntry storageDeviceMenuEntry = new MenuEntry("Get A New Storage Device");
            MenuEntry splashMenuEntry = new MenuEntry("Splash Screens");
            MenuEntry buyGameMenuEntry = new MenuEntry("Purchase Marauder Madness!");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");
            
            // Hook up menu event handlers.
            playTutorialMenuEntry.Selected += PlayTutorialMenuEntrySelected;
            playCampaignMenuEntry.Selected += PlayCampaignMenuEntrySelected;
            playMultiplayerMenuEntry.Selected += PlayMultiplayerMenuEntrySelected;
            storageDeviceMenuEntry.Selected += StorageDeviceMenuEntrySelected;
            scoresMenuEntry.Selected += ScoresMenuEntrySelected;
            resetScoresMenuEntry.Selected += ResetScoresMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            splashMenuEntry.Selected += SplashMenuEntrySelected;
            buyGameMenuEntry.Selected += BuyGameMenuEntrySelected;
            // Exit reuses the cancel path, so choosing Exit and backing out both open the same
            // quit confirmation.
            exitMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(playTutorialMenuEntry);
            MenuEntries.Add(playCampaignMenuEntry);
            MenuEntries.Add(playMultiplayerMenuEntry);
            MenuEntries.Add(scoresMenuEntry);
            MenuEntries.Add(resetScoresMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            
            // Only offer the purchase option in the trial version.
            if (trialMode == true)
            {
                // trialMode is read only in this constructor, so the purchase entry stays present
                // or absent until a new main menu is built.
                MenuEntries.Add(buyGameMenuEntry);
            }
            // Entries appear in the order added. Exit is added after the optional purchase entry
            // so it is always last.
            MenuEntries.Add(exitMenuEntry);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Play the Tutorial menu entry is selected.
        /// </summary>
        private void PlayTutorialMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The tutorial passes true where the campaign handler passes false.
            ScreenManager.AddScreen(new SetupScreen(game, true, false), null);
        }

        /// <summary>
        /// Event handler for when the Play the Campaign menu entry is selected.
        /// </summary>
        private void PlayCampaignMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Play campaign normally if player has not cleared the tutorial.
            if (ScreenManager.data.Level == 0)
            {
                ScreenManager.AddScreen(new SetupScreen(game, false, false), null);
            }
            // Give option to play campaign or tutorial if player has cleared the tutorial.
            else
            {
                ScreenManager.AddScreen(new SetupScreen(game, false, true), null);
            }
        }

        /// <summary>
        /// Event handler for when the Play Multiplayer menu entry is selected.
        /// </summary>
        private void PlayMultiplayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new TeamSelectScreen(game), null);
        }

        /// <summary>
        /// Event handler for when the Credits menu entry is selected.
        /// </summary>
        private void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new CreditsScreen(game), null);
        }

        /// <summary>
        /// Event handler for when the High Scores menu entry is selected.
        /// </summary>
        private void ScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HighScoreScreen(game,false,false), null);
        }

        /// <summary>
        /// Event handler for resetting high scores.
        /// </summary>
        private void ResetScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmScreen = new MessageBoxScreen("Are you sure you want to reset the high scores?");

            // The reset is hooked only to Accepted, so declining the box changes nothing.
            confirmScreen.Accepted += ConfirmResetMessageBoxAccepted;

            // Unlike the screens opened with null, this dialog and the quit dialog get the index
            // of the player who triggered them.
            ScreenManager.AddScreen(confirmScreen, e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to reset high scores" message box.
        /// </summary>
        private void ConfirmResetMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.ResetGameData();
        }

        /// <summary>
        /// Event handler for when the Get A New Storage Device menu entry is selected.
        /// </summary>
        private void StorageDeviceMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.storageSelectorRequested = true;
        }

        /// <summary>
        /// Event handler for when the Splash Screens menu entry is selected.
        /// </summary>
        private void SplashMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new SplashScreen(game), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Buy Game menu entry is selected.
        /// </summary>
        private void BuyGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new PurchaseScreen(game, false), null);
        }

        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // The base cancel handling is not called, so backing out of the main menu only opens
            // this confirmation.
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Are you sure you want to quit?");

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        private void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Nothing is saved here before the game exits.
            ScreenManager.Game.Exit();
        }

        #endregion
    }
}
