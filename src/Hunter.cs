/*
 * Drives one enemy warship. Each UpdateHunter call picks the nearest active player; in range,
 * Attack steers toward it and fires cannonballs from a pool, and the balls in flight are then
 * moved and checked for hits. Steering blends a seek toward the player with AvoidCollision pushes
 * away from other hunters and bosses. rote turns the ship by changing the Yrotation turn rate,
 * which is added to orientation.Y every frame. At zero health, sink lowers the ship 300 units
 * under the water, then respawns it or deactivates it for good.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    class Hunter : Enemy
    {
        public bool isSinking = false;
        /// <summary>
        /// Overwritten to 2 in the constructor; every seek and avoidance velocity is scaled to this
        /// length, so it is the distance moved per update.
        /// </summary>
        float maxSpeed = 1;
        Vector3 mySpawn = new Vector3();
        int enemyMaxCannonBalls = 10;
        /// <summary>
        /// At zero or below UpdateHunter starts the sink; while afloat it regenerates 10 at a time
        /// up to a cap of 100.
        /// </summary>
        public int health = 100;
        /// <summary>
        /// sink spends one per full descent; starting at 1, the first complete sink leaves the ship
        /// with no lives and inactive.
        /// </summary>
        private int myLives = 1;
        public Vector3 newPosition = Vector3.Zero;
        /// <summary>
        /// Attack fires only once this passes 750 ms, and resets it after each shot.
        /// </summary>
        private TimeSpan timeSinceLastAttack = TimeSpan.Zero;
        private TimeSpan hunterRumbleTime = TimeSpan.FromMilliseconds(750);
        private TimeSpan timeSinceHealthUpdate = TimeSpan.Zero;

        public Hunter(ContentManager content, Vector3 mySpawnLoc, int waterheight)
        {
            model = content.Load<Model>("Models\\ArmedMerchantShip");
            mySpawnLoc.Y = waterheight;
            position = mySpawnLoc;
            mySpawn = mySpawnLoc;
            scale = 5.0f;
            orientation = new Vector3(0, 0, 0);
            maxSpeed = 2f;
            booty = 2000;
            health = 100;
            this.isActive = true;
            

            // The mesh spheres are merged into one sphere around the whole model, and its radius
            // is scaled like the drawing; its model-space center is replaced by the ship position
            // every update.
            myBoundingSphere = model.Meshes[0].BoundingSphere;

            foreach (ModelMesh mesh in model.Meshes)
                myBoundingSphere = BoundingSphere.CreateMerged(myBoundingSphere, mesh.BoundingSphere);
            myBoundingSphere.Radius *= scale;

            myWaterHeight = waterheight;
            position.Y = myWaterHeight;


            // All projectiles are made up front and left inactive; FireCannonBall reuses the first
            // inactive one instead of allocating.
            enemyCannonBalls = new Projectile[enemyMaxCannonBalls];
            for (int i = 0; i < enemyMaxCannonBalls; i++)
            {
                enemyCannonBalls[i] = new Projectile(content);
                enemyCannonBalls[i].model = content.Load<Model>("Models\\1Ball");
                enemyCannonBalls[i].orientation = new Vector3(0, 0, 0);
                enemyCannonBalls[i].isActive = false;
            }
        }

        /// <summary>
        /// Runs once per frame: the timers grow, then the ship either sinks or chases the nearest
        /// active player, and in both cases the cannonballs already in flight keep moving and can
        /// still hit.
        /// </summary>
        public void UpdateHunter(ScreenManager ScreenManager, Player[] opponents, Water sea, GameTime gameTime, HeightMapInfo heightMapInfo, Hunter[] hunters, ArmadaBoss[] armadaBosses)
        {
            timeSinceHealthUpdate = timeSinceHealthUpdate.Add(gameTime.ElapsedGameTime);
            timeSinceLastAttack = timeSinceLastAttack.Add(gameTime.ElapsedGameTime);
            // sink sets isSinking, so on the frame health first reaches zero the next check calls
            // sink again and the ship drops twice that frame.
            if (health <= 0 && !isSinking)
            {
                sink();
            }
            if (isSinking)
            {
                sink();
            } // End if is sinking
            else
            {
                int closestOpponent = 0;
                for (int i = 0; i < opponents.Length; i++)
                {
                    if (opponents[i].myShip.isActive)
                    {
                        closestOpponent = i;
                        break;
                    }
                }
                // If no player is active, closestDistance stays at float.MaxValue, so the range
                // check below fails and nobody is attacked.
                float closestDistance = float.MaxValue;
                Vector2 shipPos = new Vector2(position.X, position.Z);
                Vector2 opponentPos = new Vector2(0, 0);
                for (int i = 0; i < opponents.Length; i++)
                {
                    if (opponents[i].myShip.isActive)
                    {
                        opponentPos = new Vector2(opponents[i].myShip.position.X, opponents[i].myShip.position.Z);
                        float curDistance = Vector2.Distance(shipPos, opponentPos);
                        // The first active player sets closestDistance; later players replace it
                        // only when strictly nearer. Example: players at 900 and 600 units give
                        // index 1 at 600.
                        if (i > closestOpponent)
                        {
                            if (curDistance < closestDistance)
                            {
                                closestOpponent = i;
                                closestDistance = curDistance;
                            }
                        }
                        else closestDistance = curDistance;
                    } // End if active
                } // End for
                if (closestDistance < 2000)
                {
                    Attack(gameTime, opponents[closestOpponent], heightMapInfo, hunters, armadaBosses);
                } // End if positions
            } // End else
            // check for collisions with projectiles.
            UpdateCannonBalls(ScreenManager, opponents, sea);

            // Seconds is the whole-second part of the TimeSpan, so health returns 10 at a time
            // from six seconds after the last reset, and only while afloat.
            if ((timeSinceHealthUpdate.Seconds > 5) && (!isSinking))
            {
                // Give the ship some health back after a short amount of time and if it's not sinking.
                health += 10;
                if (health > 100) health = 100;
                timeSinceHealthUpdate = TimeSpan.Zero;
            }

            myBoundingSphere.Center = position;
        } // End UpdateHunter()

        /// <summary>
        /// Returns a velocity of length maxSpeed toward the target in the XZ plane, with Z stored
        /// in velocity.Y, plus the rote turn toward the opponent; a target at the ship's exact
        /// position gives a zero Steering.
        /// </summary>
        Steering Seek(Vector3 Target, Player opponent)
        {
            Steering SeekRotation = new Steering();

            // Get the direction to our target:
            SeekRotation.velocity.X = Target.X - position.X;
            SeekRotation.velocity.Y = Target.Z - position.Z;

            // If the vehicle is not already at the target
            if (SeekRotation.velocity.Length() > 0)
            {
                // Set the desired velocity to go all out towards the target
                SeekRotation.velocity.Normalize();
                SeekRotation.velocity *= maxSpeed;
                Steering rotate = rote(new Vector2(opponent.myShip.position.X, opponent.myShip.position.Z));
                SeekRotation.rotation = rotate.rotation;
            }
            else
            {
                // Nothing to calculate, already at target
            }
            return SeekRotation;
        }

        /// <summary>
        /// Fires when the player is within 500 units; within 300 the ship holds still and only
        /// turns, otherwise it sails toward the player blended with avoidance.
        /// </summary>
        public void Attack(GameTime gameTime, Player opponent, HeightMapInfo heightMapInfo, Hunter[] hunters, ArmadaBoss[] armadaBosses)
        {
            Steering SeekRotation = new Steering();
            Steering rotation = new Steering();
            Steering finalrotation = new Steering();
            float w1 = 0.8f;
            float w2 = 0.2f;
            Vector2 shipPos = new Vector2(position.X, position.Z);
            Vector2 opponentPos = new Vector2(opponent.myShip.position.X, opponent.myShip.position.Z);
            float distance = Vector2.Distance(shipPos, opponentPos);
            // The whole elapsed time is compared. Together with the reset below, shots are spaced
            // by 0.75 s while the target stays in range.
            if ((distance < 500) && (timeSinceLastAttack.TotalMilliseconds > 750))
            {
                FireCannonBall(opponent);
                timeSinceLastAttack = TimeSpan.Zero;
            } // End if distance

            if (distance < 300)
            {
                Vector3 target = new Vector3(opponent.myShip.position.X, opponent.myShip.position.Y, opponent.myShip.position.Z);
                SeekRotation = Seek(target, opponent);
                rotation.rotation = SeekRotation.rotation;
                rotation.velocity.X = 0;
                rotation.velocity.Y = 0;

                position.X += rotation.velocity.X;
                position.Y += velocity.Y;
                position.Z += rotation.velocity.Y;

                // The heading advances by the current turn rate before the rate is changed, so
                // each rote result takes effect on the following frame.
                orientation.Y += Yrotation;

                Yrotation += rotation.rotation;
                // End setRotate
            } // End if distance
            else
            {
                Vector3 target = new Vector3(opponent.myShip.position.X, opponent.myShip.position.Y, opponent.myShip.position.Z);
                SeekRotation = Seek(target, opponent);
                Steering Collisionavoidance = new Steering();
                Steering currentrote = new Steering();
                Collisionavoidance = AvoidCollision(position, hunters, armadaBosses);

                rotation.velocity += w1 * SeekRotation.velocity;
                rotation.rotation += w1 * SeekRotation.rotation;

                rotation.velocity += w2 * Collisionavoidance.velocity;
                rotation.rotation += w2 * Collisionavoidance.rotation;

                // The blend is rescaled to maxSpeed, so with maxSpeed 2 the ship moves exactly 2
                // units per update whatever the weights.
                rotation.velocity.Normalize();
                rotation.velocity *= maxSpeed;
                newPosition.X = position.X + rotation.velocity.X;
                newPosition.Y = position.Y;
                newPosition.Z = position.Z + rotation.velocity.Y;
                if (heightMapInfo.IsOnHeightmap(newPosition))
                {
                    float newHeight;
                    heightMapInfo.GetHeight(newPosition, out newHeight);
                    // Terrain more than 50 below the water counts as deep enough to sail;
                    // otherwise the velocity is zeroed and the ship only turns. Off the heightmap
                    // no depth check is made and no extra turn is added.
                    if (newHeight < (myWaterHeight - 50))
                    {
                        if (rotation.velocity.Length() > 0)
                        {
                            currentrote = rote(new Vector2(opponent.myShip.position.X, opponent.myShip.position.Z));
                        }
                    }
                    else
                    {
                        rotation.velocity.X = 0;
                        rotation.velocity.Y = 0;
                        currentrote = rote(new Vector2(opponent.myShip.position.X, opponent.myShip.position.Z));
                    }
                }
                orientation.Y += Yrotation;
                Yrotation += currentrote.rotation + rotation.rotation;
            }


            // apply the velocity vector to the current position.
            // this moves the ship to its new position.
            position.X += rotation.velocity.X;
            position.Y += velocity.Y;
            position.Z += rotation.velocity.Y;
            // Wraps the heading back by one full turn, with 3.14 and 6.28 standing in for pi and
            // two pi.
            if (orientation.Y > 3.14)
            {
                orientation.Y -= 6.28f;
            }
            else if (orientation.Y < -3.14)
            {
                orientation.Y += 6.28f;
            }

        } // End of Attack()

        /// <summary>
        /// Sums a push of length maxSpeed away from each other active hunter within 400 units and
        /// each boss within 1200, plus the rote turn toward each of them; zero when nothing is
        /// near.
        /// </summary>
        private Steering AvoidCollision(Vector3 Position, Hunter[] hunters, ArmadaBoss[] armadaBosses)
        {
            Steering SeekRotation = new Steering();
            float avoidRadius = 400;
            float lambda = 0.005f;
            float distance = 0;
            float strength = 0;
            Vector2 AvoidVelocity = new Vector2(0, 0);
            Steering otherrotation;
            foreach (Hunter hunter in hunters)
            {
                // Skips any hunter at exactly this position, which includes this ship itself, and
                // any hunter that has sunk for good.
                if (hunter.position != position && hunter.isActive)
                {
                    distance = Vector3.Distance(position, hunter.position);
                    if (distance < avoidRadius)
                    {
                        // strength only scales the vector before Normalize sets its length to one.
                        // Example: a hunter 200 units away gives strength 200, then a push of
                        // length 2 straight away from it.
                        strength = lambda * distance * distance;
                        AvoidVelocity.X = position.X - hunter.position.X;
                        AvoidVelocity.Y = position.Z - hunter.position.Z;
                        AvoidVelocity *= strength;
                        AvoidVelocity.Normalize();
                        AvoidVelocity *= maxSpeed;

                        otherrotation = rote(new Vector2(hunter.position.X, hunter.position.Z));

                        SeekRotation.velocity += AvoidVelocity;
                        SeekRotation.rotation += otherrotation.rotation;
                    }
                }
            }

            // AvoidVelocity between enemy and bosses
            float bossRadius = 1200.0f;
            foreach (ArmadaBoss boss in armadaBosses) //I know I am using the same variables but they are each in their own set of brackets so I don't think they will affect each other.
            {
                distance = Vector3.Distance(position, boss.position);
                if (distance < bossRadius)
                {
                    strength = lambda * distance * distance;
                    AvoidVelocity.X = position.X - boss.position.X;
                    AvoidVelocity.Y = position.Z - boss.position.Z;
                    AvoidVelocity *= strength;
                    AvoidVelocity.Normalize();
                    AvoidVelocity *= maxSpeed;

                    Steering otherRotation = rote(new Vector2(boss.position.X, boss.position.Z));

                    SeekRotation.velocity += AvoidVelocity;
                    SeekRotation.rotation += otherRotation.rotation;
                }
            }
            return SeekRotation;
        }

        /// <summary>
        /// Launches the first inactive ball toward the player; with all ten in flight nothing is
        /// fired, though Attack still resets its timer.
        /// </summary>
        public void FireCannonBall(Player opponent)
        {
            foreach (Projectile cannonBall in enemyCannonBalls)
            {
                if (!cannonBall.isActive)
                {
                    cannonBall.isActive = true;


                    cannonBall.position.X = position.X;
                    cannonBall.position.Y = position.Y + 15;
                    cannonBall.position.Z = position.Z;


                    Vector2 heading = new Vector2(opponent.myShip.position.X - position.X, opponent.myShip.position.Z - position.Z);
                    heading.Normalize();

                    cannonBall.orientation.Y = (float)Math.Atan2(heading.Y, heading.X);

                    // Each update the ball moves 10 units horizontally and drops 0.2; fired 15
                    // above a ship at sea.waterHeight, it sinks below after about 75 updates,
                    // about 750 units out.
                    cannonBall.velocity.X = heading.X * 10;
                    cannonBall.velocity.Y = -0.2f;
                    cannonBall.velocity.Z = heading.Y * 10;
                    break;
                }
            } // End foreach
        } // End FireCannonBall()

        /// <summary>
        /// Moves each active ball, tests it against every active, non-sinking player's sphere, and
        /// on a hit retires it, takes 10 health from that ship, plays a sound and rumbles that
        /// player's controller.
        /// </summary>
        public void UpdateCannonBalls(ScreenManager ScreenManager, Player[] opponents, Water sea)
        {
            foreach (Projectile cannonBall in enemyCannonBalls)
            {
                if (cannonBall.isActive)
                {
                    cannonBall.position.X += cannonBall.velocity.X;
                    cannonBall.position.Y += cannonBall.velocity.Y;
                    cannonBall.position.Z += cannonBall.velocity.Z;

                    cannonBall.boundingSphere.Center = cannonBall.position;

                    foreach (Player opponent in opponents)
                    {
                        if (opponent.myShip.isActive && !opponent.isSinking)
                        {
                            if (cannonBall.boundingSphere.Intersects(opponent.myBoundingSphere))
                            {
                                cannonBall.isActive = false;
                                opponent.myShip.myHealth -= 10;

                                ScreenManager.soundBank.PlayCue("wood");
                                ScreenManager.gameRumble.rumble(opponent.myControllerIndex, hunterRumbleTime);
                            }
                        }
                    } // End foreach
                }
                // Runs for every pooled ball, active or not, and retires any that is below the
                // water height.
                if (cannonBall.position.Y < sea.waterHeight)
                {
                    cannonBall.isActive = false;
                }
            } // End foreach
        }

        /// <summary>
        /// Computes a change to the turn rate Yrotation that steers the heading toward a point in
        /// the XZ plane; the result never exceeds maxRot in size.
        /// </summary>
        private Steering rote(Vector2 target)
        {
            Steering SeekRotation = new Steering();
            float maxRot = 0.10471975511965977461542144610932f;
            float slowRadius = .0981747704247f;
            float targetRadius = 1;
            float lambda = 1;
            float rotationSize = 0;
            float rotationMagnitude = 0;
            float targetRotation = 0;
            float angle = 0;
            targetRotation = (float)Math.Atan2((target.X - position.X), (target.Y - position.Z));
            rotationSize = targetRotation - orientation.Y;
            // Wraps the heading error so the ship turns the short way; an error of 4 becomes about
            // -2.28.
            if (rotationSize > 3.14)
            {
                rotationSize -= 6.28f;
            }
            else if (rotationSize < -3.14)
            {
                rotationSize += 6.28f;
            }
            rotationMagnitude = Math.Abs(rotationSize);
            // Near the target heading the change equals -Yrotation, which brings the turn rate to
            // zero when it is added.
            if (rotationMagnitude < slowRadius)
            {
                SeekRotation.rotation = -Yrotation;
                return SeekRotation;
            }
            // Errors above one radian ask for the full maxRot rate; smaller ones scale down
            // linearly, so an error of 0.5 asks for about 0.052.
            if (rotationMagnitude > targetRadius)
            {
                angle = maxRot;
            }
            else
            {
                angle = maxRot * Math.Abs(rotationSize) / targetRadius;
            }
            // Restores the sign, then turns the desired rate into a change of the current rate.
            // Example: desired -0.1047 with Yrotation 0.05 gives -0.1547, clamped to -0.1047.
            angle *= rotationSize / rotationMagnitude;
            SeekRotation.rotation = angle - Yrotation;
            SeekRotation.rotation /= lambda;
            float abs = Math.Abs(SeekRotation.rotation);
            if (abs > maxRot)
            {
                SeekRotation.rotation /= abs;
                SeekRotation.rotation *= maxRot;
            }
            return SeekRotation;
        }

        /// <summary>
        /// Restores full health and the spawn pose, and zeroes velocity.Y so the Y steps in Attack
        /// no longer lower the ship.
        /// </summary>
        private void respawn()
        {
            health = 100;
            orientation = Vector3.Zero;
            position = mySpawn;
            this.isActive = true;
            this.isSinking = false;
            velocity = new Vector3(0.00001f, 0, 0);
        }

        /// <summary>
        /// Each call tilts the ship a little and lowers it 0.2 units, so reaching 300 units under
        /// the surface takes about 1500 calls.
        /// </summary>
        private void sink()
        {
            orientation += new Vector3(-0.0005f, 0, -0.0003f);
            isSinking = true;
            velocity = new Vector3(0, -0.2f, 0);
            position.Y += velocity.Y;
            // Spends a life at the depth limit; without lives left noLives is raised and isActive
            // cleared, which also removes the ship from other hunters' avoidance.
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
                    noLives = true;
                    this.isActive = false;
                }
            } // End if position less than water height - 300
        } // End sink()
    }
}
