#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace Solrizo
{
	/// <summary>
	/// My Multiplayer Gameplay screen. This screen manages 
	/// the game of multiple (up to 4 players)
	/// </summary>
	public class MultiplayerGameplayScreen : GameScreen
	{
		// reference to the game instance running
		Game1 game;

		TimeSpan remainingTime;	// time remaining until end of level
		int DeadPlayers;		// number of players who are out of boats

		Player[] Players;					// array of players
		int PlayerNumber = 1;				// number of players, default is 1
		Vector3[] playerSpawn;				// array of player spawns
		PlayerInformation[] playerInfo;		// array of structures that hold player choices

		int[] previousScores;
		
		// sky
		SkyDome mySkyDome;

		// water
		Water myWater;

		// terrain
		Terrain myTerrain;
		string terrainName;
		Terrain borderTerrain;

		// hunters
		Hunter[] hunters;
		int HunterNumber = 3;
		Vector3[] hunterSpawns;

		// enraged Hunters
		EnrageHunter[] enragedHunters;
		int EnrageHunterNumber = 3;
		Vector3[] enragedSpawns;

		// nautilus
		Nautilus[] nautiluz;
		int NautilusNumber = 1;
		Vector3[] nautilusSpawns;

		int ArmadaBossNumber;
		ArmadaBoss[] armadaBoss;
		Vector3[] armadaBossSpawn;

		Pickup[] healthPickups;		// array of health pickups
		int HealthPickupNumber = 5;		// number of helth packs
		Pickup[] minePickups;		// array of mine pickups
		int MinePickupNumber = 5;		// number of mine pickups
		Pickup[] moneyPickups;		// array of money pickups
		int MoneyPickupNumber = 5;		// number of money pickups
		Pickup[] lifePickups;		// array of life pickups
		int LifePickupNumber = 2;		// number of rare life pickups
		PortBuilding[] portBuildings;	// array of port buildings
		int numberOfPorts = 10;			// total number of ports
		Vector4[] portSpawns;			// array of port spawns

		// wandering merchant
		WanderMerchant[] wanderMerchs;
		int WanderMerchNumber = 15;
		Vector3[] wanderMerchantSpawns;

		Team[] teams;
		int numberOfTeams = 5;

		Random randomLocation;	// for determining a random number

		Level currentLevel;

		// for the radar map
		Texture2D radarTerrain;
		Texture2D playerDot;

		Texture2D interfaceBackground;

		// our normal content manager
		ContentManager Content;
		SpriteBatch spriteBatch;
		SpriteFont font;

		//For Multiple Viewports
		Viewport[] playerViewport;		// an array for each player's viewport
		RenderTarget2D[] renderTargets;	// render targets per viewport per player
		Texture2D[] viewportTextures;	// textures of each render target view, to be drawn after
		Rectangle[] viewportRects;		// rectangles of outlines of each viewport

		// storage provided when dealing with rendertargets
		PresentationParameters pp;
		DepthStencilBuffer newDepthStencilBuffer;
		DepthStencilBuffer oldDepthStencilBuffer;
		GraphicsDevice device;
		bool antialias = true;

		Cue Ocean;		// ocean noise
		Cue Bell;		// bell noise

		
		public ParticleSystem ParticleSystemExplosion;	// my explosion particle system
		public ParticleSystem goldDustParticles;		// my gold dust particle system
		public ParticleSystem greenDustParticles;		// my green dust particle system

		IAsyncResult KeyboardResult;	// used if keyboard should be checked
		bool useKeyboardResult;			// bool if keyboard should be checked

		static int waterheight = -200;		// water height; level of water
		#region Initialization


		/// <summary>
		/// Constructor.
		/// </summary>
		public MultiplayerGameplayScreen(Level level, Game1 game, PlayerInformation[] players)
		{			
			currentLevel = level;
			this.game = game;
			this.playerInfo = players;

			TransitionOnTime = TimeSpan.FromSeconds(2.0);
		}


		/// <summary>
		/// Load graphics content for the game.
		/// </summary>
		public override void LoadContent()
		{
			if (Content == null)
				Content = new ContentManager(ScreenManager.Game.Services, "content");
			Content.RootDirectory = "Content";

			// grab the graphics device
			this.device = this.ScreenManager.GraphicsDevice;

			// grab graphics device presentation parameters
			this.pp = this.ScreenManager.GraphicsDevice.PresentationParameters;
			this.spriteBatch = new SpriteBatch(this.ScreenManager.GraphicsDevice);
			this.font = Content.Load<SpriteFont>("Fonts\\GameFont");

			loadLevelInformation();			// load the parameters of the current level

			// load the terrain we are playing on
			myTerrain = new Terrain(Content, terrainName);

			// the border is an endless ocean surrounding the terrain
			borderTerrain = new Terrain(Content, "border");

			// load our textures for the radar
			this.radarTerrain = Content.Load<Texture2D>("HeightMaps\\radar" + terrainName);
			this.playerDot = Content.Load<Texture2D>("SpriteTextures\\blankTex");
			this.interfaceBackground = Content.Load<Texture2D>("UI\\UI");

			// create the skydome
			mySkyDome = new SkyDome(Content, this.ScreenManager.GraphicsDevice);

			// create the water plane, based on some level parametes for waterheight and scale of the ocean
			myWater = new Water(Content, this.ScreenManager.GraphicsDevice, waterheight);	// normally -200 for water height, reflects best

			// modifying water characteristics
			myWater.scale = 100f;

			// pseudo randomly generated locations
			randomLocation = new Random();

			// must have for antialiasing
			if (antialias)
			{
				device.RenderState.MultiSampleAntiAlias = true;				
				this.pp.MultiSampleType = MultiSampleType.FourSamples;
				this.pp.MultiSampleQuality = 4;
			}
			else
			{
				device.RenderState.MultiSampleAntiAlias = false;
				this.pp.MultiSampleType = MultiSampleType.None;
				this.pp.MultiSampleQuality = 0;
			}
			
			// for antialiasing / rendertargets, need this set up to render to something other than backbuffer:
			oldDepthStencilBuffer = device.DepthStencilBuffer;
			this.newDepthStencilBuffer = new DepthStencilBuffer(device, this.pp.BackBufferWidth, this.pp.BackBufferHeight, DepthFormat.Depth24Stencil8, this.pp.MultiSampleType, this.pp.MultiSampleQuality);


			// create the teams, 4 portTowns, and 1 for pirates/pink
			teams = new Team[numberOfTeams];
			for (int i = 0; i < numberOfTeams; i++)
			{
				if (i == 0)
					teams[i] = new Team(Color.Green);
				else if (i == 1)
					teams[i] = new Team(Color.Red);
				else if (i == 2)
					teams[i] = new Team(Color.Blue);
				else if (i == 3)
					teams[i] = new Team(Color.Purple);	// pirates and wandering merch use this for pinkish color
				else
					teams[i] = new Team(Color.Yellow);
			}			

			// can't have any more than 4 players at this time
			if (PlayerNumber > 4)
				this.ScreenManager.Game.Exit();

			//Create the Viewport for every Player
			this.playerViewport = new Viewport[PlayerNumber];
			this.renderTargets = new RenderTarget2D[PlayerNumber];
			this.viewportRects = new Rectangle[PlayerNumber];
			this.viewportTextures = new Texture2D[PlayerNumber];

			// splitscreen viewport division logic
			if (PlayerNumber < 3)
			{
				for (int i = 0; i < PlayerNumber; i++)
				{
					this.playerViewport[i] = this.ScreenManager.GraphicsDevice.Viewport;	// get a copy of the graphics viewport...

					// Height is divided by PlayerNumber, so one player keeps the full height and
					// two players each get half. With a 720-pixel back buffer, two players get 360
					// each.
					this.playerViewport[i].Height = this.playerViewport[i].Height / PlayerNumber;	// and alter it to be split up on 2 cameras

					// a target for each player, and each is half of the backbuffer height
					renderTargets[i] = new RenderTarget2D(device,
					this.pp.BackBufferWidth, this.pp.BackBufferHeight / PlayerNumber,
					1, this.pp.BackBufferFormat,
					this.pp.MultiSampleType, this.pp.MultiSampleQuality);
					this.viewportTextures[i] = new Texture2D(this.ScreenManager.GraphicsDevice,
						this.playerViewport[i].Width, this.playerViewport[i].Height);

					if (i == 0)
						this.viewportRects[i] = new Rectangle(0, 0, this.playerViewport[i].Width, this.playerViewport[i].Height);
					// Later viewports are stacked top to bottom, offset by the height of the one
					// above. With 360-pixel views, player 1 starts at Y = 360.
					if (i > 0)
						this.viewportRects[i] = new Rectangle(0,
							i * this.playerViewport[i - 1].Height,
							this.playerViewport[i].Width,
							this.playerViewport[i].Height);
				}
			}
			else
			{
				for (int i = 0; i < PlayerNumber; i++)
				{
					this.playerViewport[i] = this.ScreenManager.GraphicsDevice.Viewport;	// get a copy of the graphics viewport...
					
					// Three or four players share a 2x2 grid. With three players, the bottom-right
					// quarter has no view of its own, and the radar is placed around the centre of
					// the grid instead.
					this.playerViewport[i].Height = this.playerViewport[i].Height / 2;	// and alter it to be split up on 4 cameras
					this.playerViewport[i].Width = this.playerViewport[i].Width / 2;

					// a target for each player, and each is a quarter of the backbuffer
					renderTargets[i] = new RenderTarget2D(device,
					this.pp.BackBufferWidth / 2, this.pp.BackBufferHeight / 2,
					1, this.pp.BackBufferFormat,
					this.pp.MultiSampleType, this.pp.MultiSampleQuality);
					this.viewportTextures[i] = new Texture2D(this.ScreenManager.GraphicsDevice,
						this.playerViewport[i].Width, this.playerViewport[i].Height);

					// The quadrant order is top-left, top-right, bottom-left, bottom-right. The
					// index given to each player here is the slot its rendered texture is drawn
					// into.
					if (i == 0)
						this.viewportRects[i] =
						new Rectangle(0, 0, this.playerViewport[i].Width, this.playerViewport[i].Height);
					else if (i == 1)
						this.viewportRects[i] =
						new Rectangle(this.playerViewport[i].Width, 0, this.playerViewport[i].Width, this.playerViewport[i].Height);
					else if (i == 2)
						this.viewportRects[i] =
						new Rectangle(0, this.playerViewport[i].Height, this.playerViewport[i].Width, this.playerViewport[i].Height);
					else if (i == 3)
						this.viewportRects[i] =
						new Rectangle(this.playerViewport[i].Width, this.playerViewport[i].Height, this.playerViewport[i].Width, this.playerViewport[i].Height);
				}
			}

			// create each player
			if (previousScores == null)
			{
				// The scores are only created when none exist yet. Reloading content keeps the
				// scores carried over from before.
				previousScores = new int[PlayerNumber];
				for (int i = 0; i < PlayerNumber; i++)
				{
					previousScores[i] = 0;
				}

			}

			for (int i = 0; i < PlayerNumber; i++)
			{
				// start off the spawn point a little higher than the water height
				// to prevent capsize
				playerSpawn[i].Y = waterheight - 5;
				Players[i] = new Player();
				// Any colour other than green, red or blue falls through to team 3. The team with
				// index 4 is never given to a player, because it belongs to the ports.
				if (playerInfo[i].color == Color.Green)
					Players[i].Initialize(playerViewport[i], Content, playerSpawn[i], waterheight, teams[0], this.device, previousScores[i]);
				else if (playerInfo[i].color == Color.Red)
					Players[i].Initialize(playerViewport[i], Content, playerSpawn[i], waterheight, teams[1], this.device, previousScores[i]);
				else if (playerInfo[i].color == Color.Blue)
					Players[i].Initialize(playerViewport[i], Content, playerSpawn[i], waterheight, teams[2], this.device, previousScores[i]);
				else
					Players[i].Initialize(playerViewport[i], Content, playerSpawn[i], waterheight, teams[3], this.device, previousScores[i]);
				// myIndex selects the render target, the texture and the rectangle used in Draw,
				// so it must equal the player's array position.
				Players[i].myIndex = i;
				Players[i].myCamera.viewportRect = viewportRects[i];
				Players[i].myControllerIndex = playerInfo[i].playerIndex;
			}

			// instantiate the explosion particle effects
			ParticleSystemExplosion = new ExplosionParticleSystem(game, Content);		// explosions
			ParticleSystemExplosion.Initialize();

			// instantiate the dust particle effects
			goldDustParticles = new GoldDustParticleSystem(game, Content);				// gold dust
			goldDustParticles.Initialize();
			greenDustParticles = new GreenDustParticleSystem(game, Content);			// green dust
			greenDustParticles.Initialize();

			// instantiate the hunters
			hunters = new Hunter[HunterNumber];
			for (int i = 0; i < HunterNumber; i++)
			{
				// create the hunter at the spawn locations given
				hunters[i] = new Hunter(Content, hunterSpawns[i], waterheight);
			}

			// instantiate the enraged hunters
			enragedHunters = new EnrageHunter[EnrageHunterNumber];
			for (int i = 0; i < EnrageHunterNumber; i++)
			{
				// create the enraged hunter at the enraged spawn locations
				enragedHunters[i] = new EnrageHunter(Content, enragedSpawns[i], waterheight);
			}

			// instantiate the nautilus
			nautiluz = new Nautilus[NautilusNumber];
			for (int i = 0; i < NautilusNumber; i++)
			{
				// create the nautilus at the spawn locations given
				nautiluz[i] = new Nautilus(Content, nautilusSpawns[i], waterheight, greenDustParticles);
			}

			// instantiate the armada boss
			armadaBoss = new ArmadaBoss[ArmadaBossNumber];
			for (int i = 0; i < ArmadaBossNumber; i++)
			{
				// create the armada boss at the spawn locations given
				armadaBoss[i] = new ArmadaBoss(Content, armadaBossSpawn[i], waterheight, device, 0);
			}

			// instantiate the wandering merchants
			wanderMerchs = new WanderMerchant[WanderMerchNumber];
			for (int i = 0; i < WanderMerchNumber; i++)
			{
				wanderMerchs[i] = new WanderMerchant(Content, wanderMerchantSpawns[i], waterheight, randomLocation);
			}
			
			// instantiate pickups
			healthPickups = new Pickup[HealthPickupNumber];
			for (int i = 0; i < HealthPickupNumber; i++)
			{
				// Every pickup is placed with createSpawn. That call loops until it finds a spot
				// on the heightmap, so the terrain must be loaded before this point.
				healthPickups[i] = new Pickup(Content, createSpawn(), waterheight, device, randomLocation.Next(20, 35), 0, false);
			}

			// instantiate pickups
			minePickups = new Pickup[MinePickupNumber];
			for (int i = 0; i < MinePickupNumber; i++)
			{
				minePickups[i] = new Pickup(Content, createSpawn(), waterheight, device, randomLocation.Next(20, 35), 1, false);
			}

			// instantiate pickups
			moneyPickups = new Pickup[MoneyPickupNumber];
			for (int i = 0; i < MoneyPickupNumber; i++)
			{
				moneyPickups[i] = new Pickup(Content, createSpawn(), waterheight, device, randomLocation.Next(20, 35), 2, false);
			}

			// instantiate pickups
			lifePickups = new Pickup[LifePickupNumber];
			for (int i = 0; i < LifePickupNumber; i++)
			{
				lifePickups[i] = new Pickup(Content, createSpawn(), waterheight, device, randomLocation.Next(20, 35), 3, false);
			}
			
			int portsInit = 0;

			// instantiate the PortBuildings
			portBuildings = new PortBuilding[numberOfPorts];
			for (int i = 0; i < numberOfPorts; i++)
			{
				// Every port starts on team 4, the yellow team, which no player can own at the
				// start.
				portBuildings[i] = new PortBuilding(Content, portSpawns[i], teams[4], myTerrain, this.device);
				portsInit++;
			}





			// load sounds
			Ocean = ScreenManager.soundBank.GetCue("Ocean");	// ocean noise
			Bell = ScreenManager.soundBank.GetCue("bell");		// bell echo noise

			// play noises
			if(!Ocean.IsPlaying)
				Ocean.Play();
			Bell.Play();

		}

		private void loadLevelInformation()
		{
			// The level's time limit is read as minutes. A value of 3 gives a three-minute match.
			this.remainingTime = TimeSpan.FromMinutes(currentLevel.timeLimit);

			// get these random pickup values
			this.HealthPickupNumber = currentLevel.numberOfRandomPickups;
			this.MinePickupNumber = currentLevel.numberOfRandomPickups;
			this.MoneyPickupNumber = currentLevel.numberOfRandomPickups;
			this.LifePickupNumber = currentLevel.numberOfRandomRarePickups;

			// PlayerNumber comes from the chosen player information. LoadContent sizes every
			// per-player array by this value, so it must be set before the viewports are built.
			this.PlayerNumber = playerInfo.Length;	// set number of players

			// initialize size of arrays
			playerSpawn = new Vector3[PlayerNumber];
			Players = new Player[PlayerNumber];

			// get player spawns
			playerSpawn = currentLevel.playerSpawns;

			//Number of initial hunters, and their corresponding spawn values
			HunterNumber = currentLevel.numberOfHunters;
			hunterSpawns = new Vector3[HunterNumber];
			// Here and below, the array just allocated is replaced by the level's array. The
			// counts are taken from separate level fields, so each count must not exceed the
			// length of its spawn array.
			hunterSpawns = currentLevel.hunterSpawns;
			EnrageHunterNumber = currentLevel.numberOfEnragingHunters;
			enragedSpawns = new Vector3[EnrageHunterNumber];
			enragedSpawns = currentLevel.enragingHunterSpawns;
			
			//Number of initial wandering merchants, and their corresponding spawn values
			WanderMerchNumber = currentLevel.numberOfMerchants;
			wanderMerchantSpawns = new Vector3[WanderMerchNumber];
			wanderMerchantSpawns = currentLevel.merchantSpawns;
			ArmadaBossNumber = currentLevel.numberOfArmada;
			armadaBossSpawn = new Vector3[ArmadaBossNumber];
			armadaBossSpawn = currentLevel.armadaSpawns;
			
			//Number of bosses, number of ports and their locations and count and location of random pickups
			NautilusNumber = currentLevel.numberOfNautilus;
			nautilusSpawns = new Vector3[NautilusNumber];
			nautilusSpawns = currentLevel.nautilusSpawns;
			numberOfPorts = currentLevel.numberOfPorts;
			this.portSpawns = new Vector4[numberOfPorts];
			this.portSpawns = currentLevel.portSpawns;

			// level parameters
			waterheight = currentLevel.waterHeight;	// water height
			this.terrainName = currentLevel.terrainName;	// terrain name
		}


		/// <summary>
		/// Creates a random spawning location on the heightmap where the ground
		/// lies well below the water level. For Random Pickup spawns to be placeable
		/// </summary>
		private Vector3 createSpawn()
		{
			int test = 0;
			Vector3 spawnLoc = new Vector3(0, 0, 0);

			// There is no cap on retries. If no point in the 10000 x 10000 square is on the
			// heightmap with ground at least 40 below the water, this never returns.
			while (test == 0)
			{
				// Random.Next has an exclusive upper bound, so coordinates run from -5000 to 4999.
				spawnLoc.X = randomLocation.Next(-5000, 5000);
				spawnLoc.Z = randomLocation.Next(-5000, 5000);
				spawnLoc.Y = waterheight;

				// if it is on the heightmap, only let it spawn there if the ground is well below the water
				if (myTerrain.heightMapInfo.IsOnHeightmap(spawnLoc))
				{
					float terrainHeight;
					myTerrain.heightMapInfo.GetHeight(spawnLoc, out terrainHeight);
					// A point is accepted only when the ground is at or below waterheight - 40.
					// With water at -200, the ground must be at -240 or lower.
					if (!(terrainHeight > waterheight - 40))
						test = 1;
				}
			}
			return spawnLoc;
		}

		private Vector3 portSpawn(PortBuilding[] ports, int portsInit)
		{
			int retries = 0;
			int outer = 0;
			Vector3 spawnLoc = new Vector3(0, 0, 0);

			// test 2 places:
			// tests to see if it's no terrain
			// tests to see if distance is far enough away from alllll the other ports
			while (outer == 0)
			{
				retries++;
				spawnLoc.X = randomLocation.Next(-5000, 5000);
				spawnLoc.Z = randomLocation.Next(-5000, 5000);
				spawnLoc.Y = waterheight;

				if (myTerrain.heightMapInfo.IsOnHeightmap(spawnLoc))
				{
					float terrainHeight;
					myTerrain.heightMapInfo.GetHeight(spawnLoc, out terrainHeight);
					// A port needs ground strictly between the water height and one unit above it,
					// so only near-flat shoreline qualifies.
					if (terrainHeight > waterheight && terrainHeight < waterheight + 1)	// specific test for ports. only spawn here if water is nearly 0 height!!! Do not allow high points or mountains
					{
						// portsInit is the number of entries in ports that are already filled. The
						// loop only reads indices below it.
						if (portsInit >= 1)
						{
							// All earlier ports must be at least 750 units away in the XZ plane.
							// The first one that is too close rejects the candidate and a new
							// point is drawn.
							for (int i = 0; i < portsInit; i++)
							{
								// test 2
								float Distance = 0;
								Distance = Vector2.Distance(new Vector2(ports[i].position.X, ports[i].position.Z),
									new Vector2(spawnLoc.X, spawnLoc.Z));
								if (Distance < 750)	// if it's within a certain distance of others, loop again
								{
									outer = 0;
									break;
								}
								else
								{
									outer = 1;
								}
							}
						}
						else
						{
							outer = 1;
						}
					}
				}
			}
			return spawnLoc;
		}

		/// <summary>
		/// Unload graphics content used by the game.
		/// </summary>
		public override void UnloadContent()
		{
			Content.Unload();

			// What LoadContent made with new is released too, and the ocean noise stops however
			// the match was left.
			foreach (RenderTarget2D target in renderTargets)
				target.Dispose();
			foreach (Texture2D texture in viewportTextures)
				texture.Dispose();
			newDepthStencilBuffer.Dispose();
			spriteBatch.Dispose();
			Ocean.Stop(AudioStopOptions.Immediate);
		}

		#endregion

		#region Update and Draw


		/// <summary>
		/// Updates the state of the game. This method checks the GameScreen.IsActive
		/// property, so the game will stop updating when the pause menu is active,
		/// or if you tab away to a different application.
		/// </summary>
		/// <param name="gameTime">Instance of Game Time</param>
		/// <param name="otherScreenHasFocus">if another screen besides this one has focus</param>
		/// <param name="coveredByOtherScreen">if another screen besides this one is covering it</param>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus,
													   bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);


			// if this screen is active (not paused, not inbetween transitions) then update state of the game.
			if (IsActive)
			{
				// update particle and sounds
				ParticleSystemExplosion.Update(gameTime);
				goldDustParticles.Update(gameTime);
				greenDustParticles.Update(gameTime);

				// update each pickup
				foreach (Pickup current in healthPickups)
				{
					current.UpdatePickup(gameTime, randomLocation, myTerrain);
				}

				// update each mine
				foreach (Pickup current in minePickups)
				{
					current.UpdatePickup(gameTime, randomLocation, myTerrain);
				}

				// update each money
				foreach (Pickup current in moneyPickups)
				{
					current.UpdatePickup(gameTime, randomLocation, myTerrain);
				}

				// update each life
				foreach (Pickup current in lifePickups)
				{
					current.UpdatePickup(gameTime, randomLocation, myTerrain);
				}

				// update each hunter
				foreach (Hunter current in hunters)
				{
					if (!current.noLives)
						current.UpdateHunter(ScreenManager,
							Players, myWater, gameTime,
							myTerrain.heightMapInfo, hunters, armadaBoss);
				}

				// update each enraged hunter
				foreach (EnrageHunter current in enragedHunters)
				{
					if (!current.noLives)
						current.UpdateHunter(ScreenManager,
							Players, myWater, gameTime,
							myTerrain.heightMapInfo, hunters);
				}

				// update each armada boss
				foreach (ArmadaBoss current in armadaBoss)
				{
					if (!current.noLives)
						current.UpdateArmadaBoss(this.ScreenManager,
							Players, myWater, gameTime,
							myTerrain.heightMapInfo, ParticleSystemExplosion, myTerrain);
				}

				// update each wandering merch
				foreach (WanderMerchant current in wanderMerchs)
				{
					if (!current.noLives)
						current.UpdateWanderMerchant(Players,
							myWater, gameTime,
							myTerrain.heightMapInfo,
							hunters, wanderMerchs, myTerrain);
				}

				// update these portbuildings, which contain a port
				// update the corresponding ports
				foreach (PortBuilding current in portBuildings)
				{
					current.UpdatePortBuilding(ScreenManager, Players,
						hunters, enragedHunters, myWater, gameTime,
						myTerrain.heightMapInfo, ParticleSystemExplosion);

				}

				// update each player
				ScreenManager.gameRumble.Update(gameTime);
				this.DeadPlayers = 0;
				foreach (Player current in this.Players)
				{
					current.Update(gameTime, this.ScreenManager,
						GamePad.GetState(current.myControllerIndex),
						myTerrain.heightMapInfo,
						hunters, enragedHunters, armadaBoss, Players, portBuildings, wanderMerchs,
						healthPickups, minePickups, moneyPickups, lifePickups, ParticleSystemExplosion, goldDustParticles,
						game, myTerrain);
					if (current.noLives)
						this.DeadPlayers++;
				}

				// if all players but one (or all of them at once) are out of lives, then end the game;
				// a lone player plays on until out of lives
				if (this.DeadPlayers >= Math.Max(this.PlayerNumber - 1, 1))
				{
					EndGame(false);
				}
				// if the game timer runs out, also end the game
				else if (this.remainingTime < TimeSpan.Zero)
				{
					EndGame(false);
				}
				// otherwise generate a random sky periosidally
				else
				{
					// The sky seed grows by 20 per second of game time, so the sky pattern drifts
					// steadily.
					float seed = (float)gameTime.TotalGameTime.TotalMilliseconds / 50f;
					mySkyDome.GeneratePerlinNoise(seed, this.ScreenManager.GraphicsDevice);
				}

				// The time is still subtracted on the frame EndGame runs. The completed screen is
				// only scheduled, so this frame finishes normally.
				this.remainingTime = this.remainingTime.Subtract(gameTime.ElapsedGameTime);
			}
		}

		private void EndGame(bool levelWon)
		{
			// stop the ocean music
			Ocean.Stop(AudioStopOptions.Immediate);

			ScreenManager.gameRumble.killRumble();

			// pass the screen data to completedscreen
			LoadingScreen.Load(this.ScreenManager, false, false, null, new MultiplayerCompletedScreen(game, this.Players));	
		}

		/// <summary>
		/// Draws the gameplay screen. 
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			this.device.Clear(Color.Black);	// don't think this is needed really

			// set this depth buffer as the active depth buffer, as dep as it is NOT the backbuffer
			// necessary for rendertarget (non resolvetexture) operations
			device.DepthStencilBuffer = this.newDepthStencilBuffer;
				
			// drawing done in 2 phases. First draw models and ocean into their rendertargets
			foreach (Player current in Players)
			{
				// draw the viewports and shove it into the targets
				DrawViewport(gameTime, current);

				// get the values of the viewbuffers, grab the current rendertarget of the viewport,
				// grab the texture from that, and stick it into the array of textures!
				viewportTextures[current.myIndex] = renderTargets[current.myIndex].GetTexture();
			}
			
			// back to backbuffer. time to write our textures and the simple hud onto it
			device.DepthStencilBuffer = this.oldDepthStencilBuffer;		// back to regular depthbuffer
			
			// this is what differentiates 2d operations from 3d, SpriteBlendMode.AlphaBlend
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

			// draw the array of textures containing viewport, once per player.
			foreach (Player current in this.Players)
			{
				spriteBatch.Draw(viewportTextures[current.myIndex], viewportRects[current.myIndex], Color.White);

				// draw the hud for this player
				DrawHud(current, gameTime);
			}

			// draw the split screen lines and stuff in the middle
			DrawDivider();
			DrawRadar();

			// done with spritebatch
			spriteBatch.End();

			base.Draw(gameTime);
		}

		/// <summary>
		/// Draws everything onto the current rendertarget (a viewport of the one backbuffer). Calls all models
		/// that are needed to be drawn for each viewport/player.
		/// </summary>
		private void DrawViewport(GameTime gameTime, Player currentPlayer)
		{
			// tell particle system in teh correct viewport the corresponding cameras
			
			ParticleSystemExplosion.SetCamera(currentPlayer.myCamera.viewMatrix,
				currentPlayer.myCamera.projectionMatrix);
			goldDustParticles.SetCamera(currentPlayer.myCamera.viewMatrix,
				currentPlayer.myCamera.projectionMatrix);
			greenDustParticles.SetCamera(currentPlayer.myCamera.viewMatrix,
				currentPlayer.myCamera.projectionMatrix);

			// update the lighting maps for this terrain, border, dome and players
			myWater.update(this.ScreenManager.GraphicsDevice, currentPlayer.myCamera,
				myTerrain, borderTerrain, mySkyDome, currentPlayer, PlayerNumber, hunters, wanderMerchs,
				enragedHunters, armadaBoss);

			// rendering into render targets(!!). Important, because this allows post processing effects.
			this.ScreenManager.GraphicsDevice.SetRenderTarget(0, renderTargets[currentPlayer.myIndex]);
			
			// give the rotation value a perlin seed, need something that starts and ends in the same place
			// to go circularly, increasing the number gives a faster rotation
			float seed = (float)gameTime.TotalGameTime.TotalMilliseconds / 300f;
			
			// change the viewport, clear the background to white and clear the depth buffer
			this.ScreenManager.GraphicsDevice.Viewport = currentPlayer.myCamera.viewport;
			// The clear is white, so gaps in the sky or geometry show as white.
			this.ScreenManager.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer,
				Color.White, 1, 0);

			// draw the skydome
			mySkyDome.DrawSkyDome(currentPlayer.myCamera, this.ScreenManager.GraphicsDevice, false);
			// draw the water
			myWater.Draw(this.ScreenManager.GraphicsDevice, seed, currentPlayer.myCamera);
			// draw the terrain
			myTerrain.DrawModel(currentPlayer.myCamera, false, false);
			// draw the edging
			borderTerrain.DrawModel(currentPlayer.myCamera, false, false);


			// draw the game entities ------------------------
			// no rotation on these boats, so they can be aligned with the cannon better

			// draw each portbuilding first and its corresponding port. Then draw
			// the cannonballs and health
			foreach (PortBuilding current in portBuildings)
			{
				current.DrawGameObject(currentPlayer.myCamera, false);
				current.myPort.DrawGameObject(currentPlayer.myCamera, false);

				foreach (Projectile currentCannonBall in current.myPort.portCannonBalls)
				{
					currentCannonBall.DrawGameObject(currentPlayer.myCamera, false);
				}

				current.myHealthBoard.Draw(current.position, currentPlayer.myCamera, device, current.myHealth);
			}

			// draw each hunter and their cannonballs
			foreach (Hunter current in hunters)
			{
				current.DrawGameObject(currentPlayer.myCamera, false);

				foreach (Projectile currentCannonBall in current.enemyCannonBalls)
				{
					currentCannonBall.DrawGameObject(currentPlayer.myCamera, false);
				}
			}

			// draw each armada boss and their cannonballs
			foreach (ArmadaBoss current in armadaBoss)
			{
				current.DrawGameObject(currentPlayer.myCamera, false);
				if(current.isActive)
					current.healthBoard.Draw(current.healthBoardPosition,
						currentPlayer.myCamera, device, current.health / 10);

				foreach (Projectile currentCannonBall in current.enemyCannonBalls)
				{
					currentCannonBall.DrawGameObject(currentPlayer.myCamera, false);
				}
			}

			// draw each enraged hunter and their cannonballs
			foreach (EnrageHunter current in enragedHunters)
			{
				current.DrawGameObject(currentPlayer.myCamera, false);

				foreach (Projectile currentCannonBall in current.enemyCannonBalls)
				{
					currentCannonBall.DrawGameObject(currentPlayer.myCamera, false);
				}
			}

			// draw each nautilus
			foreach (Nautilus current in nautiluz)
			{
				current.DrawGameObject(currentPlayer.myCamera, false);
			}

			// draw each wandering merchant
			foreach (WanderMerchant current in wanderMerchs)
			{
				current.DrawGameObject(currentPlayer.myCamera, false);
			}

			// draw each pickup in their corresponding list
			// for pickups below water, also draw their billboard textures
			foreach (Pickup current in healthPickups)
			{
				if (current.isActive)
				{
					current.DrawGameObject(currentPlayer.myCamera, false);
					// Negating both sides makes this Y >= waterheight - 90. With water at -200, a
					// quad is drawn for pickups at Y of -290 or higher.
					if (-current.position.Y <= -waterheight + 90)
					{
						current.myQuad.Draw(current.position, currentPlayer.myCamera, device);
					}
				}
			}

			foreach (Pickup current in minePickups)
			{
				if (current.isActive)
				{
					current.DrawGameObject(currentPlayer.myCamera, false);
					if (-current.position.Y <= -waterheight + 90)
					{
						current.myQuad.Draw(current.position, currentPlayer.myCamera, device);
					}
				}
			}

			foreach (Pickup current in moneyPickups)
			{
				if (current.isActive)
				{
					current.DrawGameObject(currentPlayer.myCamera, false);
					if (-current.position.Y <= -waterheight + 90)
					{
						current.myQuad.Draw(current.position, currentPlayer.myCamera, device);
					}
				}
			}

			foreach (Pickup current in lifePickups)
			{
				if (current.isActive)
				{
					current.DrawGameObject(currentPlayer.myCamera, false);
					if (-current.position.Y <= -waterheight + 90)
					{
						current.myQuad.Draw(current.position, currentPlayer.myCamera, device);
					}
				}
			}

			// draw each player
			foreach (Player current in Players)
			{
				current.myShip.DrawGameObject(currentPlayer.myCamera, false);
				foreach (Projectile currentCannonBall in current.myShip.sideCannonBalls)
				{
					currentCannonBall.DrawGameObject(currentPlayer.myCamera, false);
				}
				foreach (Projectile currentCannonBall in current.myShip.frontCannonBalls)
				{
					currentCannonBall.DrawGameObject(currentPlayer.myCamera, false);
				}
				foreach (Projectile currentCannonBall in current.myShip.backCannonBalls)
				{
					currentCannonBall.DrawGameObject(currentPlayer.myCamera, false);
				}
				foreach (Mine currentMine in current.myShip.myMines)
				{
					currentMine.DrawGameObject(currentPlayer.myCamera, false);
				}

				current.myHealthBoard.Draw(current.myShip.position, currentPlayer.myCamera, device, current.myShip.myHealth);
				
			}

			// draw particle systems for game objects
			ParticleSystemExplosion.Draw(gameTime);
			goldDustParticles.Draw(gameTime);
			greenDustParticles.Draw(gameTime);

			
			// The particle draws leave alpha blending on, so it is turned off here before the next
			// viewport's opaque geometry.
			this.device.RenderState.AlphaBlendEnable = false;	// turn alpha blending off again so the UI can show

			// back to backbuffer. time to write our textures and the simple hud onto it
			this.ScreenManager.GraphicsDevice.SetRenderTarget(0, null);
	
		}


		// for multiplayer splitscreen
		private void DrawHud(Player currentPlayer, GameTime gameTime)
		{
			Rectangle drawingArea;
			// A single player uses the title-safe area. In split screen each player's rectangle is
			// used, with its bottom clipped to the title-safe bottom.
			if (PlayerNumber == 1)
			{
				// titlesafearea is the area of guaranteeed area for things
				drawingArea = this.device.Viewport.TitleSafeArea;
			}
			else
			{
				drawingArea = viewportRects[currentPlayer.myIndex];

				if (drawingArea.Bottom > this.device.Viewport.TitleSafeArea.Bottom)
				{
					drawingArea.Height =
						this.device.Viewport.TitleSafeArea.Bottom - drawingArea.Y;
				}
			}

			// draw the UI Background onto the screen
			Rectangle drawingAreaBackground = new Rectangle(
				drawingArea.Center.X - 200,
				drawingArea.Bottom - 70,
				400,
				60);
			this.spriteBatch.Draw(interfaceBackground, drawingAreaBackground, Color.White);

			if (!currentPlayer.noLives)
			{
				// prepare the text to be shown
				string writing = "Your Gold: " + currentPlayer.Score.ToString();
				spriteBatch.DrawString(font, writing,
					new Vector2(drawingAreaBackground.Left + 8, drawingAreaBackground.Center.Y - 23), Color.White);

				writing = "Your Lives: " + currentPlayer.Lives.ToString();
				spriteBatch.DrawString(font, writing,
					new Vector2(drawingAreaBackground.Left + 8, drawingAreaBackground.Center.Y), Color.White);

				writing = "Your Mines: " + currentPlayer.Mines.ToString() + "/5";
				spriteBatch.DrawString(font, writing,
					new Vector2(drawingAreaBackground.Left + 200, drawingAreaBackground.Center.Y - 23), Color.White);

				writing = "Your Health: " + currentPlayer.myShip.myHealth.ToString();
				spriteBatch.DrawString(font, writing,
					new Vector2(drawingAreaBackground.Left + 200, drawingAreaBackground.Center.Y), Color.White);
			}
			else	// if the player has been knocked out this game
			{
				string writing = "You've run out of boats!";
				spriteBatch.DrawString(font, writing,
					new Vector2(drawingAreaBackground.Center.X - font.MeasureString(writing).X / 2,
						drawingAreaBackground.Center.Y - font.MeasureString(writing).Y / 2), Color.White);
			}

			// dealing with the countdown
			if (remainingTime < TimeSpan.FromSeconds(10))
			{
				// Seconds is only the seconds part. Below ten seconds this is the whole countdown,
				// and it can show 0 or a negative value on the final frames.
				string number = remainingTime.Seconds.ToString();

				spriteBatch.DrawString(font, number,
				    new Vector2(drawingArea.Center.X - font.MeasureString(number).X,
						drawingArea.Center.Y - font.MeasureString(number).Y), Color.Tomato, 0,
				    Vector2.Zero, 2.0f, SpriteEffects.None, 0);
			}
		}

		/// <summary>
		/// Draws the radar that highlights player/ship locations on top
		/// of a corresponding map texture (ultra low resolution version)
		/// with tiny hills.
		/// </summary>
		public void DrawRadar()
		{

			// draw radar ----------
			// where on the screen to draw it
			Rectangle drawingArea = device.Viewport.TitleSafeArea;

			// size of the radar texture
			int radarRange = 200;
			int radarCenterX;
			int radarCenterY;

			// for split screen, different locations
			if (PlayerNumber == 1)
			{
				radarCenterX = drawingArea.Left + 100;
				radarCenterY = drawingArea.Top + 100;
			}
			else if (PlayerNumber == 2)
			{
				// With two players, the radar sits at the right edge on the horizontal divider,
				// spanning both views.
				radarCenterX = drawingArea.Right - 110;
				radarCenterY = drawingArea.Center.Y;
			}
			else if (PlayerNumber == 3)
			{
				// With three players, this is the centre of the 2x2 grid, where the bottom-left
				// viewport's right edge and the top-right's bottom edge meet.
				radarCenterX = viewportRects[2].Right;	// draw it right in teh middle like the ahlf lines
				radarCenterY = viewportRects[1].Bottom;
			}
			else
			{
				// With four players, the radar sits where both dividers cross.
				radarCenterX = drawingArea.Center.X;
				radarCenterY = drawingArea.Center.Y;
			}
			
			//draw the range circle with the background map for it
			Rectangle drawingCircle = new Rectangle(radarCenterX - 100,
				radarCenterY - 100, radarRange, radarRange);

			// draw the back UI for the radar
			Rectangle drawingAreaBackground = new Rectangle(
				radarCenterX - 100 - 4,
				radarCenterY - 100 - 4,
				radarRange + 8,
				radarRange + 8
				);
			this.spriteBatch.Draw(interfaceBackground, drawingAreaBackground, Color.White);
			
			this.spriteBatch.Draw(this.radarTerrain, drawingCircle, Color.White);

			Vector2 RadarLoc = new Vector2(0,0);	// location of something on the radar map
			
			Rectangle destinationPlayer = new Rectangle();
			
			// draw players onto the map
			foreach (Player current in this.Players)
			{
				if (current.myShip.isActive)
				{
					RadarLoc.X = current.myShip.position.X;
					RadarLoc.Y = current.myShip.position.Z;

					// World X and Z are scaled from heightmap size to the 200-pixel radar, then
					// moved so the world origin maps to the centre. On a 10000-wide heightmap, X =
					// 2500 maps to 150.
					RadarLoc.X = (int)((RadarLoc.X / this.myTerrain.heightMapInfo.HeightmapWidth) * radarRange) + radarRange / 2;
					RadarLoc.Y = (int)((RadarLoc.Y / this.myTerrain.heightMapInfo.HeightmapHeight) * radarRange) + radarRange / 2;
					
					// The dot is 5 by 5, offset by -2 so it is centred on the ship's position.
					destinationPlayer = new Rectangle((int)((RadarLoc.X) + (radarCenterX) - 100) -2,
						(int)((RadarLoc.Y) + radarCenterY - 100) -2, 5, 5);
					
					// draw player ships as a small colored dot
					this.spriteBatch.Draw(playerDot, destinationPlayer, current.myTeam.color);
				}
			}

			// show the remaining time of the game in mimutes as the current game timer
			string number = remainingTime.Minutes.ToString() + ":" + remainingTime.Seconds.ToString("00");
			spriteBatch.DrawString(font, number,
				new Vector2(drawingCircle.Center.X - font.MeasureString(number).X / 2, drawingCircle.Top + font.MeasureString(number).Y / 2), Color.Red);
		}

		private void DrawDivider()
		{
			Rectangle drawingArea = this.device.Viewport.TitleSafeArea;
			
			// draw in the split screen lines to keep it together
			Rectangle verticalDivider = new Rectangle(drawingArea.Center.X -1,
				0, 3, device.Viewport.Height);
			Rectangle horizontalDivider = new Rectangle(0, drawingArea.Center.Y - 1,
				device.Viewport.Width, 3);

			// The horizontal divider line is always drawn, even for a single player. The vertical
			// line only appears when there are three or more players.
			this.spriteBatch.Draw(playerDot, horizontalDivider, Color.Black);
			if (PlayerNumber > 2)
			{
				this.spriteBatch.Draw(playerDot, verticalDivider, Color.Black);
			}
		}

		#endregion
	}
}
