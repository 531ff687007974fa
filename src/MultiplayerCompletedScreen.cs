using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Solrizo
{
    /// <summary>
    /// The results of a multiplayer match: each player's team, gold and lives, and the team that
    /// won. It goes back to the main menu on Start or A on any pad, or after about 21 seconds.
    /// </summary>
    class MultiplayerCompletedScreen : GameScreen
    {
        #region Fields

        ContentManager content;
        SpriteFont gameFont;

        Game1 game;

        // the players of the finished match, in pad order
        Player[] players;

        // who won, worked out once when the screen is made
        string winnerText;

        // how long will the screen last
        TimeSpan screenTime;

        // the background image for the screen
        Texture2D background;

        // stores the center of the screen for placement purposes
        Vector2 viewPortCenter;

        // viewport rectangle for drawing content
        Rectangle viewportRect;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor. The players are kept as the match left them.
        /// </summary>
        public MultiplayerCompletedScreen(Game1 game, Player[] players)
        {
            // The game is kept so it can be passed to the main menu this screen returns to.
            this.game = game;
            this.players = players;
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // how long to show screen in seconds
            this.screenTime = TimeSpan.FromSeconds(20);

            winnerText = FindWinner();
        }


        /// <summary>
        /// A player who still has boats beats one who has none; between two players alike in
        /// that, the one with more gold wins. The best player's team wins, unless a player of
        /// another team is just as good, which makes the match a draw.
        /// </summary>
        private string FindWinner()
        {
            Player best = null;
            bool draw = false;

            foreach (Player player in players)
            {
                if (best == null || Beats(player, best))
                {
                    best = player;
                    draw = false;
                }
                else if (!Beats(best, player) && player.myTeam != best.myTeam)
                {
                    draw = true;
                }
            }

            if (best == null || draw)
                return "It's a draw!";
            return TeamName(best.myTeam) + " wins!";
        }


        /// <summary>
        /// True when the first player finished ahead of the second.
        /// </summary>
        private static bool Beats(Player first, Player second)
        {
            if (first.noLives != second.noLives)
                return !first.noLives;
            return first.Score > second.Score;
        }


        /// <summary>
        /// The name of a player's team. As in the match, any colour other than green, red or
        /// blue is the purple team.
        /// </summary>
        private static string TeamName(Team team)
        {
            if (team.color == Color.Green)
                return "Green Team";
            else if (team.color == Color.Red)
                return "Red Team";
            else if (team.color == Color.Blue)
                return "Blue Team";
            else
                return "Purple Team";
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

            // sleep for 1 second to allow sound to play completely
            Thread.Sleep(1000);

            // create the viewport rectangle
            this.viewPortCenter = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height / 2);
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
        /// Updates the screen: Start or A on any gamepad returns to the main menu, and the screen
        /// moves on by itself once its time has run out.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // The base update runs first so IsActive reflects focus and transitions.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Only an active screen moves on, so once it is leaving it does not start the load
            // again while the button is still held.
            if (IsActive)
            {
                // Every pad is read, so any player can dismiss the screen.
                GamePadState gamePad = GamePad.GetState(PlayerIndex.One);
                GamePadState gamePad2 = GamePad.GetState(PlayerIndex.Two);
                GamePadState gamePad3 = GamePad.GetState(PlayerIndex.Three);
                GamePadState gamePad4 = GamePad.GetState(PlayerIndex.Four);

                // decrement screen time
                screenTime = screenTime.Subtract(gameTime.ElapsedGameTime);

                // The whole-seconds part reaches -1 only after a full second below zero, so the
                // 20 second timer ends at about 21 seconds.
                if (gamePad.IsButtonDown(Buttons.Start) || gamePad.IsButtonDown(Buttons.A) ||
                    gamePad2.IsButtonDown(Buttons.Start) || gamePad2.IsButtonDown(Buttons.A) ||
                    gamePad3.IsButtonDown(Buttons.Start) || gamePad3.IsButtonDown(Buttons.A) ||
                    gamePad4.IsButtonDown(Buttons.Start) || gamePad4.IsButtonDown(Buttons.A) ||
                    screenTime.Seconds < 0)
                {
                    LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, this.ScreenManager.trialMode));
                }
            }
        }


        /// <summary>
        /// Draws the winner and one line per player in the colour of the player's team.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // draw background
            spriteBatch.Draw(this.background, viewportRect, Color.White);

            // Each line is centered by taking away half its measured width.
            string text = "Match Over";
            spriteBatch.DrawString(gameFont, text, new Vector2(viewPortCenter.X - gameFont.MeasureString(text).X / 2, 80), Color.Yellow);

            spriteBatch.DrawString(gameFont, winnerText, new Vector2(viewPortCenter.X - gameFont.MeasureString(winnerText).X / 2, 140), Color.Yellow);

            // The rows sit 50 px apart from y=220, one per player.
            for (int i = 0; i < players.Length; i++)
            {
                Player player = players[i];
                text = "Player " + ((int)player.myControllerIndex + 1) + "   " + TeamName(player.myTeam) +
                    "   Gold: " + player.Score + "   Lives: " + player.Lives;
                spriteBatch.DrawString(gameFont, text, new Vector2(viewPortCenter.X - gameFont.MeasureString(text).X / 2, 220 + 50 * i), player.myTeam.color);
            }

            text = "Press A to return to the main menu";
            spriteBatch.DrawString(gameFont, text, new Vector2(viewPortCenter.X, viewportRect.Bottom - 100) - (gameFont.MeasureString(text) / 2.0f), Color.Yellow);

            spriteBatch.End();

            // Fade strength is 255 minus TransitionAlpha, which is full black at the start of the
            // transition.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }


        #endregion


    }
}
