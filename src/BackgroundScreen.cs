using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    /// <summary>
    /// The full-screen picture that lies beneath the menus. It stays drawn while other
    /// screens are on top of it and goes only when it is told to exit.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        #region Fields

        ContentManager content;

        // the background image for the menu screens
        Texture2D background;

        // viewport rectangle for drawing content
        Rectangle viewportRect;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor. Every caller passes false, and the background does not depend on the
        /// flag.
        /// </summary>
        public BackgroundScreen(bool flag)
        {
        }


        /// <summary>
        /// Loads the background with a ContentManager of its own, so UnloadContent can free
        /// it when the screen goes.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            background = content.Load<Texture2D>("Textures\\LogBook");

            // The background is stretched across the full viewport.
            viewportRect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width,
                                         ScreenManager.GraphicsDevice.Viewport.Height);
        }


        public override void UnloadContent()
        {
            content.Unload();
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the background. It is passed on as never covered, so the menus above it
        /// do not make it transition off and hide it.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        /// <summary>
        /// Draws the background, faded with the transition.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            spriteBatch.Draw(background, viewportRect,
                             new Color(255, 255, 255, TransitionAlpha));

            spriteBatch.End();
        }

        #endregion
    }
}
