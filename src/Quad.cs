using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content.Pipeline;
using IndextUtility;


namespace Solrizo
{
    class Quad
    {
        //with this we defind the quadnode
        private Texture2D myTex;

        VertexDeclaration vertexDeclaration;

        VertexPositionTexture[] vertices;
        int[] indices;

        Effect effect;
        public Quad( ContentManager content, GraphicsDevice device, int myType)
        {

            //determine the color of the texture to draw the pickups
            switch (myType)
            {
                //Red Pickup Square
                case (int)PickupType.Health:
                        myTex = content.Load<Texture2D>("SpriteTextures\\HealthPickup");
                        break;
                        
                //Black Pickup Square    
                case (int)PickupType.Mine:
                    myTex = content.Load<Texture2D>("SpriteTextures\\MinePickup");
                    break;

                //Yellow Pickup Square
                case (int)PickupType.Money:
                    myTex = content.Load<Texture2D>("SpriteTextures\\MoneyPickup");
                    break;
                
                //White Pickup Square
                default:
                    myTex = content.Load<Texture2D>("SpriteTextures\\LifePickup");
                    break;
             }
                      
            effect = content.Load<Effect>("Effects\\simpletextured");
            vertexDeclaration = new VertexDeclaration(device, VertexPositionTexture.VertexElements);
            SetUpVertices();
            SetUpIndices();
        }

        //create the vertices for a quad
        private void SetUpVertices()
        {
            //setup a quad
            float x = 30;
            // The quad is 60 by 60 units centered on the origin, with U mirrored the same way as
            // the health bar.
            vertices = new VertexPositionTexture[4];

            vertices[0].Position = new Vector3(-1 * x, 1 * x, 0.0f);
            vertices[0].TextureCoordinate.X = (1.0f);
            vertices[0].TextureCoordinate.Y = (0.0f);

            vertices[1].Position = new Vector3(1 * x, 1 * x, 0.0f);
            vertices[1].TextureCoordinate.X = (0.0f);
            vertices[1].TextureCoordinate.Y = (0.0f);

            vertices[2].Position = new Vector3(-1 * x, -1 * x, 0.0f);
            vertices[2].TextureCoordinate.X = (1.0f);
            vertices[2].TextureCoordinate.Y = (1.0f);

            vertices[3].Position = new Vector3(1 * x, -1 * x, 0.0f);
            vertices[3].TextureCoordinate.X = (0.0f);
            vertices[3].TextureCoordinate.Y = (1.0f);
        }

        //Quads have 2 triangles in them, 0,1,2 and 3,2,1 both of which have to be drawn
        private void SetUpIndices()
        {
            indices = new int[6];
            indices[0] = 0;
            indices[1] = 1;
            indices[2] = 2;
            indices[3] = 3;
            indices[4] = 2;
            indices[5] = 1;
        }
        public void Draw(Vector3 position, Camera camera, GraphicsDevice device)
        {
            // For each quad, draw it
            //set some render states

            Vector3 billboardPos = position;
            // Pickups are raised 100 units so the sprite floats above the given position.
            billboardPos.Y += 100.0f;
            device.RenderState.CullMode = CullMode.None;
            {
               
                Matrix BillboardWorld;
                //here is the world matrix for the billboarding

                BillboardWorld = Matrix.CreateBillboard(billboardPos, camera.position, camera.upVector, camera.direction);

                //Start the effect and set the parameters
                effect.Parameters["View"].SetValue(camera.viewMatrix);
                effect.Parameters["Projection"].SetValue(camera.projectionMatrix);
                effect.Parameters["World"].SetValue(BillboardWorld);
                effect.Parameters["Texture"].SetValue(myTex);
                // Start the effect.
                effect.Begin();

                foreach (EffectPass effectPass in effect.CurrentTechnique.Passes)
                {
                    // Begin the current effects pass
                    effectPass.Begin();

                    // Set our vertex declaration (vertex format). We'll be using
                    // VertexPositionTexture, so we use the following.
                    device.VertexDeclaration = vertexDeclaration;

                    // Render from the vertex array - note that we use DrawUserIndexedPrimitives to
                    // render, not DrawPrimitives.
                    device.DrawUserIndexedPrimitives(
                        PrimitiveType.TriangleList, vertices, 0, vertices.Length,
                        indices, 0, indices.Length / 3);

                    // End the current passes.
                    effectPass.End();
                }
                // Stop the effects again.
                effect.End();
            }
            // Culling is put back to counterclockwise, which later drawing expects.
            device.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
        }
    }
}
