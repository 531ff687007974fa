/*
 * Runs one tutorial level of a naval game as a screen. The constructor takes the list of levels
 * and plays its first one. LoadContent copies that level's counts and spawn points through
 * loadLevelInformation, then builds the terrain, water, sky, teams, split-screen targets, players,
 * enemies, merchants, pickups and ports. While the screen is active, Update advances every object,
 * tests the win and lose conditions and counts down the time limit; EndGame then picks the next
 * screen. Draw renders each player's view into its own render target, then puts these views and
 * the HUDs onto the back buffer with one sprite batch.
 */
namespace Solrizo {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// The arrays built in LoadContent are read by Update and Draw, so LoadContent must run before
    /// either of them.
    /// </summary>
    public class TutorialGameplayScreen : GameScreen {
        #region Fields
        protected Game1 game;
        /// <summary>
        /// Set from the level's time limit in minutes, reduced by elapsed game time each active
        /// frame, and shown in the HUD; the level is lost once it falls below zero.
        /// </summary>
        TimeSpan remainingTime;
        /// <summary>
        /// Recounted from zero on every active Update; when it equals PlayerNumber, the level ends
        /// as a loss.
        /// </summary>
        int DeadPlayers;
        /// <summary>
        /// Replaced by the level's numberOfPlayers. One or two players get full-width strips
        /// stacked top to bottom, three or four get screen quarters, and more than four makes
        /// LoadContent exit the game.
        /// </summary>
        int PlayerNumber = 1;
        /// <summary>
        /// Shares its index with the viewports, render targets, textures, rectangles and teams.
        /// Players[0] alone decides port capture, the nautilus test and the gold kept in EndGame.
        /// </summary>
        internal Player[] Players;
        /// <summary>
        /// Takes the level's playerSpawns array; LoadContent overwrites each used entry's Y before
        /// spawning a player there.
        /// </summary>
        Vector3[] playerSpawn;
        /// <summary>
        /// Carries gold from one level screen to the next; EndGame writes Players[0].Score into it,
        /// and LoadContent hands its gold to every new player.
        /// </summary>
        protected PlayerInformation playerInformation;

        //Terrain information below
        SkyDome mySkyDome;
        Water myWater;
        Terrain myTerrain;
        string terrainName;
        /// <summary>
        /// Static, so every instance of this screen shares it; loadLevelInformation replaces the
        /// default -200 with the level's water height. It is the Y used for spawns, the water plane
        /// and the depth tests.
        /// </summary>
        static int waterheight = -200;
        /// <summary>
        /// Created in LoadContent; it feeds createSpawn, pickup values, pickup updates and the
        /// merchants.
        /// </summary>
        Random randomLocation;

        //Port building information below
        PortBuilding[] portBuildings;
        /// <summary>
        /// Also the number of ports that must be on Players[0]'s team before all ports count as
        /// captured.
        /// </summary>
        int numberOfPorts = 10;
        /// <summary>
        /// One per port, passed unchanged to the PortBuilding constructor.
        /// </summary>
        Vector4[] portSpawns;

        //Hunter information below
        int HunterNumber = 3;
        Hunter[] hunters;
        Vector3[] hunterSpawns;

        //enrage hunter information below
        int EnrageHunterNumber;
        EnrageHunter[] enragedHunters;
        Vector3[] enragedSpawns;

        //Nautilus information below
        int NautilusNumber = 1;
        Nautilus[] nautiluz;
        Vector3[] nautilusSpawns;

        // Armada information below
        int ArmadaBossNumber = 1;
        ArmadaBoss[] armadaBoss;
        Vector3[] armadaBossSpawn;

        Pickup[] healthPickups;
        Pickup[] minePickups;
        Pickup[] moneyPickups;
        Pickup[] lifePickups;
        /// <summary>
        /// These four defaults are replaced in loadLevelInformation: health, mine and money all
        /// take numberOfRandomPickups, and life takes numberOfRandomRarePickups.
        /// </summary>
        int HealthPickupNumber = 5;
        int MinePickupNumber = 5;
        int MoneyPickupNumber = 5;
        int LifePickupNumber = 2;

        //merchant information
        WanderMerchant[] wanderMerchs;
        Vector3[] wanderMerchantSpawns;
        int WanderMerchNumber = 15;

        //team information
        int numberOfTeams = 5; //4 player teams and a port team
        /// <summary>
        /// Indexes 0 to 3 are player teams, handed out by player index; index 4 owns every port
        /// when the ports are built.
        /// </summary>
        Team[] teams;

        //level information
        protected List<Level> levels = new List<Level>();
        protected Level currentLevel;

        protected PlayerIndex controllingPlayerIndex;
        /// <summary>
        /// Makes the tutorial popup appear on the first Update call only.
        /// </summary>
        bool firstupdate = true;

        //Radar stuff
        Texture2D radarTerrain;
        /// <summary>
        /// Tinted with each player's team color and drawn as a 5 by 5 dot on the radar.
        /// </summary>
        Texture2D playerDot;


        ContentManager Content;
        SpriteBatch spriteBatch;

        SpriteFont font;
        Texture2D interfaceBackground;

        // Splitscreen rendering stuff
        Viewport[] playerViewport;
        RenderTarget2D[] renderTargets;
        Texture2D[] viewportTextures;
        Rectangle[] viewportRects;
        PresentationParameters pp;
        /// <summary>
        /// Built with the back buffer's size and the same multisample settings as the render
        /// targets. Draw binds it while drawing views and then restores oldDepthStencilBuffer.
        /// </summary>
        DepthStencilBuffer newDepthStencilBuffer;
        DepthStencilBuffer oldDepthStencilBuffer;
        GraphicsDevice device;

        /// <summary>
        /// When true, LoadContent asks for four-sample multisampling before it creates the depth
        /// buffer and render targets, so both of them use that setting.
        /// </summary>
        protected bool antialias = true;

        /// <summary>
        /// Started in LoadContent and stopped immediately by both EndGame and UnloadContent.
        /// </summary>
        protected Cue Ocean;
        Cue Bell;

        // Particle Hax
        public ParticleSystem ParticleSystemExplosion;
        /// <summary>
        /// Update advances these particle systems once per frame; DrawViewport points them at each
        /// player's camera before drawing them.
        /// </summary>
        public ParticleSystem goldDustParticles;
        public ParticleSystem greenDustParticles;

        // Async For keyboard
        IAsyncResult KeyboardResult;
        bool useKeyboardResult = false;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public TutorialGameplayScreen(List<Level> levels, Game1 game, PlayerInformation playerInformation, PlayerIndex controllingPlayerIndex) {
            // First throws on an empty list, so at least one level is needed. EndGame only builds
            // a new screen of this type while the list still has levels.
            this.levels = levels;
            currentLevel = levels.First();
            this.controllingPlayerIndex = controllingPlayerIndex;
            this.game = game;
            // Flesh out the timing a bit
            TransitionOnTime = TimeSpan.FromSeconds(2.0);
            this.playerInformation = playerInformation;
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent() {
            // The manager is created only when none exists yet, so a second LoadContent reuses it.
            if (Content == null)
                Content = new ContentManager(ScreenManager.Game.Services, "content");

            // The root is set after construction, so every asset path below resolves under
            // "Content".
            Content.RootDirectory = "Content";
            device = this.ScreenManager.GraphicsDevice;
            pp = this.ScreenManager.GraphicsDevice.PresentationParameters;
            spriteBatch = new SpriteBatch(this.ScreenManager.GraphicsDevice);
            font = Content.Load<SpriteFont>(@"Fonts\GameFont");

            // Must come before the terrain and every array below, because terrainName,
            // waterheight, the counts and the spawn arrays all come from the current level.
            loadLevelInformation();

            myTerrain = new Terrain(Content, terrainName);
            // The radar image name is "radar" plus the terrain name; a terrain named "Isle" loads
            // HeightMaps\radarIsle.
            radarTerrain = Content.Load<Texture2D>(@"HeightMaps\radar" + terrainName);
            playerDot = Content.Load<Texture2D>(@"SpriteTextures\blankTex");
            interfaceBackground = Content.Load<Texture2D>(@"UI\UI");
            mySkyDome = new SkyDome(Content, this.ScreenManager.GraphicsDevice);
            myWater = new Water(Content, this.ScreenManager.GraphicsDevice, waterheight);
            myWater.scale = 100;

            randomLocation = new Random();
            //Antialias stuffs
            if (antialias) {
                device.RenderState.MultiSampleAntiAlias = true;
                pp.MultiSampleType = MultiSampleType.FourSamples;
                pp.MultiSampleQuality = 4;
            } else {
                device.RenderState.MultiSampleAntiAlias = false;
                pp.MultiSampleType = MultiSampleType.None;
                pp.MultiSampleQuality = 0;
            }
            // Kept so that Draw can put the device's own depth buffer back before drawing sprites
            // to the back buffer.
            oldDepthStencilBuffer = device.DepthStencilBuffer;
            newDepthStencilBuffer = new DepthStencilBuffer(device, pp.BackBufferWidth, pp.BackBufferHeight,
                DepthFormat.Depth24, pp.MultiSampleType, pp.MultiSampleQuality);

            // With five teams, indexes 0 to 3 get green, red, yellow and purple, and index 4, the
            // port team, gets blue.
            teams = new Team[numberOfTeams];
            for (int i = 0; i < numberOfTeams; i++) {
                if (i == 0) {
                    teams[i] = new Team(Color.Green);
                } else if (i == 1) {
                    teams[i] = new Team(Color.Red);
                } else if (i == 2) {
                    teams[i] = new Team(Color.Yellow);
                } else if (i == 3) {
                    teams[i] = new Team(Color.Purple);
                } else {
                    teams[i] = new Team(Color.Blue);
                }
            }

            if (PlayerNumber > 4) { //DARE TO DREAM
                ScreenManager.Game.Exit();
            }

            playerViewport = new Viewport[PlayerNumber];
            renderTargets = new RenderTarget2D[PlayerNumber];
            viewportRects = new Rectangle[PlayerNumber];
            viewportTextures = new Texture2D[PlayerNumber];

            // Example with a 1280x720 viewport: two players get 1280x360 views at (0,0) and
            // (0,360); four players get 640x360 views at (0,0), (640,0), (0,360) and (640,360).
            // With three players the lower right quarter is never drawn and stays black.
            if (PlayerNumber < 3) {
                for (int i = 0; i < PlayerNumber; i++) {

                    playerViewport[i] = new Viewport();
                    // Viewport is a struct, so this is a copy, and changing its Height below
                    // leaves the device's viewport alone.
                    playerViewport[i] = ScreenManager.GraphicsDevice.Viewport;
                    playerViewport[i].Height = playerViewport[i].Height / PlayerNumber;
                    // One mip level, with the back buffer's format and multisampling; the height
                    // is split in the same way as the viewport.
                    renderTargets[i] = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight / PlayerNumber,
                    1, pp.BackBufferFormat, pp.MultiSampleType, pp.MultiSampleQuality);

                    viewportTextures[i] = new Texture2D(this.ScreenManager.GraphicsDevice,
                        playerViewport[i].Width, playerViewport[i].Height);
                    if (i == 0) {
                        viewportRects[i] = new Rectangle(0, 0, playerViewport[i].Width, playerViewport[i].Height);

                    }
                    if (i > 0) {
                        // The second strip starts one strip height down, so with two 360-pixel
                        // strips its top is at 360.
                        viewportRects[i] = new Rectangle(0, i * playerViewport[i - 1].Height, playerViewport[i].Width, playerViewport[i].Height);
                    }
                }
            } else {
                for (int i = 0; i < PlayerNumber; i++) {

                    playerViewport[i] = new Viewport();
                    playerViewport[i] = ScreenManager.GraphicsDevice.Viewport;
                    playerViewport[i].Height = playerViewport[i].Height / 2;
                    playerViewport[i].Width = playerViewport[i].Width / 2;
                    renderTargets[i] = new RenderTarget2D(device, pp.BackBufferWidth / 2, pp.BackBufferHeight / 2,
                    1, pp.BackBufferFormat, pp.MultiSampleType, pp.MultiSampleQuality);

                    viewportTextures[i] = new Texture2D(this.ScreenManager.GraphicsDevice,
                        playerViewport[i].Width, playerViewport[i].Height);
                    if (i == 0) {
                        viewportRects[i] = new Rectangle(0, 0, playerViewport[i].Width, playerViewport[i].Height);
                    } else if (i == 1) {
                        viewportRects[i] = new Rectangle(playerViewport[i].Width, 0, playerViewport[i].Width, playerViewport[i].Height);
                    } else if (i == 2) {
                        viewportRects[i] = new Rectangle(0, playerViewport[i].Height, playerViewport[i].Width, playerViewport[i].Height);
                    } else if (i == 3) {
                        viewportRects[i] = new Rectangle(playerViewport[i].Width, playerViewport[i].Height, playerViewport[i].Width, playerViewport[i].Height);

                    }
                }
            }

            // Only the first screen of a run gets here without information; it starts with 0 gold
            // and 3 lives.
            if (playerInformation == null) {
                playerInformation = new PlayerInformation();
                playerInformation.gold = 0;
                playerInformation.lives = 3;
                playerInformation.playerIndex = controllingPlayerIndex;
            }

            for (int i = 0; i < PlayerNumber; i++) {
                // The player's spawn height is fixed at 5 below the water height. The level must
                // have at least PlayerNumber spawn points, or the index fails.
                playerSpawn[i].Y = waterheight - 5;
                Players[i] = new Player();
                Players[i].Initialize(playerViewport[i], Content, playerSpawn[i], waterheight, teams[i], device, playerInformation.gold);
                Players[i].myIndex = i;
                Players[i].myCamera.viewportRect = viewportRects[i];
                Players[i].myControllerIndex = controllingPlayerIndex;
                // Lives are set to 1 whatever playerInformation.lives holds.
                Players[i].myLives = 1;
            }


            // These particle systems are given to enemies, ports and players during Update, so
            // they must exist before the first frame.
            ParticleSystemExplosion = new ExplosionParticleSystem(game, Content);
            ParticleSystemExplosion.Initialize();


            goldDustParticles = new GoldDustParticleSystem(game, Content);
            goldDustParticles.Initialize();

            greenDustParticles = new GreenDustParticleSystem(game, Content);
            greenDustParticles.Initialize();


            // Each spawn array must hold at least as many entries as its count, or these loops
            // index past the end.
            hunters = new Hunter[HunterNumber];
            for (int i = 0; i < HunterNumber; i++) {
                hunters[i] = new Hunter(Content, hunterSpawns[i], waterheight);
            }
            enragedHunters = new EnrageHunter[EnrageHunterNumber];
            for (int i = 0; i < EnrageHunterNumber; i++) {
                enragedHunters[i] = new EnrageHunter(Content, enragedSpawns[i], waterheight);
            }
            nautiluz = new Nautilus[NautilusNumber];
            for (int i = 0; i < NautilusNumber; i++) {
                nautiluz[i] = new Nautilus(Content, nautilusSpawns[i], waterheight, greenDustParticles);
            }

            armadaBoss = new ArmadaBoss[ArmadaBossNumber];
            for (int i = 0; i < ArmadaBossNumber; i++) {
                armadaBoss[i] = new ArmadaBoss(Content, armadaBossSpawn[i], waterheight, device, 0);
            }

            wanderMerchs = new WanderMerchant[WanderMerchNumber];
            for (int i = 0; i < WanderMerchNumber; i++) {
                wanderMerchs[i] = new WanderMerchant(Content, wanderMerchantSpawns[i], waterheight, randomLocation);
            }

            healthPickups = new Pickup[HealthPickupNumber];
            for (int i = 0; i < HealthPickupNumber; i++) {
                // The spawn point comes from createSpawn, which needs myTerrain built above.
                // Next(20, 35) gives a value from 20 to 34. The argument after it is 0, 1, 2 and 3
                // for the health, mine, money and life arrays.
                healthPickups[i] = new Pickup(Content, createSpawn(), waterheight, device, randomLocation.Next(20, 35), 0, true);
            }

            minePickups = new Pickup[MinePickupNumber];
            for (int i = 0; i < MinePickupNumber; i++) {
                minePickups[i] = new Pickup(Content, createSpawn(), waterheight, device, randomLocation.Next(20, 35), 1, true);
            }

            moneyPickups = new Pickup[MoneyPickupNumber];
            for (int i = 0; i < MoneyPickupNumber; i++) {
                moneyPickups[i] = new Pickup(Content, createSpawn(), waterheight, device, randomLocation.Next(20, 35), 2, true);
            }

            lifePickups = new Pickup[LifePickupNumber];
            for (int i = 0; i < LifePickupNumber; i++) {
                lifePickups[i] = new Pickup(Content, createSpawn(), waterheight, device, randomLocation.Next(20, 35), 3, true);
            }

            int portsInit = 0;
            portBuildings = new PortBuilding[numberOfPorts];
            for (int i = 0; i < numberOfPorts; i++) {
                // Every port starts on the port team, so none counts as captured until its team
                // changes during play.
                portBuildings[i] = new PortBuilding(Content, portSpawns[i], teams[4], myTerrain, device);
                portsInit++;
            }

            Ocean = ScreenManager.soundBank.GetCue("Ocean");
            Bell = ScreenManager.soundBank.GetCue("bell");
            // Ocean starts only when it is not already playing.
            if (!Ocean.IsPlaying) {
                Ocean.Play();
            }
        }

        /// <summary>
        /// Copies the current level's settings into the fields that LoadContent uses. Each spawn
        /// field ends up referring to the level's own array, and each count must not exceed that
        /// array's length. A timeLimit of 5 becomes 5:00 on the HUD clock.
        /// </summary>
        private void loadLevelInformation() {
            remainingTime = TimeSpan.FromMinutes(currentLevel.timeLimit);

            HealthPickupNumber = currentLevel.numberOfRandomPickups;
            MinePickupNumber = currentLevel.numberOfRandomPickups;
            MoneyPickupNumber = currentLevel.numberOfRandomPickups;
            LifePickupNumber = currentLevel.numberOfRandomRarePickups;

            PlayerNumber = currentLevel.numberOfPlayers;
            playerSpawn = new Vector3[PlayerNumber];
            Players = new Player[PlayerNumber];
            playerSpawn = currentLevel.playerSpawns;

            HunterNumber = currentLevel.numberOfHunters;
            hunterSpawns = new Vector3[HunterNumber];
            hunterSpawns = currentLevel.hunterSpawns;

            EnrageHunterNumber = currentLevel.numberOfEnragingHunters;
            enragedSpawns = new Vector3[EnrageHunterNumber];
            enragedSpawns = currentLevel.enragingHunterSpawns;

            WanderMerchNumber = currentLevel.numberOfMerchants;
            wanderMerchantSpawns = new Vector3[WanderMerchNumber];
            wanderMerchantSpawns = currentLevel.merchantSpawns;

            ArmadaBossNumber = currentLevel.numberOfArmada;
            armadaBossSpawn = new Vector3[ArmadaBossNumber];
            armadaBossSpawn = currentLevel.armadaSpawns;

            NautilusNumber = currentLevel.numberOfNautilus;
            nautilusSpawns = new Vector3[NautilusNumber];
            nautilusSpawns = currentLevel.nautilusSpawns;

            numberOfPorts = currentLevel.numberOfPorts;
            portSpawns = new Vector4[numberOfPorts];
            portSpawns = currentLevel.portSpawns;

            // Because waterheight is static, this also changes the value seen by any other
            // instance of the screen.
            waterheight = currentLevel.waterHeight;
            terrainName = currentLevel.terrainName;
        }

        /// <summary>
        /// Draws random X and Z values from -5000 to 4999 until the point lies on the heightmap and
        /// the terrain there is at least 40 below the water. With waterheight -200, the terrain
        /// must be at -240 or lower. The loop has no retry limit.
        /// </summary>
        private Vector3 createSpawn() { //Generates a spawn
            int check = 0;
            Vector3 testPosition = new Vector3(0, 0, 0);
            while (check == 0) {
                testPosition.X = randomLocation.Next(-5000, 5000);
                testPosition.Z = randomLocation.Next(-5000, 5000);
                // The point is placed on the water surface rather than on the terrain.
                testPosition.Y = waterheight;
                if (myTerrain.heightMapInfo.IsOnHeightmap(testPosition)) {
                    float terrainheight;
                    myTerrain.heightMapInfo.GetHeight(testPosition, out terrainheight);
                    if (terrainheight <= waterheight - 40) { //Terrain is deep enough below the water
                        check = 1;
                    }
                }
            }
            return testPosition;
        }

        private Vector3 portSpawn(PortBuilding[] ports, int portsInit) { //Generates a spot for port
            int retries = 0;
            int check = 0;
            Vector3 testPosition = new Vector3(0, 0, 0);
            while (check == 0) {
                retries++;
                testPosition.X = randomLocation.Next(-5000, 5000);
                testPosition.Z = randomLocation.Next(-5000, 5000);
                testPosition.Y = waterheight;
                if (myTerrain.heightMapInfo.IsOnHeightmap(testPosition)) {
                    float terrainheight;
                    myTerrain.heightMapInfo.GetHeight(testPosition, out terrainheight);
                    if (terrainheight > waterheight && terrainheight < waterheight + 1) {
                        if (portsInit >= 1) {
                            for (int i = 0; i < portsInit; i++) {
                                float distance = 0; //Distance between ports
                                distance = Vector2.Distance(new Vector2(ports[i].position.X, ports[i].position.Z), new Vector2(testPosition.X, testPosition.Z));
                                if (distance < 750f) { //Needs to be far enough away from existing port spawn
                                    check = 0; //We are too close
                                    break; //Stop seaching through the rest of the list
                                } else {
                                    check = 1; //Found a suitable port spawn. Jackpot!
                                }
                            }
                        } else {
                            check = 1; //No problem. Jackpot!
                        }
                    }
                }
            } //End of port spawn check loop
            return testPosition;
        }

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent() {
            // Releases the assets that were loaded through this screen's ContentManager.
            Content.Unload();

            // What LoadContent made with new is released too, and the ocean noise stops however
            // the level was left.
            foreach (RenderTarget2D target in renderTargets)
                target.Dispose();
            foreach (Texture2D texture in viewportTextures)
                texture.Dispose();
            newDepthStencilBuffer.Dispose();
            spriteBatch.Dispose();
            Ocean.Stop(AudioStopOptions.Immediate);
        }

        #endregion
        #region Update

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            // Tutorial stuff
            if(firstupdate) {
                // The popup screen shows the level's name and description. It is added before
                // base.Update runs, on the first call only.
                firstupdate = false; //show the popup only once
                ScreenManager.AddScreen(new TutorialPopupScreen(game, currentLevel.levelName, currentLevel.levelDescription), controllingPlayerIndex);
            }


            // The base class handles screen transitions and sets IsActive, which the block below
            // relies on.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (IsActive) {
                ParticleSystemExplosion.Update(gameTime);
                goldDustParticles.Update(gameTime);
                greenDustParticles.Update(gameTime);

                foreach (Pickup p in healthPickups) {
                    p.UpdatePickup(gameTime, randomLocation, myTerrain);
                }
                foreach (Pickup p in minePickups) {
                    p.UpdatePickup(gameTime, randomLocation, myTerrain);
                }
                foreach (Pickup p in moneyPickups) {
                    p.UpdatePickup(gameTime, randomLocation, myTerrain);
                }
                foreach (Pickup p in lifePickups) {
                    p.UpdatePickup(gameTime, randomLocation, myTerrain);
                }

                {
                    // The nested blocks only limit variable scope. The five win flags are computed
                    // one after another and all are read together before the end checks.
                    bool huntersDefeated = false;
                    {
                        //Hunter update
                        int huntersLeft = 0;
                        // Only hunters that still have lives are updated and counted; with no
                        // hunters at all, huntersDefeated is true at once.
                        foreach (Hunter h in hunters) {
                            if (!h.noLives) {
                                h.UpdateHunter(ScreenManager, Players, myWater, gameTime, myTerrain.heightMapInfo, hunters, armadaBoss);
                                huntersLeft++;
                            }
                        }
                        // This flag becomes true only when no hunter has lives left; it is one
                        // of the win requirements.
                        if (huntersLeft == 0) { huntersDefeated = true; };
                    }
                    {
                        //Agr_Hunter update
                        int i = 0;
                        // Enraged hunters are updated here but take no part in the win test.
                        foreach (EnrageHunter h in enragedHunters) {
                            if (!h.noLives) {
                                h.UpdateHunter(ScreenManager, Players, myWater, gameTime, myTerrain.heightMapInfo, hunters);
                                i++;
                            }
                        }
                    }
                    {
                        //Update Wandering Merchants
                        bool merchantsDefeated = false;
                        int merchantsLeft = 0;
                        // As with hunters, merchantsDefeated is true only when no merchant has
                        // lives left, which includes a level with no merchants.
                        foreach (WanderMerchant h in wanderMerchs) {
                            if (!h.noLives) {
                                h.UpdateWanderMerchant(Players, myWater, gameTime, myTerrain.heightMapInfo, hunters, wanderMerchs, myTerrain);
                                merchantsLeft++;
                            }
                        }
                        if (merchantsLeft == 0) { merchantsDefeated = true; };
                        {
                            bool armadaDefeated = false;
                            {
                                //Update Armada
                                int armadaLeft = 0;
                                // A boss with no lives left is skipped; the flag is set when every
                                // boss is down or the array is empty.
                                foreach (ArmadaBoss h in armadaBoss) {
                                    if (!h.noLives) {
                                        h.UpdateArmadaBoss(ScreenManager, Players, myWater, gameTime, myTerrain.heightMapInfo, ParticleSystemExplosion, myTerrain);
                                        armadaLeft++;
                                    }
                                }
                                if (armadaLeft == 0) { armadaDefeated = true; };
                            }
                            {
                                //Port / level Win condition for tutorial
                                bool allPortsCaptured = false;
                                {
                                    int portsCaptured = 0;
                                    // Every port is updated, then counted if it is on Players[0]'s
                                    // team. With 10 ports and 9 captured the flag stays false.
                                    // With zero ports the count 0 equals numberOfPorts, so the
                                    // flag is true.
                                    foreach (PortBuilding h in portBuildings) {
                                        h.UpdatePortBuilding(ScreenManager, Players, hunters, enragedHunters, myWater, gameTime, myTerrain.heightMapInfo, ParticleSystemExplosion);
                                        if (h.myTeam == Players[0].myTeam) {
                                            portsCaptured++;
                                        }
                                    }
                                    if (portsCaptured == numberOfPorts) {
                                        allPortsCaptured = true;
                                    }
                                }
                                {
                                    bool nautilusBeaten = false;
                                    {
                                        int nautilusLeft = 0;
                                        foreach (Nautilus n in nautiluz) {
                                            n.UpdateNautilus(ScreenManager, Players, myWater, gameTime, myTerrain.heightMapInfo, hunters);
                                            // A nautilus sunk twice while player 0 is not sinking
                                            // meets the condition. Every other nautilus adds to
                                            // nautilusLeft, so the condition also holds when the
                                            // array is empty.
                                            if (n.timesSunk == 2 && !Players[0].isSinking) {
                                                nautilusBeaten = true; //Winning when player is not dead and one of the nautilus is dead
                                            } else { nautilusLeft++; }
                                        }
                                        if (nautilusLeft == 0) {
                                            nautilusBeaten = true;
                                        }
                                    }
                                    bool levelWon = false;
                                    // The level is won only when all five conditions hold on the
                                    // same frame.
                                    if (huntersDefeated && merchantsDefeated && allPortsCaptured && nautilusBeaten && armadaDefeated) {
                                        levelWon = true;
                                    }
                                    // Rumble is advanced once per active frame, before the players
                                    // update.
                                    ScreenManager.gameRumble.Update(gameTime);
                                    DeadPlayers = 0;
                                    foreach (Player p in Players) //Centralize
                                    {
                                        // Each player reads the gamepad at its own controller
                                        // index; all players here share controllingPlayerIndex.
                                        p.Update(gameTime, ScreenManager, GamePad.GetState(p.myControllerIndex),
                                            myTerrain.heightMapInfo, hunters, enragedHunters, armadaBoss, Players, portBuildings, wanderMerchs,
                                            healthPickups, minePickups, moneyPickups, lifePickups, ParticleSystemExplosion, goldDustParticles,
                                            game, myTerrain);
                                        if (p.noLives) { DeadPlayers++; }
                                    }
                                    // The order decides ties: all players dead comes first, then
                                    // time running out, then a win. A win on the same frame that
                                    // time goes below zero is a loss.
                                    if (DeadPlayers == PlayerNumber)
                                    {
                                        EndGame(false);
                                    } else if (remainingTime < TimeSpan.Zero) {
                                        EndGame(false);
                                    } else if (levelWon) {
                                        EndGame(true);
                                    } else {
                                        // The sky's noise offset grows with total game time;
                                        // 10,000 ms gives an offset of 200. It is only rebuilt
                                        // while the level goes on.
                                        float skyOffset = (float)gameTime.TotalGameTime.TotalMilliseconds / 50.0f;
                                        mySkyDome.GeneratePerlinNoise(skyOffset, ScreenManager.GraphicsDevice);
                                    }

                                    // Update our time
                                    remainingTime = remainingTime.Subtract(gameTime.ElapsedGameTime);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops the ocean sound and rumble and stores Players[0]'s score as gold, then loads the
        /// next screen. A win removes the current level: an empty list leads to
        /// TutorialCompletedScreen, otherwise a new screen plays the new first level. A loss
        /// reloads the unchanged list, so the same level starts again with the gold kept.
        /// </summary>
        protected virtual void EndGame(bool levelWon) {
            Ocean.Stop(AudioStopOptions.Immediate);
            ScreenManager.gameRumble.killRumble();
            // The next screen's LoadContent gives this gold to each new player.
            playerInformation.gold = Players[0].Score;
            if (levels.Count > 0 && levelWon) {
                if (levels.Count > 0) {
                    levels.Remove(currentLevel);
                    if (levels.Count == 0) {
                        LoadingScreen.Load(ScreenManager, false, false, null,
                        new TutorialCompletedScreen(game));
                    } else {
                        LoadingScreen.Load(ScreenManager, false, false, null,
                        new TutorialGameplayScreen(levels, game, playerInformation, controllingPlayerIndex));
                    }
                }
            } else {
                playerInformation.gold = Players[0].Score;
                LoadingScreen.Load(ScreenManager, false, false, null,
                        new TutorialGameplayScreen(levels, game, playerInformation, controllingPlayerIndex));
            }

        }
        #endregion
        #region Draw

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime) {

            // Clearing to black covers any screen area that no view rectangle reaches.
            device.Clear(Color.Black);
            // The views are drawn with the buffer that matches the render targets' size and
            // multisampling.
            device.DepthStencilBuffer = newDepthStencilBuffer;


            foreach (Player p in Players) {
                DrawViewport(gameTime, p);
                // The texture is read only after DrawViewport has unbound the target.
                viewportTextures[p.myIndex] = renderTargets[p.myIndex].GetTexture();
            }

            // The device's own depth buffer is restored before the sprite batch draws to the back
            // buffer.
            device.DepthStencilBuffer = oldDepthStencilBuffer;
            // SaveState restores the device's render states at End, so the sprite batch does not
            // alter the 3D states the next frame uses.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            foreach (Player p in Players) {

                // Each view's texture is stretched into the rectangle chosen for it in
                // LoadContent, followed by that player's HUD.
                spriteBatch.Draw(viewportTextures[p.myIndex], viewportRects[p.myIndex], Color.White);
                DrawHud(p, gameTime);
            }

            spriteBatch.End();

            base.Draw(gameTime);

        }


        /// <summary>
        /// Renders the whole scene from one player's camera into that player's render target. Sky,
        /// water and terrain are drawn first, then ports, enemies, merchants, pickups and ships,
        /// and the particles last.
        /// </summary>
        private void DrawViewport(GameTime gameTime, Player currentPlayer) {
            ParticleSystemExplosion.SetCamera(currentPlayer.myCamera.viewMatrix, currentPlayer.myCamera.projectionMatrix);
            goldDustParticles.SetCamera(currentPlayer.myCamera.viewMatrix, currentPlayer.myCamera.projectionMatrix);
            greenDustParticles.SetCamera(currentPlayer.myCamera.viewMatrix, currentPlayer.myCamera.projectionMatrix);

            // The water is updated once per view, because it is given this player's camera and the
            // ship lists.
            myWater.update(ScreenManager.GraphicsDevice, currentPlayer.myCamera, myTerrain, mySkyDome,
                currentPlayer, PlayerNumber, hunters, wanderMerchs, enragedHunters, armadaBoss);

            ScreenManager.GraphicsDevice.SetRenderTarget(0, renderTargets[currentPlayer.myIndex]);
            // The water animation time is total milliseconds divided by 300, so 3,000 ms gives 10.
            float waterTimer = (float)gameTime.TotalGameTime.TotalMilliseconds / 300.0f;
            ScreenManager.GraphicsDevice.Viewport = currentPlayer.myCamera.viewport;
            // Color and depth are cleared after the viewport is set, and depth is reset to 1, the
            // far value.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.White, 1.0f, 0);


            mySkyDome.DrawSkyDome(currentPlayer.myCamera, ScreenManager.GraphicsDevice, false);
            myWater.Draw(ScreenManager.GraphicsDevice, waterTimer, currentPlayer.myCamera);
            myTerrain.DrawModel(currentPlayer.myCamera, false, false);

            foreach (PortBuilding h in portBuildings) {
                h.DrawGameObject(currentPlayer.myCamera, false);
                h.myPort.DrawGameObject(currentPlayer.myCamera, false);
                foreach (Projectile c in h.myPort.portCannonBalls) {
                    c.DrawGameObject(currentPlayer.myCamera, false);
                }

                // Each port's health board is drawn at the port's position using its current
                // health.
                h.myHealthBoard.Draw(h.position, currentPlayer.myCamera, device, h.myHealth);
            }
            foreach (Hunter m in hunters) {
                m.DrawGameObject(currentPlayer.myCamera, false);
                foreach (Projectile c in m.enemyCannonBalls) {
                    c.DrawGameObject(currentPlayer.myCamera, false);
                }
            }

            foreach (ArmadaBoss m in armadaBoss) {
                m.DrawGameObject(currentPlayer.myCamera, false);
                if (m.isActive) {
                    // The boss's health board appears only while the boss is active, and it is
                    // given a tenth of the boss's health.
                    m.healthBoard.Draw(m.healthBoardPosition, currentPlayer.myCamera, device, m.health / 10);
                }
                foreach (Projectile c in m.enemyCannonBalls) {
                    c.DrawGameObject(currentPlayer.myCamera, false);
                }
            }

            foreach (EnrageHunter m in enragedHunters) {
                m.DrawGameObject(currentPlayer.myCamera, false);
                foreach (Projectile c in m.enemyCannonBalls) {
                    c.DrawGameObject(currentPlayer.myCamera, false);
                }
            }
            foreach (Nautilus n in nautiluz) {
                n.DrawGameObject(currentPlayer.myCamera, false);
            }

            foreach (WanderMerchant n in wanderMerchs) {
                n.DrawGameObject(currentPlayer.myCamera, false);
            }

            foreach (Pickup p in healthPickups) {
                if (p.isActive) {
                    p.DrawGameObject(currentPlayer.myCamera, false);
                    // This is the same as p.position.Y >= waterheight - 90. With waterheight -200,
                    // the pickup's quad is drawn only while the pickup is at -290 or above.
                    if (-p.position.Y <= -waterheight + 90) {
                        p.myQuad.Draw(p.position, currentPlayer.myCamera, device);
                    }
                }
            }
            foreach (Pickup p in minePickups) {
                if (p.isActive) {
                    p.DrawGameObject(currentPlayer.myCamera, false);
                    if (-p.position.Y <= -waterheight + 90) {
                        p.myQuad.Draw(p.position, currentPlayer.myCamera, device);
                    }
                }
            }
            foreach (Pickup p in moneyPickups) {
                if (p.isActive) {
                    p.DrawGameObject(currentPlayer.myCamera, false);
                    if (-p.position.Y <= -waterheight + 90) {
                        p.myQuad.Draw(p.position, currentPlayer.myCamera, device);
                    }
                }
            }
            foreach (Pickup p in lifePickups) {
                if (p.isActive) {
                    p.DrawGameObject(currentPlayer.myCamera, false);
                    if (-p.position.Y <= -waterheight + 90) {
                        p.myQuad.Draw(p.position, currentPlayer.myCamera, device);
                    }
                }
            }
            // Every ship is drawn in every view, with its side, front and back cannonballs, its
            // mines and its health board.
            foreach (Player p in Players) {
                p.myShip.DrawGameObject(currentPlayer.myCamera, false);
                foreach (Projectile c in p.myShip.sideCannonBalls) {
                    c.DrawGameObject(currentPlayer.myCamera, false);
                }
                foreach (Projectile c in p.myShip.frontCannonBalls) {
                    c.DrawGameObject(currentPlayer.myCamera, false);
                }
                foreach (Projectile c in p.myShip.backCannonBalls) {
                    c.DrawGameObject(currentPlayer.myCamera, false);
                }
                foreach (Mine m in p.myShip.myMines) {
                    m.DrawGameObject(currentPlayer.myCamera, false);
                }
                p.myHealthBoard.Draw(p.myShip.position, currentPlayer.myCamera, device, p.myShip.myHealth);
            }

            // Particles are drawn after all solid objects in the view.
            ParticleSystemExplosion.Draw(gameTime);
            goldDustParticles.Draw(gameTime);
            greenDustParticles.Draw(gameTime);
            // Alpha blending is turned off after the particles, and unbinding the target lets Draw
            // read it as a texture.
            device.RenderState.AlphaBlendEnable = false;
            ScreenManager.GraphicsDevice.SetRenderTarget(0, null);
        }

        /// <summary>
        /// The HUD is a 500x114 panel centered on the safe area, 125 pixels above its bottom. Text
        /// rows sit at the panel center minus 1.5, minus 0.5 and plus 0.5 line heights; with
        /// 20-pixel text and a center of 600 they land at 570, 590 and 610. The left column starts
        /// 8 pixels in and the right column 200 pixels in.
        /// </summary>
        private void DrawHud(Player currentPlayer, GameTime gameTime) {
            Rectangle titleSafeArea = device.Viewport.TitleSafeArea;
            Rectangle hudLocation = new Rectangle(titleSafeArea.Center.X - 250, titleSafeArea.Bottom - 125, 500, 114);
            spriteBatch.Draw(interfaceBackground, hudLocation, Color.White);
            string text = @"Your Gold: " + currentPlayer.Score.ToString();
            spriteBatch.DrawString(font, text,
                            new Vector2(hudLocation.Left + 8, hudLocation.Center.Y - font.MeasureString(text).Y * 1.5f),
                                Color.White);
            text = @"Your Lives: " + currentPlayer.Lives.ToString();
            spriteBatch.DrawString(font, text,
                            new Vector2(hudLocation.Left + 8, hudLocation.Center.Y - font.MeasureString(text).Y / 2),
                                Color.White);
            // The clock shows minutes and two-digit seconds, so 65 seconds reads "1:05".
            text = @"Time Remaining: " + remainingTime.Minutes + ':' + remainingTime.Seconds.ToString("00");
            spriteBatch.DrawString(font, text,
                            new Vector2(hudLocation.Left + 8, hudLocation.Center.Y + font.MeasureString(text).Y / 2),
                                Color.White);
            // The mine count is always shown out of 5.
            text = @"Your Mines: " + currentPlayer.Mines.ToString() + "/5";
            spriteBatch.DrawString(font, text,
                            new Vector2(hudLocation.Left + 200, hudLocation.Center.Y - font.MeasureString(text).Y * 1.5f),
                                Color.White);
            text = @"Your Health: " + currentPlayer.myShip.myHealth.ToString();
            spriteBatch.DrawString(font, text,
                            new Vector2(hudLocation.Left + 200, hudLocation.Center.Y - font.MeasureString(text).Y / 2),
                                Color.White);

            // Below ten seconds a countdown is drawn at twice its size near the safe area's
            // center, offset by its unscaled size.
            if (remainingTime < TimeSpan.FromSeconds(10)) {
                text = remainingTime.Seconds.ToString();
                spriteBatch.DrawString(font, text, new Vector2(titleSafeArea.Center.X - font.MeasureString(text).X,
                                                titleSafeArea.Center.Y - font.MeasureString(text).Y), Color.Tomato, 0,
                                                        Vector2.Zero, 2, SpriteEffects.None, 0);
            }

            // The radar is a 100-pixel square, 5 pixels in from the panel's right edge and 6 below
            // its top.
            int radarSize = 100;
            int radarLocX = hudLocation.Right - radarSize - 5;
            int radarLocY = hudLocation.Top + 6;
            Rectangle radarRect = new Rectangle(radarLocX, radarLocY, radarSize, radarSize);
            spriteBatch.Draw(radarTerrain, radarRect, Color.White);

            Vector2 playerRadarPos = new Vector2(0, 0);
            Rectangle playerDrawRect = new Rectangle();
            foreach (Player p in Players) {
                playerRadarPos.X = p.myShip.position.X;
                playerRadarPos.Y = p.myShip.position.Z;
                float width = myTerrain.heightMapInfo.HeightmapWidth;
                float height = myTerrain.heightMapInfo.HeightmapHeight;
                // World X and Z are scaled by the heightmap size onto the radar and shifted by
                // half its size, so the world origin lands at the radar's center. X = 1000 on a
                // 4000-wide map gives 25 + 50 = 75.
                playerRadarPos.X = (int)(playerRadarPos.X / width * radarSize) + radarSize / 2;
                playerRadarPos.Y = (int)(playerRadarPos.Y / height * radarSize) + radarSize / 2;
                // The dot is 5x5 and shifted by 2, so it is centered on the scaled position.
                playerDrawRect = new Rectangle((int)(playerRadarPos.X + radarLocX) - 2, (int)(playerRadarPos.Y + radarLocY) - 2, 5, 5);
                spriteBatch.Draw(playerDot, playerDrawRect, p.myTeam.color);

            }
        }

        #endregion
    }
}
