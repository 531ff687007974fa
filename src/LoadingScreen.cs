using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Solrizo
{
    /// <summary>
    /// Screen used between screens. It tells the existing screens to exit and waits until a frame
    /// has been drawn with only itself on the stack. It then removes itself and adds screensToLoad.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        #region Fields

        Microsoft.Xna.Framework.Content.ContentManager content;

        bool loadingIsSlow;
        bool otherScreensAreGone;
        bool showHowTo;

        Texture2D loadTex;
        Texture2D howTex;
        Rectangle viewportRect;

        GameScreen[] screensToLoad;

        #endregion

        #region Initialization
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,bool showHowTo,
                                      GameScreen[] screensToLoad)
        {
            if (content == null)
                content = new Microsoft.Xna.Framework.Content.ContentManager(screenManager.Game.Services, "content");

            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;
            this.showHowTo = showHowTo;

            howTex = content.Load<Texture2D>("ScreenTextures\\HowToPlay");
            loadTex = content.Load<Texture2D>("ScreenTextures\\beached1");

            // Draw flags the load only once ScreenState is Active. A longer transition-on time
            // therefore keeps the how-to page up longer before the next screens appear.
            if (showHowTo)
            {
                TransitionOnTime = TimeSpan.FromSeconds(5.0);
            }
            else
            {
                TransitionOnTime = TimeSpan.FromSeconds(0.5);
            }

            // The viewport size is captured once, so both textures are stretched to the size
            // current at construction.
            viewportRect = new Rectangle(0,
                                         0,
                                         screenManager.GraphicsDevice.Viewport.Width,
                                         screenManager.GraphicsDevice.Viewport.Height);

        }

        /// <summary>
        /// Factory method for creating new LoadingScreen instances. The screen will 
        /// automatically trigger a transition, telling all existing screens to 
        /// unload, then adding a new instance of LoadingScreen which will itself
        /// load up any new screens. If you prefer to manually tell existing screens
        /// to unload, you can instead just directly instantiate a LoadingScreen
        /// and add it to the ScreenManager, without going through this method.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,bool showHowTo,
                                            PlayerIndex? controllingPlayer,
                                            params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow, showHowTo, screensToLoad);

            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // the other stuff is loaded, the screen removes itself and adds the loaded stuff to the screen
            if (otherScreensAreGone)
            {
                // Removed before the new screens are added, so they never share the stack with it.
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    // Null entries in screensToLoad are skipped.
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell the game's
                // timing mechanism that we have just finished a very long frame, and that
                // it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Cleared to black every frame, so a black frame shows even when loadingIsSlow is
            // false and no backdrop is drawn.
            ScreenManager.GraphicsDevice.Clear(Color.Black);

            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the
            // screens to be gone: in order for the transition to look good we must
            // have actually drawn a frame without them before we perform the load.
            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // backdrop while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the backdrop.
            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

                // Center the text in the viewport.
                Vector2 textSize = font.MeasureString("Loading...");
                Vector2 textPosition = (viewportSize - textSize) / 2;

                Color color = new Color(255, 255, 255, TransitionAlpha);

                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                // Draw the backdrop
                spriteBatch.Draw(loadTex, viewportRect, Color.White);

                if (showHowTo)
                {
                    // Drawn full-screen over the backdrop, hiding it wherever the how-to texture
                    // is opaque.
                    spriteBatch.Draw(howTex, viewportRect, Color.White);
                }

                spriteBatch.End();
            }
        }

        #endregion
    }
}
