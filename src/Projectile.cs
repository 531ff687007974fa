/*
 * Projectile game object that loads its one-, two- and three-ball models, starts inactive with one
 * point of damage, and derives a collision sphere from its default model.
 */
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
    class Projectile : GameObject
    {
        // unique variables to projectiles
        public Model oneBall;
        public Model twoBalls;
        public Model threeBalls;

        public BoundingSphere boundingSphere;
        public Vector3 velocity = Vector3.Zero;
        public int damage=1;

        public Projectile(ContentManager content)
        {
            // The default model is the same asset as threeBalls, and the bounding sphere below is
            // built from it.
            model = content.Load<Model>("Models\\3Balls");
            damage = 1;
            oneBall = content.Load<Model>("Models\\1Ball");
            twoBalls = content.Load<Model>("Models\\2Balls");
            threeBalls = content.Load<Model>("Models\\3Balls");

      
            scale = 1.0f;
            orientation = new Vector3(0, 0, 0);
            isActive = false;

            // Seeded with the first mesh, then every mesh, the first included again, is merged in,
            // so the sphere encloses the whole model.
            boundingSphere = model.Meshes[0].BoundingSphere;
            foreach (ModelMesh mesh in model.Meshes)
            {
                boundingSphere = BoundingSphere.CreateMerged(boundingSphere, mesh.BoundingSphere);
            }
            boundingSphere.Radius *= scale;
            boundingSphere.Center = position;
        }
    }
}
