/*
 * Lets any of four controllers pick a multiplayer level and start it. LoadContent reads each
 * level's information from its numbered text file, collects the level names and loads one radar
 * texture per level. Update polls all four gamepads and compares each with its state from the last
 * frame, so a held button or stick acts only once. Its moves shift a clamped selection index,
 * which drives the selected level, its texture and the neighbouring names. Draw shows the
 * background, the player count and the selected level with its neighbours. A starts the level; B
 * or Back returns to team selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;

namespace Solrizo
{
    public class SetupMultiplayerScreen : GameScreen
    {
        /// <summary>
        /// Filled in LoadContent in file order, so levels[i], LevelNames[i] and levelDetail[i] all
        /// describe the same level and are all read through selectedLevelIndex.
        /// </summary>
        List<Level> levels = new List<Level>();
        List<string> LevelNames = new List<string>();
        Rectangle safeArea;
        Rectangle viewRect;

        ContentManager content;
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;

        Game1 game;

        Texture2D background;
        Texture2D[] levelDetail;
        /// <summary>
        /// The texture drawn for the current selection, reassigned from levelDetail whenever the
        /// index changes.
        /// </summary>
        Texture2D selectedDetail;

        int numberOfLevels;
        PlayerInformation[] players;
        int numberOfPlayers;
        Level selectedLevel;

        /// <summary>
        /// Gamepad states from the last Update, so each input reacts only on the frame it changes
        /// from released to pressed.
        /// </summary>
        GamePadState previousGamePadOneState;
        GamePadState previousGamePadTwoState;
        GamePadState previousGamePadThreeState;
        GamePadState previousGamePadFourState;

        /// <summary>
        /// Names of the levels on either side of the selection, drawn in grey. Null means there is
        /// no neighbour on that side, and nothing is drawn there.
        /// </summary>
        string previousLevelName;
        string nextLevelName;

        /// <summary>
        /// Starts at 0 by default, and Update keeps it between 0 and numberOfLevels - 1.
        /// </summary>
        int selectedLevelIndex;

        /// <summary>
        /// Keeps the passed players array, which goes to the gameplay screen when A is pressed. The
        /// player count is only shown as text by Draw.
        /// </summary>
        public SetupMultiplayerScreen(Game1 game, int numberOfPlayers, PlayerInformation[] players)
        {
            this.game = game;
            this.players = new PlayerInformation[numberOfPlayers];
            this.players = players;
            this.numberOfPlayers = numberOfPlayers;
        }
        public override void LoadContent()
        {
            // Created only once, so a later LoadContent reuses the same manager; UnloadContent
            // releases what it loaded.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            spriteBatch = ScreenManager.SpriteBatch;

            font = content.Load<SpriteFont>("Fonts//GameFont");
            safeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
            background = content.Load<Texture2D>("Textures\\LogBook");

            // Covers the whole viewport so the background stretches to the full screen, unlike
            // safeArea, which only places the neighbour names.
            viewRect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

            // Trial mode offers only the first level. Otherwise levels are read from
            // Multiplayer\lvl1.txt through lvl9.txt.
            if (ScreenManager.trialMode)
            {
                numberOfLevels = 1;
            }
            else
            {
                numberOfLevels = 9;
            }

            for (int i = 0; i < numberOfLevels; ++i)
            {
                String temp = "Multiplayer\\lvl" + (i + 1).ToString() + ".txt";
                Level level = Level.LoadLevelInformation(temp);
                levels.Add(level);
                LevelNames.Add(level.levelName);

                // Selection starts at level 0, so the second level's name is the first next name
                // shown. With only one level this never runs and nextLevelName stays null.
                if (i == 1)
                {
                    nextLevelName = level.levelName;
                }
            }

            levelDetail = new Texture2D[levels.Count];
            for (int i = 0; i < numberOfLevels; ++i)
            {
                // Each radar texture is looked up by its level's terrainName, keeping the same
                // index as levels.
                levelDetail[i] = content.Load<Texture2D>("HeightMaps\\radar" + levels.ElementAt(i).terrainName);
            }

            // Selects the first level so Draw has a texture and a level before any input arrives.
            selectedDetail = levelDetail[0];
            selectedLevel = levels.ElementAt(0);
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // All four pads are read every frame, whether or not they are in use, so any player
            // can drive the menu.
            GamePadState gamePadOneState = GamePad.GetState(PlayerIndex.One);
            GamePadState gamePadTwoState = GamePad.GetState(PlayerIndex.Two);
            GamePadState gamePadThreeState = GamePad.GetState(PlayerIndex.Three);
            GamePadState gamePadFourState = GamePad.GetState(PlayerIndex.Four);

            //determines if a player has pressed A on thier gamepad, 
            //if so the multiplayer game is loaded with the selected level
            if ((gamePadOneState.Buttons.A == ButtonState.Pressed && previousGamePadOneState.Buttons.A != ButtonState.Pressed) ||
                (gamePadTwoState.Buttons.A == ButtonState.Pressed && previousGamePadTwoState.Buttons.A != ButtonState.Pressed) ||
                (gamePadThreeState.Buttons.A == ButtonState.Pressed && previousGamePadThreeState.Buttons.A != ButtonState.Pressed) ||
                (gamePadFourState.Buttons.A == ButtonState.Pressed && previousGamePadFourState.Buttons.A != ButtonState.Pressed))
            {
                // A fresh A press on any pad starts the selected level, and the players array from
                // the constructor goes with it.
                LoadingScreen.Load(ScreenManager, true, true, null,new MultiplayerGameplayScreen(selectedLevel, game, players));
            }
            //determines if a player has pressed B or Back on thier gamepads
            //if so the user is taken to the team select screen
            if ((gamePadOneState.Buttons.B == ButtonState.Pressed && previousGamePadOneState.Buttons.B != ButtonState.Pressed) ||
                (gamePadTwoState.Buttons.B == ButtonState.Pressed && previousGamePadTwoState.Buttons.B != ButtonState.Pressed) ||
                (gamePadThreeState.Buttons.B == ButtonState.Pressed && previousGamePadThreeState.Buttons.B != ButtonState.Pressed) ||
                (gamePadFourState.Buttons.B == ButtonState.Pressed && previousGamePadFourState.Buttons.B != ButtonState.Pressed) ||
                (gamePadOneState.Buttons.Back == ButtonState.Pressed && previousGamePadOneState.Buttons.Back != ButtonState.Pressed) ||
                (gamePadTwoState.Buttons.Back == ButtonState.Pressed && previousGamePadTwoState.Buttons.Back != ButtonState.Pressed) ||
                (gamePadThreeState.Buttons.Back == ButtonState.Pressed && previousGamePadThreeState.Buttons.Back != ButtonState.Pressed) ||
                (gamePadFourState.Buttons.Back == ButtonState.Pressed && previousGamePadFourState.Buttons.Back != ButtonState.Pressed))
            {
                // A fresh B or Back press on any pad goes back to a newly built team select
                // screen.
                LoadingScreen.Load(ScreenManager, false, false, null, new TeamSelectScreen(game));
            }

            // The stick counts as a move only when its X was exactly 0 last frame. It must return
            // to rest before the next step, just as a D-pad press must be released.
            if ((gamePadOneState.DPad.Right == ButtonState.Pressed && previousGamePadOneState.DPad.Right != ButtonState.Pressed) ||
                (gamePadTwoState.DPad.Right == ButtonState.Pressed && previousGamePadTwoState.DPad.Right != ButtonState.Pressed) ||
                (gamePadThreeState.DPad.Right == ButtonState.Pressed && previousGamePadThreeState.DPad.Right != ButtonState.Pressed) ||
                (gamePadFourState.DPad.Right == ButtonState.Pressed && previousGamePadFourState.DPad.Right != ButtonState.Pressed) ||
                (gamePadOneState.ThumbSticks.Left.X > 0 && previousGamePadOneState.ThumbSticks.Left.X == 0) ||
                (gamePadTwoState.ThumbSticks.Left.X > 0 && previousGamePadTwoState.ThumbSticks.Left.X == 0) ||
                (gamePadThreeState.ThumbSticks.Left.X > 0 && previousGamePadThreeState.ThumbSticks.Left.X == 0) ||
                (gamePadFourState.ThumbSticks.Left.X > 0 && previousGamePadFourState.ThumbSticks.Left.X == 0))
            {
                // Clamps instead of wrapping. For example, with 9 levels, pressing right at index
                // 8 makes it 9, which is set back to 8.
                selectedLevelIndex += 1;
                if (selectedLevelIndex > numberOfLevels - 1)
                {
                    selectedLevelIndex = numberOfLevels - 1;
                }

                selectedDetail = levelDetail[selectedLevelIndex];
                selectedLevel = levels.ElementAt(selectedLevelIndex);
                // Picks the neighbour names for the new index. With 9 levels, index 0 gives no
                // previous name and LevelNames[1] as next, and index 8 gives LevelNames[7] and no
                // next. With a single level no branch matches, so both names keep their current
                // values.
                if (selectedLevelIndex > 0 && selectedLevelIndex < numberOfLevels - 1)
                {
                    previousLevelName = LevelNames.ElementAt(selectedLevelIndex - 1);
                    nextLevelName = LevelNames.ElementAt(selectedLevelIndex + 1);
                }
                else if (selectedLevelIndex == 0 && selectedLevelIndex < numberOfLevels - 1)
                {
                    previousLevelName = null;
                    nextLevelName = LevelNames.ElementAt(selectedLevelIndex + 1);
                }
                else if (selectedLevelIndex == numberOfLevels - 1 && selectedLevelIndex > 0)
                {
                    previousLevelName = LevelNames.ElementAt(selectedLevelIndex - 1);
                    nextLevelName = null;
                }
            }
            if ((gamePadOneState.DPad.Left == ButtonState.Pressed && previousGamePadOneState.DPad.Left != ButtonState.Pressed) ||
                (gamePadTwoState.DPad.Left == ButtonState.Pressed && previousGamePadTwoState.DPad.Left != ButtonState.Pressed) ||
                (gamePadThreeState.DPad.Left == ButtonState.Pressed && previousGamePadThreeState.DPad.Left != ButtonState.Pressed) ||
                (gamePadFourState.DPad.Left == ButtonState.Pressed && previousGamePadFourState.DPad.Left != ButtonState.Pressed) ||
                (gamePadOneState.ThumbSticks.Left.X < 0 && previousGamePadOneState.ThumbSticks.Left.X == 0) ||
                (gamePadTwoState.ThumbSticks.Left.X < 0 && previousGamePadTwoState.ThumbSticks.Left.X == 0) ||
                (gamePadThreeState.ThumbSticks.Left.X < 0 && previousGamePadThreeState.ThumbSticks.Left.X == 0) ||
                (gamePadFourState.ThumbSticks.Left.X < 0 && previousGamePadFourState.ThumbSticks.Left.X == 0))
            {
                // Clamps at 0, so pressing left on the first level selects it again.
                selectedLevelIndex -= 1;
                if (selectedLevelIndex < 0)
                {
                    selectedLevelIndex = 0;
                }

                selectedDetail = levelDetail[selectedLevelIndex];
                selectedLevel = levels.ElementAt(selectedLevelIndex);
                if (selectedLevelIndex > 0 && selectedLevelIndex < numberOfLevels - 1)
                {
                    previousLevelName = LevelNames.ElementAt(selectedLevelIndex - 1);
                    nextLevelName = LevelNames.ElementAt(selectedLevelIndex + 1);
                }
                else if (selectedLevelIndex == 0 && selectedLevelIndex < numberOfLevels - 1)
                {
                    previousLevelName = null;
                    nextLevelName = LevelNames.ElementAt(selectedLevelIndex + 1);
                }
                else if (selectedLevelIndex == numberOfLevels - 1 && selectedLevelIndex > 0)
                {
                    previousLevelName = LevelNames.ElementAt(selectedLevelIndex - 1);
                    nextLevelName = null;
                }
            }

            // Save the previous state of the game pads so we can determine single button presses
            previousGamePadOneState = gamePadOneState;
            previousGamePadTwoState = gamePadTwoState;
            previousGamePadThreeState = gamePadThreeState;
            previousGamePadFourState = gamePadFourState;
        }

        public override void Draw(GameTime gameTime)
        {
            string message = "Press A to Start";
            ScreenManager.GraphicsDevice.Clear(Color.CornflowerBlue);
            spriteBatch.Begin();
            spriteBatch.Draw(background, viewRect, Color.White);
            spriteBatch.DrawString(font, message, new Vector2(325, 550), Color.Black);
            // Centred on x = 375 by subtracting half the measured width; a message 200 pixels wide
            // starts at x = 275.
            message = "There are " + numberOfPlayers + " players";
            spriteBatch.DrawString(font, message, new Vector2(375 - (font.MeasureString(message).X / 2), 200), Color.Black);
            DrawLevelInformation();
            spriteBatch.End();
            base.Draw(gameTime);
        }

        private void DrawLevelInformation()
        {
            // The radar image fills a 200 by 200 square from x = 800, so its centre column is x =
            // 900. The time and name texts below and above it are centred on that column.
            spriteBatch.Draw(selectedDetail, new Rectangle(800, 200, 200, 200), Color.White);
            String temp = "Time: " + selectedLevel.timeLimit + " minutes";
            // y = 425 places the time limit just under the image, which ends at y = 400.
            spriteBatch.DrawString(font, temp, new Vector2(900 - (font.MeasureString(temp).X / 2), 425), Color.Black);
            // Neighbour names sit 200 pixels above the bottom of the title-safe area. Each is
            // centred on a point right of the area's centre, 120 pixels over for the previous name
            // and 370 for the next.
            if (previousLevelName != null)
            {
                spriteBatch.DrawString(font, previousLevelName, new Vector2(safeArea.Center.X + 120 -
                    (font.MeasureString(previousLevelName).X / 2), safeArea.Bottom - 200), Color.DarkGray);
            }
            String currentLevelName = selectedLevel.levelName;
            // y = 175 puts the current name just above the image, which starts at y = 200.
            spriteBatch.DrawString(font, currentLevelName, new Vector2(900 - (font.MeasureString(currentLevelName).X / 2),
                175), Color.Black);
            if (nextLevelName != null)
            {
                spriteBatch.DrawString(font, nextLevelName, new Vector2(safeArea.Center.X + 370 -
                    (font.MeasureString(nextLevelName).X / 2), safeArea.Bottom - 200), Color.DarkGray);
            }

        }

    }
}
