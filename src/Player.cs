/*
 * Runs one human-controlled ship. Each frame it turns a gamepad state into camera orbit and zoom,
 * camera-relative steering force, firing, mine drops and fire-mode changes. It also moves the
 * player's cannonball and mine pools, applies their hits to hunters, enraged hunters, armada
 * bosses, other players' ships, ports and merchants, and credits score and kill tallies.
 * Initialize must run before Update because it builds the ship model, the projectile and mine
 * pools, the bounding sphere and the health board that Update reads. Other entities are damaged by
 * writing their public health fields directly. Button actions compare against the gamepad state
 * saved on the previous Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;


namespace Solrizo
{
    /// <summary>
    /// One instance per human player. Instances in the same players array read and damage one
    /// another's myShip, myBoundingSphere and myTeam directly.
    /// </summary>
    class Player
    {
        /// <summary>
        /// Its offset is the camera's position relative to the ship. Update rotates and zooms the
        /// offset, and ResetCamera and respawn rebuild it.
        /// </summary>
        public Camera myCamera = new Camera();
        public Ship myShip = new Ship();
        /// <summary>
        /// Chooses which ScreenManager invert flag applies and which controller rumbles. Initialize
        /// does not set it.
        /// </summary>
        public PlayerIndex myControllerIndex;
        /// <summary>
        /// Last frame's pad state, used so B, X, shoulders, Start and right-stick click act once
        /// per press instead of every frame held.
        /// </summary>
        GamePadState myPreviousGamePadState;
        /// <summary>
        /// Size of each of the three cannonball pools (side, front, back).
        /// </summary>
        int myMaxCannonBalls = 20;
        public int myIndex;
        /// <summary>
        /// Mines the player may still drop. dropMine lowers it and mine pickups raise it, capped at
        /// myMaxMines.
        /// </summary>
        public int Mines = 5;
        /// <summary>
        /// Sizes the mine pool and caps Mines. Because both are 5, at most five of this player's
        /// mines are ever active at once.
        /// </summary>
        int myMaxMines = 5;
        public int myLives = 3;
        Vector3 mySpawn = new Vector3();
        /// <summary>
        /// Reference level for the camera floor, the cannonball cut-off depth, the sink depth and
        /// mine creation.
        /// </summary>
        int myWaterHeight;
        /// <summary>
        /// Either 1 or -1. Multiplies vertical right-stick input so the per-controller invert
        /// setting flips camera pitch.
        /// </summary>
        int cameraInvert = -1;
        float cameraZoom = 1.0f;
        /// <summary>
        /// Advanced each frame in Update and reset after each BoatCollision pass.
        /// </summary>
        TimeSpan timeSinceBoatCollision = TimeSpan.Zero;
        /// <summary>
        /// Starts at 5 s so the first frames neither freeze steering (under 0.5 s) nor skip
        /// collision checks (2 s or less). Any ship contact resets it to zero.
        /// </summary>
        TimeSpan timeSinceBoattoBoatCollision = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Rumble length used for every ship-to-ship contact in BoatCollision.
        /// </summary>
        TimeSpan collisionRumbleTime = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Keeps the splash cue to once per sinking. Initialize and respawn set it back to true.
        /// </summary>
        bool playSplash = true;
        /// <summary>
        /// True from the first sink call until the ship falls past the sink depth. While true,
        /// input actions and steering force are ignored.
        /// </summary>
        public bool isSinking = false;
        /// <summary>
        /// Once true, Update skips camera, input, pickups, collisions and sinking, though
        /// cannonballs and mines still move.
        /// </summary>
        public bool noLives = false;
        /// <summary>
        /// Merged mesh sphere scaled by the ship scale. Update moves its center to the ship each
        /// frame, and all ship contacts test against it.
        /// </summary>
        public BoundingSphere myBoundingSphere;
        /// <summary>
        /// Seeded from previousScore in Initialize and clamped to no lower than zero at the end of
        /// each Update.
        /// </summary>
        int score = 0;
        int myGold = 0;
        public Team myTeam;
        LaunchProjectile myCannonControl;
        /// <summary>
        /// Index 0 to 6 passed to LaunchProjectile.fire. cycleFireModes only selects modes whose
        /// matching flag on myCannonControl is true, except 0, which is always allowed.
        /// </summary>
        public int myFireMode = 0;
        public HealthBoard myHealthBoard;
        /// <summary>
        /// Kill tallies raised by cannonball, mine and ramming kills. In this class they are only
        /// written, never read.
        /// </summary>
        int myHunterKills = 0;
        int myEnragedHunterKills = 0;
        int myPlayerKills = 0;
        int myPortCaptures = 0;
        int myMerchantKills = 0;
        int myTotalKills = 0;

        /// <summary>
        /// Sets up camera, ship, pools and team for a new round, and carries previousScore over as
        /// the starting score. Call it before the first Update.
        /// </summary>
        public void Initialize(Viewport myViewport, ContentManager content, Vector3 playerSpawn, int waterheight, Team team, GraphicsDevice device, int previousScore)
        {
            mySpawn = playerSpawn;
            myCamera.Initialize();
            myCamera.viewport = myViewport;
            // Gives the camera viewport a depth range of 0.1 to 1.0.
            myCamera.viewport.MinDepth = 0.1f;
            myCamera.viewport.MaxDepth = 1.0f;
            // The same scale of 5 later enlarges the bounding sphere radius, so the collision size
            // tracks the drawn size.
            myShip.scale = 5.0f;
            myShip.orientation = new Vector3(0, 1, 0);
            myShip.position = playerSpawn;
            myShip.newPosition = playerSpawn;
            myShip.isActive = true;
            // The model must be loaded here because the projectile loop and the bounding sphere
            // below read it.
            myShip.model = content.Load<Model>("Models\\PirateShip");
            myCannonControl = new LaunchProjectile();
            myFireMode = 0;
            myTeam = team;
            score = previousScore;

            // Hits subtract 3 * damage. A side ball (damage 3) therefore deals 9, a back ball (2)
            // deals 6, and a front ball (1) deals 3.
            myShip.sideCannonBalls = new Projectile[myMaxCannonBalls];
            for (int i = 0; i < myMaxCannonBalls; i++)
            {
                myShip.sideCannonBalls[i] = new Projectile(content);
                myShip.sideCannonBalls[i].model = myShip.sideCannonBalls[i].threeBalls;
                myShip.sideCannonBalls[i].damage = 3;
            }

            myShip.frontCannonBalls = new Projectile[myMaxCannonBalls];
            for (int i = 0; i < myMaxCannonBalls; i++)
            {
                myShip.frontCannonBalls[i] = new Projectile(content);
                // Front and back balls borrow their model from the side ball at the same index, so
                // the side pool must be filled first.
                myShip.frontCannonBalls[i].model = myShip.sideCannonBalls[i].oneBall;
                myShip.frontCannonBalls[i].damage = 1;
            }

            myShip.backCannonBalls = new Projectile[myMaxCannonBalls];
            for (int i = 0; i < myMaxCannonBalls; i++)
            {
                myShip.backCannonBalls[i] = new Projectile(content);
                myShip.backCannonBalls[i].model = myShip.sideCannonBalls[i].twoBalls;
                myShip.backCannonBalls[i].damage = 2;
            }
            myWaterHeight = waterheight;
            // All mines start inactive. dropMine activates them one at a time.
            myShip.myMines = new Mine[myMaxMines];
            for (int i = 0; i < myMaxMines; i++)
            {
                myShip.myMines[i] = new Mine(content, 30, myWaterHeight);
                myShip.myMines[i].isActive = false;
            }

            // Seeds the merge with the first mesh's sphere, so the model must have at least one
            // mesh. Merging that mesh again in the loop leaves the result unchanged.
            myBoundingSphere = myShip.model.Meshes[0].BoundingSphere;

            foreach (ModelMesh mesh in myShip.model.Meshes)
            {
                myBoundingSphere = BoundingSphere.CreateMerged(myBoundingSphere, mesh.BoundingSphere);
            }

            // Only the radius is scaled here. The center stays in model space until Update moves
            // it onto the ship position.
            myBoundingSphere.Radius *= myShip.scale;

            myHealthBoard = new HealthBoard(content, myTeam.color, device);
            playSplash = true;
        }
        /// <summary>
        /// Per-frame step. Projectiles and mines always update. Everything else runs only while
        /// lives remain, in this order: camera, steering, ship physics, pause and action buttons,
        /// saving the pad state, pickups, timed ship collisions, then sinking.
        /// </summary>
        public void Update(GameTime gameTime, ScreenManager ScreenManager, GamePadState myGamePadState, HeightMapInfo heightMapInfo,
            Hunter[] hunters, EnrageHunter[] enragedHunters, ArmadaBoss[] armadaBoss, Player[] players, PortBuilding[] ports, 
            WanderMerchant[] merchants, Pickup[] healthPickups, Pickup[] minePickups, Pickup[] moneyPickups, Pickup[] lifePickups, 
            ParticleSystem explosion, ParticleSystem fireRing, Game1 game, Terrain myTerrain)
       {
            // Out of lives also ends the round here, on top of sink setting noLives when the last
            // life is lost.
            if (myLives == 0)
            {
                noLives = true;
            }
            
            // Mines and cannonballs sit outside the noLives guard, so shots already in flight can
            // still hit and score after the ship is gone.
            updateMyMines(gameTime, hunters, enragedHunters, players, merchants, armadaBoss, explosion, ScreenManager, myTerrain);
            // The side, front and back cannonball pools are each moved and tested here.
            updateMyCannonBalls(gameTime, hunters, enragedHunters, players, ports, merchants, armadaBoss,
                explosion, myShip.sideCannonBalls, ScreenManager, heightMapInfo);
            updateMyCannonBalls(gameTime, hunters, enragedHunters, players, ports, merchants, armadaBoss,
                explosion, myShip.frontCannonBalls, ScreenManager, heightMapInfo);
            updateMyCannonBalls(gameTime, hunters, enragedHunters, players, ports, merchants, armadaBoss,
                explosion, myShip.backCannonBalls, ScreenManager, heightMapInfo);
 
            // Once noLives is set, the ship, camera and input are no longer updated.
            if (!noLives)
            {
                timeSinceBoatCollision = timeSinceBoatCollision.Add(gameTime.ElapsedGameTime);
                timeSinceBoattoBoatCollision = timeSinceBoattoBoatCollision.Add(gameTime.ElapsedGameTime);

                bool freeze = false;
                // For the first 0.5 s after any ship contact, new stick force is not applied. This
                // lets the halt set by BoatCollision take effect.
                if (timeSinceBoattoBoatCollision < TimeSpan.FromMilliseconds(500))
                {
                    freeze = true;
                }

                // Each controller reads its own invert flag. An index matching none of the four
                // keeps the previous cameraInvert value.
                if (myControllerIndex == PlayerIndex.One)
                {
                    if (ScreenManager.player1Invert)
                    {
                        cameraInvert = 1;
                    }
                    else
                    {
                        cameraInvert = -1;
                    }
                }
                if (myControllerIndex == PlayerIndex.Two)
                {
                    if (ScreenManager.player2Invert)
                    {
                        cameraInvert = 1;
                    }
                    else
                    {
                        cameraInvert = -1;
                    }
                }
                if (myControllerIndex == PlayerIndex.Three)
                {
                    if (ScreenManager.player3Invert)
                    {
                        cameraInvert = 1;
                    }
                    else
                    {
                        cameraInvert = -1;
                    }
                }
                if (myControllerIndex == PlayerIndex.Four)
                {
                    if (ScreenManager.player4Invert)
                    {
                        cameraInvert = 1;
                    }
                    else
                    {
                        cameraInvert = -1;
                    }
                }

                float rotationAngleHorizontal, rotationAngleVertical;
                cameraZoom = 1.0f;

                // Full right-stick deflection turns the camera 0.02 rad per frame about the world
                // Y axis, and pitches it by the same amount about the camera's right axis.
                rotationAngleHorizontal = -1 * myGamePadState.ThumbSticks.Right.X * 0.02f;
                rotationAngleVertical = myGamePadState.ThumbSticks.Right.Y * 0.02f * cameraInvert;
                // Zoom is a per-frame factor. A full left trigger gives 1.02 (2% farther), a full
                // right trigger gives 0.98, and both together cancel to 1.0.
                cameraZoom = 1.0f + myGamePadState.Triggers.Left * 0.02f - myGamePadState.Triggers.Right * 0.02f;

                Matrix rotationMatrixForVertical = Matrix.CreateFromAxisAngle(myCamera.right, rotationAngleVertical);
                Matrix rotationMatrixForHorizontal = Matrix.CreateRotationY(rotationAngleHorizontal);
                Matrix rotationMatrixForCamera = rotationMatrixForVertical * rotationMatrixForHorizontal;

                Vector3 myNewOffset = Vector3.Transform(myCamera.offset, rotationMatrixForCamera);

                // Zoom applies only while the zoomed offset stays between 200 and 2000 long;
                // otherwise the rotated offset is kept unzoomed. For example, 1990 * 1.02 =
                // 2029.8, so that frame rotates but does not zoom out.
                if ((myNewOffset * cameraZoom).Length() < 2000.0f)
                {
                    if ((myNewOffset * cameraZoom).Length() > 200.0f)
                    {
                        myCamera.offset = myNewOffset * cameraZoom;
                    }
                    else
                    {
                        myCamera.offset = myNewOffset;
                    }
                }
                else
                {
                    myCamera.offset = myNewOffset;
                }

                myCamera.position = myShip.position + myCamera.offset;

                // Keeps the camera at least 10 units above the water. Setting offset.Y to 10 makes
                // the next frame's rotation start from that height.
                if (myCamera.position.Y < myWaterHeight + 10)
                {
                    myCamera.position.Y = myWaterHeight + 10;
                    myCamera.offset.Y = 10;
                }

                float height;
                // GetHeight is called only for positions on the heightmap. Over land higher than
                // the water, the camera rides the terrain height plus its vertical offset.
                if (heightMapInfo.IsOnHeightmap(myCamera.position))
                {
                    heightMapInfo.GetHeight(myCamera.position, out height);
                    if (height > myWaterHeight)
                    {
                        myCamera.position.Y = height + myCamera.offset.Y;
                    }
                }

                // lookAt must be set before myCamera.Update. The direction produced there is then
                // rotated by the same stick rotation and renormalized before it is used for
                // steering.
                myCamera.lookAt = myShip.position;
                myCamera.Update(myWaterHeight);

                myCamera.direction = Vector3.TransformNormal(myCamera.direction, rotationMatrixForCamera);
                myCamera.direction.Normalize();

                Vector3 force = Vector3.Zero;

                // Steering is camera-relative. Left stick Y pushes along the camera direction, and
                // left stick X pushes along the camera's right vector.
                force = myCamera.direction * myGamePadState.ThumbSticks.Left.Y;
                force = force + myCamera.right * myGamePadState.ThumbSticks.Left.X;

                // While sinking or frozen, myShip.force keeps whatever was last set. sink and
                // BoatCollision both zero it.
                if (!isSinking && !freeze)
                {
                    myShip.force = force;
                }

                myShip.update(gameTime, ScreenManager, heightMapInfo, myWaterHeight, myControllerIndex);

                // Keeps the collision sphere on the ship after physics has moved it, before
                // pickups and ship contacts are tested.
                myBoundingSphere.Center = myShip.position;

                // A single-player game pauses to a screen showing score and lives. Multiplayer
                // uses the plain pause screen. A disconnected pad opens it as well as a fresh
                // Start press.
                if (players.Length == 1)
                {
                    if (!myGamePadState.IsConnected)
                    {
                        ScreenManager.AddScreen(new PauseMenuSingleScreen(game, score, Lives), myControllerIndex);
                    }
                    // Pressed now and Released last frame is a rising edge, so holding Start opens
                    // one pause screen, not one per frame.
                    if (myGamePadState.Buttons.Start == ButtonState.Pressed && myPreviousGamePadState.Buttons.Start == ButtonState.Released)
                    {
                        ScreenManager.AddScreen(new PauseMenuSingleScreen(game, score, Lives), myControllerIndex);
                    }
                }
                else 
                {
                    if (!myGamePadState.IsConnected)
                    {
                        ScreenManager.AddScreen(new PauseMenuScreen(game), myControllerIndex);
                    }
                    if (myGamePadState.Buttons.Start == ButtonState.Pressed && myPreviousGamePadState.Buttons.Start == ButtonState.Released)
                    {
                        ScreenManager.AddScreen(new PauseMenuScreen(game), myControllerIndex);
                    }
                }

                // B fires in the current mode, X drops a mine, and the shoulders cycle fire modes
                // forward or back. All three are ignored while sinking.
                if (myGamePadState.Buttons.B == ButtonState.Pressed &&
                    myPreviousGamePadState.Buttons.B == ButtonState.Released && !isSinking)
                {
                    myCannonControl.fire(ScreenManager, myShip, myFireMode);
                }

                if (myGamePadState.Buttons.X == ButtonState.Pressed &&
                    myPreviousGamePadState.Buttons.X == ButtonState.Released && !isSinking)
                {
                    dropMine(ScreenManager);
                }

                if (myGamePadState.Buttons.RightShoulder == ButtonState.Pressed &&
                    myPreviousGamePadState.Buttons.RightShoulder == ButtonState.Released && !isSinking)
                {
                    cycleFireModes(1);
                }

                if (myGamePadState.Buttons.LeftShoulder == ButtonState.Pressed &&
                    myPreviousGamePadState.Buttons.LeftShoulder == ButtonState.Released && !isSinking)
                {
                    cycleFireModes(-1);
                }

                // Clicking the right stick snaps the camera behind the ship. Unlike the other
                // buttons, this works even while sinking.
                if (myGamePadState.Buttons.RightStick == ButtonState.Pressed)
                {
                    if (myPreviousGamePadState.Buttons.RightStick == ButtonState.Released)
                    {
                        ResetCamera();
                    }
                }

                // Must follow every edge check. Saving it earlier would make current and previous
                // equal, so no press would ever register.
                myPreviousGamePadState = myGamePadState;

                PickupCollision(ScreenManager, healthPickups, minePickups, moneyPickups, lifePickups, fireRing);

                // Ship contacts are tested only when more than 2 s have passed since the last one.
                // Any hit found resets that timer.
                if (timeSinceBoattoBoatCollision.TotalSeconds > 2.0f)
                {
                    BoatCollision(ScreenManager, hunters, enragedHunters, players, merchants, armadaBoss);
                    timeSinceBoatCollision = TimeSpan.Zero;
                }

                // At zero health the splash plays once, then sink runs. Because sink sets
                // isSinking, the next block calls sink a second time in the same frame, and it
                // does so every frame until health is restored.
                if (myShip.myHealth <= 0)
                {
                    if (playSplash)
                    {
                        ScreenManager.soundBank.PlayCue("SPLASH2");
                        playSplash = false;
                    }
                    sink();
                }

                // Each sinking frame also emits an explosion particle at the ship.
                if (isSinking)
                {
                    explosion.AddParticle(myShip.position, myShip.velocity);
                    sink();
                }

            }

            // Score never drops below zero.
            if (score < 0)
            {
                score = 0;
            }
        }
        #region DrivingFunctions
        /// <summary>
        /// Rebuilds the default offset (0, 200, -700) rotated by the ship orientation, read as yaw
        /// = Y, pitch = X, roll = Z. That places the camera behind and above the ship's current
        /// heading.
        /// </summary>
        private void ResetCamera()
        {
            Matrix CamResetMatrix = Matrix.CreateFromYawPitchRoll(myShip.orientation.Y, myShip.orientation.X, myShip.orientation.Z);
            Vector3 CamResetVector = Vector3.Transform(new Vector3(0, 200, -700), CamResetMatrix);
            myCamera.offset = CamResetVector;
        }
        /// <summary>
        /// Restores a full 100 health at the spawn point with no force, a fresh camera offset and
        /// the splash re-armed. Lives are not touched here; sink has already taken one.
        /// </summary>
        private void respawn()
        {
            myShip.myHealth = 100;
            myShip.orientation = new Vector3(0,2,0);
            myShip.position = mySpawn;
            myShip.newPosition = mySpawn;
            myShip.isActive = true;
            myShip.force = Vector3.Zero;
            myShip.velocity = new Vector3(0.00001f, 0, 0);
            myCamera.offset = new Vector3(0, 200, -700);
            playSplash = true;
        }
        /// <summary>
        /// Each call tilts the ship a little further, cancels steering and sets a downward velocity
        /// of 0.1. Once the ship is more than 250 below the water level, one life is spent, and the
        /// ship either respawns or is deactivated with noLives set.
        /// </summary>
        private void sink()
        {
            myShip.orientation = myShip.orientation + new Vector3(-0.005f, 0, -0.05f);
            isSinking = true;
            myShip.force = Vector3.Zero;
            myShip.velocity = new Vector3(0, -0.1f, 0);
            if (myShip.position.Y < myWaterHeight - 250)
            {
                // isSinking is cleared before the respawn, so a respawned ship accepts input again
                // on the next frame.
                isSinking = false;
                myLives--;


                if (myLives > 0)
                {
                    respawn();
                }
                else
                {
                    noLives = true;
                    myShip.isActive = false;
                }
            }
        }
        #endregion
        #region ProjectileFunctions
        /// <summary>
        /// Read-only views of the score, lives and gold for menus and HUD code.
        /// </summary>
        public int Score
        {
            get { return score; }
        }

        public int Lives
        {
            get { return myLives; }
        }

        public int Gold
        {
            get { return myGold; }
        }

        /// <summary>
        /// Moves each active ball in one pool and applies its hits. Scoring per kill is 100 for a
        /// hunter or enraged hunter, 5000 for an armada, 1000 for a player, 500 for a port and 50
        /// for a merchant.
        /// </summary>
        private void updateMyCannonBalls(GameTime gameTime, Hunter[] hunters, EnrageHunter[] enrageHunters,
            Player[] players, PortBuilding[] ports, WanderMerchant[] merchants, ArmadaBoss[] armadas,
            ParticleSystem Explosion, Projectile[] CannonBalls, ScreenManager screenManager, HeightMapInfo heightMapInfo)
        {
            float height;
            foreach (Projectile CannonBall in CannonBalls)
            {
                // Balls that leave the heightmap are retired first, so GetHeight below only ever
                // sees on-map positions.
                if (!heightMapInfo.IsOnHeightmap(CannonBall.position))
                {
                    CannonBall.isActive = false;
                }

                if (CannonBall.isActive)
                {
                    // A ball over land higher than the water is retired, but it still moves and
                    // tests hits for the rest of this call.
                    heightMapInfo.GetHeight(CannonBall.position, out height);
                    if (height > myWaterHeight)
                    {
                        CannonBall.isActive = false;
                    }
                    // Gravity is 0.025 per call and velocity is added per call, not scaled by
                    // elapsed time. A ball launched with a Y velocity of 1 peaks after 40 updates.
                    CannonBall.velocity.Y = CannonBall.velocity.Y - 0.025f;
                    CannonBall.position.X += CannonBall.velocity.X;
                    CannonBall.position.Y += CannonBall.velocity.Y;
                    CannonBall.position.Z += CannonBall.velocity.Z;
                    CannonBall.boundingSphere.Center = CannonBall.position;

                    // Clearing isActive does not stop the remaining loops in this call. A ball
                    // overlapping several targets on one frame damages each of them.
                    foreach (Hunter hunter in hunters)
                    {
                        if (hunter.isActive && !hunter.isSinking && hunter.myBoundingSphere.Intersects(CannonBall.boundingSphere))
                        {
                            CannonBall.isActive = false;
                            screenManager.soundBank.PlayCue("CannonExplosion");

                            Explosion.AddParticle(CannonBall.position, Vector3.Zero);
                            hunter.health -= 3 * CannonBall.damage;
                
                            if (hunter.health <= 0)
                            {
                                screenManager.soundBank.PlayCue("wilhelm");

                                score += 100;
                                myHunterKills++;
                                myTotalKills++;
                            }
                        }   
                    }

                    foreach (ArmadaBoss armada in armadas)
                    {
                        if (armada.isActive && !armada.isSinking && armada.myBoundingSphere.Intersects(CannonBall.boundingSphere))
                        {
                            CannonBall.isActive = false;
                            screenManager.soundBank.PlayCue("CannonExplosion");
                            Explosion.AddParticle(CannonBall.position, Vector3.Zero);
                            armada.health -= 3 * CannonBall.damage;

                            if (armada.health <= 0)
                            {
                                score += 5000;
                            }
                        }
                    }

                    foreach (EnrageHunter enragedHunter in enrageHunters)
                    {
                        if (enragedHunter.isActive && !enragedHunter.isSinking && enragedHunter.myBoundingSphere.Intersects(CannonBall.boundingSphere))
                        {
                            // The first hit raises an enraged hunter from level 0 to 1. Higher
                            // levels are left unchanged.
                            if (enragedHunter.enrageLevel == 0)
                            {
                                enragedHunter.enrageLevel = 1;
                            }
                            CannonBall.isActive = false;
                            Explosion.AddParticle(CannonBall.position, Vector3.Zero);
                            enragedHunter.health -= 3 * CannonBall.damage;
                            if (enragedHunter.health <= 0)
                            {
                                score += 100;
                                myEnragedHunterKills++;
                                myTotalKills++;
                            }
                        }
                    }

                    foreach (Player player in players)
                    {
                        // Skips this player by index, skips teammates and sinking ships, and
                        // rumbles the victim's controller for 250 ms.
                        if (player.myShip.isActive && player.myIndex != myIndex && !player.isSinking && 
                            player.myTeam != myTeam && player.myBoundingSphere.Intersects(CannonBall.boundingSphere))
                        {
                            screenManager.soundBank.PlayCue("CannonExplosion");
                            screenManager.gameRumble.rumble(player.myControllerIndex, TimeSpan.FromMilliseconds(250));
                            CannonBall.isActive = false;
                            player.myShip.myHealth -= 3 * CannonBall.damage;
                            Explosion.AddParticle(CannonBall.position, Vector3.Zero);
                            if (player.myShip.myHealth <= 0)
                            {
                                screenManager.soundBank.PlayCue("wilhelm");
                                score += 1000;
                                myTotalKills++;
                                myPlayerKills++;
                            }
                        }
                    }

                    foreach (PortBuilding port in ports)
                    {

                        // Ports on another team are hit without any isActive check. When health
                        // reaches zero, the port is respawned for this player's team, which counts
                        // as a capture.
                        if (port.myTeam != myTeam)
                        {
                            if (port.boundingSphere.Intersects(CannonBall.boundingSphere))
                            {
                                screenManager.soundBank.PlayCue("CannonExplosion");
                                CannonBall.isActive = false;
                                Explosion.AddParticle(port.explosionPosition, Vector3.Zero);
                                port.myHealth -= 3 * CannonBall.damage;
                                if (port.myHealth <= 0)
                                {
                                    screenManager.soundBank.PlayCue("wilhelm");
                                    score += 500;
                                    port.respawn(myTeam);
                                    myPortCaptures++;
                                }
                            }
                        }
                    }

                    foreach (WanderMerchant merchant in merchants)
                    {
                        if (merchant.isActive && !merchant.isSinking && merchant.myBoundingSphere.Intersects(CannonBall.boundingSphere))
                        {
                            screenManager.soundBank.PlayCue("CannonExplosion");
                            CannonBall.isActive = false;
                            Explosion.AddParticle(CannonBall.position, Vector3.Zero);
                            merchant.health -= 3 * CannonBall.damage;
                            if (merchant.health <= 0)
                            {
                                screenManager.soundBank.PlayCue("wilhelm");
                                score += 50;
                                myMerchantKills++;
                                myTotalKills++;
                            }

                        }
                    }

                    // Balls that fall more than 10 below the water level are retired.
                    if (CannonBall.position.Y < myWaterHeight - 10)
                    {
                        CannonBall.isActive = false;
                    }

                }
            }
        }

        /// <summary>
        /// Steps through modes 0 to 6 with wraparound: forward when sign is 1, backward for any
        /// other value. It stops at the first mode whose flag is on. Mode 0 is always accepted, so
        /// the loop ends within seven steps. Example: from mode 0 going forward with only octaShot
        /// enabled, it checks 1 (off), 2 (off) and stops at 3.
        /// </summary>
        private void cycleFireModes(int sign)
        {
            bool cycled = false;
            int lastState = myFireMode;
            while (!cycled)
            {
                if (sign == 1)
                {
                    if (lastState < 6)
                    {
                        lastState += 1;
                    }
                    else
                    {
                        lastState = 0;
                    }
                }
                else
                {
                    if (lastState == 0)
                    {
                        lastState = 6;
                    }
                    else
                    {
                        lastState -= 1;
                    }
                }
                switch (lastState)
                {
                    case (0):
                        myFireMode = 0;
                        cycled = true;
                        break;
                    case (1):
                        if (myCannonControl.forwardShot == true)
                        {
                            myFireMode = 1;
                            cycled = true;
                        }
                        break;
                    case (2):
                        if (myCannonControl.backwardShot == true)
                        {
                            myFireMode = 2;
                            cycled = true;
                        }
                        break;
                    case (3):
                        if (myCannonControl.octaShot == true)
                        {
                            myFireMode = 3;
                            cycled = true;
                        }
                        break;
                    case (4):
                        if (myCannonControl.sideSplitShot == true)
                        {
                            myFireMode = 4;
                            cycled = true;
                        }
                        break;
                    case (5):
                        if (myCannonControl.frontSplitShot == true)
                        {
                            myFireMode = 5;
                            cycled = true;
                        }
                        break;
                    case (6):
                        if (myCannonControl.backSplitShot == true)
                        {
                            myFireMode = 6;
                            cycled = true;
                        }
                        break;
                }
            }
        }

        #endregion

        #region Mine
        /// <summary>
        /// Takes the first inactive mine in the pool, if any drops remain. It places the mine at
        /// the ship and restarts its age. The break limits each press to one mine.
        /// </summary>
        private void dropMine(ScreenManager screenManager)
        {
            foreach (Mine mine in myShip.myMines)
            {
                if (!mine.isActive & Mines > 0)
                {
                    mine.isActive = true;
                    Mines--;
                    mine.position.X = myShip.position.X;
                    mine.position.Y = myShip.position.Y;
                    mine.position.Z = myShip.position.Z;
                    mine.timeAlive = TimeSpan.Zero;
                    break;
                }
            }
        }
        /// <summary>
        /// Tests each active mine against every target type. A mine hit deals a flat 50 damage,
        /// with the same kill scores as cannonballs. Then each mine either keeps sinking or ages
        /// toward its float time.
        /// </summary>
        private void updateMyMines(GameTime gameTime, Hunter[] hunters, EnrageHunter[] enragedHunters, Player[] players,
            WanderMerchant[] wanderers, ArmadaBoss[] armadaBoss, ParticleSystem Explosion, ScreenManager screenManager, Terrain myTerrain)
        {
            foreach (Mine mine in myShip.myMines)
            {
                if (mine.isActive)
                {
                    // Mines do not move here, but the sphere center is re-synced each frame so hit
                    // tests use the position set by dropMine.
                    mine.boundingSphere.Center = mine.position;

                    foreach (Hunter hunter in hunters)
                    {
                        if (hunter.isActive && !hunter.isSinking && hunter.myBoundingSphere.Intersects(mine.boundingSphere))
                        {
                            screenManager.soundBank.PlayCue("CannonExplosion");
                            mine.isActive = false;
                            hunter.health -= 50;
                            Explosion.AddParticle(hunter.position, Vector3.Zero);
                            if (hunter.health <= 0)
                            {
                                score += 100;
                                myHunterKills++;
                            }
                        }
                    }

                    foreach (EnrageHunter enragedHunter in enragedHunters)
                    {
                        if (enragedHunter.isActive && !enragedHunter.isSinking && enragedHunter.myBoundingSphere.Intersects(mine.boundingSphere))
                        {
                            screenManager.soundBank.PlayCue("CannonExplosion");
                            mine.isActive = false;
                            enragedHunter.health -= 50;
                            Explosion.AddParticle(enragedHunter.position, Vector3.Zero);
                            if (enragedHunter.health <= 0)
                            {
                                score += 100;
                                myEnragedHunterKills++;
                            }
                        }
                    }

                    foreach (Player player in players)
                    {
                        // Besides the index and team checks, a ship at exactly this player's
                        // position is skipped. A hit rumbles the victim for 750 ms.
                        if (player.myShip.position != myShip.position && player.myShip.isActive && player.myIndex != myIndex && !player.isSinking &&
                            player.myTeam != myTeam && player.myBoundingSphere.Intersects(mine.boundingSphere))
                        {
                            screenManager.soundBank.PlayCue("CannonExplosion");
                            screenManager.gameRumble.rumble(player.myControllerIndex, TimeSpan.FromMilliseconds(750));
                            mine.isActive = false;
                            player.myShip.myHealth -= 50;
                            Explosion.AddParticle(player.myShip.position, Vector3.Zero);
                            if (player.myShip.myHealth <= 0)
                            {
                                score += 1000;
                                myPlayerKills++;
                            }
                        }
                    }

                    foreach (WanderMerchant wanderer in wanderers)
                    {
                        if (wanderer.isActive && !wanderer.isSinking && wanderer.myBoundingSphere.Intersects(mine.boundingSphere))
                        {
                            screenManager.soundBank.PlayCue("CannonExplosion");
                            mine.isActive = false;
                            wanderer.health -= 50;
                            Explosion.AddParticle(wanderer.position, Vector3.Zero);
                            if (wanderer.health <= 0)
                            {
                                score += 50;
                                myMerchantKills++;
                            }
                        }
                    }

                    foreach (ArmadaBoss armada in armadaBoss)
                    {
                        if (armada.isActive && !armada.isSinking && armada.myBoundingSphere.Intersects(mine.boundingSphere))
                        {
                            screenManager.soundBank.PlayCue("CannonExplosion");
                            mine.isActive = false;
                            armada.health -= 50;
                            Explosion.AddParticle(armada.position, Vector3.Zero);

                            if (armada.health <= 0)
                            {
                                score += 5000;
                            }
                        }
                    }

                    // A mine that is already sinking is handed to mineSink every frame and no
                    // longer ages.
                    if (mine.isSinking)
                    {
                        mine.mineSink(myTerrain);
                    }
					else
					{
						mine.timeAlive = mine.timeAlive.Add(gameTime.ElapsedGameTime);

						// Compares TimeSpan.Seconds, the whole-seconds component from 0 to 59,
						// against myFloatTime. Once it is larger, mineSink is called for this
						// frame.
						if (mine.timeAlive.Seconds > mine.myFloatTime)
						{
							mine.mineSink(myTerrain);
						}
					}
				}
			}
        }
        #endregion
        /// <summary>
        /// Each active pickup the ship sphere overlaps is consumed once, plays its cue and bursts
        /// 100 fireRing particles 50 units above it.
        /// </summary>
        public void PickupCollision(ScreenManager screenManager, Pickup[] healthPickups, Pickup[] minePickups, Pickup[] moneyPickups, Pickup[] lifePickups, ParticleSystem fireRing)
        {
            foreach (Pickup healthPickup in healthPickups)
            {
                if (this.myBoundingSphere.Intersects(healthPickup.myBoundingSphere))
                {
                    if (healthPickup.isActive)
                    {
                        screenManager.soundBank.PlayCue("ShipsBell");
                        for (int i = 0; i < 100; i++)
                        {
                            fireRing.AddParticle(new Vector3(healthPickup.position.X, healthPickup.position.Y + 50, healthPickup.position.Z), Vector3.Zero);
                        }
                        healthPickup.isActive = false;
                        // Health gains 20, capped at 100. For example, 90 becomes 110 and is
                        // clamped back to 100.
                        myShip.myHealth += 20;
                        if (myShip.myHealth > 100)
                        {
                            myShip.myHealth = 100;
                        }
                    }
                }
            }

            foreach (Pickup minePickup in minePickups)
            {
                if (this.myBoundingSphere.Intersects(minePickup.myBoundingSphere))
                {
                    if (minePickup.isActive)
                    {
                        screenManager.soundBank.PlayCue("Mine");
                        for (int i = 0; i < 100; i++)
                        {
                            fireRing.AddParticle(new Vector3(minePickup.position.X, minePickup.position.Y + 50, minePickup.position.Z), Vector3.Zero);
                        }
                        minePickup.isActive = false;
                        // Adding 5 against a cap of 5 means any mine pickup refills the stock to
                        // full.
                        Mines += 5;
                        if (Mines > myMaxMines)
                        {
                            Mines = myMaxMines;
                        }
                    }
                }
            }

            foreach (Pickup moneyPickup in moneyPickups)
            {
                if (this.myBoundingSphere.Intersects(moneyPickup.myBoundingSphere))
                {
                    if (moneyPickup.isActive)
                    {
                        screenManager.soundBank.PlayCue("Register");
                        for (int i = 0; i < 100; i++)
                        {
                            fireRing.AddParticle(new Vector3(moneyPickup.position.X, moneyPickup.position.Y + 50, moneyPickup.position.Z), Vector3.Zero);
                        }
                        moneyPickup.isActive = false;
                        // Money pickups add 50 to the score, not to myGold.
                        score += 50;
                    }
                }
            }

            foreach (Pickup lifePickup in lifePickups)
            {
                if (this.myBoundingSphere.Intersects(lifePickup.myBoundingSphere))
                {
                    if (lifePickup.isActive)
                    {
                        screenManager.soundBank.PlayCue("Life");
                        for (int i = 0; i < 100; i++)
                        {
                            fireRing.AddParticle(new Vector3(lifePickup.position.X, lifePickup.position.Y + 50, lifePickup.position.Z), Vector3.Zero);
                        }
                        lifePickup.isActive = false;
                        // Lives have no upper cap.
                        myLives++;
                    }
                }
            }
        }

        /// <summary>
        /// Ramming pass, run only when Update's 2 s gap has passed. Each contact costs this ship 10
        /// health, deals 20 to the other (5 to an armada), halts this ship and resets the contact
        /// timer. That reset freezes steering for 0.5 s and delays the next pass for 2 s.
        /// </summary>
        public void BoatCollision(ScreenManager screenManager, Hunter[] hunters, EnrageHunter[] enragedHunters, Player[] players, WanderMerchant[] merchants, ArmadaBoss[] armadaBoss)
        {
            foreach (Hunter hunter in hunters)
            {
                if (hunter.isActive && this.myBoundingSphere.Intersects(hunter.myBoundingSphere))
                {
                    hunter.health -= 20;
                    myShip.myHealth -= 10;
                    // Velocity is set to a tiny X value rather than zero, and acceleration and
                    // force are cleared, so the ship stops dead at the point of contact.
                    myShip.velocity.X = 0.0001f;
                    myShip.velocity.Y = 0;
                    myShip.velocity.Z = 0;
                    myShip.acceleration = Vector3.Zero;
                    myShip.force = Vector3.Zero;

                    timeSinceBoattoBoatCollision = TimeSpan.Zero;
                    // A kill is credited only if this ship is still above zero health after taking
                    // its own 10 damage.
                    if (myShip.myHealth > 0)
                    {
                        if (hunter.health <= 0)
                        {
                            score += 100;
                        }
                    }

                    screenManager.soundBank.PlayCue("wood");
                    screenManager.gameRumble.rumble(myControllerIndex, collisionRumbleTime);
                }
            }

            foreach (EnrageHunter hunter in enragedHunters)
            {
                if (hunter.isActive && this.myBoundingSphere.Intersects(hunter.myBoundingSphere))
                {
                    timeSinceBoattoBoatCollision = TimeSpan.Zero;
                    hunter.health -= 20;
                    myShip.myHealth -= 10;
                    myShip.velocity.X = 0.0001f;
                    myShip.velocity.Y = 0;
                    myShip.velocity.Z = 0;
                    myShip.acceleration = Vector3.Zero;
                    myShip.force = Vector3.Zero;

                    if (myShip.myHealth > 0)
                    {
                        if (hunter.health <= 0)
                        {
                            score += 100;
                        }
                    }

                    screenManager.soundBank.PlayCue("wood");
                    screenManager.gameRumble.rumble(myControllerIndex, collisionRumbleTime);
                }
            }

            foreach (Player player in players)
            {
                // This player is excluded only by the team check, since it shares its own team.
                // Unlike the cannon and mine loops, sinking ships are not excluded.
                if (player.myShip.isActive && player.myTeam != myTeam && myBoundingSphere.Intersects(player.myBoundingSphere))
                {
                    timeSinceBoattoBoatCollision = TimeSpan.Zero;
                    player.myShip.myHealth -= 20;
                    myShip.myHealth -= 10;
                    myShip.velocity.X = 0.0001f;
                    myShip.velocity.Y = 0;
                    myShip.velocity.Z = 0;
                    myShip.acceleration = Vector3.Zero;
                    myShip.force = Vector3.Zero;

                    if (myShip.myHealth > 0)
                    {
                        if (player.myShip.myHealth <= 0)
                        {
                            score += 1000;
                            myPlayerKills++;
                        }
                    }

                    screenManager.soundBank.PlayCue("wood");
                    screenManager.gameRumble.rumble(myControllerIndex, collisionRumbleTime);
                }
            }

            foreach (WanderMerchant merchant in merchants)
            {
                if (merchant.isActive && this.myBoundingSphere.Intersects(merchant.myBoundingSphere))
                {
                    timeSinceBoattoBoatCollision = TimeSpan.Zero;
                    merchant.health -= 20;
                    myShip.myHealth -= 10;
                    myShip.velocity.X = 0.0001f;
                    myShip.velocity.Y = 0;
                    myShip.velocity.Z = 0;
                    myShip.acceleration = Vector3.Zero;
                    myShip.force = Vector3.Zero;

                    // Same rule as above: the ramming ship must survive for the merchant kill to
                    // score.
                    if (myShip.myHealth > 0 && merchant.health <= 0)
                    {
                        score += 50;
                    }

                    screenManager.gameRumble.rumble(myControllerIndex, collisionRumbleTime);
                    screenManager.soundBank.PlayCue("wood");
                }
            }

            foreach (ArmadaBoss armada in armadaBoss)
            {
                if (armada.isActive && this.myBoundingSphere.Intersects(armada.myBoundingSphere))
                {
                    timeSinceBoattoBoatCollision = TimeSpan.Zero;
                    // Armadas take only 5 per ram, while the rammer still takes 10.
                    armada.health -= 5;
                    myShip.myHealth -= 10;
                    myShip.velocity.X = 0.0001f;
                    myShip.velocity.Y = 0;
                    myShip.velocity.Z = 0;
                    myShip.acceleration = Vector3.Zero;
                    myShip.force = Vector3.Zero;

                    if (myShip.myHealth > 0 && armada.health <= 0)
                    {
                        score += 5000;
                    }

                    screenManager.gameRumble.rumble(myControllerIndex, collisionRumbleTime);
                    screenManager.soundBank.PlayCue("wood");
                }
            }
        }
    }
}
