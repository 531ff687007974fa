#region File Description
//-----------------------------------------------------------------------------
// TeamSelectScreen.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Solrizo
{
    /// <summary>
    /// The screen that allows the player to choose a team.
    /// </summary>
    public class TeamSelectScreen : GameScreen
    {
        #region enum Statements

        /// <summary>
        /// Order matters: the cycling code steps through these by adding or subtracting 1, so the
        /// sequence green, red, blue, purple is also the left-to-right order on screen.
        /// </summary>
        private enum teamSelection
        {
            green,
            red,
            blue,
            purple
        }

        #endregion 

        #region Fields

        Rectangle safeArea;
        Rectangle viewRect;

        private ContentManager content;
        //Initializing basic graphics XNA variables.
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;

        bool player1Joined;
        bool player2Joined;
        bool player3Joined;
        bool player4Joined;

        bool player1Ready;
        bool player2Ready;
        bool player3Ready;
        bool player4Ready;

        Game1 game;
        String currentMessage;

        //Initializes GamePad and Keyboard actions for edge detection
        GamePadState previousGamePadOneState;
        GamePadState previousGamePadTwoState;
        GamePadState previousGamePadThreeState;
        GamePadState previousGamePadFourState;
        KeyboardState previousKeyboardState;

        //X coordinates for moving indicators between teams on select screen
        int greenSelect;
        int redSelect;
        int blueSelect;
        int purpleSelect;
        /// <summary>
        /// Off-screen X used for players who have not joined: a 100-wide box drawn at -100 - 50
        /// spans -150 to -50, so it never appears.
        /// </summary>
        int notPlaying;

        teamSelection? player1Selection;
        teamSelection? player2Selection;
        teamSelection? player3Selection;
        teamSelection? player4Selection;

        /// <summary>
        /// Filled only by calculateTeams; getPlayerColor reads it, so it stays null until a start
        /// attempt has run.
        /// </summary>
        teamSelection?[] playerSelections;

        int player1Point;
        int player2Point;
        int player3Point;
        int player4Point;

        /// <summary>
        /// Set when a start attempt begins so the start check does not re-run every frame; a joined
        /// player's A press clears it again.
        /// </summary>
        bool finished;
        /// <summary>
        /// Set after a start attempt fails the two-team rule; the next A press on any pad is used
        /// only to clear it and does not join or ready anyone.
        /// </summary>
        bool startFailed;
        /// <summary>
        /// Counts joined players; CheckReadyPlayers compares the ready count against it, so every
        /// join and leave must adjust it.
        /// </summary>
        int numberOfPlayers;
        List<PlayerInformation> players = new List<PlayerInformation>();

        Texture2D background;
        Texture2D player1Controller;
        Texture2D player2Controller;
        Texture2D player3Controller;
        Texture2D player4Controller;

        #endregion

        #region Constructor/Initialization

        /// <summary>
        /// Constructs the screen.
        /// </summary>
        public TeamSelectScreen(Game1 game)
        {
            //Initialize the local game variable to use the current one
            this.game = game;
        }

        /// <summary>
        /// Loads graphics content for this screen using its own ContentManager.
        /// </summary>
        public override void LoadContent()
        {
            //Initializes the ContentManager
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            //Loads local spriteBatch, Font, Rectangles, and Background
            spriteBatch = this.ScreenManager.SpriteBatch;
            font = content.Load<SpriteFont>(@"Fonts//GameFont");
            // TitleSafeArea keeps the team labels and indicators inside the region that is visible
            // on every display.
            safeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea; ;

            //Initialize the strings to display
            currentMessage = "Press A to Join";

            // Team columns are offsets from the safe-area centre; with a centre X of 640 they fall
            // at 290, 515, 765 and 990.
            greenSelect = (safeArea.Center.X - 350);
            redSelect = (safeArea.Center.X - 125);
            blueSelect = (safeArea.Center.X) + 125;
            purpleSelect = (safeArea.Center.X + 350);
            notPlaying = -100;

            //Load the background and the controller indicators
            background = content.Load<Texture2D>(@"Textures\LogBook");

            player1Controller = content.Load<Texture2D>(@"Textures\player1");
            // All four indicators use the same texture and are told apart only by their row in
            // Draw.
            player2Controller = content.Load<Texture2D>(@"Textures\player1");
            player3Controller = content.Load<Texture2D>(@"Textures\player1");
            player4Controller = content.Load<Texture2D>(@"Textures\player1");

            viewRect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width,
                ScreenManager.GraphicsDevice.Viewport.Height);

            //Initialize other values
            player1Joined = false;
            player2Joined = false;
            player3Joined = false;
            player4Joined = false;

            // Null selection means "no team"; the comparisons in Update and calculateTeams treat
            // null as matching no team.
            player1Selection = null;
            player2Selection = null;
            player3Selection = null;
            player4Selection = null;
        }


        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }
        #endregion

        #region Updating Action
        /// <summary>
        /// Adds the players to a local variable and then calls LoadingScreen. Updating is pretty self describing from there.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            //Initialize gamePadState variables
            GamePadState gamePadOneState = GamePad.GetState(PlayerIndex.One);
            GamePadState gamePadTwoState = GamePad.GetState(PlayerIndex.Two);
            GamePadState gamePadThreeState = GamePad.GetState(PlayerIndex.Three);
            GamePadState gamePadFourState = GamePad.GetState(PlayerIndex.Four);
            KeyboardState keyboardState = Keyboard.GetState();

            //Checks if any of the players have joined so that the game can start
            if (player1Joined == true || player2Joined == true || player3Joined == true || player4Joined == true)
            {
                // A start needs at least two joined players; with only one, the join prompt stays
                // up.
                if (finished == false && numberOfPlayers > 1)
                {
                    currentMessage = "Press A to begin once all players are ready";
                    // This start check runs before the per-player A handling further down, so an A
                    // press that readies the last player only marks them ready; another press is
                    // needed to start.
                    bool gameStartingCheck = false;

                    //Check for a new Start or A press from a joined player
                    if ((gamePadOneState.Buttons.Start == ButtonState.Pressed && previousGamePadOneState.Buttons.Start != ButtonState.Pressed && player1Joined)
                        || (gamePadTwoState.Buttons.Start == ButtonState.Pressed && previousGamePadTwoState.Buttons.Start != ButtonState.Pressed && player2Joined)
                        || (gamePadThreeState.Buttons.Start == ButtonState.Pressed && previousGamePadThreeState.Buttons.Start != ButtonState.Pressed && player3Joined)
                        || (gamePadFourState.Buttons.Start == ButtonState.Pressed && previousGamePadFourState.Buttons.Start != ButtonState.Pressed && player4Joined)
                        || (gamePadOneState.Buttons.A == ButtonState.Pressed && previousGamePadOneState.Buttons.A != ButtonState.Pressed && player1Joined)
                        || (gamePadTwoState.Buttons.A == ButtonState.Pressed && previousGamePadTwoState.Buttons.A != ButtonState.Pressed && player2Joined)
                        || (gamePadThreeState.Buttons.A == ButtonState.Pressed && previousGamePadThreeState.Buttons.A != ButtonState.Pressed && player3Joined)
                        || (gamePadFourState.Buttons.A == ButtonState.Pressed && previousGamePadFourState.Buttons.A != ButtonState.Pressed && player4Joined))
                    {
                        //Start the game if all players are ready.
                        if (CheckReadyPlayers() == true)
                        {
                            // Marked finished before the team check so a failed attempt is not
                            // retried every frame while the buttons stay down.
                            finished = true;
                            // calculateTeams also fills playerSelections, which NextScreen reads
                            // through getPlayerColor, so it must run first.
                            gameStartingCheck = calculateTeams();
                            if (gameStartingCheck == true)
                                NextScreen();
                            else
                            {
                                // The whole selection resets; startFailed makes the next A press
                                // only dismiss this state rather than join that player straight
                                // back in.
                                startFailed = true;
                                currentMessage = "There must be at least two teams";
                                player1Joined = false;
                                player2Joined = false;
                                player3Joined = false;
                                player4Joined = false;
                                player1Ready = false;
                                player2Ready = false;
                                player3Ready = false;
                                player4Ready = false;
                                numberOfPlayers = 0;
                                // The press that made this attempt is used up here, so the
                                // per-pad handling below does not read it and clear startFailed
                                // at once.
                                previousGamePadOneState = gamePadOneState;
                                previousGamePadTwoState = gamePadTwoState;
                                previousGamePadThreeState = gamePadThreeState;
                                previousGamePadFourState = gamePadFourState;
                            }
                            
                        }
                    }
                    
                }

                else
                    currentMessage = "Press A to Join";
            }

            // Edge detection: acts only on the frame A goes from released to pressed, so holding A
            // does not repeat.
            if (gamePadOneState.Buttons.A == ButtonState.Pressed && previousGamePadOneState.Buttons.A != ButtonState.Pressed)
            {
                if (startFailed == false)
                {
                    // If player 1 is already playing, the A button will move them to the ready state
                    // Otherwise, join the game
                    if (player1Joined == true)
                    {
                        // A press from a player who has already joined means "ready"; clearing
                        // finished lets the start check run again after an earlier attempt.
                        player1Ready = true;
                        //Clear the finished flag so the start check runs again
                        if (finished == true)
                        { 
                            finished = false;
                        }
                    }

                    else
                    {
                        player1Joined = true;
                        // Each pad joins on a different default team (1 green, 2 red, 3 blue, 4
                        // purple), so players who just join and ready up already pass the two-team
                        // check.
                        player1Selection = teamSelection.green;
                        numberOfPlayers++;
                    }

                }

                else
                { 
                    startFailed = false;
                }
            }

            //If B is being pressed and player 1 has not joined the game, go back to the main screen.
            //If player 1 is not ready, remove them from the game
            //Otherwise if player 1 is ready, move them to the unready state.
            if (gamePadOneState.Buttons.B == ButtonState.Pressed && previousGamePadOneState.Buttons.B != ButtonState.Pressed)
            {
                // B from a pad that has not joined leaves the screen for the main menu.
                if (player1Joined == false)
                {
                        LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, ScreenManager.trialMode));

                }

                // If the player is marked as ready, un-ready them; otherwise, leave the game
                if (player1Ready == true)
                {
                    // B first backs a ready player out to "joined"; a second B removes them and
                    // gives back their slot in numberOfPlayers.
                    player1Ready = false;
                }

                else
                {
                    player1Joined = false;
                    player1Selection = null;
                    numberOfPlayers--;
                }
            }

            //Decides what actions moving triggers. If ready then none of these triggered.
            //Else, if a direction is pushed, moves the selection if the button pressed was not pressed the previous update
            //Either way it checks for where the selection is (or isn't) and moves the selecting box accordingly.
            if (player1Ready != true)
            {
                //Player tries to move selection to the right
                if (gamePadOneState.DPad.Right == ButtonState.Pressed && previousGamePadOneState.DPad.Right != ButtonState.Pressed
                    || gamePadOneState.ThumbSticks.Left.X > 0.0f && previousGamePadOneState.ThumbSticks.Left.X == 0.0f)
                {
                    // Nullable arithmetic: a null selection stays null, so a player who has not
                    // joined cannot pick a team this way.
                    player1Selection = player1Selection + 1;

                    // Wraps right past the last team: purple (3) + 1 = 4, which becomes green.
                    if (player1Selection > teamSelection.purple)
                        player1Selection = teamSelection.green;
                }

                //Player tries to move selection to the left
                if (gamePadOneState.DPad.Left == ButtonState.Pressed && previousGamePadOneState.DPad.Left != ButtonState.Pressed
                    || gamePadOneState.ThumbSticks.Left.X < 0.0f && previousGamePadOneState.ThumbSticks.Left.X == 0.0f)
                {
                    player1Selection = player1Selection - 1;

                    // Wraps left past the first team: green (0) - 1 = -1, which becomes purple.
                    if (player1Selection < 0)
                        player1Selection = teamSelection.purple;
                }
            }

            //If player has not joined, don't show them.
            if (player1Joined == false)
            {
                // Runs after the input handling so a player who left this frame is hidden at once,
                // even if a move input was also read.
                player1Point = notPlaying;
                player1Selection = null;
            }
            
            // A null selection matches none of these branches, so the off-screen point set above
            // is kept.
            if (player1Selection == teamSelection.green)
                player1Point = greenSelect;
            else if (player1Selection == teamSelection.blue)
                player1Point = blueSelect;
            else if (player1Selection == teamSelection.red)
                player1Point = redSelect;
            else if (player1Selection == teamSelection.purple)
                player1Point = purpleSelect;

            //Repeat of above code with different controllers, variables, and graphics.
            if (gamePadTwoState.Buttons.A == ButtonState.Pressed && previousGamePadTwoState.Buttons.A != ButtonState.Pressed)
            {
                if (startFailed == false)
                {
                    if (player2Joined == true)
                    {
                        player2Ready = true;
                        if (finished == true)
                        {
                            finished = false;
                        }
                    }

                    else
                    {
                        player2Joined = true;
                        player2Selection = teamSelection.red;
                        numberOfPlayers++;
                    }

                }

                else 
                {
                    startFailed = false;
                }
            }

            if (gamePadTwoState.Buttons.B == ButtonState.Pressed && previousGamePadTwoState.Buttons.B != ButtonState.Pressed)
            {
                if (player2Joined == false)
                {
                        LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, ScreenManager.trialMode));
                }

                // If the player is marked as ready, un-ready them; otherwise, leave the game
                if (player2Ready == true)
                {
                    player2Ready = false;
                }

                else
                {
                    player2Joined = false;
                    player2Selection = null;
                    numberOfPlayers--;
                }
            }

            if (player2Ready != true)
            {
                if (gamePadTwoState.DPad.Right == ButtonState.Pressed && previousGamePadTwoState.DPad.Right != ButtonState.Pressed
                    || gamePadTwoState.ThumbSticks.Left.X > 0.0f && previousGamePadTwoState.ThumbSticks.Left.X == 0.0f)
                {
                    player2Selection = player2Selection + 1;

                    if (player2Selection > teamSelection.purple)
                        player2Selection = teamSelection.green;
                }

                if (gamePadTwoState.DPad.Left == ButtonState.Pressed && previousGamePadTwoState.DPad.Left != ButtonState.Pressed
                    || gamePadTwoState.ThumbSticks.Left.X < 0.0f && previousGamePadTwoState.ThumbSticks.Left.X == 0.0f)
                {
                    player2Selection = player2Selection - 1;

                    if (player2Selection < 0)
                        player2Selection = teamSelection.purple;
                }
            }

            if (player2Joined == false)
            {
                player2Point = notPlaying;
                player2Selection = null;
            }
            
            if (player2Selection == teamSelection.green)
                player2Point = greenSelect;
            else if (player2Selection == teamSelection.blue)
                player2Point = blueSelect;
            else if (player2Selection == teamSelection.red)
                player2Point = redSelect;
            else if (player2Selection == teamSelection.purple)
                player2Point = purpleSelect;

            //REPEAT OF ABOVE CODE FOR 3RD PLAYER
            if (gamePadThreeState.Buttons.A == ButtonState.Pressed && previousGamePadThreeState.Buttons.A != ButtonState.Pressed)
            {
                if (startFailed == false)
                {
                    if (player3Joined == true)
                    {
                        player3Ready = true;
                        if (finished == true)
                        {
                            finished = false;
                        }
                    }

                    else
                    {
                        player3Joined = true;
                        player3Selection = teamSelection.blue;
                        numberOfPlayers++;
                    }

                }

                else
                    startFailed = false;
            }

            if (gamePadThreeState.Buttons.B == ButtonState.Pressed && previousGamePadThreeState.Buttons.B != ButtonState.Pressed)
            {
                if (player3Joined == false)
                {
                    LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, ScreenManager.trialMode));
                }

                // If the player is marked as ready, un-ready them; otherwise, leave the game
                if (player3Ready == true)
                {
                    player3Ready = false;
                }

                else
                {
                    player3Joined = false;
                    player3Selection = null;
                    numberOfPlayers--;
                }
            }

            if (player3Ready != true)
            {
                if (gamePadThreeState.DPad.Right == ButtonState.Pressed && previousGamePadThreeState.DPad.Right != ButtonState.Pressed
                    || gamePadThreeState.ThumbSticks.Left.X > 0.0f && previousGamePadThreeState.ThumbSticks.Left.X == 0.0f)
                {
                    player3Selection = player3Selection + 1;

                    if (player3Selection > teamSelection.purple)
                        player3Selection = teamSelection.green;
                }

                if (gamePadThreeState.DPad.Left == ButtonState.Pressed && previousGamePadThreeState.DPad.Left != ButtonState.Pressed
                    || gamePadThreeState.ThumbSticks.Left.X < 0.0f && previousGamePadThreeState.ThumbSticks.Left.X == 0.0f)
                {
                    player3Selection = player3Selection - 1;

                    if (player3Selection < 0)
                        player3Selection = teamSelection.purple;
                }
            }

            if (player3Joined == false)
            {
                player3Point = notPlaying;
                player3Selection = null;
            }
            if (player3Selection == teamSelection.green)
                player3Point = greenSelect;
            else if (player3Selection == teamSelection.blue)
                player3Point = blueSelect;
            else if (player3Selection == teamSelection.red)
                player3Point = redSelect;
            else if (player3Selection == teamSelection.purple)
                player3Point = purpleSelect;

            //Last set of code repeated.
            if (gamePadFourState.Buttons.A == ButtonState.Pressed && previousGamePadFourState.Buttons.A != ButtonState.Pressed)
            {
                if (startFailed == false)
                {
                    if (player4Joined == true)
                    {
                        player4Ready = true;
                        if (finished == true)
                        {
                            finished = false;
                        }
                    }

                    else
                    {
                        player4Joined = true;
                        player4Selection = teamSelection.purple;
                        numberOfPlayers++;
                    }

                }

                else
                    startFailed = false;
            }

            if (gamePadFourState.Buttons.B == ButtonState.Pressed && previousGamePadFourState.Buttons.B != ButtonState.Pressed)
            {
                if (player4Joined == false)
                {
                    LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, ScreenManager.trialMode));
                }

                // If the player is marked as ready, un-ready them; otherwise, leave the game
                if (player4Ready == true)
                {
                    player4Ready = false;
                }

                else
                {
                    player4Joined = false;
                    player4Selection = null;
                    numberOfPlayers--;
                }
            }

            if (player4Ready != true)
            {
                if (gamePadFourState.DPad.Right == ButtonState.Pressed && previousGamePadFourState.DPad.Right != ButtonState.Pressed
                    || gamePadFourState.ThumbSticks.Left.X > 0.0f && previousGamePadFourState.ThumbSticks.Left.X == 0.0f)
                {
                    player4Selection = player4Selection + 1;

                    if (player4Selection > teamSelection.purple)
                        player4Selection = teamSelection.green;
                }

                if (gamePadFourState.DPad.Left == ButtonState.Pressed && previousGamePadFourState.DPad.Left != ButtonState.Pressed
                    || gamePadFourState.ThumbSticks.Left.X < 0.0f && previousGamePadFourState.ThumbSticks.Left.X == 0.0f)
                {
                    player4Selection = player4Selection - 1;

                    if (player4Selection < 0)
                        player4Selection = teamSelection.purple;
                }
            }

            if (player4Joined == false)
            { 
                player4Point = notPlaying;
                player4Selection = null;
            }
            
            if (player4Selection == teamSelection.green)
                player4Point = greenSelect;
            else if (player4Selection == teamSelection.blue)
                player4Point = blueSelect;
            else if (player4Selection == teamSelection.red)
                player4Point = redSelect;
            else if (player4Selection == teamSelection.purple)
                player4Point = purpleSelect;

            //If the back button is pressed on any player's controller, go back to the main screen.
            if ((gamePadOneState.Buttons.Back == ButtonState.Pressed && previousGamePadOneState.Buttons.Back != ButtonState.Pressed)
                || (gamePadTwoState.Buttons.Back == ButtonState.Pressed && previousGamePadTwoState.Buttons.Back != ButtonState.Pressed)
                || (gamePadThreeState.Buttons.Back == ButtonState.Pressed && previousGamePadThreeState.Buttons.Back != ButtonState.Pressed) 
                || (gamePadFourState.Buttons.Back == ButtonState.Pressed && previousGamePadFourState.Buttons.Back != ButtonState.Pressed))
            {
                LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new MainMenuScreen(game, ScreenManager.trialMode));
            }

            // Must stay the last step of Update: every edge check above compares against the state
            // saved here from the previous frame.
            previousGamePadOneState = gamePadOneState;
            previousGamePadTwoState = gamePadTwoState;
            previousGamePadThreeState = gamePadThreeState;
            previousGamePadFourState = gamePadFourState;
            previousKeyboardState = keyboardState;
        }
        #endregion

        #region Check/Populate
        /// <summary>
        /// Counts the ready players and returns a bool declaring that all players are ready if the number of players and number of ready players are the same.
        /// </summary>
        /// <returns> True if all ready players = number of playing players, False if this is not true.</returns>
        private bool CheckReadyPlayers()
        {
            // Counts ready players only; ready flags are cleared when a player leaves, so joined
            // players are the only ones that can be counted.
            int numberReady = 0;
            if (player1Ready == true)
                numberReady++;

            if (player2Ready == true)
                numberReady++;

            if (player3Ready == true)
                numberReady++;

            if (player4Ready == true)
                numberReady++;

            // Example: three joined and three ready gives true; three joined with two ready gives
            // false.
            if (numberReady == numberOfPlayers)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Populates a list of player information to be given to the LoadingScreen upon game start.
        /// </summary>
        private void NextScreen()
        {
            //Creates a player instance for the player's index and adds them to the list of players
            if (player1Joined == true)
            {
                // Players are added in pad order, and each one keeps its PlayerIndex so the next
                // screen can map colours back to controllers.
                PlayerInformation playerOneInfo = new PlayerInformation();

                playerOneInfo.color = getPlayerColor(0);
                playerOneInfo.playerIndex = PlayerIndex.One;
                players.Add(playerOneInfo);
            }

            if (player2Joined == true)
            {
                PlayerInformation playerTwoInfo = new PlayerInformation();

                playerTwoInfo.color = getPlayerColor(1);
                playerTwoInfo.playerIndex = PlayerIndex.Two;
                players.Add(playerTwoInfo);
            }

            if (player3Joined == true)
            {
                PlayerInformation playerThreeInfo = new PlayerInformation();

                playerThreeInfo.color = getPlayerColor(2);
                playerThreeInfo.playerIndex = PlayerIndex.Three;
                players.Add(playerThreeInfo);
            }

            if (player4Joined == true)
            {
                PlayerInformation playerFourInfo = new PlayerInformation();

                playerFourInfo.color = getPlayerColor(3);
                playerFourInfo.playerIndex = PlayerIndex.Four;
                players.Add(playerFourInfo);
            }

            // This array is replaced by the ToArray result below; players holds one entry per
            // joined pad.
            PlayerInformation[] playerInfos = new PlayerInformation[numberOfPlayers];

            //Converts the list to a simple array and starts the loading and playing processes.
            playerInfos = players.ToArray();

            // numberOfPlayers and playerInfos are passed together to the multiplayer setup screen.
            LoadingScreen.Load(ScreenManager, false, false, null, new BackgroundScreen(false), new SetupMultiplayerScreen(game, numberOfPlayers, playerInfos));
        }

        #endregion

        #region Eventual Graphics Implementation

        /// <summary>
        /// playerIndex is 0 to 3 for pads One to Four; it reads playerSelections, so calculateTeams
        /// must already have run.
        /// </summary>
        private Color getPlayerColor(int playerIndex)
        {
            // A null selection falls through to Black.
            if (playerSelections[playerIndex] == teamSelection.green)
                return Color.Green;
            else if (playerSelections[playerIndex] == teamSelection.red)
                return Color.Red;
            else if (playerSelections[playerIndex] == teamSelection.blue)
                return Color.Blue;
            else if (playerSelections[playerIndex] == teamSelection.purple)
                return Color.Purple;
            else
                return Color.Black;
        }

        #endregion
        /// <summary>
        /// Calculate teams and check to see if at least two teams are present.
        /// </summary>
        /// <returns>true if at least two teams are present and false if not.</returns>
        private bool calculateTeams()
        {
            int greenCount = 0;
            int blueCount = 0;
            int redCount = 0;
            int purpleCount = 0;
            int actualTeams = 0;

            //Populate array playerSelections with information about the players and their teams.
            playerSelections = new teamSelection?[4];
            playerSelections[0] = player1Selection;
            playerSelections[1] = player2Selection;
            playerSelections[2] = player3Selection;
            playerSelections[3] = player4Selection;

            //If a player is on a team, increase the count for that team.
            for (int i = 0; i < 4; i++)
            {
                // Null entries for players who have not joined match no branch and add to no team.
                if (playerSelections[i] == teamSelection.green)
                    greenCount++;
                else if (playerSelections[i] == teamSelection.purple)
                    purpleCount++;
                else if (playerSelections[i] == teamSelection.red)
                    redCount++;
                else if (playerSelections[i] == teamSelection.blue)
                    blueCount++;
            }

            //Adds to actual teams for each team with a minimum of 1 person on it
            if (greenCount > 0)
                actualTeams++;

            if (redCount > 0)
                actualTeams++;

            if (blueCount > 0)
                actualTeams++;

            if (purpleCount > 0)
                actualTeams++;

            //If there is only one actual team returns false otherwise returns true and allows the game to be played.
            if (actualTeams == 1)
                return false;
            else
                return true;

        }

        #region Draw

        /// <summary>
        /// Draws the team selection screen using the information gathered in update.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Cleared every frame before the background is drawn over the full viewport.
            ScreenManager.GraphicsDevice.Clear(Color.CornflowerBlue);

            spriteBatch.Begin();

            
            //Draw the text for the different teams and the current message if any.
            spriteBatch.Draw(background, viewRect, Color.White);
            // Labels are centred on their column by subtracting half the measured text width.
            spriteBatch.DrawString(font, "Green Team", new Vector2((greenSelect) - (font.MeasureString("Green Team").X / 2), (safeArea.Top + 120)), Color.Green);
            spriteBatch.DrawString(font, "Red Team", new Vector2((redSelect) - (font.MeasureString("Red Team").X / 2), (safeArea.Top + 120)), Color.Red);
            spriteBatch.DrawString(font, "Blue Team", new Vector2((blueSelect) - (font.MeasureString("Blue Team").X / 2), (safeArea.Top + 120)), Color.Blue);
            spriteBatch.DrawString(font, "Purple Team", new Vector2((purpleSelect) - (font.MeasureString("Purple Team").X / 2), (safeArea.Top + 120)), Color.Purple);
            // The message sits 20 pixels above the team labels, centred on the safe area.
            spriteBatch.DrawString(font, currentMessage, new Vector2(safeArea.Center.X - (font.MeasureString(currentMessage).X / 2), (safeArea.Top + 100)), Color.Black);

            
            //If each player is ready they are gold, if they are simply joined they are white if not they aren't shown at all because their point is -100.
            if (player1Ready != true)
            {
                spriteBatch.Draw(player1Controller, new Rectangle(player1Point - 50, safeArea.Top + 160, 100, 100), Color.White);
            }

            else
            {
                spriteBatch.Draw(player1Controller, new Rectangle(player1Point - 50, safeArea.Top + 160, 100, 100), Color.Gold);
            }

            if (player2Ready != true)
            {
                spriteBatch.Draw(player2Controller, new Rectangle(player2Point - 50, safeArea.Top + 260, 100, 100), Color.White);
            }

            else
            {
                spriteBatch.Draw(player2Controller, new Rectangle(player2Point - 50, safeArea.Top + 260, 100, 100), Color.Gold);
            }

            if (player3Ready != true)
            {
                spriteBatch.Draw(player3Controller, new Rectangle(player3Point - 50, safeArea.Top + 350, 100, 100), Color.White);
            }

            else
            {
                spriteBatch.Draw(player3Controller, new Rectangle(player3Point - 50, safeArea.Top + 350, 100, 100), Color.Gold);
            }

            if (player4Ready != true)
            {
                spriteBatch.Draw(player4Controller, new Rectangle(player4Point - 50, safeArea.Top + 460, 100, 100), Color.White);
            }

            else
            {
                spriteBatch.Draw(player4Controller, new Rectangle(player4Point - 50, safeArea.Top + 460, 100, 100), Color.Gold);
            }
            

            spriteBatch.End();
            
            base.Draw(gameTime);
        }
        #endregion
    }
}
