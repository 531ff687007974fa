using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;


namespace Solrizo
{
    /// <summary>
    /// Shown after a game. It asks for a name when the best result beats the fifth table entry,
    /// then opens the high-score screen. It returns to the main menu on Start, A or timeout.
    /// </summary>
    class KeyboardWaitScreen : GameScreen
    {

        private ContentManager content;
        private SpriteFont gameFont;
        private FileUtility.HighScoreData data;
        
        private Game1 game;
        private TimeSpan screenTime;
        string myText = "garbage";
        Texture2D background;
        Vector2 viewPortCenter;
        Rectangle viewportRect;
        IAsyncResult KeyboardResult;
        bool useKeyboardResult = false;
        bool keyboardInputRequested = false;
        string result;
        PlayerIndex controllingPlayerIndex;
        bool addedScore=false;
        int highScore = 0;

        public KeyboardWaitScreen(Game1 game, Player[] players, PlayerIndex controllingPlayerIndex)
        {
            this.game = game;
            this.controllingPlayerIndex = controllingPlayerIndex;
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            screenTime = TimeSpan.FromSeconds(30);
            foreach (Player player in players)
            {
                // Result is score plus 1000 per remaining life: 4200 points with 2 lives gives
                // 6200. With no players, highScore stays 0.
                if (player.Score + 1000 * player.Lives > highScore)
                {
                    highScore = player.Score + 1000 * player.Lives;
                }
            }
        }

        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            gameFont = content.Load<SpriteFont>("Fonts\\menufont");
            // Blocks the thread for one second. ResetElapsedTime below keeps that pause out of the
            // next frame's elapsed time.
            System.Threading.Thread.Sleep(1000);

            viewPortCenter = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2,
                                            ScreenManager.GraphicsDevice.Viewport.Height / 2);
            viewportRect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width,
                                            ScreenManager.GraphicsDevice.Viewport.Height);


            background = content.Load<Texture2D> ("ScreenTextures\\beached2night");
            // Update reads the table from data, so LoadContent must run first.
            data = ScreenManager.data;
             ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        /// <summary>
        /// Gets input from the Xbox controller keyboard and returns it.
        /// </summary>
        public string GetKeyboardInput()
        {
            // The first call opens the keyboard and returns null. Later calls return null until it
            // completes, then hand back the text once and clear the handle. The keyboard is opened
            // only once, so a cancelled entry (null text) is not asked for again.
            if (KeyboardResult == null && !Guide.IsVisible && !useKeyboardResult)
            {
                //"Live profile" required on xbox 360 - log in required
                string title = "Name";

                // Game instructions.
                string description = "Enter your name";

                // The default text is the gamer tag if a gamer is signed in.
                string defaultText =
                                    "Player Name";

                SignedInGamer gamer = ScreenManager.GetGamer(controllingPlayerIndex);
                if (gamer != null) defaultText = gamer.Gamertag;

                // Start the controller keyboard.
                KeyboardResult =
                    Guide.BeginShowKeyboardInput(controllingPlayerIndex,
                          title, description, defaultText, null, null);


                useKeyboardResult = true;

            }
            else if (KeyboardResult != null && KeyboardResult.IsCompleted)
            {
                keyboardInputRequested = false;
                string result = Guide.EndShowKeyboardInput(KeyboardResult);

                KeyboardResult = null;
                if (useKeyboardResult)
                    return result;
            }
            return null;
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // While the keyboard or another guide is showing, only the base update runs, so the
            // timer and input checks pause.
            if (Guide.IsVisible || !IsActive)
            {
                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                return;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Only the controlling player's controller is read here.
            GamePadState gamestate = GamePad.GetState(controllingPlayerIndex);
            if (gamestate.IsButtonDown(Buttons.Start) || gamestate.IsButtonDown(Buttons.A))
            {
                LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, ScreenManager.trialMode));
                return;
            }
            if (IsActive)
            {
                screenTime = screenTime.Subtract(gameTime.ElapsedGameTime);

                // The whole span is compared, so it turns negative 30 seconds in.
                if (screenTime < TimeSpan.Zero)
                {
                    LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, ScreenManager.trialMode));
                    return;
                }
            }
            // Score[4] is the fifth entry, so the table must hold at least five scores. A result
            // equal to it takes the final branch and adds no entry. Update also reaches that
            // branch again once this result was added in fifth place; only then is it new.
            if (highScore < data.Score[4])
            {
                LoadingScreen.Load(ScreenManager, false, false, null, new HighScoreScreen(game, false , true));
                return;
            }
            else if (highScore > data.Score[4])
            {
                keyboardInputRequested = true;
                if (result == null)
                {
                    result = GetKeyboardInput();
                }
                if (result != null)
                {
                    // Update can run again before the load takes effect. This flag keeps the same
                    // score from being added twice.
                    if (!addedScore)
                    {
                        ScreenManager.AddHighScore(result, highScore);
                        addedScore = true;
                    }

                    LoadingScreen.Load(ScreenManager, false, false, null, new HighScoreScreen(game,true, true));
                    return;
                }
            }
            else
            {
                LoadingScreen.Load(ScreenManager, false, false, null, new HighScoreScreen(game, addedScore , true));
            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            spriteBatch.End();
            // If the screen is fading, obscure it a little
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
