using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace Solrizo
{
    /// <summary>
    /// Merchant ship. It flees players within 800 units while it is inside ±4500 on X and Z, and
    /// otherwise wanders. It refuses any move onto land or off the heightmap, and it slowly regains
    /// health.
    /// </summary>
    class WanderMerchant : Enemy
    {
        #region Fields
        private float maxSpeed = 1.5f;
        public bool isSinking;
        private int enemyMaxCannonBalls = 1;
        public int health = 100;
        private int myLives = 1;
        private Vector3 mySpawn = new Vector3();
        public Vector3 newPosition = Vector3.Zero;

        private Random randomWander;
        private bool hitLand = false;

        // Elapsed game time since the last health regeneration
        private TimeSpan timeSinceHealthUpdate = TimeSpan.Zero;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor, loads the merchant's model and sets its position, orientation,
        /// health, bounding sphere and cannon balls.
        /// </summary>
        /// <param name="content"></param>
        /// <param name="mySpawnLoc"></param>
        /// <param name="waterheight"></param>
        /// <param name="randomLocation"></param>
        public WanderMerchant(ContentManager content, Vector3 mySpawnLoc, int waterheight, Random randomLocation)
        {
            //Load the model and set other various variables.
            model = content.Load<Model>("Models\\FastMerchant");

            // The hull sits 25 units below the water height. sink() runs until it is 250 below, so
            // a sinking merchant drops 225 units.
            mySpawnLoc.Y = waterheight-25;
            position = mySpawnLoc;
            mySpawn = mySpawnLoc;
            scale = 10.0f;
            orientation = new Vector3(0, 5, 0);
            booty = 2000;
            health = 100;
            isActive = true;
            //Create the ship's bounding box for collisions
            myBoundingSphere = model.Meshes[0].BoundingSphere;

            foreach (ModelMesh mesh in model.Meshes)
            {
                myBoundingSphere = BoundingSphere.CreateMerged(myBoundingSphere, mesh.BoundingSphere);
            }
            // The radius is scaled by the model scale of 10, so a mesh sphere of radius 3 becomes
            // 30 world units.
            myBoundingSphere.Radius *= scale;
            
            //Store the waterheight so we know when to start selecting a new wander value.
            myWaterHeight = waterheight;

            //Random number for our wander updates
            randomWander = randomLocation;

            //Create the multiple cannon balls that are able to be fired.
            enemyCannonBalls = new Projectile[enemyMaxCannonBalls];
            for (int i = 0; i < enemyMaxCannonBalls; i++)
            {
                enemyCannonBalls[i] = new Projectile(content);
            }
        }

        #endregion

        #region Update
        /// <summary>
        /// Update the merchant: flee from nearby players, otherwise wander,
        /// stay off land and slowly regain health.
        /// </summary>
        public void UpdateWanderMerchant(Player[] opponents, Water sea, GameTime gameTime, HeightMapInfo heightMapInfo, Hunter[] hunters, WanderMerchant[] wanderMerchs, Terrain land)
        {
            timeSinceHealthUpdate = timeSinceHealthUpdate.Add(gameTime.ElapsedGameTime);
            
            //If our health runs out, sink ship.
            if (health <= 0)
            {
                sink();
            }

            //If we're sinking update sinking function.
            if (isSinking)
                sink();

            else
            {
                // noPlayerInRange stays true only when no player is close enough to flee from.
                // The first player in range sets it to false.
                bool noPlayerInRange = true;
                Steering totalSteering = new Steering();
                Steering fleePreferance = new Steering();
                Steering finalSteering = new Steering();
                float fleePrefWeight = 0.6f;
                foreach (Player opp in opponents)
                {
                    float EnDis = Vector3.Distance(opp.myShip.position, this.position);
                    // Flee vectors from every player in range are summed. Near the map edge,
                    // outside ±4500, the merchant keeps wandering instead of fleeing.
                    if (EnDis < 800 && Math.Abs(position.X) < 4500 && Math.Abs(position.Z) < 4500)
                    {
                        Steering flee = Flee(opp.myShip.position);
                        totalSteering.orientation += flee.orientation;
                        totalSteering.velocity += flee.velocity;
                        noPlayerInRange = false;
                    }
                }
                if (noPlayerInRange == true)
                {
                    // Wander replaces the summed steering only when nothing triggered fleeing.
                    totalSteering = Wander();
                }

                if (!noPlayerInRange)
                    fleePrefWeight = 0.9f;
                else
                    fleePrefWeight = 0.7f;

                fleePrefWeight = 1.0f;
                // Steering velocity is 2D, and its Y component carries world Z movement, as used
                // below.
                finalSteering.velocity.X = finalSteering.velocity.X + fleePrefWeight * totalSteering.velocity.X;
                finalSteering.velocity.Y = finalSteering.velocity.Y + fleePrefWeight * totalSteering.velocity.Y;
                finalSteering.rotation = finalSteering.rotation + fleePrefWeight * totalSteering.rotation;

                //Prepare new position for land check         
                newPosition.X = position.X + finalSteering.velocity.X;
                // Y is kept unchanged so that only the horizontal move is tested against the
                // terrain.
                newPosition.Y = position.Y;
                newPosition.Z = position.Z + finalSteering.velocity.Y;



                float LandRayHeight;



                // The move is cancelled when the terrain at the new spot is higher than 50 below
                // the water, or when the spot is off the heightmap. Both cases set hitLand so the
                // heading turns next. Example: with water height 100, terrain at 60 is above 50
                // and blocks the move.
                if (heightMapInfo.IsOnHeightmap(newPosition))
                {
                    heightMapInfo.GetHeight(newPosition, out LandRayHeight);


                    if (LandRayHeight > myWaterHeight - 50)
                    {
                        hitLand = true;

                        //dont move
                        finalSteering.velocity.X = 0;
                        finalSteering.velocity.Y = 0;
                    }
                }
                else
                {
                    hitLand = true;

                    finalSteering.velocity.X = 0;
                    finalSteering.velocity.Y = 0;
                }

                // This is applied after the land check, so a blocked move leaves the position
                // unchanged.
                this.position.X = this.position.X + finalSteering.velocity.X;
                this.position.Z = this.position.Z + finalSteering.velocity.Y;

                #region Calculate Y-Rotation and Set orientation and position

                if (!hitLand)
                {
                    // Orientation advances by the previous update's Yrotation before Yrotation
                    // takes the new steering rotation.
                    this.orientation.Y = this.orientation.Y + this.Yrotation;

                    Yrotation = Yrotation + finalSteering.rotation;
                    if (!noPlayerInRange)
                    {
                        // While fleeing, the heading snaps to the flee velocity. Atan2(X, Z)
                        // matches the Sin for X and Cos for Z convention in Wander.
                        // wanderOrientation follows, so wandering resumes from this heading.
                        orientation.Y = (float)Math.Atan2(finalSteering.velocity.X, finalSteering.velocity.Y);
                        wanderOrientation = orientation.Y;
                    }
                }
                else//Change orientation to land normal
                {

                    float landHeight = 0;



                    land.heightMapInfo.GetHeight(position, out landHeight);

                    //Orientation specifics for if on the edge of the map, i.e if X or Z position is greater than  map offset to limit maxX and minX 
                    if (Math.Abs(position.X) > 4900 || Math.Abs(position.Z) > 4900)
                    {
                        orientation.Y = orientation.Y + (float)Math.PI;
                        wanderOrientation = orientation.Y;
                    }
                    else
                    {
                        Vector3 landNormal = new Vector3();
                        land.heightMapInfo.GetNormal(position, out landNormal);
                        // The normal's horizontal part points toward lower ground, so the heading
                        // turns away from the slope. Atan2 of the absolute values gives an angle
                        // in [0, π/2].
                        float rotationAngle = (float)Math.Atan2(Math.Abs(landNormal.X), Math.Abs(landNormal.Z));



                        // These branches restore the signs so the result equals Atan2(N.X, N.Z).
                        // Example: N = (0.5, y, -0.5) gives π - π/4 = 3π/4.
                        if (landNormal.X >= 0 && landNormal.Z >= 0)
                        {
                            // A new vector also resets any X and Z tilt to zero.
                            orientation = new Vector3(0, rotationAngle, 0);
                        }
                        else if (landNormal.X >= 0 && landNormal.Z < 0) //quadrant 2
                        {
                            orientation = new Vector3(0, (float)Math.PI - rotationAngle, 0);
                        }
                        else if (landNormal.X < 0 && landNormal.Z < 0) //quadrant 3
                        {
                            orientation = new Vector3(0, -(float)Math.PI + rotationAngle, 0);
                        }
                        else  //Quadrant 4 
                        {
                            orientation = new Vector3(0, -rotationAngle, 0);
                        }

                        wanderOrientation = orientation.Y;
                    }
                    // hitLand is cleared so the next update starts unblocked.
                    hitLand = false;
                }

                #endregion

                myBoundingSphere.Center = this.position;

                // Once more than 5 whole seconds have built up, the ship gains 5 health, capped at
                // 100, and the timer restarts. A sinking ship does not regenerate.
                if (timeSinceHealthUpdate.Seconds > 5 && !isSinking)
                {
                    health += 5;
                    if (health > 100)
                    {
                        health = 100;
                    }

                    //Reset
                    timeSinceHealthUpdate = TimeSpan.Zero;
                }
            }
        }

        /// <summary>
        /// Returns the change to Yrotation that turns the ship toward the target. The change is
        /// limited to MaxRotation, about 0.393 rad per update.
        /// </summary>
        private Steering rote(Vector2 target)
        {
            Steering rotates = new Steering();

            //Physics
            float MaxRotation = 0.3926991f;
            float stopRotation = 0.09817477f;
            float targetSlowRadius = 1;
            float ratio = 1.0f;
            float angleToRot = 0.0f;
            float rotationSize = 0.0f;
            float targetRotation = 0.0f;
            float absRotation = 0.0f;
            //Get direction to target
            targetRotation = (float)Math.Atan2((target.X - this.position.X), (target.Y - this.position.Z));
            // The angle is wrapped into [-π, π] so the ship turns the short way. Example: target
            // 3.0 with orientation -3.0 gives 6.0, which wraps to about -0.283.
            angleToRot = targetRotation - orientation.Y;
            //Ensure is on the correct relative axis.
            if (angleToRot > Math.PI)
            {
                angleToRot -= MathHelper.TwoPi;
            }
            else if (angleToRot < -Math.PI)
            {
                angleToRot += MathHelper.TwoPi;
            }

            //Stop shaking rotating, and going faster than linear oritentaion. Ensuring a smooth rotation and approach.
            absRotation = Math.Abs(angleToRot);
            //If within stopping radius, cancel the current rotation.
            if (absRotation < stopRotation)
            {
                // Inside the stop angle, the returned change cancels Yrotation, so the turn rate
                // becomes zero once it is added.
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
                // Within 1 rad the desired rate scales linearly: 0.5 rad off gives 0.196.
                rotationSize = MaxRotation * Math.Abs(angleToRot) / targetSlowRadius;
            }

            // This restores the sign of the angle. absRotation is non-zero here because smaller
            // angles already returned above.
            rotationSize *= angleToRot / absRotation;
            rotates.rotation = rotationSize - this.Yrotation;
            rotates.rotation /= ratio;

            float angularrotation = Math.Abs(rotates.rotation);
            // Clamps the size of the change, not the resulting rate, to MaxRotation.
            if (angularrotation > MaxRotation)
            {
                rotates.rotation /= angularrotation;
                rotates.rotation *= MaxRotation;
            }
            return rotates;
        }

        /// <summary>
        /// Each call lowers the hull 0.2 and tilts it slightly. Setting isSinking keeps the update
        /// calling this until the hull passes 250 below the water, about 1125 calls from the spawn
        /// depth. With myLives at 1, the first sinking ends in noLives.
        /// </summary>
        private void sink()
        {
            orientation += new Vector3(-0.000500f, 0, -0.000300f);

            isSinking = true;

            velocity = new Vector3(0, -0.2f, 0);

            this.position.Y += velocity.Y;


            if (position.Y < myWaterHeight - 250)
            {
                isSinking = false;
                myLives--;

                if (myLives > 0)
                    respawn();
                else
                {
                    noLives = true;
                    this.isActive = false;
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
        /// The wander target is a point 100 units ahead of the bow plus a point on a radius-100
        /// circle at the wander heading. The heading jitters by up to ±0.05 rad per call.
        /// </summary>
        private Steering Wander()
        {
            float wanderOffset = 100;
            float wanderRadius = 100;
            float wanderRate = 0.05f;
            Steering returnSteering = new Steering();

            //Create a target in a smooth wander direction
            Vector3 StartPositionTarget = new Vector3(0, 50, 0);
            float NewWander = 0;
            //Check if outside 45 degrees of forward orientation.
            if (Math.Abs(wanderOrientation - this.orientation.Y) > MathHelper.PiOver4)
            {
                wanderOrientation = this.orientation.Y; 
            }
            //Actual wander
            NewWander = wanderOrientation;
            double r = (randomWander.NextDouble() * wanderRate); //less erratic paths with smaller number, r is a random number.
            // Next(0, 2) returns 0 or 1, a coin flip for the sign of the jitter.
            int RandNeg = randomWander.Next(0, 2);
            if (RandNeg == 0)
                r *= -1;
            NewWander += (float)r;
            wanderOrientation = NewWander;
            //------ Now that we've calculated the wanderOrientation and the new velocity either adjust or return 
            //       The new target. 

            //Calculate the center of a chasing circle object will take place
            // Its calculated using the offset and direction multiplied together.
            StartPositionTarget.X = this.position.X + wanderOffset * (float)Math.Sin((this.orientation.Y));
            // Sin for X and Cos for Z means a heading of 0 points along +Z.
            StartPositionTarget.Z = this.position.Z + wanderOffset * (float)Math.Cos((this.orientation.Y));


            //Calculate the actual wander target. Form off a smooth wander location directly infront of the boat if not adjusted
            StartPositionTarget.X += wanderRadius * (float)Math.Sin(NewWander);
            StartPositionTarget.Z += wanderRadius * (float)Math.Cos(NewWander);


            returnSteering = Seek(StartPositionTarget);

            this.wanderOrientation = NewWander;

            return returnSteering;
        }

        /// <summary>
        /// Return a steering based off seeking a target object.
        /// </summary>
        /// <param name="Target"></param>
        /// <returns>Steering</returns>
        private Steering Seek(Vector3 Target)
        {
            // When the target coincides with the position, velocity and rotation stay zero.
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
                Steering Looker = rote(new Vector2(Target.X, Target.Z));
                steering.rotation = Looker.rotation;
            }
            //Return our calculated velocity
            return steering;
        }

        /// <summary>
        /// Flee from a target.
        /// </summary>
        /// <param name="Target"></param>
        /// <returns>Steering</returns>
        private Steering Flee(Vector3 Target)
        {
            Steering steering = new Steering();

            //Get the velocity of how far away we should flee from the target.
            steering.velocity.X = this.position.X - Target.X;
            steering.velocity.Y = this.position.Z - Target.Z;
            //We want to go the opposite ways so normalize, and set it to our max speed
            steering.velocity.Normalize();
            steering.velocity *= maxSpeed;
            //Once we've calucalted the new velocity change the orientation to face it. 
            if (steering.velocity.Length() > 0)
            {
                steering.orientation = Math.Atan2(
                steering.velocity.X, steering.velocity.Y);
            }

            //Send back our calculated steering.
            return steering;
        }

        /// <summary>
        /// Each hunter within 400 units adds a push of length maxSpeed directly away from it. The
        /// distance-squared factor is removed by Normalize.
        /// </summary>
        private Steering AvoidCollision(Hunter[] hunters, WanderMerchant[] wanderMerchs)
        {
            Steering steering = new Steering();

            Vector2 newVelocity = new Vector2(0, 0);
            float distance = 0;
            float adjustedVelo = 0;
            float adjustedPoint = 0.005f;
            foreach (Hunter hunter in hunters)
            {
                distance = Vector3.Distance(this.position, hunter.position);
                if (distance < 400)
                {
                    adjustedVelo = adjustedPoint * distance * distance;
                    newVelocity.X = (this.position.X - hunter.position.X);
                    newVelocity.Y = (this.position.Z - hunter.position.Z);
                    newVelocity *= adjustedVelo;
                    newVelocity.Normalize();
                    newVelocity *= maxSpeed;
                    Steering hunterRotation = rote(new Vector2(hunter.position.X, hunter.position.Z));
                    steering.velocity += newVelocity;
                    steering.rotation += hunterRotation.rotation;
                }
            }

            return steering;
        }


        #endregion

    }
}
