/*
 * Drives an enemy galleon whose aggression follows its health. UpdateHunter runs each frame: it
 * advances the attack and regeneration timers, then either sinks the ship or, by enrageLevel,
 * finds the nearest active player and calls Attack if that player is in reach. Attack blends Seek
 * toward the player with AvoidCollision away from other hunters, checks the heightmap before
 * moving, and fires from a fixed cannonball pool that UpdateCannonBalls moves and tests against
 * players. rote turns a target point into a capped change of Yrotation, the turn rate added to
 * orientation.Y. enrageLevel is recomputed after the AI step, so a new level acts on the next
 * update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;



namespace Solrizo
{
    class EnrageHunter : Enemy
    {
        /// <summary>
        /// Starts at 100 and regenerates 3 points per regeneration tick, up to 100. At zero or
        /// below the ship sinks, and the value also picks enrageLevel.
        /// </summary>
        public int health = 100;
        /// <summary>
        /// myLives starts at 1 and is only decreased, so the first full sink ends in deactivation.
        /// enemyMaxCannonBalls sizes the cannonball pool and so caps how many shots can be in
        /// flight at once.
        /// </summary>
        private int myLives = 1, enemyMaxCannonBalls = 10;
        /// <summary>
        /// Replaced by 2.0 in the constructor. Steering velocities are scaled to this length, so it
        /// is the distance moved per update.
        /// </summary>
        private float maxSpeed = 1.0f;
        /// <summary>
        /// Copy of the spawn point, already set to water height, that respawn returns the ship to.
        /// </summary>
        Vector3 mySpawn = new Vector3();
        /// <summary>
        /// Scratch position for the look-ahead in Attack: where the next step would land, tested
        /// against the heightmap before the ship moves.
        /// </summary>
        public Vector3 newPosition = Vector3.Zero;
        /// <summary>
        /// Attack fires only once this exceeds 750 ms, then resets it to zero.
        /// </summary>
        TimeSpan timeSinceLastAttack = TimeSpan.Zero;
        /// <summary>
        /// Duration passed to the controller rumble for each hit on a player.
        /// </summary>
        TimeSpan hunterRumbleTime = TimeSpan.FromMilliseconds(750.0f);
        /// <summary>
        /// Reset only when regeneration runs, so it keeps growing while the ship sinks.
        /// </summary>
        TimeSpan timeSinceHealthUpdate = TimeSpan.Zero;

        /// <summary>
        /// Set by sink. While it is true, UpdateHunter skips the AI and keeps sinking.
        /// </summary>
        public bool isSinking;
        /// <summary>
        /// 0 idles, 1 attacks within 2000 units, 2 within 4000, and 3 at any distance. The level
        /// also sets the damage each hit deals.
        /// </summary>
        public int enrageLevel;

        public EnrageHunter(ContentManager content, Vector3 mySpawnLoc, int waterheight)
        {
            // Load the ship model from the ContentManager.
            model = content.Load<Model>("Models\\HeavyGalleon");
            // Forces the spawn point onto the water surface before it is stored as both the
            // current position and the respawn point.
            mySpawnLoc.Y = waterheight;
            position = mySpawnLoc;
            mySpawn = mySpawnLoc;
            scale = 10f;
            orientation = new Vector3(0, 0, 0);
            maxSpeed = 2.0f;
            booty = 2000;
            health = 100;
            isActive = true;
            enrageLevel = 0;
            // Set the radius of the ship's bounding sphere, used for collisions.
            myBoundingSphere = model.Meshes[0].BoundingSphere;

            // Merges every mesh's sphere into the first one. Only the radius is then scaled,
            // because the center is overwritten with position on each update.
            foreach (ModelMesh mesh in model.Meshes)
            {
                myBoundingSphere = BoundingSphere.CreateMerged(myBoundingSphere, mesh.BoundingSphere);
            }

            myBoundingSphere.Radius *= scale;
            
            myWaterHeight = waterheight;
            position.Y = myWaterHeight;

            // The pool is allocated once; FireCannonBall reuses inactive entries instead of
            // allocating new ones.
            enemyCannonBalls = new Projectile[enemyMaxCannonBalls];

            for (int i = 0; i < enemyMaxCannonBalls; i++)
            {
                enemyCannonBalls[i] = new Projectile(content);
                enemyCannonBalls[i].model = content.Load<Model>("Models\\1Ball");
                enemyCannonBalls[i].orientation = new Vector3(0, 0, 0);
                // Balls start inactive, so they are neither moved nor tested against players until
                // fired.
                enemyCannonBalls[i].isActive = false;
            }
        }

        public void UpdateHunter(ScreenManager ScreenManager, Player[] opponents, Water sea, GameTime gameTime, HeightMapInfo heightMapInfo, Hunter[] hunters)
        {
            // Both timers advance before anything else, so time keeps counting even while the ship
            // is sinking.
            timeSinceHealthUpdate = timeSinceHealthUpdate.Add(gameTime.ElapsedGameTime);
            timeSinceLastAttack = timeSinceLastAttack.Add(gameTime.ElapsedGameTime);

            if (health <= 0)
            {
                // Starting the sink here sets isSinking, so the branch below calls sink a second
                // time on this same frame.
                sink();
            }
            // begin enemy AI
            if (isSinking)
            {
                sink();
            }
            else
            {

                if (enrageLevel == 1)
                {
                    // Starts from the first active player. Index 0 is kept when no player is
                    // active, and then closestDis stays at float.MaxValue, out of every range.
                    int closestID = 0;
                    for (int i1 = 0; i1 < opponents.Length; i1++)
                    {
                        if (opponents[i1].myShip.isActive)
                        {
                            closestID = i1;
                            break;
                        }
                    }
                    float closestDis = float.MaxValue;
                    Vector2 enemyPos = new Vector2(position.X, position.Z);
                    Vector2 playerPos = new Vector2(0, 0);
                    // For the first active index, j equals closestID and seeds closestDis; later
                    // active players replace it only when nearer. Example: player 0 inactive,
                    // player 1 at 800 and player 2 at 300 give closestID 1 with closestDis 800,
                    // then closestID 2 with closestDis 300.
                    for (int j = 0; j < opponents.Length; j++)
                    {
                        if (opponents[j].myShip.isActive)
                        {
                            playerPos = new Vector2(opponents[j].myShip.position.X, opponents[j].myShip.position.Z);
                            float dis = Vector2.Distance(enemyPos,playerPos);
                            if (j > closestID)
                            {
                                if (dis < closestDis)
                                {
                                    closestID = j;
                                    closestDis = dis;
                                }
                            }
                            else
                            {
                                closestDis = dis;
                            }
                        }
                    }
                    // Level 1 engages only inside 2000 units; a farther player leaves the ship
                    // where it is.
                    if (closestDis < 2000)
                    {
                        Attack(gameTime, opponents[closestID], heightMapInfo, hunters);
                    }
                }

                if (enrageLevel == 2)
                {
                    // Same nearest-player search as level 1, with the reach doubled to 4000.
                    int closestID = 0;
                    for (int i1 = 0; i1 < opponents.Length; i1++)
                    {
                        if (opponents[i1].myShip.isActive)
                        {
                            closestID = i1;
                            break;
                        }
                    }
                    float closestDis = float.MaxValue;
                    Vector2 enemyPos = new Vector2(position.X, position.Z);
                    Vector2 playerPos = new Vector2(0, 0);
                    for (int j = 0; j < opponents.Length; j++)
                    {
                        if (opponents[j].myShip.isActive)
                        {
                            playerPos = new Vector2(opponents[j].myShip.position.X, opponents[j].myShip.position.Z);
                            float dis = Vector2.Distance(enemyPos, playerPos);
                            if (j > closestID)
                            {
                                if (dis < closestDis)
                                {
                                    closestID = j;
                                    closestDis = dis;
                                }
                            }
                            else
                            {
                                closestDis = dis;
                            }
                        }
                    }
                    if (closestDis < 4000)
                    {
                        Attack(gameTime, opponents[closestID], heightMapInfo, hunters);
                    }
                    
                }

                if (enrageLevel == 3)
                {
                    int closestID = 0;
                    for (int i1 = 0; i1 < opponents.Length; i1++)
                    {
                        if (opponents[i1].myShip.isActive)
                        {
                            closestID = i1;
                            break;
                        }
                    }
                    float closestDis = float.MaxValue;
                    Vector2 enemyPos = new Vector2(position.X, position.Z);
                    Vector2 playerPos = new Vector2(0, 0);
                    for (int j = 0; j < opponents.Length; j++)
                    {
                        if (opponents[j].myShip.isActive)
                        {
                            playerPos = new Vector2(opponents[j].myShip.position.X, opponents[j].myShip.position.Z);
                            float dis = Vector2.Distance(enemyPos, playerPos);
                            if (j > closestID)
                            {
                                if (dis < closestDis)
                                {
                                    closestID = j;
                                    closestDis = dis;
                                }
                            }
                            else
                            {
                                closestDis = dis;
                            }
                        }
                    }
                    // Level 3 attacks with no range limit, once some player's ship is active.
                    if (closestDis < float.MaxValue)
                        Attack(gameTime, opponents[closestID], heightMapInfo, hunters);
                }
            }
            // end enemy AI

            // Update position of Cannonballs and check for collisions with player.
            UpdateCannonBalls(ScreenManager, opponents, sea);
            // update Health
            if (timeSinceHealthUpdate.Seconds > 5 && isSinking != true)
            {
                // TimeSpan.Seconds is the whole-seconds part, so regeneration runs once at least 6
                // seconds have built up: 3 points per 6 s, clamped to 100 just below.
                health += 3;
                if (health > 100)
                {
                    health = 100;
                }
                timeSinceHealthUpdate = TimeSpan.Zero;
            }
            // update enrage levels
            if (health > 25 && health < 50)
            {
                // Health is an int, so the bands are 26–49 for level 2, 51–89 for level 1, 96 and
                // up for level 0, and 24 and below for level 3. Exactly 25, 50 and 90–95 match no
                // band and keep the previous level. Example: falling from 100 to 60 gives 1, and
                // regenerating back to 93 keeps 1 until health reaches 96.
                enrageLevel = 2;
            }
            if (health > 50 & health < 90)
            {
                enrageLevel = 1;
            }
            if (health > 95)
            {
                enrageLevel = 0;
            }
            if (health < 25)
            {
                enrageLevel = 3;
            }
            // Update bounding sphere position.
            myBoundingSphere.Center = position;

        }

        /// <summary>
        /// Returns a velocity of length maxSpeed pointing from this ship to Target in the XZ plane,
        /// plus a rote turn toward the opponent. When Target sits at the ship's XZ position, both
        /// stay zero.
        /// </summary>
        Steering Seek(Vector3 Target, Player opponent)
        {
            Steering S = new Steering();
            // Seek the Target.
            // First get the difference vector
            S.velocity.X = (Target.X - position.X);
            // Steering.velocity.Y carries the Z component; callers add it to position.Z.
            S.velocity.Y = (Target.Z - position.Z);

            if (S.velocity.Length() > 0)
            {
                S.velocity.Normalize();
                S.velocity *= maxSpeed;
                Steering rotationSteering = rote(new Vector2(opponent.myShip.position.X, opponent.myShip.position.Z));
                S.rotation = rotationSteering.rotation;
            }

            return S;
        }

        /// <summary>
        /// Under 500 units the ship fires at most once per 750 ms. Under 300 units it holds still
        /// and only turns; otherwise it moves one maxSpeed step.
        /// </summary>
        public void Attack(GameTime gameTime, Player opponent, HeightMapInfo heightMapInfo, Hunter[] hunters)
        {
            // If BossHunter is in attacker mode
            Steering LS = new Steering();    //  Seek force
            Steering RS = new Steering();  //  Pursue/Rotate force
            Steering AvS = new Steering();    //  Avoide collision 

            // The blend is renormalized below, so only the 0.8 to 0.2 ratio matters. Example: seek
            // (2,0) and avoidance (0,2) give (1.6,0.4), which normalizes and scales to about
            // (1.94,0.49).
            float w1 = 0.8f;   //  Seek weight
            float w2 = 0.2f;   //  Avoide collision weight
            Vector2 hunterPos = new Vector2(position.X, position.Z);
            Vector2 targetPos = new Vector2(opponent.myShip.position.X, opponent.myShip.position.Z);
            float dis = Vector2.Distance(hunterPos, targetPos);
            // pursue
            if (dis < 500 && timeSinceLastAttack.TotalMilliseconds > 750)
            {
                FireCannonBall(opponent);
                timeSinceLastAttack = TimeSpan.Zero;
            }
            if (dis < 300)
            {
                // Inside 300 units the seek velocity is discarded and LS stays zero horizontally;
                // only the seek turn is kept.
                Vector3 Target = new Vector3(opponent.myShip.position.X, opponent.myShip.position.Y, opponent.myShip.position.Z);
                RS = Seek(Target, opponent);
                LS.rotation = RS.rotation;
                LS.velocity.X = 0;
                LS.velocity.Y = 0;
                position.X += LS.velocity.X;
                // The inherited velocity.Y is set in this class only by sink (-0.2) and respawn
                // (0).
                position.Y += velocity.Y;
                position.Z += LS.velocity.Y;
                // The turn rate from the previous step is applied before this step's change, so
                // orientation lags Yrotation by one update.
                orientation.Y += Yrotation;
                Yrotation += LS.rotation;
            }
            else
            {
                Vector3 Target = new Vector3(opponent.myShip.position.X, opponent.myShip.position.Y, opponent.myShip.position.Z);
                RS = Seek(Target, opponent);
                Steering ST = new Steering();
                Steering rotationSteering = new Steering();
                // Sum of the pushes from the hunters within 400 units, or zero when there are
                // none.
                ST = AvoidCollision(position, hunters);
                LS.velocity  += w1 * RS.velocity;
                LS.rotation  += w1 * RS.rotation;
                LS.velocity  += w2 * ST.velocity;
                LS.rotation  += w2 * ST.rotation;
                LS.velocity.Normalize();
                LS.velocity *= maxSpeed;
                // check to make sure player doesnt crash into side of the map
                newPosition.X = position.X + LS.velocity.X;
                newPosition.Y = position.Y;
                newPosition.Z = position.Z + LS.velocity.Y;
                // Water whose floor lies more than 50 below the surface lets the move stand;
                // anything shallower zeroes the velocity, so the ship only turns. A position off
                // the heightmap is moved without this check.
                if (heightMapInfo.IsOnHeightmap(newPosition))
                {
                    float newHeight;
                    heightMapInfo.GetHeight(newPosition, out newHeight);
                    if (newHeight < myWaterHeight - 50)
                    {
                        if (LS.velocity.Length() > 0)
                        {
                            rotationSteering = rote(new Vector2(opponent.myShip.position.X, opponent.myShip.position.Z));
                        }
                    }
                    else
                    {
                        
                        LS.velocity.X = 0;
                        LS.velocity.Y = 0;
                        rotationSteering = rote(new Vector2(opponent.myShip.position.X, opponent.myShip.position.Z));
                    }
                }
               
                orientation.Y += Yrotation;
                // Both the weighted seek and avoid turn and the rote turn toward the player are
                // added to the turn rate.
                Yrotation += rotationSteering.rotation + LS.rotation;
            }
            // Runs for both branches; in the close branch LS.velocity is zero, so only Y changes.
            position.X += LS.velocity.X;
            position.Y += velocity.Y;
            position.Z += LS.velocity.Y;

            // Keeps the heading near -π..π with one 2π correction per update, using 3.14 and 6.28
            // for π and 2π.
            if (orientation.Y > 3.14)
            {
                orientation.Y -= 6.28f;
            }
            else if (orientation.Y < -3.14)
            {
                orientation.Y += 6.28f;
            }
        }

        /// <summary>
        /// Sums, over every other active hunter within 400 units, a push of length maxSpeed
        /// directly away from it and a rote turn toward its position. Example: a hunter 200 units
        /// along +X gives avdistance 0.005·200·200 = 200 and a push of (-2,0).
        /// </summary>
        Steering AvoidCollision(Vector3 Position, Hunter[] hunters)
        {
            Steering AvS = new Steering();
            float avoideRad = 400.0f;
            float avoideWeight = 0.005f;
            float distance = 0.0f;
            float avdistance = 0.0f;
            Vector2 vector = new Vector2(0, 0);
            Steering rotationSteering;

            foreach (Hunter hunter in hunters)
            {
                // A hunter at exactly this ship's position is skipped, and so is one that has sunk
                // for good.
                if (hunter.position != position && hunter.isActive)
                {
                    distance = Vector3.Distance(position, hunter.position);
                    if (distance < avoideRad)
                    {
                        // Avoid is the maximum distance - the current distance times a weight
                        avdistance = avoideWeight * distance * distance;
                        // get the deference & vector of other ship and move in the opposite direction
                        vector.X = position.X - hunter.position.X;
                        vector.Y = position.Z - hunter.position.Z;
                        // change the vector legnth to the distance I dont want to get too close that I hit
                        vector *= avdistance;
                        // Normalize then adjust for speed
                        vector.Normalize();
                        vector *= maxSpeed;

                        // get the rotaion to slish out the way. 
                        rotationSteering = rote(new Vector2(hunter.position.X, hunter.position.Z));
                        // Add to the velocity
                        AvS.velocity += vector;
                        AvS.rotation += rotationSteering.rotation;
                    }
                }
            }
            return AvS;
        }

        /// <summary>
        /// Activates only the first inactive pooled ball; with all 10 in flight, the call fires
        /// nothing.
        /// </summary>
        public void FireCannonBall(Player opponent)
        {
            // Look for an inactive cannonball in the list.
            foreach (Projectile cannon in enemyCannonBalls)
            {
                // It has to not be active.
                if (!cannon.isActive)
                {

                    // Make it active.
                    cannon.isActive = true;

                    // Make it start at the front of the ship.
                    cannon.position.X = position.X;
                    // Starts the ball 15 units above the ship's center.
                    cannon.position.Y = position.Y + 15;
                    cannon.position.Z = position.Z;


                    Vector2 distance = new Vector2(opponent.myShip.position.X - position.X, opponent.myShip.position.Z - position.Z);
                    distance.Normalize();


                    // Heading of the shot in the XZ plane, from the normalized direction to the
                    // opponent.
                    cannon.orientation.Y = (float)Math.Atan2(distance.Y, distance.X);

                    // Give it a velocity in the direction it was facing.
                    cannon.velocity.X = distance.X * 10;
                    cannon.velocity.Y = -0.2f;
                    cannon.velocity.Z = distance.Y * 10;

                    // Exit the loop.  We don't want to fire all of the cannonballs at once!
                    break;
                }
            }
        }

        /// <summary>
        /// Advances each active ball by its velocity, tests it against every active, non-sinking
        /// player, then checks it against the sea surface.
        /// </summary>
        public void UpdateCannonBalls(ScreenManager ScreenManager, Player[] opponents, Water sea)
        {
            // Go through all of the cannonballs.
            foreach (Projectile cannon in enemyCannonBalls)
            {
                // Skip the inactive ones.
                if (cannon.isActive)
                {
                    // Move the cannonball.
                    cannon.position.X += cannon.velocity.X;
                    cannon.position.Y += cannon.velocity.Y;
                    cannon.position.Z += cannon.velocity.Z;

                    // Update the bounding sphere position.
                    cannon.boundingSphere.Center = cannon.position;

        
                    // Check for collision with an enemy.
                    foreach (Player opponent in opponents)
                    {
                        if (opponent.myShip.isActive && !opponent.isSinking)
                        {
                            bool hit = cannon.boundingSphere.Intersects(opponent.myBoundingSphere);

                            // if it did hit
                            if (hit)
                            {
                                // The cannonball goes away when the enemy is hit.
                                cannon.isActive = false;

                                // Keep score.

                                if (enrageLevel == 1)
                                {
                                    // Damage follows enrageLevel: 10 at level 1, 20 at level 2 and
                                    // 25 otherwise. The last case covers level 3 and balls still
                                    // in flight after the level drops to 0.
                                    opponent.myShip.myHealth -= 10;
                                }
                                else if (enrageLevel == 2)
                                {
                                    opponent.myShip.myHealth -= 20;
                                }
                                else
                                {
                                    opponent.myShip.myHealth -= 25;
                                }


                                // Rumbles the hit player's controller for hunterRumbleTime.
                                ScreenManager.gameRumble.rumble(opponent.myControllerIndex, hunterRumbleTime);
                            }
                        }
                    }

                }

                // Check for collision with the water.
                if (cannon.position.Y < sea.waterHeight)
                {
                    // The cannonball goes away when it hits the water.
                    cannon.isActive = false;
                }


            }
        }

        /// <summary>
        /// Restores full health at mySpawn with zeroed orientation, clears the sinking state and
        /// reactivates the ship.
        /// </summary>
        void respawn()
        {
            health = 100;

            orientation = Vector3.Zero;
            position = mySpawn;

            isActive = true;
            isSinking = false;
            velocity = new Vector3(0.00001f, 0, 0);
        }

        void sink()
        {
            // Each call tilts the ship slightly and lowers it 0.2. It spends a life once it is
            // more than 300 below the water height, which takes about 1500 calls.
            orientation += new Vector3(-0.0005f, 0, -0.0003f);
            isSinking = true;
            velocity = new Vector3(0, -0.2f, 0);
            position.Y += velocity.Y;

            if (position.Y < myWaterHeight - 300)
            {
                isSinking = false;
                myLives--;

                if (myLives > 0)
                {
                    respawn();
                }
                else
                {
                    // With no lives left the ship is flagged and deactivated instead of respawned.
                    noLives = true;
                    isActive = false;
                }

            }
        }

        /// <summary>
        /// Returns the change to Yrotation that turns the heading toward target, with the change
        /// capped at 6 degrees per call.
        /// </summary>
        Steering rote(Vector2 target)
        {
            Steering rotationSteering = new Steering();

            float maxRotaionSpeed = MathHelper.ToRadians(6);
            float minRotaionSpeed = MathHelper.ToRadians(5.625f);
            float slowRadSpeed = 1;
            float slowRad = 1;
            float targetRadSpeed = 0;

            float rotationAbs = 0;

            float steering = 0;

            float targetRad = 0;

            // Get vector to target
            targetRad = (float)Math.Atan2(target.X - position.X, target.Y - position.Z);

            // subtract current heading
            targetRadSpeed = targetRad - orientation.Y;

            // Convert to a heading between -Pi, Pi
            if (targetRadSpeed > 3.14)
            {
                targetRadSpeed -= 6.28f;
            }
            else if (targetRadSpeed < -3.14)
            {
                targetRadSpeed += 6.28f;
            }

            rotationAbs = Math.Abs(targetRadSpeed);

            // Within 5.625 degrees (about 0.098 rad) of the target, the result cancels Yrotation,
            // which stops the turn.
            if (rotationAbs < minRotaionSpeed)
            {
                rotationSteering.rotation = -Yrotation;
                return rotationSteering;
            }
            else if (rotationAbs > slowRad)
            {
                // Beyond slowRad (1 rad) the desired rate is the full 6 degrees (about 0.105 rad);
                // inside it the rate scales with the angle. Example: 0.5 rad off gives 0.105 × 0.5
                // ≈ 0.052 rad.
                steering = maxRotaionSpeed;
            }
            else
            {
                steering = maxRotaionSpeed * Math.Abs(targetRadSpeed) / slowRad;
            }

            // Restores the sign of the angle, so the turn goes the shorter way.
            steering *= targetRadSpeed / rotationAbs;

            // Desired rate minus the current Yrotation, so adding this to Yrotation sets the rate
            // to the desired value unless the clamp cuts it. Example: desired 0.105 with Yrotation
            // -0.05 gives 0.155, clamped to 0.105.
            rotationSteering.rotation = steering - Yrotation;

            // slowRadSpeed is 1, so this division leaves the value unchanged.
            rotationSteering.rotation /= slowRadSpeed;

            float angularAcceleration = Math.Abs(rotationSteering.rotation);

            if (angularAcceleration > maxRotaionSpeed)
            {
                rotationSteering.rotation /= angularAcceleration;
                rotationSteering.rotation *= maxRotaionSpeed;
            }
            return rotationSteering;
        }
    
    }
}
