/*
 * Draws a textured health bar as a quad floating above a world position and turned to face the
 * camera. Each constructor loads the bar texture and a custom effect, then builds four vertices
 * and six indices once. Draw reuses them on every call, handing the effect the camera matrices, a
 * billboard world matrix, the team colour and the health fraction before it renders the two
 * triangles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace Solrizo
{
    class HealthBoard
    {
        private Texture2D myHealthBar;
        public Vector2 position = Vector2.Zero;
        public Vector3 center = Vector3.Zero;
        public Color myColor;

        VertexDeclaration vertexDeclaration;

        VertexPositionTexture[] vertices;

        int[] indices;

        /// <summary>
        /// Multiplies the quad's 100 by 20 unit size in Draw; the first constructor sets it and the
        /// second leaves it at 1.
        /// </summary>
        float scale = 1.0f;

        Effect effect;

        public HealthBoard(ContentManager content, Color color, GraphicsDevice device, float scale)
        {
            myHealthBar = content.Load<Texture2D>("SpriteTextures\\HealthBar");
            myColor = color;
            this.scale = scale;
            effect = content.Load <Effect>("Effects\\effects");
            vertexDeclaration = new VertexDeclaration(device, VertexPositionTexture.VertexElements);
            SetUpVertices(color);
            SetUpIndices();
        }

        /// <summary>
        /// Matches the other constructor, with scale fixed at 1.
        /// </summary>
        public HealthBoard(ContentManager content, Color color, GraphicsDevice device)
        {
            myHealthBar = content.Load<Texture2D>("SpriteTextures\\HealthBar");
            myColor = color;
            scale = 1.0f;
            effect = content.Load<Effect>("Effects\\effects");
            vertexDeclaration = new VertexDeclaration(device, VertexPositionTexture.VertexElements);
            SetUpVertices(color);
            SetUpIndices();
        }

        /// <summary>
        /// Half-extents of 50 by 10 give a 100 by 20 quad centred on its own origin. The left
        /// vertices take U = 1 and the right ones U = 0, so the texture runs mirrored horizontally
        /// across the quad.
        /// </summary>
        private void SetUpVertices(Color color)
        {
            //setup a quad
            float x = 50;
            float y = 10;

            vertices = new VertexPositionTexture[4];

            vertices[0].Position = new Vector3(-1 * x, 1 * y, 0.0f);
            vertices[0].TextureCoordinate.X = (1.0f);
            vertices[0].TextureCoordinate.Y = (0.0f);

            vertices[1].Position = new Vector3(1 * x, 1 * y, 0.0f);
            vertices[1].TextureCoordinate.X = (0.0f);
            vertices[1].TextureCoordinate.Y = (0.0f);

            vertices[2].Position = new Vector3(-1 * x, -1 * y, 0.0f);
            vertices[2].TextureCoordinate.X = (1.0f);
            vertices[2].TextureCoordinate.Y = (1.0f);

            vertices[3].Position = new Vector3(1 * x, -1 * y, 0.0f);
            vertices[3].TextureCoordinate.X = (0.0f);
            vertices[3].TextureCoordinate.Y = (1.0f);
        }

        /// <summary>
        /// Triangles 0-1-2 and 3-2-1 share the edge between vertices 1 and 2 and together cover the
        /// quad.
        /// </summary>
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

        public void Draw(Vector3 position, Camera camera, GraphicsDevice device, float health)
        {
            Vector3 billboardPos = position;
            // Lifts the bar 100 units above the given position so it floats over the object.
            billboardPos.Y += 100.0f;
            // Turning culling off lets both triangles show whichever way they wind once the
            // billboard rotation is applied.
            device.RenderState.CullMode = CullMode.None;
            // Scaling comes first, so the quad grows or shrinks about its own centre before
            // CreateBillboard turns it toward the camera and moves it to billboardPos.
            Matrix BillboardWorld = Matrix.CreateScale(scale) * Matrix.CreateBillboard(billboardPos, camera.position, camera.upVector, camera.direction);

            effect.Parameters["View"].SetValue(camera.viewMatrix);
            effect.Parameters["Projection"].SetValue(camera.projectionMatrix);
            effect.Parameters["World"].SetValue(BillboardWorld);

            effect.Parameters["Texture"].SetValue(myHealthBar);
            effect.Parameters["TeamColor"].SetValue(myColor.ToVector4());
            // Divides by 100, so health 75 sends 0.75 and health above 100 sends more than 1.
            effect.Parameters["Percentage"].SetValue(health / 100.0f);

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
            // Stop the effects.
            effect.End();

            // Leaves culling at CullCounterClockwiseFace, whatever it was before Draw was called.
            device.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
        }
    }
}
