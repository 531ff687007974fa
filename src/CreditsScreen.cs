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
    /// Credits screen with a legal overlay. It goes back to the main menu on a button press or
    /// after 45 seconds.
    /// </summary>
    class CreditsScreen : GameScreen
    {
        Game1 game;

        #region Fields

        ContentManager content;
        SpriteFont gameFont;

        // how long will the credits screen last
        TimeSpan screenTime;

        // the background image for the menu screen
        Texture2D background;

        // the overlays for the credits and legal art
	Texture2D creditsOverlay;
	Texture2D legalOverlay;

        // boolean for showing the legal overlay
        bool showLegal;      

        // stores the center of the screen for placement purposes
        Vector2 viewPortCenter;

        // viewport rectangle for drawing content
        Rectangle viewportRect;
        #endregion

        /// <summary>
        /// The states from the last frame, one per player. They let X toggle, and the other buttons
        /// leave, only on a press edge and not on every frame a button is held.
        /// </summary>
        GamePadState previousGamePad1State;
        GamePadState previousGamePad2State;
        GamePadState previousGamePad3State;
        GamePadState previousGamePad4State;
        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public CreditsScreen(Game1 game)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // how long to show screen in seconds
            this.screenTime = TimeSpan.FromSeconds(45);

            this.game = game;
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // The content manager is created once and reused if LoadContent runs again.
            // UnloadContent frees everything it loaded.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            
            // load fonts
            gameFont = content.Load<SpriteFont>("Fonts\\gamefont");

            // sleep for 1 second to allow sound to play completely
            Thread.Sleep(1000);

            // create the viewport rectangle
            this.viewPortCenter = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height / 2);
            // The background and overlays are stretched across this full-viewport rectangle.
            this.viewportRect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

            // load background
            background = content.Load<Texture2D>("Textures\\LogBook");

            // load overlays
            creditsOverlay = content.Load<Texture2D>("Textures\\creditsOverlay");
            legalOverlay = content.Load<Texture2D>("Textures\\legalOverlay");
            
            // The pads as the screen opens, so a button still held from the menu is no press.
            previousGamePad1State = GamePad.GetState(PlayerIndex.One);
            previousGamePad2State = GamePad.GetState(PlayerIndex.Two);
            previousGamePad3State = GamePad.GetState(PlayerIndex.Three);
            previousGamePad4State = GamePad.GetState(PlayerIndex.Four);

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
        /// Updates the credits screen: any confirming or cancelling button
        /// returns to the main menu, X toggles the legal overlay, and the
        /// screen moves on by itself once its time has run out.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // The base update runs first so IsActive and the transition state are current for the
            // checks below.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // All four controllers are read, so any player can leave or toggle the overlay.
            GamePadState gamePad1State = GamePad.GetState(PlayerIndex.One);
            GamePadState gamePad2State = GamePad.GetState(PlayerIndex.Two);
            GamePadState gamePad3State = GamePad.GetState(PlayerIndex.Three);
            GamePadState gamePad4State = GamePad.GetState(PlayerIndex.Four);

            // check inputs in case to start game
            // if any of these gamepad buttons goes down while the screen is active, move on
            if (IsActive &&
                ((gamePad1State.IsButtonDown(Buttons.Start) && !previousGamePad1State.IsButtonDown(Buttons.Start)) ||
                (gamePad1State.IsButtonDown(Buttons.A) && !previousGamePad1State.IsButtonDown(Buttons.A)) ||
                (gamePad1State.IsButtonDown(Buttons.Back) && !previousGamePad1State.IsButtonDown(Buttons.Back)) ||
                (gamePad1State.IsButtonDown(Buttons.B) && !previousGamePad1State.IsButtonDown(Buttons.B)) ||
                (gamePad2State.IsButtonDown(Buttons.Start) && !previousGamePad2State.IsButtonDown(Buttons.Start)) ||
                (gamePad2State.IsButtonDown(Buttons.A) && !previousGamePad2State.IsButtonDown(Buttons.A)) ||
                (gamePad2State.IsButtonDown(Buttons.Back) && !previousGamePad2State.IsButtonDown(Buttons.Back)) ||
                (gamePad2State.IsButtonDown(Buttons.B) && !previousGamePad2State.IsButtonDown(Buttons.B)) ||
                (gamePad3State.IsButtonDown(Buttons.Start) && !previousGamePad3State.IsButtonDown(Buttons.Start)) ||
                (gamePad3State.IsButtonDown(Buttons.A) && !previousGamePad3State.IsButtonDown(Buttons.A)) ||
                (gamePad3State.IsButtonDown(Buttons.Back) && !previousGamePad3State.IsButtonDown(Buttons.Back)) ||
                (gamePad3State.IsButtonDown(Buttons.B) && !previousGamePad3State.IsButtonDown(Buttons.B)) ||
                (gamePad4State.IsButtonDown(Buttons.Start) && !previousGamePad4State.IsButtonDown(Buttons.Start)) ||
                (gamePad4State.IsButtonDown(Buttons.A) && !previousGamePad4State.IsButtonDown(Buttons.A)) ||
                (gamePad4State.IsButtonDown(Buttons.Back) && !previousGamePad4State.IsButtonDown(Buttons.Back)) ||
                (gamePad4State.IsButtonDown(Buttons.B) && !previousGamePad4State.IsButtonDown(Buttons.B))))
            {
                // A press edge, so a button still held when the screen opens does not send the
                // player straight back, and once the screen is leaving it loads nothing more.
                LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, this.ScreenManager.trialMode));
            }

            // X counts only on the frame it goes from released to pressed. If two pads press X in
            // the same frame, it still toggles just once.
            if ((gamePad1State.Buttons.X == ButtonState.Pressed && previousGamePad1State.Buttons.X == ButtonState.Released) || (gamePad2State.Buttons.X == ButtonState.Pressed && previousGamePad2State.Buttons.X == ButtonState.Released) ||
                (gamePad3State.Buttons.X == ButtonState.Pressed && previousGamePad3State.Buttons.X == ButtonState.Released) || (gamePad4State.Buttons.X == ButtonState.Pressed && previousGamePad4State.Buttons.X == ButtonState.Released))
            {
                if (!showLegal)
                    showLegal = true;
                else
                    showLegal = false;
            }


            // only move on automatically when screen is active
            if (IsActive)
            {
                // decrement screen time, and if zero, quit
                screenTime = screenTime.Subtract(gameTime.ElapsedGameTime);

                // The whole span is compared, so the 45 second timer moves on at 45 seconds.
                if (screenTime < TimeSpan.Zero)
                {
                    LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, this.ScreenManager.trialMode));
                }
            }

            // These states are stored last so the next frame compares against this one.
            previousGamePad1State = gamePad1State;
            previousGamePad2State = gamePad2State;
            previousGamePad3State = gamePad3State;
            previousGamePad4State = gamePad4State;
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

            // draw overlays
            if (this.showLegal)
                spriteBatch.Draw(this.legalOverlay, viewportRect, Color.White);
            else
                spriteBatch.Draw(this.creditsOverlay, viewportRect, Color.White);

            spriteBatch.End();

            // During a transition the screen fades through black. TransitionAlpha runs from 0 to
            // 255, so 255 minus it is the fade strength.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }


        #endregion


    }
}
