/*
 * Shows a table of five high-score names and scores over a background, plus a message about the
 * last game, then leaves on a button press or after 20 seconds of active time. LoadContent picks
 * the score data from the screen manager and replaces any name the font cannot draw, so Draw can
 * render the table every frame without checks. Update watches all four gamepads for a fresh Start
 * or A press and counts the timer down. Either way out goes through the loading screen, to the
 * credits once more than 20 levels have been played and to the main menu otherwise.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace Solrizo
{
    //displays the high scores
    class HighScoreScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Created on the first LoadContent and emptied in UnloadContent, so the font and
        /// background last only as long as this screen.
        /// </summary>
        ContentManager content;
        private SpriteFont gameFont;

        /// <summary>
        /// Holds at least five names and scores; Draw and CheckForIllegalCharacters read indexes 0
        /// to 4 only.
        /// </summary>
        FileUtility.HighScoreData data;
        Game1 game;
        /// <summary>
        /// Countdown set to 20 seconds by the constructor and reduced in Update only while the
        /// screen is active.
        /// </summary>
        TimeSpan screenTime;
        Texture2D background;
        Vector2 viewPortCenter;
        Rectangle viewportRect;
        /// <summary>
        /// Chooses which result message Draw shows; it only matters when gamePlayed is true.
        /// </summary>
        bool won;
        /// <summary>
        /// False hides the result message, so the table can be shown without a finished game.
        /// </summary>
        bool gamePlayed;

        // The pads' states from the last frame, so Start and A leave only on a press edge.
        GamePadState previousInput1;
        GamePadState previousInput2;
        GamePadState previousInput3;
        GamePadState previousInput4;

        #endregion

        public HighScoreScreen(Game1 game, bool Won, bool played)
        {
            //stores important information to display the high scores properly
            this.game = game;

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            screenTime = TimeSpan.FromSeconds(20);
            won = Won;
            gamePlayed = played;
        }

        public override void LoadContent()
        {
            //loads the content
            if (content == null)
                content = new ContentManager(
                    ScreenManager.Game.Services, "Content");

            gameFont = content.Load<SpriteFont>(@"Fonts\NewFont");
            Thread.Sleep(1000);
            // Half the viewport size, used as the anchor for centred text and the score columns.
            viewPortCenter = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height / 2);
            // The whole viewport, so the background is stretched to fill the screen whatever its
            // size.
            viewportRect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

            if (won)
            {
                background = content.Load<Texture2D>(@"ScreenTextures\beached2night");
            }
            else
            {
                background = content.Load<Texture2D>(@"ScreenTextures\beached2night");
            }

            //accesses the high scores
            if (ScreenManager.useDevice)
                data = ScreenManager.data;
            else
                data = ScreenManager.CreateScores();
            // Must run after the font is loaded, since it checks names against the font's
            // character set.
            CheckForIllegalCharacters();

            // The pads as the screen opens, so a button still held from the last screen is no
            // press.
            previousInput1 = GamePad.GetState(PlayerIndex.One);
            previousInput2 = GamePad.GetState(PlayerIndex.Two);
            previousInput3 = GamePad.GetState(PlayerIndex.Three);
            previousInput4 = GamePad.GetState(PlayerIndex.Four);

            // Stops the time spent loading from reaching the next Update as one large elapsed
            // time, which would otherwise eat into the 20-second countdown at once.
            ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Replaces each of the first five names with a fixed name if any of its characters is
        /// missing from the font, so Draw never asks the font for a glyph it lacks. The loop goes
        /// on over the original string after a replacement, but the result is the same. A null name
        /// among the five would throw here.
        /// </summary>
        private void CheckForIllegalCharacters()
        {
            string s = data.PlayerName[0];
            foreach (char c in s)
            {
                if (!gameFont.Characters.Contains(c))
                {
                    data.PlayerName[0] = "Pirate Pete";
                }
            }
            s = data.PlayerName[1];
            foreach (char c in s)
            {
                if (!gameFont.Characters.Contains(c))
                {
                    data.PlayerName[1] = "Pirate Pete";
                }
            }
            s = data.PlayerName[2];
            foreach (char c in s)
            {
                if (!gameFont.Characters.Contains(c))
                {
                    data.PlayerName[2] = "Pirate Pete";
                }
            }
            s = data.PlayerName[3];
            foreach (char c in s)
            {
                if (!gameFont.Characters.Contains(c))
                {
                    data.PlayerName[3] = "Pirate Pete";
                }
            }
            s = data.PlayerName[4];
            foreach (char c in s)
            {
                if (!gameFont.Characters.Contains(c))
                {
                    data.PlayerName[4] = "Pirate Pete";
                }
            }
        }

        public override void UnloadContent()
        {
            //unloads the content from this screen
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Runs first so the transition state, and with it IsActive, is current before input
            // and the timer are checked.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Look up inputs for the active player profile.
            GamePadState input1 = GamePad.GetState(PlayerIndex.One);
            GamePadState input2 = GamePad.GetState(PlayerIndex.Two);
            GamePadState input3 = GamePad.GetState(PlayerIndex.Three);
            GamePadState input4 = GamePad.GetState(PlayerIndex.Four);

            // Only Start or A going down on any pad exits the screen, and only while it is active,
            // so a held button neither skips the table nor loads again while the screen leaves.
            if (IsActive &&
                ((input1.IsButtonDown(Buttons.Start) && !previousInput1.IsButtonDown(Buttons.Start)) || (input1.IsButtonDown(Buttons.A) && !previousInput1.IsButtonDown(Buttons.A))
                || (input2.IsButtonDown(Buttons.Start) && !previousInput2.IsButtonDown(Buttons.Start)) || (input2.IsButtonDown(Buttons.A) && !previousInput2.IsButtonDown(Buttons.A))
                || (input3.IsButtonDown(Buttons.Start) && !previousInput3.IsButtonDown(Buttons.Start)) || (input3.IsButtonDown(Buttons.A) && !previousInput3.IsButtonDown(Buttons.A))
                || (input4.IsButtonDown(Buttons.Start) && !previousInput4.IsButtonDown(Buttons.Start)) || (input4.IsButtonDown(Buttons.A) && !previousInput4.IsButtonDown(Buttons.A))))
            {
                // The same choice is made when the timer runs out. For example, 21 levels played
                // leads to the credits, while 20 leads back to the main menu.
                if (ScreenManager.levelsPlayed > 20)
                    LoadingScreen.Load(ScreenManager, false, false, null, new CreditsScreen(game));
                else
                    LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, ScreenManager.trialMode));
            }

            if (IsActive)
            {
                screenTime = screenTime.Subtract(gameTime.ElapsedGameTime);
                // The whole span is compared, so this becomes true 20 s after the start.
                if (screenTime < TimeSpan.Zero)
                {
                    if (ScreenManager.levelsPlayed > 20)
                        LoadingScreen.Load(ScreenManager, false, false, null, new CreditsScreen(game));
                    else
                        LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, ScreenManager.trialMode));
                }
            }

            // Saved last, so next frame's press test compares against this frame.
            previousInput1 = input1;
            previousInput2 = input2;
            previousInput3 = input3;
            previousInput4 = input4;
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.Black);

            // our drawing code goes here
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Everything between Begin and End is drawn in this order, so the background comes
            // first and the text lies on top.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(background, viewportRect, Color.White);

            string text = "High Scores";
            // Subtracting half the measured width centres the title horizontally at a height of
            // 80.
            spriteBatch.DrawString(gameFont, text, new Vector2(viewPortCenter.X - gameFont.MeasureString(text).X / 2, 80), Color.Yellow);

            // Rows sit 50 pixels apart from a height of 150, with names 200 left of centre and
            // scores 100 right of it. On a viewport 1280 wide, names start at 440 and scores at
            // 740.
            spriteBatch.DrawString(gameFont, data.PlayerName[0], new Vector2(viewPortCenter.X - 200, 150), Color.Yellow);
            spriteBatch.DrawString(gameFont, data.Score[0].ToString(), new Vector2(viewPortCenter.X + 100, 150), Color.Yellow);

            spriteBatch.DrawString(gameFont, data.PlayerName[1], new Vector2(viewPortCenter.X - 200, 200), Color.Yellow);
            spriteBatch.DrawString(gameFont, data.Score[1].ToString(), new Vector2(viewPortCenter.X + 100, 200), Color.Yellow);

            spriteBatch.DrawString(gameFont, data.PlayerName[2], new Vector2(viewPortCenter.X - 200, 250), Color.Yellow);
            spriteBatch.DrawString(gameFont, data.Score[2].ToString(), new Vector2(viewPortCenter.X + 100, 250), Color.Yellow);

            spriteBatch.DrawString(gameFont, data.PlayerName[3], new Vector2(viewPortCenter.X - 200, 300), Color.Yellow);
            spriteBatch.DrawString(gameFont, data.Score[3].ToString(), new Vector2(viewPortCenter.X + 100, 300), Color.Yellow);

            spriteBatch.DrawString(gameFont, data.PlayerName[4], new Vector2(viewPortCenter.X - 200, 350), Color.Yellow);
            spriteBatch.DrawString(gameFont, data.Score[4].ToString(), new Vector2(viewPortCenter.X + 100, 350), Color.Yellow);

            if (gamePlayed)
            {
                if (won)
                {
                    text = "Yarr, It's a New High Score!!!";
                    // Subtracting half the measured size centres the text on a point 100 above the
                    // bottom of the viewport.
                    spriteBatch.DrawString(gameFont, text, new Vector2(viewPortCenter.X, viewportRect.Bottom - 100) - (gameFont.MeasureString(text) / 2.0f), Color.Yellow);
                }
                else
                {
                    text = "You Didn't Make the High Score List";
                    spriteBatch.DrawString(gameFont, text, new Vector2(viewPortCenter.X, viewportRect.Bottom - 100) - (gameFont.MeasureString(text) / 2.0f), Color.Yellow);
                }
            }
            
            spriteBatch.End();

            // Darkens the finished frame while the screen is fading in or out.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
