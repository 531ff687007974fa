/*
 * Builds the menu shown before play. It loads the ordered level list for either the tutorial or
 * the campaign, then offers start, continue and back; continue appears only for a campaign with a
 * save. Starting a campaign over an existing save goes through a confirmation popup, which resets
 * the saved level, lives and score before loading. Continuing trims the levels already played and
 * rebuilds the player from the save.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Solrizo
{
    class SetupScreen : MenuScreen
    {
        /// <summary>
        /// Filled once in the constructor in play order. The same list is handed to the gameplay
        /// screen, and continuing removes entries from its front.
        /// </summary>
        List<Level> levels = new List<Level>();
        bool tutorialMode;
        MenuEntry playGameMenuEntry;
        MenuEntry continueGameMenuEntry;
        bool previousSave;

        string folder;
        int numLevels;

        public SetupScreen(Game1 game, bool isTutorial, bool previousSave)
            : base("Are you ready?")
        {
            tutorialMode = isTutorial;
            // Create our menu entries.
            this.game = game;
            this.previousSave = previousSave;

            if (isTutorial)
            {
                folder = "Tuts\\";
                numLevels = 4;
            }
            else
            {
                folder = "Campaign\\";
                numLevels = 21;
            }


            for (int i = 0; i < numLevels; i++)
            {
                // File numbers start at 1: with folder Campaign\ and i 0, the path is
                // Campaign\lvl1.txt.
                string output = folder + "lvl" + (i + 1).ToString() + ".txt";
                Level l = Level.LoadLevelInformation(output);
                levels.Add(l);
            }

            if (isTutorial)
            {
                playGameMenuEntry = new MenuEntry("Start The Tutorial");
            }
            else
            {
                playGameMenuEntry = new MenuEntry("Start a New Game");
                // The continue entry is created for every campaign menu, but it is only added to
                // the menu when a save exists.
                continueGameMenuEntry = new MenuEntry("Continue Saved Game");
            }

            MenuEntry backMenuEntry = new MenuEntry("Back");

            // Hook up menu event handlers.
            SetMenuEntryText();
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            if (!isTutorial)
            {
                continueGameMenuEntry.Selected += ContinueGameMenuEntrySelected;
            }
            // Back reuses the base menu's cancel handler.
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            if (!isTutorial)
            {
                if (previousSave)
                {
                    MenuEntries.Add(continueGameMenuEntry);
                }
            }
            MenuEntries.Add(backMenuEntry);
        }


        void SetMenuEntryText()
        {
        }

        ///Event handler for playing the game

        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Both start paths zero levelsPlayed, so progress counts from the first level.
            ScreenManager.notPurchased = false;
            ScreenManager.levelsPlayed = 0;
            if (tutorialMode)
            {
                // The tutorial starts with no player information, as does a fresh campaign.
                LoadingScreen.Load(ScreenManager, true, true, e.PlayerIndex,
                    new TutorialGameplayScreen(levels, game, null, e.PlayerIndex));
            }
            else
            {
                // With a save present, the new game waits for the popup. Only Accepted is hooked,
                // so cancelling starts nothing and leaves the save untouched.
                if (previousSave)
                {
                    MessageBoxScreen confirmNewMessageBox = new MessageBoxScreen(
                        "Create a new save?  Previous progress will be lost.");

                    confirmNewMessageBox.Accepted += ConfirmNewMessageBoxAccepted;

                    ScreenManager.AddScreen(confirmNewMessageBox, ControllingPlayer);
                }
                else
                {
                    LoadingScreen.Load(ScreenManager, true, true, e.PlayerIndex,
                    new GameplayScreen(levels, game, null, e.PlayerIndex, true));
                }
            }
        }

        void ConfirmNewMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Resets the save to level 0, 3 lives and a score of 0 before the new campaign loads.
            ScreenManager.data.Level = 0;
            ScreenManager.data.Lives = 3;
            ScreenManager.data.myScore = 0;

            LoadingScreen.Load(ScreenManager, true, true, e.PlayerIndex,
                    new GameplayScreen(levels, game, null, e.PlayerIndex, true));
        }

        void ContinueGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            // Drops one level from the front for each level already completed: a save at Level 3
            // removes lvl1 to lvl3, so play starts at lvl4.
            for (int i = 0; i < ScreenManager.data.Level; i++)
            {
                levels.Remove(levels.First());
            }
            ScreenManager.levelsPlayed = ScreenManager.data.Level;
            ScreenManager.notPurchased = false;
            // The saved score becomes the player's gold.
            PlayerInformation player = new PlayerInformation();
            player.gold = ScreenManager.data.myScore;
            player.lives = ScreenManager.data.Lives;
            player.playerIndex = e.PlayerIndex;
            player.color = Color.Green;

            LoadingScreen.Load(ScreenManager, true, true, e.PlayerIndex,
                new GameplayScreen(levels, game, player, e.PlayerIndex, true));
        }
    }
}
