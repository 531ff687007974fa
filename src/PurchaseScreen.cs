using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    /// <summary>
    /// Tells a trial player what the full game gives and offers the marketplace. A or Start goes
    /// to the marketplace and the screen stays up; B or Back returns to a new main menu, which
    /// shows the purchase entry only while the game is still a trial.
    /// </summary>
    class PurchaseScreen : GameScreen
    {
        #region Fields

        ContentManager content;
        SpriteFont gameFont;

        Game1 game;

        // the background image for the screen
        Texture2D background;

        // stores the center of the screen for placement purposes
        Vector2 viewPortCenter;

        // viewport rectangle for drawing content
        Rectangle viewportRect;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor. The main menu, the one caller, passes false; nothing here depends on it.
        /// </summary>
        public PurchaseScreen(Game1 game, bool trialOver)
        {
            // The game is kept so it can be passed to the main menu this screen returns to.
            this.game = game;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            // The content manager is made once and owned by this screen. UnloadContent releases
            // it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // load fonts
            gameFont = content.Load<SpriteFont>("Fonts\\menufont");

            // create the viewport rectangle
            this.viewPortCenter = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height / 2);
            this.viewportRect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

            // load background
            background = content.Load<Texture2D>("Textures\\LogBook");
        }


        public override void UnloadContent()
        {
            content.Unload();
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// A or Start from any pad opens the marketplace for that pad's player, who is asked to
        /// sign in first if nobody is signed in there. While the sign-in is on screen the
        /// marketplace is not shown, so the player chooses again once signed in. B or Back goes
        /// back to the main menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                ScreenManager.setupPlayerIndex(playerIndex);

                if (ScreenManager.GetGamer(playerIndex) == null)
                    ScreenManager.showLogin(playerIndex);

                ScreenManager.showMarketplace(playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // The new main menu reads the trial state now, so a bought game has no purchase
                // entry.
                LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, ScreenManager.trialMode));
            }
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws what the full game gives and the two choices.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // draw background
            spriteBatch.Draw(this.background, viewportRect, Color.White);

            // Each line is centered by taking away half its measured width.
            string text = "Buy the full game";
            spriteBatch.DrawString(gameFont, text, new Vector2(viewPortCenter.X - gameFont.MeasureString(text).X / 2, 100), Color.Black);

            text = "The trial offers one multiplayer level.";
            spriteBatch.DrawString(gameFont, text, new Vector2(viewPortCenter.X - gameFont.MeasureString(text).X / 2, 240), Color.Black);
            text = "The full game offers all nine.";
            spriteBatch.DrawString(gameFont, text, new Vector2(viewPortCenter.X - gameFont.MeasureString(text).X / 2, 290), Color.Black);

            text = "A button = go to the marketplace";
            spriteBatch.DrawString(gameFont, text, new Vector2(viewPortCenter.X - gameFont.MeasureString(text).X / 2, 420), Color.Black);
            text = "B button = back";
            spriteBatch.DrawString(gameFont, text, new Vector2(viewPortCenter.X - gameFont.MeasureString(text).X / 2, 470), Color.Black);

            spriteBatch.End();

            // Fade strength is 255 minus TransitionAlpha, which is full black at the start of the
            // transition.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }


        #endregion
    }
}
