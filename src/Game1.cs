/*
 * Bootstraps the game: the constructor sets a 1280x720 back buffer, registers the screen manager
 * and gamer services as components, queues the splash screen as the first screen and reads whether
 * the game runs as a trial; Draw only clears the frame before the components draw.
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
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        private ScreenManager screenManager;
        private GamerServicesComponent gamerServices;
        public bool trialMode = false;

         
        /// <summary>
        /// Default Constructor for Game1
        /// </summary>
        public Game1()
        {
            Content.RootDirectory = "Content";
            graphics = new GraphicsDeviceManager(this);
           
            gamerServices = new GamerServicesComponent(this);

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            
            screenManager = new ScreenManager(this);
            this.Components.Add(screenManager);
            this.Components.Add(gamerServices);
            screenManager.AddScreen(new SplashScreen(this), null);
            // Read after the gamer services component is created; it is copied once here and not
            // refreshed anywhere in this class.
            trialMode = Guide.IsTrialMode;
        }

        protected override void Draw(GameTime gameTime)
        {
            
            // Cleared first so whatever the screens draw during base.Draw lands on top.
            GraphicsDevice.Clear(Color.CornflowerBlue);

            base.Draw(gameTime);
        }
    }
}
