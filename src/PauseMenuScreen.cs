/*
 * Builds a popup pause menu that is drawn over gameplay, with three entries: resume, Y-axis
 * inversion and quit. Resume and the inversion toggle both finish by calling OnCancel. Quitting
 * first opens a confirmation message box. Only when that box is accepted is rumble stopped and the
 * main menu loaded.
 */
using Microsoft.Xna.Framework;

namespace Solrizo
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        public PauseMenuScreen(Game1 game)
            : base("")
        {
            this.game = game;
            IsPopup = true;
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Back to the salty seas");
            MenuEntry invertYMenuEntry = new MenuEntry("Invert the Y axis?");
            MenuEntry quitGameMenuEntry = new MenuEntry("Land Ho!");
            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            invertYMenuEntry.Selected += InvertYAxis;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(invertYMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);

        }
        private void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you are done, your score will be lost.");
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;
            ScreenManager.AddScreen(confirmQuitMessageBox,ControllingPlayer);
        }

        /// <summary>
        /// Flips only the flag of the controller that chose the entry. For example, player two's
        /// choice toggles player2Invert and leaves the other three flags alone. It then calls the
        /// same cancel handler that the resume entry uses.
        /// </summary>
        private void InvertYAxis(object sender, PlayerIndexEventArgs e)
        {
            if (e.PlayerIndex == PlayerIndex.One)
            {
                ScreenManager.player1Invert = !ScreenManager.player1Invert;
            }
            if (e.PlayerIndex == PlayerIndex.Two)
            {
                ScreenManager.player2Invert = !ScreenManager.player2Invert;
            }
            if (e.PlayerIndex == PlayerIndex.Three)
            {
                ScreenManager.player3Invert = !ScreenManager.player3Invert;
            }
            if (e.PlayerIndex == PlayerIndex.Four)
            {
                ScreenManager.player4Invert = !ScreenManager.player4Invert;
            }

            OnCancel(e.PlayerIndex);
        }

        /// <summary>
        /// Runs only when the confirmation box is accepted. Rumble is stopped before the main menu
        /// is loaded with a background screen behind it, and the trial mode setting is passed on to
        /// the menu.
        /// </summary>
        private void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.gameRumble.killRumble();
            LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false),  new MainMenuScreen(game,ScreenManager.trialMode));
        }

        public override void Draw(GameTime gameTime)
        {
            // Fades what lies underneath toward white by two thirds of the current transition
            // alpha, then lets the base class draw the entries on top.
            ScreenManager.FadeBackBufferToWhite(TransitionAlpha * 2 / 3);
            base.Draw(gameTime);
        }
    }
}
