using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;


namespace Solrizo
{
    /// <summary>
    /// Boss galleon with a pool of 10 cannonballs and 50 mines. Difficulty 1 drops mines at its own
    /// position. Difficulty 2 launches a mine toward the target with each shot.
    /// </summary>
    class ArmadaBoss : Enemy
    {
        #region Fields
        private float maxSpeed = 5.0f;
        private int enemyMaxCannonBalls = 10;
        public bool isSinking;
        public int health = 1000;
        private int myLives = 1;
        private int difficulty;
        private Vector3 mySpawn = new Vector3();
        public Vector3 newPosition = Vector3.Zero;

        private TimeSpan timeSinceLastAttack = TimeSpan.Zero;
        private TimeSpan hunterRumbleTime = TimeSpan.FromMilliseconds(750);

        // Elapsed game time since the last health regeneration
        private TimeSpan timeSinceHealthUpdate = TimeSpan.Zero;
        public Mine[] myMines;
        public int myMaxMines = 50;
        /// <summary>
        /// Total number of mines dropMine may place. FireWaterMine does not draw from this count.
        /// </summary>
        public int Mines = 20;

        public HealthBoard healthBoard;
        public Vector3 healthBoardPosition;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new ArmadaBoss object. Loads model and 
        /// initializes needed variables.
        /// </summary>
        /// <param name="content"></param>
        /// <param name="mySpawnLoc"></param>
        /// <param name="waterheight"></param>
        /// <param name="device"></param>
        /// <param name="Difficulty"></param>
        public ArmadaBoss(ContentManager content, Vector3 mySpawnLoc, int waterheight, GraphicsDevice device, int Difficulty)
        {
            //Load the model, set default values, store waterheight
            model = content.Load<Model>("Models\\HeavyGalleon");
            
            // The boss sits exactly at water height, and sink() ends 300 below, so sinking takes
            // 1500 calls at 0.2.
            mySpawnLoc.Y = waterheight;
            position = mySpawnLoc;

            position.Y = mySpawnLoc.Y;
            mySpawn = mySpawnLoc;
            scale = 15.0f;
            orientation = new Vector3(0, 0, 0);
            // This overrides the field initializer, so 2 is the speed used.
            maxSpeed = 2;
            booty = 2000;
            health = 1000;
            isActive = true;
            difficulty = Difficulty;
            healthBoard = new HealthBoard(content, Color.Crimson, device, 5.0f);
            //Create the ship's bounding box for collisions
            myBoundingSphere = model.Meshes[0].BoundingSphere;

            foreach (ModelMesh mesh in model.Meshes)
            {
                myBoundingSphere = BoundingSphere.CreateMerged(myBoundingSphere, mesh.BoundingSphere);
            }
            myBoundingSphere.Radius *= scale;
            myWaterHeight = waterheight;
            position.Y = myWaterHeight;

            //Create the multiple cannon balls that are able to be fired.
            enemyCannonBalls = new Projectile[enemyMaxCannonBalls];
            for (int i = 0; i < enemyMaxCannonBalls; i++)
            {
                enemyCannonBalls[i] = new Projectile(content);
                enemyCannonBalls[i].model = content.Load<Model>(
                    "Models\\1Ball");
                enemyCannonBalls[i].orientation = new Vector3(0, 0, 0);
                enemyCannonBalls[i].isActive = false;
            }

            // All mines are created up front and reused by toggling isActive. Each one floats
            // until more than 30 whole seconds have passed.
            myMines = new Mine[myMaxMines];
            for (int i = 0; i < myMaxMines; i++)
            {
                myMines[i] = new Mine(content, 30, myWaterHeight);
                myMines[i].isActive = false;
            }

        }

        #endregion

        #region Update
        /// <summary>
        /// Update the boss: attack the closest active player, handle mines and
        /// cannon balls, sinking and health regeneration.
        /// </summary>
        public void UpdateArmadaBoss(ScreenManager ScreenManager, Player[] opponents, Water sea, GameTime gameTime, HeightMapInfo heightMapInfo, ParticleSystem Explosion, Terrain myTerrain)
        {
            timeSinceHealthUpdate = timeSinceHealthUpdate.Add(gameTime.ElapsedGameTime);
            timeSinceLastAttack = timeSinceLastAttack.Add(gameTime.ElapsedGameTime);
                        
            if (health <= 0 && !isSinking)
            {
                sink();
            }
            if (isSinking)
                sink();
            else
            {
                //Find closest opponent

                int closestBoat = 0;
                
                // The first active ship seeds the search. The next loop records its distance at
                // that index, and only later indices can replace it.
                for (int i = 0; i < opponents.Length; i++)
                {
                    if (opponents[i].myShip.isActive)
                    {
                        closestBoat = i;
                        break;
                    }
                }


                // Stays at float.MaxValue when no ship is active, so nobody is attacked.
                float lowestDistance = float.MaxValue;
                Vector2 currentPos = new Vector2(position.X, position.Z);
                Vector2 newPos = new Vector2(0, 0);
                for (int i = 0; i < opponents.Length; i++)
                {
                    if (opponents[i].myShip.isActive)
                    {
                        newPos = new Vector2(opponents[i].myShip.position.X, opponents[i].myShip.position.Z);
                        float newDistance = Vector2.Distance(currentPos, newPos);
                        if (i > closestBoat)
                        {
                            if (newDistance < lowestDistance)
                            {
                                closestBoat = i;
                                lowestDistance = newDistance;
                            }
                        }
                        else
                        {
                            lowestDistance = newDistance;
                        }
                    }
                }

                // Both firing and movement happen only within 4000 units of the chosen ship.
                if(lowestDistance < 4000.0f)
                    Attack(gameTime, opponents[closestBoat], heightMapInfo, opponents);

                // On difficulty 1 a mine is attempted every update, and dropMine enforces spacing
                // and the Mines count.
                if (difficulty == 1)
                    dropMine();
                updateMyMines(gameTime, opponents, Explosion, ScreenManager, myTerrain);
            }

            // Cannonballs keep flying and hitting even while the boss sinks.
            UpdateCannonBalls(ScreenManager, opponents, sea);

            // The health board floats 500 units above the hull.
            healthBoardPosition = position;
            healthBoardPosition.Y += 500;

            // Once more than 5 whole seconds have built up, the boss gains 10 health, capped at
            // 1000, but not while sinking.
            if (timeSinceHealthUpdate.Seconds > 5 && !isSinking)
            {
                health += 10;
                if (health > 1000)
                {
                    health = 1000;
                }

                //Reset
                timeSinceHealthUpdate = TimeSpan.Zero;
            }

            myBoundingSphere.Center = position;

        }

        /// <summary>
        /// Return a steering based off seeking a target object.
        /// </summary>
        /// <param name="Target"></param>
        /// <returns>Steering</returns>
        private Steering Seek(Vector3 Target, Player opponent)
        {
            Steering steering = new Steering();
            //calculate target to get the direction.
            steering.velocity.X = (Target.X - this.position.X);
            steering.velocity.Y = (Target.Z - this.position.Z);



            //If we have a non-zero length
            if (steering.velocity.Length() > 0)
            {
                //Normalize it and then increment it based on the direction by max speed.
                steering.velocity.Normalize();
                steering.velocity *= maxSpeed;
                Steering Looker = rote(new Vector2(opponent.myShip.position.X, opponent.myShip.position.Z));
                steering.rotation = Looker.rotation;

            }
            //Return our calculated velocity
            return steering;

        }

        public void Attack(GameTime gameTime, Player opponent, HeightMapInfo heightMapInfo, Player[] allPlayers)
        {
            Steering seek = new Steering();
            Steering collisionSteer = new Steering();
            Steering minesteer = new Steering();
            float seekWeighting = 0.7f;
            float avoidWeighting = 0.3f;

            Vector2 currentPos = new Vector2(position.X, position.Z);
            Vector2 oppPos = new Vector2(opponent.myShip.position.X, opponent.myShip.position.Z);
            float oppDistance = Vector2.Distance(currentPos, oppPos);
            // Shots are taken only within 1500 units. On difficulty 2 each shot also launches a
            // mine.
            if (oppDistance < 1500 && timeSinceLastAttack.TotalMilliseconds > 500)
            {
                FireCannonBall(opponent);
                if (difficulty == 2)
                {
                    FireWaterMine(opponent);                    
                }
                timeSinceLastAttack = TimeSpan.Zero;
            }

            // Inside 1000 units the boss holds its horizontal position and its heading, but still
            // fires.
            if (oppDistance < 1000)
            {
                minesteer.velocity.X = 0;
                minesteer.velocity.Y = 0;
            }
            else
            {
                Vector3 target = new Vector3(opponent.myShip.position.X, opponent.myShip.position.Y, opponent.myShip.position.Z);
                seek = Seek(target, opponent);
                Steering mineAvoidance = AvoidMines(allPlayers);

                minesteer.velocity += seekWeighting * seek.velocity;
                minesteer.rotation += seekWeighting * seek.rotation;
                minesteer.velocity += avoidWeighting * mineAvoidance.velocity;
                minesteer.rotation += avoidWeighting * mineAvoidance.rotation;

                // The weighted sum is rescaled to maxSpeed, so the weights only change direction,
                // not speed.
                minesteer.velocity.Normalize();
                minesteer.velocity *= maxSpeed;

                //Prepare new position for land check         
                newPosition.X = position.X + minesteer.velocity.X;
                newPosition.Y = position.Y;
                newPosition.Z = position.Z + minesteer.velocity.Y;

                // The move is allowed only where the terrain is more than 50 below the water.
                // Otherwise the boss stops but still turns toward the opponent.
                if (heightMapInfo.IsOnHeightmap(newPosition))
                {
                    float LandRayHeight;
                    heightMapInfo.GetHeight(newPosition, out LandRayHeight);

                    if (LandRayHeight < myWaterHeight - 50)
                    {
                        if (minesteer.velocity.Length() > 0)
                        {
                            collisionSteer = rote(new Vector2(opponent.myShip.position.X, opponent.myShip.position.Z));
                        }
                    }
                    else
                    {
                        //dont move
                        minesteer.velocity.X = 0;
                        minesteer.velocity.Y = 0;

                        collisionSteer = rote(new Vector2(opponent.myShip.position.X, opponent.myShip.position.Z));
                    }
                }

                // Orientation advances by the previous Yrotation before the new rotation changes
                // are added.
                this.orientation.Y = this.orientation.Y + this.Yrotation;

                Yrotation += collisionSteer.rotation + minesteer.rotation;
            }
            position.X = position.X + minesteer.velocity.X;
            position.Y = position.Y + velocity.Y;
            position.Z = position.Z + minesteer.velocity.Y;

            // A single step wraps orientation back into about ±π, which assumes it changes by far
            // less than 2π per update.
            if (this.orientation.Y > 3.14)
            {
                this.orientation.Y -= 6.28f;
            } else if (this.orientation.Y < -3.14)
            {
                this.orientation.Y += 6.28f;
            }

        }

        /// <summary>
        /// Each active player mine within 1000 units adds a push of length maxSpeed away from it.
        /// The urgency and distance factor is removed by Normalize.
        /// </summary>
        private Steering AvoidMines(Player[] players)
        {
            Steering steering = new Steering();

            Vector2 newVelocity = new Vector2(0, 0);
            float distance = 0;
            float adjustedVelo = 0;
            float avoidDistance = 1000.0f;
            float urgency = 0.9f;
            //Doing two foreach loops for every object could be expensive, but how many objects will we be potentially avoiding?
            foreach (Player player in players)
            {
                foreach (Mine mine in player.myShip.myMines)
                {
                    if (mine.isActive)
                    {
                        distance = Vector3.Distance(this.position, mine.position);
                        if (distance < avoidDistance)
                        {
                            adjustedVelo = urgency * distance * distance;
                            newVelocity.X = (this.position.X - mine.position.X);
                            newVelocity.Y = (this.position.Z - mine.position.Z);
                            newVelocity *= adjustedVelo;
                            newVelocity.Normalize();
                            newVelocity *= maxSpeed;
                            Steering mineRotation = rote(new Vector2(mine.position.X, mine.position.Z));
                            steering.velocity += newVelocity;
                            steering.rotation += mineRotation.rotation;
                        }
                    }
                }
            }

            return steering;
        }   

        /// <summary>
        /// Uses the first inactive ball, and fires nothing if all 10 are in flight. If
        /// sea.waterHeight equals the boss's water height, a ball launched 15 above falls 0.1 per
        /// update, lasting 150 updates and covering about 1500 units.
        /// </summary>
        public void FireCannonBall(Player opponent)
        {
            foreach (Projectile cannonball in enemyCannonBalls)
            {
                if (!cannonball.isActive)
                {
                    cannonball.isActive = true;
                    cannonball.position.X = position.X;
                    cannonball.position.Y = position.Y + 15; //Just above the water
                    cannonball.position.Z = position.Z;

                    //Set cannonball velocity and orientation
                    Vector2 v = new Vector2(((opponent.myShip.position.X) - position.X), (opponent.myShip.position.Z - position.Z));
                    v.Normalize();

                    cannonball.orientation.Y = (float)Math.Atan2(v.Y, v.X);
            

                    cannonball.velocity.X = v.X * 10;
                    cannonball.velocity.Y = -0.1f;
                    cannonball.velocity.Z = v.Y * 10;

                    break;
                }
            }

        }

        /// <summary>
        /// Aims at where the opponent will be after 32 updates at its current velocity. With a 0.2
        /// drop the ball lasts about 75 updates, roughly 750 units.
        /// </summary>
        public void FirePredictCannonBall(Player opponent)
        {
            Vector2 OpponentsPos = new Vector2(0, 0);
            foreach (Projectile cannonball in enemyCannonBalls)
            {
                if (!cannonball.isActive)
                {
                    cannonball.isActive = true;
                    cannonball.position.X = position.X;
                    cannonball.position.Y = position.Y + 15; //Just above the water
                    cannonball.position.Z = position.Z;

                    //Set cannonball velocity and orientation
                    OpponentsPos.X = opponent.myShip.position.X + (32 * opponent.myShip.velocity.X);
                    OpponentsPos.Y = opponent.myShip.position.Z + (32 * opponent.myShip.velocity.Z);
                    Vector2 v = new Vector2((OpponentsPos.X) - position.X, (OpponentsPos.Y - position.Z));
                    v.Normalize();

                    cannonball.orientation.Y = (float)Math.Atan2(v.Y, v.X);

                    cannonball.velocity.X = v.X * 10;
                    cannonball.velocity.Y = -0.2f;
                    cannonball.velocity.Z = v.Y * 10;

                    break;
                }
            }

        }
        /// <summary>
        /// Places at most one mine per call. A mine is placed only while the Mines count is
        /// positive and no active mine lies within 300 units in XZ. With no active mines, lowest
        /// stays 100000 and a mine is placed.
        /// </summary>
        private void dropMine()
        {
            //Check if nearby mines are too close
            float lowest = 100000.0f;
            float distance = 0.0f;
            foreach (Mine mine in myMines)
            {
                //If the mine at that index is not active
                if (!mine.isActive & Mines > 0)
                {
                    //foreach mine check active against this mine
                    foreach (Mine mineTest in myMines)
                    {
                        if (mineTest.isActive)
                        {
                            distance = Vector2.Distance(new Vector2(mineTest.position.X, mineTest.position.Z), new Vector2(this.position.X, this.position.Z));
                            if (distance < lowest)
                            {
                                lowest = distance;
                            }
                        }                           
                    }
                    if (lowest > 300)
                    {
                        mine.isActive = true;
                        Mines--;
                        //Set the mine to the ship's position.
                        mine.position.X = position.X;
                        mine.position.Y = position.Y;
                        mine.position.Z = position.Z;

                        // The float timer restarts because the slot may be a reused mine.
                        mine.timeAlive = TimeSpan.Zero;

                        //If we've set it to active break, no need to keep placing a mine.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the first inactive slot, ignoring the Mines count and spacing. The mine falls 0.2
        /// per update from 15 above until updateMyMines clamps it to the water, about 75 updates
        /// and 750 units out.
        /// </summary>
        public void FireWaterMine(Player opponent)
        {
            foreach (Mine mine in myMines)
            {
                //If the mine at that index is not active.
                if (!mine.isActive)
                {
                    mine.isActive = true;
                    mine.timeAlive = TimeSpan.Zero;

                    //Set the mine X = to ship X position. Y = To just above the water.
                    mine.position.X = position.X;
                    mine.position.Y = position.Y + 15; //Just above the water
                    mine.position.Z = position.Z;

                    //Set mine velocity and orientation
                    Vector2 v = new Vector2(((opponent.myShip.position.X) - position.X), (opponent.myShip.position.Z - position.Z));
                    v.Normalize();

                    mine.orientation.Y = (float)Math.Atan2(v.Y, v.X);
                    mine.velocity.X = v.X * 10;
                    mine.velocity.Y = -0.2f;
                    mine.velocity.Z = v.Y * 10;

                    //If we've set it to active break, no need to keep placing a mine.
                    break;
                }
            }
        }

        private void updateMyMines(GameTime gameTime, Player[] players, ParticleSystem Explosion, ScreenManager screenManager, Terrain myTerrain)
        {
            foreach (Mine mine in myMines)
            {
                //Update the position for every mine

                if (mine.isActive)
                {
                    // A sinking mine only moves down and no longer hits players.
                    if (mine.isSinking)
                    {
                        mine.mineSink(myTerrain);
                    }
                    else
                    {
                        mine.position.X += mine.velocity.X;
                        mine.position.Y += mine.velocity.Y;
                        mine.position.Z += mine.velocity.Z;

                        mine.boundingSphere.Center = mine.position;

                        //Stop where it hits the water
                        if (mine.position.Y < myWaterHeight)
                        {
                            mine.velocity = new Vector3(0, 0, 0);
                            mine.position.Y = myWaterHeight;
                        }

                        //Check against every player
                        foreach (Player player in players)
                        {

                            //Check if player is alive, and then check bounding boxes of the mine and the player
                            if (player.myShip.isActive && !player.isSinking && player.myBoundingSphere.Intersects(mine.boundingSphere))
                            {
                                //Do take damage and play collision noise
                                screenManager.soundBank.PlayCue("CannonExplosion");
                                // Each hit deals 50 damage and deactivates the mine.
                                screenManager.gameRumble.rumble(player.myControllerIndex, hunterRumbleTime);
                                mine.isActive = false;
                                player.myShip.myHealth -= 50;
                                //Adds explosion particles at the player's position.
                                Explosion.AddParticle(player.myShip.position, Vector3.Zero);
                            }                            
                        }

                        mine.timeAlive = mine.timeAlive.Add(gameTime.ElapsedGameTime);
                        // After the float time the mine starts sinking, and mineSink sets
                        // isSinking so later updates take the sinking branch.
                        if (mine.timeAlive.Seconds > mine.myFloatTime)
                        {
                            mine.mineSink(myTerrain);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Go through every enemy cannon ball in the array to see if it is active,
        /// if it is it shifts its position and bounding sphere, then checks it against the players.
        /// Cannon balls that fall below the water are deactivated.
        /// </summary>
        public void UpdateCannonBalls(ScreenManager ScreenManager, Player[] opponents, Water sea)
        {
            // Each hit deals 15 damage and deactivates the ball.
            foreach (Projectile cannonball in enemyCannonBalls)
            {
                if (cannonball.isActive)
                {
                    cannonball.position.X += cannonball.velocity.X;
                    cannonball.position.Y += cannonball.velocity.Y;
                    cannonball.position.Z += cannonball.velocity.Z;

                    cannonball.boundingSphere.Center = cannonball.position;

                    //Check against every player
                    foreach (Player player in opponents)
                    {

                        //Check if player is alive, and then check bounding boxes of the cannonball and the player
                        if (player.myShip.isActive && !player.isSinking && cannonball.boundingSphere.Intersects(player.myBoundingSphere))
                        {
                            //Do take damage and play collision noise
                            cannonball.isActive = false;
                            player.myShip.myHealth -= 15;
                            ScreenManager.soundBank.PlayCue("wood");
                            ScreenManager.gameRumble.rumble(player.myControllerIndex, hunterRumbleTime);
                        }
                    }

                    //Check if the cannonball is in the water.
                    if (cannonball.position.Y < sea.waterHeight)
                    {
                        cannonball.isActive = false;
                    }

                }
            }
        }

        private void respawn()
        {
            health = 100;
            orientation = Vector3.Zero;
            position = mySpawn;
            isActive = true;
            isSinking = false;
            velocity = new Vector3(0.00001f, 0, 0);
        }

        /// <summary>
        /// Each call lowers the hull 0.2. It ends 300 below the water, after 1500 calls from spawn.
        /// </summary>
        private void sink()
        {
            orientation += new Vector3(-0.000500f, 0, -0.000300f);

            isSinking = true;
            
           velocity = new Vector3(0, -0.2f, 0);
            
            this.position.Y += velocity.Y;
            

            if (position.Y < myWaterHeight - 300)
            {
                isSinking = false;
                myLives--;

                if (myLives > 0)
                    respawn();
                else
                {
                    //If the ship has no lives left, it can not respawn.
                    noLives = true;
                    //If noLives we no longer draw this boat.
                    this.isActive = false;
                }
            }
        }

        /// <summary>
        /// Same turning rule as the merchant, but limited to about 0.105 rad per update. It wraps
        /// with 3.14 and 6.28 instead of π and 2π.
        /// </summary>
        private Steering rote(Vector2 target)
        {
            Steering rotates = new Steering();

            //Physics
            float MaxRotation = 0.10471976f;
            float stopRotation = 0.09817477f;
            float targetSlowRadius = 1;
            float ratio = 1.0f;
            float angleToRot = 0.0f;
            float rotationSize = 0.0f;
            float targetRotation = 0.0f;
            float absRotation = 0.0f;
            //Get direction to target
            targetRotation = (float)Math.Atan2((target.X - this.position.X), (target.Y - this.position.Z));
            angleToRot = targetRotation - orientation.Y;
            //Ensure is on the correct relative axis.
            if (angleToRot > 3.14)
            {
                angleToRot -= 6.28f;
            }
            else if (angleToRot < -3.14)
            {
                angleToRot += 6.28f;
            }
            
            //Stop shaking rotating, and going faster than linear oritentaion. Ensuring a smooth rotation and approach.
            absRotation = Math.Abs(angleToRot);
            //If within stopping radius, cancel the current rotation.
            if (absRotation < stopRotation)
            {
                rotates.rotation = -this.Yrotation;
                return rotates;
            }
            //If outside of radius, use the maximum rotation.
            if (absRotation > targetSlowRadius)
            {
                rotationSize = MaxRotation;
            }
            else
            {
                rotationSize = MaxRotation * Math.Abs(angleToRot) /targetSlowRadius;
            }

            rotationSize *= angleToRot / absRotation;
            rotates.rotation = rotationSize - this.Yrotation;
            rotates.rotation /= ratio;

            float angularrotation = Math.Abs(rotates.rotation);
            if(angularrotation > MaxRotation)
            {
                rotates.rotation /= angularrotation;
                rotates.rotation *= MaxRotation;
            }
            return rotates;
        }
        #endregion
    }
}
