/*
 * A barrel pickup that floats on the water for a set number of seconds, then sinks and comes back
 * at a new random spot. The owner calls UpdatePickup each frame. That call adds up time afloat,
 * hands over to pickupSink once the float time has passed, and pickupSink calls respawn when the
 * barrel is deep enough. Respawn then draws random positions until it finds one over terrain well
 * below the water. In single-player mode a type 3 pickup never sinks or moves.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Solrizo
{
    class Pickup : GameObject
    {
        private Random random = new Random();
        private Vector3 mySpawn = new Vector3();
        private TimeSpan timeAlive = TimeSpan.Zero;
        private bool singlePlayer;

        public BoundingSphere myBoundingSphere;
        public int myWaterHeight;
        public Vector3 velocity = new Vector3(0f, 0f, 0f);
        public Quad myQuad;
        public bool isSinking;
        /// <summary>
        /// Seconds the pickup stays afloat before it starts to sink.
        /// </summary>
        public int myFloatTime;
        public int myType;

        public Pickup(ContentManager content, Vector3 mySpawnLoc, int waterheight, GraphicsDevice device, int floatTime, int myType, bool singlePlayer)
        {
                model = content.Load<Model>(@"Models\Barrel");
                scale = 20f;
                position = mySpawnLoc;
                // Starts 15 units above the water whatever height the spawn location gives.
                position.Y = waterheight + 15;
                mySpawn = mySpawnLoc;
                myFloatTime = floatTime;
                isActive = true;
                myBoundingSphere = model.Meshes[0].BoundingSphere;
                foreach (ModelMesh mesh in model.Meshes)
                {
                    BoundingSphere.CreateMerged(myBoundingSphere, mesh.BoundingSphere);
                }
                myBoundingSphere.Center = position;
                // The radius is set to twice the scale, 40 for the scale of 20, in place of the
                // model's own bounds.
                myBoundingSphere.Radius = (scale * 2);

                myWaterHeight = waterheight;
                this.myType = myType;
                this.singlePlayer = singlePlayer;
                myQuad = new Quad(content, device, myType);
        }

        public void UpdatePickup(GameTime gameTime, Random randomLocation, Terrain myTerrain)
        {
            //see if 2 player (pickup behavior same)
            //not 2 player (pickup behavior different, depending on type)

            if (singlePlayer && myType == 3)
                return;

            if(isSinking)
               pickupSink(randomLocation, myTerrain);
            else
            {
                // Only counts while floating; respawn sets it back to zero.
                timeAlive = timeAlive.Add(gameTime.ElapsedGameTime);
                // The whole time alive is compared, so sinking starts once myFloatTime seconds
                // have passed.
                if (timeAlive.TotalSeconds > myFloatTime)
                        pickupSink(randomLocation, myTerrain);
            }
        }
        
        public int getType()
        {
            return myType;
        }

        private void pickupSink(Random randomLocation, Terrain myTerrain)
        {
            // The first call sets the sinking speed; later calls just keep moving the barrel down.
            if (!(isSinking))
            {
                isSinking = true;
                velocity = new Vector3(0f, -0.2f, 0f);
            }

            // The drop is per update, not scaled by time. From 15 above the water to just under 75
            // below it is 90 units, so sinking takes about 450 updates.
            position.Y += velocity.Y;
            if (position.Y < (myWaterHeight - 75))
            {
                isSinking = false;
                respawn(randomLocation, myTerrain);
            }
        }
        
        private void respawn(Random randomLocation, Terrain myTerrain)
        {

            position = createSpawn(randomLocation, myTerrain);
            // Spawns at the same float height as the constructor, not at the terrain height.
            position.Y = myWaterHeight + 15;

            isActive = true;

            velocity = new Vector3(0.00001f, 0f, 0f);
            timeAlive = TimeSpan.Zero;
            // Keeps the collision sphere on the new position, since the sphere's centre is not
            // updated while the barrel sinks.
            myBoundingSphere.Center = position;
        }

        private Vector3 createSpawn(Random randomLocation, Terrain myTerrain)
        {
            int done = 0;
            Vector3 spawn = new Vector3(0,0,0);
            // Draws X and Z from -5000 up to 4999 until a point is on the heightmap and the
            // terrain there lies at least 40 below the water. If no such spot exists, the loop
            // does not end.
            while (done == 0)
            {
               spawn.X = randomLocation.Next(-5000, 5000);
               spawn.Z = randomLocation.Next(-5000, 5000);
               spawn.Y = myWaterHeight;
                   if (myTerrain.heightMapInfo.IsOnHeightmap(spawn))
                   {
                       float terrain;
                       myTerrain.heightMapInfo.GetHeight(spawn, out terrain);
                       if (terrain <= (myWaterHeight - 40))
                       {
                           done = 1;
                       }
                   }
            }

            return spawn;
        }
    }
}
