/*
 * Shows a popup pause menu over a single-player game with four entries: resume, invert the Y axis,
 * quit with save, and quit. Each quit entry first pushes a confirmation message box for the
 * controlling player, and only its Accepted handler leaves: it stops vibration on all pads and
 * loads the main menu behind a background screen. The score and lives given to the constructor are
 * held until the save path copies them, with the levels played, into the screen manager's data.
 * The invert entry flips a per-player flag on the screen manager and then closes the menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Solrizo
{
    class PauseMenuSingleScreen : MenuScreen
    {
        /// <summary>
        /// Copied in when the pause menu opens and read only by the save path, so changes in the
        /// game after this point are not seen here.
        /// </summary>
        private int score;
        private int lives;

        // Constructor
        public PauseMenuSingleScreen(Game1 game, int score, int lives)
            : base("")
        {
            //store of the pass in variables
            this.game = game;
            this.IsPopup = true;
            this.score = score;
            this.lives = lives;

            // Create our menu entries.
            MenuEntry cancelMenuEntry = new MenuEntry("Back to the salty seas");
            MenuEntry invertYAxisEntry = new MenuEntry("Invert the Y axis?");

            // Both quit entries open a confirmation box, but only the first one's handler writes
            // progress into the shared data.
            MenuEntry quitGameAndSaveMenuEntry = new MenuEntry("Land Ho and Save!");
            MenuEntry quitGameMenuEntry = new MenuEntry("Land Ho!");

            // Hook up menu event handlers.
            cancelMenuEntry.Selected += OnCancel;
            invertYAxisEntry.Selected += InvertYAxis;

            quitGameAndSaveMenuEntry.Selected += QuitGameSaveMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(cancelMenuEntry);
            MenuEntries.Add(invertYAxisEntry);
            MenuEntries.Add(quitGameAndSaveMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }


        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "Are you sure, all progress will be lost.";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        void QuitGameSaveMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "Are you sure, all progress this level will be lost.";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += ConfirmQuitSaveMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        void InvertYAxis(object sender, PlayerIndexEventArgs e)
        {
            // The pad that chose the entry decides which flag flips, so each player inverts only
            // their own axis, and choosing it again flips it back.
            if (e.PlayerIndex == PlayerIndex.One)
                this.ScreenManager.player1Invert = !this.ScreenManager.player1Invert;
            else if (e.PlayerIndex == PlayerIndex.Two)
                this.ScreenManager.player2Invert = !this.ScreenManager.player2Invert;
            else if (e.PlayerIndex == PlayerIndex.Three)
                this.ScreenManager.player3Invert = !this.ScreenManager.player3Invert;
            else if (e.PlayerIndex == PlayerIndex.Four)
                this.ScreenManager.player4Invert = !this.ScreenManager.player4Invert;

            // cancel the menu
            OnCancel(e.PlayerIndex);
        }


        /// <summary>
        /// Vibration is stopped on all four pads before the load, so no pad keeps shaking from
        /// gameplay once the main menu is up.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // stop any controller vibration
            this.ScreenManager.gameRumble.killRumble();

            LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, this.ScreenManager.trialMode));
        }


        /// <summary>
        /// Unlike the plain quit, this copies progress into the screen manager's shared data before
        /// loading the menu.
        /// </summary>
        void ConfirmQuitSaveMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // stop any controller vibration
            this.ScreenManager.gameRumble.killRumble();

            //do the saving material
            this.ScreenManager.data.Level = this.ScreenManager.levelsPlayed;
            // Lives and score are the values passed to the constructor, while the level comes from
            // the screen manager's levels played count.
            this.ScreenManager.data.Lives = this.lives;
            this.ScreenManager.data.myScore = this.score;

            LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, this.ScreenManager.trialMode));
        }

        /// <summary>
        /// Lightens at two thirds of the transition alpha, so a fully shown popup at alpha 255
        /// lightens the screens beneath at 170, before the menu is drawn on top.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Lighten any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToWhite(TransitionAlpha * 2 / 3);

            // Draw the menu.
            base.Draw(gameTime);
        }
    }
}
