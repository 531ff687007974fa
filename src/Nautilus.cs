/*
 * Runs a sea monster that waits below its spawn, rises under the nearest active player within 2000
 * units, pauses two seconds at the surface, then charges in a straight line at where that player
 * was when the charge began. Touching an active, non-sinking player sets that ship's health to
 * zero and sends the monster down. Straying over 2500 units from its spawn or from every player
 * also sends it down. sink descends to 300 units under the water, then respawn resets it to rise
 * again. The flags isUnder, attackBegun, trajectorySet and startedSinking carry this cycle across
 * frames.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    //Also Rotates with Arc-Tangent of Heading
    class Nautilus : Enemy
    {
        public bool isSinking = false;
        public int timesSunk = 0;
        /// <summary>
        /// Seek gives the charge path this length, so the monster moves 20 units per update while
        /// charging.
        /// </summary>
        float maxSpeed = 20f;
        /// <summary>
        /// True while submerged: the monster must rise before it may charge; set again when a sink
        /// ends.
        /// </summary>
        public bool isUnder = true;
        Vector3 mySpawn = new Vector3();
        public Vector3 newPosition = Vector3.Zero;
        TimeSpan timeSinceLastAttack = TimeSpan.Zero;
        public bool collision = false;
        /// <summary>
        /// Game time in seconds at surfacing; the charge waits until two seconds after it.
        /// </summary>
        private double timeToCharge = 0.0;
        public bool startedSinking = false;
        ParticleEmitter myEmitter;
        public bool attackBegun = false;
        /// <summary>
        /// Captured once per charge, so the monster heads for this fixed point even when the player
        /// moves.
        /// </summary>
        public Vector3 attackPoint = Vector3.Zero;
        public bool trajectorySet = false;
        public Steering attackPath;

        public Nautilus(ContentManager content, Vector3 mySpawnLoc, int waterheight, ParticleSystem dustSystem)
        {
            model = content.Load<Model>("Models\\Nautilus");
            position = mySpawnLoc;
            // mySpawn keeps this depth of 70 under the water, so every respawn starts the rise
            // from there.
            position.Y = waterheight - 70;
            mySpawn = position;
            scale = 10.0f;
            orientation = new Vector3(0, 0, 0);
            this.isActive = true;
            this.attackBegun = false;
            this.trajectorySet = false;
          


            myBoundingSphere = model.Meshes[0].BoundingSphere;

            foreach (ModelMesh mesh in model.Meshes)
                myBoundingSphere = BoundingSphere.CreateMerged(myBoundingSphere, mesh.BoundingSphere);
            myBoundingSphere.Radius *= scale;

            myWaterHeight = waterheight;
            velocity = new Vector3(0.00001f, 0, 0);
            myEmitter = new ParticleEmitter(dustSystem, 200, position);
        }

        public void UpdateNautilus(ScreenManager screenManager, Player[] opponents, Water sea, GameTime gameTime, HeightMapInfo heightMapInfo, Hunter[] hunters)
        {
            if (isSinking)
            {
                sink();
            } // End if is sinking
            else
            {
                timeSinceLastAttack = timeSinceLastAttack.Add(gameTime.ElapsedGameTime);
                int closestOpponent = 0;
                for (int i = 0; i < opponents.Length; i++)
                {
                    if (opponents[i].myShip.isActive)
                    {
                        closestOpponent = i;
                        break;
                    }
                }
                // Stays at float.MaxValue when no opponent is active, so the monster dives.
                float closestDistance = float.MaxValue;
                Vector2 shipPos = new Vector2(position.X, position.Z);
                Vector2 opponentPos = new Vector2(0, 0);
                for (int i = 0; i < opponents.Length; i++)
                {
                    if (opponents[i].myShip.isActive)
                    {
                        opponentPos = new Vector2(opponents[i].myShip.position.X, opponents[i].myShip.position.Z);
                        float curDistance = Vector2.Distance(shipPos, opponentPos);
                        if (i > closestOpponent)
                        {
                            if (curDistance < closestDistance)
                            {
                                closestOpponent = i;
                                closestDistance = curDistance;
                            } // End if distance is closer
                        } // End if i > closestOpponent
                        else closestDistance = curDistance;

                        // The sphere center follows the monster only while at least one player is
                        // active.
                        myBoundingSphere.Center = position;
                    } // End if opponent is active
                }// End for

                if (closestDistance < 2000)
                {
                    // The whole elapsed time is compared, so it waits until more than three
                    // seconds have passed since the last hit.
                    if (timeSinceLastAttack.TotalSeconds > 3)
                    {
                        if (isUnder)
                        {
                            myEmitter.Update(gameTime, position);
                            rise(screenManager, gameTime, opponents[closestOpponent]);
                        } // End if isUnder
                        else if (timeToCharge + 2.0 <= gameTime.TotalGameTime.TotalSeconds)
                        {
                            // Cleared by every sink path, so each new charge captures a fresh
                            // attack point.
                            if (!attackBegun)
                            {
                                attackPoint = opponents[closestOpponent].myShip.position;
                                attackBegun = true;
                            }
                            myEmitter.Update(gameTime, position);
                            Attack(gameTime, opponents[closestOpponent], attackPoint, heightMapInfo);
                        } // End if ready to charge
                    } // End if distance
                } // End if closest distance
                else if (closestDistance > 2500)
                {
                    // Between 2000 and 2500 units nothing changes. While nobody comes within 2500,
                    // the monster keeps diving to the depth limit, respawning and diving again,
                    // adding to timesSunk each pass.
                    startedSinking = true;
                    this.trajectorySet = false;
                    this.attackBegun = false;
                    sink();
                }
            } // End else
        } // End UpdateNautilus()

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
            }
            else
            {
                // Nothing to calculate, already at target
            }
            return SeekRotation;
        }

        /// <summary>
        /// Applies a collision hit, then moves the monster along the stored attackPath, pulling it
        /// back and down 2000 to 2500 units from spawn and sinking it beyond 2500.
        /// </summary>
        public void Attack(GameTime gameTime, Player opponent, Vector3 attackHere, HeightMapInfo heightMapInfo)
        {
            Steering SeekRotation = new Steering();
            Vector2 myLocation = new Vector2(position.X, position.Z);
            Vector2 attackPosition = new Vector2(attackHere.X, attackHere.Z);
            float distanceFromSpawn = Vector2.Distance(myLocation, new Vector2(mySpawn.X, mySpawn.Z));
           
            if (opponent.myShip.isActive && !opponent.isSinking)
            {
                if (myBoundingSphere.Intersects(opponent.myBoundingSphere))
                {
                    opponent.myShip.myHealth = 0;
                    timeSinceLastAttack = TimeSpan.Zero;

                    startedSinking = true;
                    this.trajectorySet = false;
                    this.attackBegun = false;
                    this.collision = true;
                    sink();
                } // End if colliding
            } // End if opponent active
            if (!opponent.isSinking)
            {
                // Back it up
                if (distanceFromSpawn > 2000 && distanceFromSpawn < 2500)
                {
                    // In this band the Z part of the path loses 2 per frame, the X part too while
                    // within 2100 of spawn, and a downward 0.15 submerges the monster.
                    if (distanceFromSpawn < 2100)
                    {
                        attackPath.velocity.X -= maxSpeed / 10;
                    }
                    attackPath.velocity.Y -= maxSpeed / 10;
                    velocity.Y = -0.15f;
                }

                if (distanceFromSpawn > 2500)
                {
                    startedSinking = true;
                    this.trajectorySet = false;
                    this.attackBegun = false;
                    sink();
                } // End if distance > 2500
                else if (!trajectorySet)
                {
                    // Computed once per charge, giving a straight line at maxSpeed toward
                    // attackHere.
                    attackPath = Seek(attackHere, opponent);
                    Steering avoidCollision = new Steering();
                    trajectorySet = true;
                }
                
                position.X += attackPath.velocity.X;
                position.Y += velocity.Y;
                position.Z += attackPath.velocity.Y;
                // Uses the same Atan2 of X over Z plus a quarter-turn offset as rise, so both
                // phases face the model the same way.
                orientation.Y = (float)(Math.Atan2(attackPath.velocity.X, attackPath.velocity.Y) + 1.57);
                
            }

        } // End of Attack()

        private void respawn()
        {
            orientation = Vector3.Zero;
            position = mySpawn;
            this.isActive = true;
            this.isSinking = false;
            this.isUnder = true;
            velocity = new Vector3(0, 0, 0); // x value high if you want him to start charging right away
        }

        /// <summary>
        /// Lifts the monster 0.25 per update while facing the player; from 70 under the water it
        /// surfaces after about 260 updates, plays the cue and records the time for the pause.
        /// </summary>
        private void rise(ScreenManager screenManager, GameTime gameTime, Player opponent)
        {
            velocity = new Vector3(0, 0.25f, 0);
            orientation.Y = (float)(Math.Atan2(opponent.myShip.position.X - position.X, opponent.myShip.position.Z - position.Z) + 1.57);
            position.Y += velocity.Y;
            if (position.Y > myWaterHeight - 5)
            {
                screenManager.soundBank.PlayCue("Monster_5");
                isUnder = false;
                velocity.Y = 0;
                timeToCharge = gameTime.TotalGameTime.TotalSeconds;
            }
        } // End rise()

        /// <summary>
        /// Moves by the whole velocity vector each call; past 300 under the water it stops and
        /// respawns submerged.
        /// </summary>
        private void sink()
        {
            isSinking = true;
            if (startedSinking)
            {
                velocity.Y = -0.25f;
                startedSinking = false;
                timesSunk++;
            } // End if startedSinking
            position += velocity;
            if (position.Y < myWaterHeight - 300)
            {
                velocity.Y = 0;
                this.isSinking = false;
                isUnder = true;
                respawn();
            }
        } // End sink()
    }
}
