/*
 * Models a floating mine whose bounding sphere is merged from every mesh of its model. Callers
 * move it and update the sphere's center each frame, and they call mineSink on every frame once it
 * should go under. mineSink lowers the mine until it sits 75 units below the stored water height,
 * then clears both flags so the mine can be fired again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace Solrizo
{
    class Mine : GameObject
    {

        #region Fields
        //Our bounding box
        public BoundingSphere boundingSphere;
        public bool isSinking = false;
        public Vector3 velocity = Vector3.Zero;
        public int myFloatTime;
        public TimeSpan timeAlive = TimeSpan.Zero;
        private int myWaterHeight;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new Mine object. Loads model and 
        /// initializes needed variables.
        /// </summary>
        /// <param name="content"></param>
        /// <param name="floatTime"></param>
        /// <param name="waterHeight"></param>
        public Mine(ContentManager content, int floatTime, int waterHeight)
        {
            //Load the model, set default values
            model = content.Load<Model>("Models\\Mine");
            scale = 1;
            orientation = new Vector3(0, 0, 0);
            isActive = false;
            myFloatTime = floatTime;
            myWaterHeight = waterHeight;

            //Create the mine's bounding box for collisions
            boundingSphere = model.Meshes[0].BoundingSphere;

            foreach (ModelMesh mesh in model.Meshes)
            {
                boundingSphere = BoundingSphere.CreateMerged(boundingSphere, mesh.BoundingSphere);
            }
            boundingSphere.Radius *= scale;
            // The center is only correct at construction; whoever moves the mine must update it.
            boundingSphere.Center = position;
        }

        public void mineSink(Terrain myTerrain)
        {

            // The velocity is set only on the first call, so later calls keep the same
            // 0.25-per-call descent.
            if (!isSinking)
            {
                isSinking = true;

                velocity = new Vector3(0, -0.25f, 0);
            }
            this.position.Y += velocity.Y;

            // With a water height of 100, the mine starts at Y 100 and is deactivated below 25,
            // after about 300 calls.
            if (position.Y < myWaterHeight - 75)
            {
                isSinking = false;
                isActive = false;
            }

        }
        #endregion


    }
}
