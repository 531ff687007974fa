using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content.Pipeline;
namespace Solrizo
{
    class GameObject
    {
        public Model model;
        public bool isActive;

        //Default the main objects: Scale, Position and Orientation
        public float scale = 1.0f;
        public Vector3 position = new Vector3(0.0f, 50.0f, 0.0f);
        public Vector3 orientation = new Vector3(0.0f, 0.0f, 0.0f);


        /// <summary>
        /// When isReflected is true the reflection view matrix is used instead of the normal view,
        /// so the same model can be drawn into a reflection pass.
        /// </summary>
        public void DrawGameObject(Camera PlayerCamera, bool isReflected)
        {
            if (isActive)
            {
                foreach (ModelMesh currentMesh in model.Meshes)
                {
                    //This is a built in shader. We used this to give the object most of it's 
                    //3 dimensional effects. This is automated with the help of this library.
                    foreach (BasicEffect effect in currentMesh.Effects)
                    {
                        //This is automatic lighting.
                        effect.EnableDefaultLighting();
                        effect.PreferPerPixelLighting = true;

                        //Place the model in the world.
                        effect.World = Matrix.CreateFromYawPitchRoll(orientation.Y, orientation.X, orientation.Z) * Matrix.CreateScale(scale) * Matrix.CreateTranslation(position);
                
                        //Attach our 3D effects to the camera so it can be seen.
                        effect.Projection = PlayerCamera.projectionMatrix;
                        if (isReflected == false)
                        {
                            effect.View = PlayerCamera.viewMatrix;
                        }
                        if (isReflected == true)
                        {
                            effect.View = PlayerCamera.reflectionViewMatrix;
                        }
                        
                    }
                    currentMesh.Draw();
                }
            }
        }
        private enum PickupType
        {
            Health, Mine, Money, Ammo
        }

    }
}
