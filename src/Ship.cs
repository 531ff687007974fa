using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace Solrizo
{
    class Ship : GameObject
    {
        ////Setup the ship.
        public Projectile[] sideCannonBalls;
        public Projectile[] frontCannonBalls;
        public Projectile[] backCannonBalls;
        public Mine[] myMines;


        //Setup the ship's velocity, acceleration and force vectors, and it's new position for floating.
        public Vector3 velocity = new Vector3 (0.1f, 0.0f, -0.1f);
        public Vector3 acceleration = Vector3.Zero;
        public Vector3 force = Vector3.Zero;
        public Vector3 newPosition = Vector3.Zero;
        public float mass = 1000.0f;
        public int myHealth = 100;
        TimeSpan timeSinceLandCollision = TimeSpan.Zero;
        //these timesSpans control the rumble used when hitting the land and different types of boats
        TimeSpan landRumble;
        TimeSpan landRumbleTime=TimeSpan.FromMilliseconds(500);
        TimeSpan hunterRumble;
        TimeSpan hunterRumbleTime=TimeSpan.FromMilliseconds(750);
        TimeSpan portRumble;
        TimeSpan portRumbleTime=TimeSpan.FromMilliseconds(900);
        TimeSpan merchRumble;
        TimeSpan merchRumbleTime=TimeSpan.FromMilliseconds(600);

        /*******
         * Let  the ship be moved.
         * @param gametime, the gametime currently being used by the object.
         */
        public void update(GameTime gameTime, ScreenManager screenManager, HeightMapInfo heightMapInfo, float waterHeight, PlayerIndex controllerIndex)
        {
            //Calculate how quickly the ship moves.
            float time = (float)(gameTime.ElapsedGameTime.Milliseconds);

            // This timer only ever grows here and is reset only after a land hit takes health, so
            // it limits how often grounding costs health.
            timeSinceLandCollision=timeSinceLandCollision.Add(gameTime.ElapsedGameTime);
            landRumble-=gameTime.ElapsedGameTime;
     

            //Set the vertical normal to be gravity.
            force.Y = 0;

            //Acceleration of ship depends on force exerted multiplied by mass
            //Water Resistance will always be 0.001 times the velocity
            //Time to catch up!
            acceleration = (force / mass) - (velocity * 0.001f);

            //Velocity is increasing at the speed multiplied by time.
            velocity = velocity + (acceleration * time);

            //No movement means no rotation, so assign a small value, fixes NaN errors.
            if (velocity.Length() == 0)
            {
                // Vector3.Normalize of a zero vector gives NaN, which would then spread into
                // orientation through Atan2.
                velocity = new Vector3(0.1f, 0f, 0.0f);
            }
            //Keep track of where the ship is going.
            newPosition = newPosition + (velocity * time);

            //Save the ship's forward orientation,
            //Based off where it's heading
            Vector3 norm = Vector3.Normalize(velocity);
            //Based off that forward orientation, calculate the angle it's moving in.

            float turn = (float)Math.Atan2(norm.X, norm.Z);
            
            //There's a natural drag as the ship turns relative to the force used to move the ship,
            //So Calculate it and position the ship according to the drag.
            float Tilt = Vector3.Dot( acceleration, Vector3.Forward);

            // Atan2(X, Z) gives the yaw about the Y axis for the current heading.
            orientation.Y = turn;
            // Roll is scaled from the forward part of the acceleration; the factor 200 only sets
            // how strongly it shows.
            orientation.Z = -Tilt * 200f;
            
            //The ship is on the map - it's not equal to -1.0f, so the ship will be able to
            //move forward.
            if (heightMapInfo.IsOnHeightmap(newPosition))
            {
                float height;
                heightMapInfo.GetHeight(newPosition, out height);
                //The ship will not be able to move through the land, though,
                //So if it hits land, it will bounce backwards instead, and the
                //ship will be grounded again. 
                //if the ship is too close to land, stop the ship.

                if (height < (waterHeight - 20f))
                {
                    //The ship keeps moving in that direction as long as it's not too close 

                    position = newPosition;
                }
                //The ship will not be able to move through the land, though,
                //So if it hits land, it will bounce backwards instead, and the
                //ship will be grounded again                
                else
                {
                    
                    // The ship is put back to its last good position and left with a tiny X
                    // velocity instead of zero, so the next frame's Normalize is still defined.
                    newPosition = position;
                    force = Vector3.Zero;
                    velocity.X = 0.0001f;
                    velocity.Y = 0.0f;
                    velocity.Z = 0.0f;
                    acceleration = Vector3.Zero;
                    // The whole time since the last land hit is compared, so any grounding more
                    // than half a second after it costs health.
                    if (timeSinceLandCollision.TotalMilliseconds > 500)
                    {
                        myHealth--;
                        screenManager.gameRumble.rumble( controllerIndex, landRumbleTime);
                        screenManager.soundBank.PlayCue("wood");
                        timeSinceLandCollision = TimeSpan.Zero;
                    }
                }
            }
            else
            {
                // Leaving the height map is handled like hitting land but without damage, rumble
                // or sound.
                newPosition = position;
                force = Vector3.Zero;
                velocity.X = 0.0001f;
                velocity.Y = 0.0f;
                velocity.Z = 0.0f;
                acceleration = Vector3.Zero;
            }

        }
    }
}
