using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    class Enemy : GameObject
    {
        //For the AI to move enemies
        public Vector3 velocity = new Vector3(0f,0f,0f); 
        public float wanderOrientation; //Wander. :)
        public int booty, deathTime;// When they die, sink to the bottom of the ocean and despawn

        public bool noLives; // Transition state to despawning enemies

        public int myWaterHeight; // Needed for sinking properly
        public Projectile[] enemyCannonBalls; //Enemies can shoot with these
        
        public BoundingSphere myBoundingSphere;
        //Just to make enemies look a little better
        public float Yrotation;

       /// <summary>
       /// build the constructor for the Enemy, can be used to create a different model
       /// as well as a new class of enemy
        /// </summary>
        /// <param name="content"></param>
        /// <param name="mySpawnLoc"></param>
        public Enemy() { }
        /// <summary>
        /// The model is scaled to 0.2 and pitched -90 degrees so it stands upright; these values go
        /// with this model only.
        /// </summary>
        public Enemy(ContentManager content, Vector3 mySpawnLoc)
        {
            //Load up the model for the enemy.
            model = content.Load<Model>("Models\\boatTest");

            //Bring the enemy to where it spawns in the world
            position = mySpawnLoc;
            //Scale down his size.
            scale = .2f;
            //Turn the model upright.
            orientation = new Vector3(-MathHelper.ToRadians(90), 0, 0);

            //Swim!
            isActive = true;
        }
    }
    
}
