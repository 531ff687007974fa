using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;

using System.IO;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

using HighScoreData = Solrizo.FileUtility.HighScoreData;

namespace Solrizo
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains the stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// Screens are kept in draw order; the last one in the list is the topmost.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        // result of the storage device selector
        IAsyncResult result;
        private SpriteBatch spriteBatch;
        private SpriteFont font;
        private Texture2D blankTexture;
        private bool isInitialized;

        //storage device for saving the game data
        StorageDevice storageDevice;
        //saved high scores
        public HighScoreData data;

        //lets us gets gamers so we can support multipler controllers
        PlayerIndex controllingPlayerIndex;
        public bool storageSelectorRequested = false;

        //lets us know whether we have a proper storage device
        public bool useDevice = false;


        //add this variable right after your Texture2D declartion
        private bool traceEnabled;
        public AudioEngine audioEngine;
        public SoundBank soundBank;
        public WaveBank waveBank;
        // background music cue
        public Cue Jig;
        public Rumble gameRumble;

        //using this boolean in conjunction with the gametrial to see if game is in trial mode or not
        public bool trialMode;

        //public notPurchased variable that will be used by the storage device to know to draw the selector
        //this will be updated in the Gameloop class
        public bool notPurchased;

        // variable used to determine how many levels the player has played
        public int levelsPlayed;

        //these variables are from player's preferences and being carried in from the options menu,
        //will determine the axis of the joystick used to:control the boat
        public bool player1Invert;
        public bool player2Invert;
        public bool player3Invert;
        public bool player4Invert;

        //this variable is used to save the gameData-just like our gameLoadRequested variable
        //in the menuScreen class
        public bool GameLoadRequested = true;

        #endregion

        #region Properties

        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }


        public SpriteFont Font
        {
            get { return font; }
        }


        // enabling or disabling this property to show/hide the active screens
        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
        }


        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {

            StorageDevice.DeviceChanged += new System.EventHandler<System.EventArgs>(StorageDevice_DeviceChanged);


            base.Initialize();
            isInitialized = true;
        }


        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            ContentManager content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = content.Load<SpriteFont>(@"Fonts\NewFont");
            blankTexture = content.Load<Texture2D>(@"Textures\blank");
            audioEngine = new AudioEngine(@"Content\Audio\Audio.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Audio\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Audio\Sound Bank.xsb");
            Jig = soundBank.GetCue("Jig");

            gameRumble = new Rumble();

            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            try
            {
                // A selector that finished while the game was closing is completed here, so its
                // device can still be used to save.
                if (result != null && result.IsCompleted)
                {
                    storageDevice = Guide.EndShowStorageDeviceSelector(result);
                    result = null;
                }
                if (storageDevice != null)
                {
                    if (storageDevice.IsConnected)
                    {
                        SaveGameData();
                    }
                }
            }
            catch { }


            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Allows each screen to run logic, then passes input to the topmost
        /// screen.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.        
            input.Update();
            // Read every frame so the game notices when the trial is bought.
            trialMode = Guide.IsTrialMode;
           
          
            {
               
                audioEngine.Update();
                // Make a copy of the master screen list, to avoid confusion if
                // the process of updating one screen adds or removes others.
                screensToUpdate.Clear();

                foreach (GameScreen screen in screens)
                    screensToUpdate.Add(screen);

                // If the game window is not active, no screen gets input this frame.
                bool otherScreenHasFocus = !Game.IsActive;
                bool coveredByOtherScreen = false;

                // Loop as long as there are screens waiting to be updated.
                while (screensToUpdate.Count > 0)
                {
                    // Pop the topmost screen off the waiting list.
                    GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                    // Screens are walked from the top down, so only the first active screen
                    // handles input and screens below a non-popup screen are told they are
                    // covered.
                    screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                    // Update the screen.
                    screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                    if (screen.ScreenState == ScreenState.TransitionOn ||
                        screen.ScreenState == ScreenState.Active)
                    {
                        // If this is the first active screen we came across,
                        // give it a chance to handle input.
                        if (!otherScreenHasFocus)
                        {
                            screen.HandleInput(input);

                            otherScreenHasFocus = true;
                        }

                        if (!screen.IsPopup)
                            coveredByOtherScreen = true;
                    }
                }
                // And finally if I had a boolean to turn on trace, then print out what screens are active
                if (traceEnabled)
                    TraceScreens();

                // Setting storageSelectorRequested asks for the storage selector to be shown once;
                // it is only opened when the Guide is not already on screen.
                if (storageSelectorRequested && !Guide.IsVisible)
                {
                    storageSelectorRequested = false;
                    try
                    {
                        //this line is used to start the storage device selector
                        result = Guide.BeginShowStorageDeviceSelector(null, null);
                    }
                    catch
                    {
                        // If the selector could not be opened, the request stays set so it is
                        // tried again next frame.
                        storageSelectorRequested = true;
                    }
                }
                // if gameLoadRequested = true we will make one last attempt to assought a storage device
                if (GameLoadRequested)
                {
                    try
                    {

                        if (result != null && result.IsCompleted)
                        {
                            storageDevice = Guide.EndShowStorageDeviceSelector(result);

                            result = null;
                            // A cancelled or disconnected selection stops further load attempts.
                            if (storageDevice == null || !storageDevice.IsConnected)
                            {
                                GameLoadRequested = false;
                            }
                        }

                        if (storageDevice != null)
                        {
                            if (storageDevice.IsConnected)
                            {
                                // Loading is tried each frame while the request stands; on success
                                // it stops and the device is marked usable.
                                GetSavedData();

                                GameLoadRequested = false;
                                useDevice = true;
                            }
                        }
                    }
                    catch
                    {
                        storageSelectorRequested = true;
                    }
                }
            }
        }

        void StorageDevice_DeviceChanged(object sender, System.EventArgs e)
        {
            // A change before any device was chosen leaves the pending selection alone.
            if (storageDevice != null && !storageDevice.IsConnected)
            {
                //if the user does not select anything or chooses to cancel the action
                //try to obtain the storage device one more time.
                result = null;
                if (!Guide.IsVisible)
                {
                    try
                    {
                        // When the chosen device goes away, the selector is shown again for player
                        // one and a new load is requested.
                        result = Guide.BeginShowStorageDeviceSelector(PlayerIndex.One, null, null);
                    }
                    catch { }

                    GameLoadRequested = true;

                }
            }
        }

        public HighScoreData GetSavedData()
        {
            using (StorageContainer container = storageDevice.OpenContainer("Marauder Madness - Saves"))
            {

                string SavePath = Path.Combine(container.Path, "High Scores");

                // On first use a file with the starting scores is written, so the read below
                // always has a file to open.
                if (!File.Exists(SavePath))
                {
                    using (FileStream stream = new FileStream(SavePath, FileMode.Create))
                    {
                        data = CreateScores();
                        XmlSerializer SaveSerializer = new XmlSerializer(typeof(HighScoreData));
                        SaveSerializer.Serialize(stream, data);
                    }
                }
                using (FileStream stream = new FileStream(SavePath, FileMode.Open))
                {
                    XmlSerializer SaveSerializer = new XmlSerializer(typeof(HighScoreData));
                    data = (HighScoreData)SaveSerializer.Deserialize(stream);
                }
            }
            return data;
        }//end

        public void SaveGameData()
        {

            using (StorageContainer container = storageDevice.OpenContainer("Marauder Madness - Saves"))
            {
                string SavePath = Path.Combine(container.Path, "High Scores");

                // FileMode.Create truncates an existing file, so each save replaces the whole
                // table.
                using (FileStream stream = new FileStream(SavePath, FileMode.Create))
                {
                    XmlSerializer SaveSerializer = new XmlSerializer(typeof(HighScoreData));
                    SaveSerializer.Serialize(stream, data);
                }
            }
        }// end


        //sets up the iniial high scores
        public void ResetGameData()
        {
            // Score, lives and level carry over the reset; only the names and scores table is set
            // back to the starting values.
            int tempScore = data.myScore;
            int tempLives = data.Lives;
            int tempLevel = data.Level;
            data = CreateScores();
            data.Level = tempLevel;
            data.Lives = tempLives;
            data.myScore = tempScore;
            try
            {
                // The same container and file that GetSavedData and SaveGameData read and write.
                using (StorageContainer container = storageDevice.OpenContainer("Marauder Madness - Saves"))
                {
                    String filename = Path.Combine(container.Path, "High Scores");
                    using (FileStream stream = new FileStream(filename, FileMode.Create))
                    {
                        XmlSerializer SaveSerializer = new XmlSerializer(typeof(HighScoreData));
                        SaveSerializer.Serialize(stream, data);
                    }
                }
            }
            catch
            {
                storageSelectorRequested = true;
            }
        }

        public HighScoreData CreateScores()
        {
            // Starting table of five entries, highest first; AddHighScore relies on this
            // descending order.
            HighScoreData temp = new HighScoreData(5);
            temp.PlayerName[0] = "Admiral Brinewood"; temp.Score[0] = 75000;
            temp.PlayerName[1] = "Pirate Pete"; temp.Score[1] = 70000;
            temp.PlayerName[2] = "Purple Beard"; temp.Score[2] = 50000;
            temp.PlayerName[3] = "Jolly Robert"; temp.Score[3] = 25000;
            temp.PlayerName[4] = "Sailor Quill"; temp.Score[4] = 10000;
            return temp;
        }
        public void AddHighScore(string player, int score)
        {
            int placement = -1;
            for (int i = 0; i < data.Count; i++)
            {
                // Strictly greater, so a score equal to an existing entry goes below it.
                if (score > data.Score[i])
                {
                    placement = i;
                    break;
                }
            }
            if (placement > -1)
            {
                // Entries from the slot down are shifted one place and the last one drops off, so
                // the table size never changes.
                for (int i = data.Count - 1; i > placement; i--)
                {
                    data.PlayerName[i] = data.PlayerName[i - 1];
                    data.Score[i] = data.Score[i - 1];
                }
                data.PlayerName[placement] = player;
                data.Score[placement] = score;
            }
        }
        
        private void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

            System.Diagnostics.Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }

        //basically drawing all of our fun stuff to the screen
        public override void Draw(GameTime gameTime)
        {
            // Tell each of the screens to draw themselves.
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    screen.Draw(gameTime);
                    // Each screen may change render states for 2D drawing; these are set back
                    // after every screen so the next one starts from known 3D states.
                    GraphicsDevice.RenderState.DepthBufferEnable = true;
                    GraphicsDevice.RenderState.AlphaBlendEnable = false;
                    GraphicsDevice.RenderState.AlphaTestEnable = false;
                }
            }
        }


        #endregion

        #region Public Methods


        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                // Screens added before Initialize are loaded later in LoadContent instead.
                screen.LoadContent();
            }

            screens.Add(screen);
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // Also removed from the pending update list, so a screen removed during Update is not
            // updated later that frame.
            screensToUpdate.Remove(screen);
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }


        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin();

            // alpha runs 0 to 255; values outside that range wrap when cast to byte.
            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color(0, 0, 0, (byte)alpha));

            spriteBatch.End();
        }
        public void FadeBackBufferToWhite(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin();

            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color(255, 255, 255, (byte)alpha));

            spriteBatch.End();
        }

        /// <summary>
        /// shows the marketplace to buy the full version
        /// </summary>
        /// <param name="controllingPlayerIndex"></param>
        public void showMarketplace(PlayerIndex controllingPlayerIndex)
        {
            if (!Guide.IsVisible)
            {
                Guide.ShowMarketplace(controllingPlayerIndex);
            }
        }

        /// <summary>
        /// shows the login menu
        /// </summary>
        /// <param name="controllingPlayerIndex"></param>
        public void showLogin(PlayerIndex controllingPlayerIndex)
        {
            if (!Guide.IsVisible)
            {
                Guide.ShowSignIn(1, true);
            }
        }

        public SignedInGamer GetGamer(PlayerIndex playerIndex)
        {
            return Gamer.SignedInGamers[playerIndex];
        }

        public void setupPlayerIndex(PlayerIndex controllingPlayerIndex)
        {
            this.controllingPlayerIndex = controllingPlayerIndex;

        }
        #endregion
    }
}
