/*
 * Models a team's port building: it loads the port model, sizes a collision sphere from its
 * meshes, and owns a health board and a Port that share its position and team. Each update
 * advances the Port and slowly heals the building, and respawn hands both the building and its
 * Port to a new team at full health.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Solrizo
{
    class PortBuilding : GameObject
    {
        public float Yrotation;
        public HealthBoard myHealthBoard;
        public float myHealth;
        public BoundingSphere boundingSphere;
        public Team myTeam;
        public Port myPort;
        public Vector3 explosionPosition;

        private TimeSpan timeSinceLastAttack = TimeSpan.Zero;
        private TimeSpan timeSinceHealthUpdate = TimeSpan.Zero;

        // Constructor
        public PortBuilding(ContentManager content, Vector4 mySpawnLoc, Team team, Terrain land, GraphicsDevice device)
        {
            //story up the contents of the things passed in
            this.model = content.Load<Model>("Models\\PirateBay2");

            //set up the building position and orientation
            this.position.X = mySpawnLoc.X;
            this.position.Y = mySpawnLoc.Y;
            this.position.Z = mySpawnLoc.Z;
            // The W component of the spawn location carries the rotation about the Y axis, not a
            // position.
            this.orientation.Y = mySpawnLoc.W;


            this.scale = 10;
            this.isActive = true;
            myTeam = team;

            // The sphere starts from the first mesh and grows to enclose every mesh; it is then
            // scaled by the same factor of 10 as the model and moved onto the building's position,
            // dropping any offset of the merged center.
            boundingSphere = model.Meshes[0].BoundingSphere;

            foreach (ModelMesh mesh in model.Meshes)
            {
                boundingSphere = BoundingSphere.CreateMerged(boundingSphere, mesh.BoundingSphere);
            }
            boundingSphere.Radius *= this.scale;
            boundingSphere.Center = position;

            myHealth = 100;
            myHealthBoard = new HealthBoard(content, myTeam.color, device);

            myPort = new Port(content, this.position, team, land, device);

            // The explosion point sits 50 units straight above the building's base position.
            explosionPosition = position + new Vector3(0f, 50f, 0f);
        } //end function PortBuilding


        //update function to update centralized port code
        public void UpdatePortBuilding(ScreenManager ScreenManager, Player[] opponents,
            Hunter[] hunters, EnrageHunter[] ehunters, Water sea, GameTime gameTime, HeightMapInfo heightMapInfo, ParticleSystem explosion)
        {
            //update
            this.timeSinceHealthUpdate = this.timeSinceHealthUpdate.Add(gameTime.ElapsedGameTime);

            // The Port is updated on every call, before the heal below.
            myPort.UpdatePort(ScreenManager, opponents, hunters, ehunters, sea, gameTime, heightMapInfo);

            // every few seconds, add 20 health
            if (this.timeSinceHealthUpdate.Seconds > 5)
            {
                this.myHealth += 20;

                // Health is capped at 100, so 90 plus 20 gives 100, not 110.
                if (this.myHealth > 100)
                {
                    this.myHealth = 100;
                }

                // Resetting to zero drops any fraction past the six seconds, so each heal waits a
                // full new span.
                this.timeSinceHealthUpdate = TimeSpan.Zero;
            }
        }

        //function to respawn the port at the end of the game
        public void respawn(Team newTeam)
        {
            // The Port is given the new team first, then the building takes it, and the health
            // board is recolored to match.
            myPort.respawn(newTeam);
            this.myTeam = newTeam;
            this.myHealth = 100;
            this.isActive = true;
            this.myHealthBoard.myColor = this.myTeam.color;
        }
    } //end class PortBuilding
} //end namespace Solrizo
