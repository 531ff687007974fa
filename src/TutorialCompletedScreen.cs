using System;
using System.Threading;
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
    /// <summary>
    /// A short congratulation screen after the tutorial. It goes back to the main menu on Start or
    /// A, or after 3 seconds.
    /// </summary>
    class TutorialCompletedScreen: GameScreen
    {
        #region Fields

        ContentManager content;
        SpriteFont gameFont;

        Game1 game;

        // how long will the screen last
        TimeSpan screenTime;

        // the background image for the menu screen
        Texture2D background;

        // stores the center of the screen for placement purposes
        Vector2 viewPortCenter;

        // viewport rectangle for drawing content
        Rectangle viewportRect;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public TutorialCompletedScreen(Game1 game)
        {
            // The game is kept so it can be passed to the main menu this screen returns to.
            this.game = game;
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // how long to show screen in seconds
            this.screenTime = TimeSpan.FromSeconds(3);
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // The content manager is made once and owned by this screen. UnloadContent releases
            // it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // load fonts
            gameFont = content.Load<SpriteFont>("Fonts\\menufont");

            // sleep for 1 second to allow sound to play completely
            Thread.Sleep(1000);

            // create the viewport rectangle
            this.viewPortCenter = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height / 2);
            // The background is stretched to the full viewport, while the text below is centered
            // on the title-safe area.
            this.viewportRect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

            // load background
            background = content.Load<Texture2D>("ScreenTextures\\beached2night");
            
            // reset the game timer
            ScreenManager.Game.ResetElapsedTime();

        }


        public override void UnloadContent()
        {
            content.Unload();
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the screen: Start or A on any gamepad returns to the main
        /// menu, and the screen moves on by itself once its time has run out.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // The base update runs first so IsActive reflects focus and transitions before the
            // timer is checked.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // check inputs in case to start game
            GamePadState gamePad = GamePad.GetState(PlayerIndex.One);
            // Pads two to four are read too, so any player can dismiss the screen.
            GamePadState gamePad2 = GamePad.GetState(PlayerIndex.Two);
            GamePadState gamePad3 = GamePad.GetState(PlayerIndex.Three);
            GamePadState gamePad4 = GamePad.GetState(PlayerIndex.Four);

            // if Start or A is hit on any gamepad while the screen is active, move on
            if (IsActive &&
                (gamePad.IsButtonDown(Buttons.Start) || gamePad.IsButtonDown(Buttons.A) ||
                gamePad2.IsButtonDown(Buttons.Start) || gamePad2.IsButtonDown(Buttons.A) ||
                gamePad3.IsButtonDown(Buttons.Start) || gamePad3.IsButtonDown(Buttons.A) ||
                gamePad4.IsButtonDown(Buttons.Start) || gamePad4.IsButtonDown(Buttons.A)))
            {
                // This tests held buttons, not press edges, so a button held from the previous
                // screen leaves at once; once the screen is leaving, a held button loads nothing
                // more.
                LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, this.ScreenManager.trialMode));
            }

            // only move on automatically when screen is active
            if (IsActive)
            {
                // decrement screen time, and if zero, quit
                screenTime = screenTime.Subtract(gameTime.ElapsedGameTime);

                // The whole span is compared, so the 3 second timer ends at 3 seconds.
                if (screenTime < TimeSpan.Zero)
                {
                    LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, this.ScreenManager.trialMode));
                }
            }
        }


        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // draw background
            spriteBatch.Draw(this.background, viewportRect, Color.White);

            // draw display text
            string displayCongrats = "Congratulations, you completed the tutorial.";
            // The text's x position is the title-safe center minus half its measured width, so it
            // stays centered whatever the string length or font.
            spriteBatch.DrawString(gameFont, displayCongrats, new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Center.X - (gameFont.MeasureString(displayCongrats).X / 2.0f), 100), Color.Yellow);

            spriteBatch.End();

            // Fade strength is 255 minus TransitionAlpha, which is full black at the start of the
            // transition.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }


        #endregion


    }
}
