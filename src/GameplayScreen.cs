namespace Solrizo {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using System.Collections.Generic;

    /// <summary>
    /// The campaign's level screen. It plays the levels of the list in order with the tutorial's
    /// level code, but carries the score and the lives from level to level, counts the levels won
    /// in ScreenManager.levelsPlayed, and sends the result to the high-score entry when the
    /// campaign ends.
    /// </summary>
    class GameplayScreen : TutorialGameplayScreen {
        #region Initialization

        /// <summary>
        /// Constructor. playerInformation is null for a new campaign; a continued campaign passes
        /// the saved score as gold and the saved lives. antialias picks the multisampled render
        /// targets.
        /// </summary>
        public GameplayScreen(List<Level> levels, Game1 game, PlayerInformation playerInformation, PlayerIndex controllingPlayerIndex, bool antialias)
            : base(levels, game, playerInformation, controllingPlayerIndex) {
            this.antialias = antialias;
        }

        /// <summary>
        /// Loads the level as the tutorial does, then gives every ship the lives carried over, where
        /// the tutorial gives one life per attempt. A new campaign starts with the 3 lives the base
        /// puts in a new PlayerInformation.
        /// </summary>
        public override void LoadContent() {
            base.LoadContent();
            foreach (Player p in Players) {
                p.myLives = playerInformation.lives;
            }
        }

        #endregion
        #region Update

        /// <summary>
        /// Keeps ScreenManager.notPurchased equal to the trial state while the game loop runs, then
        /// runs the level.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            ScreenManager.notPurchased = ScreenManager.trialMode;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Player 0's score and lives are carried over in either case. A win adds one to
        /// levelsPlayed and removes the level, so levelsPlayed stays the number of levels finished,
        /// which is what the pause menu saves and Continue skips. The campaign ends when no level
        /// is left or player 0 has no lives left; the players then go to the high-score entry.
        /// Otherwise the next level starts, or the same one again when the time ran out.
        /// </summary>
        protected override void EndGame(bool levelWon) {
            Ocean.Stop(AudioStopOptions.Immediate);
            ScreenManager.gameRumble.killRumble();
            playerInformation.gold = Players[0].Score;
            playerInformation.lives = Players[0].Lives;
            if (levelWon) {
                ScreenManager.levelsPlayed++;
                levels.Remove(currentLevel);
            }
            if (levels.Count == 0 || Players[0].noLives) {
                LoadingScreen.Load(ScreenManager, false, false, null,
                        new KeyboardWaitScreen(game, Players, controllingPlayerIndex));
            } else {
                LoadingScreen.Load(ScreenManager, false, false, null,
                        new GameplayScreen(levels, game, playerInformation, controllingPlayerIndex, antialias));
            }
        }

        #endregion
    }
}
