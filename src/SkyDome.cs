/*
 * Renders a sky dome centred on the camera, textured with either a loaded cloud map or clouds
 * regenerated by GeneratePerlinNoise. The constructor loads the dome and effect, builds a 32x32
 * random noise texture and a full-screen quad, and creates a back-buffer-sized render target.
 * GeneratePerlinNoise draws that quad into the target using the noise and a time value, then swaps
 * the result in as cloudMap, so calling it before DrawSkyDome lets the dome show the new clouds.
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
    /// <summary>
    /// Draws a sky dome textured with generated Perlin noise clouds.
    /// </summary>
    class SkyDome
    {

        Model model;
        Texture2D cloudMap;
        Effect skyEffect;

        RenderTarget2D cloudsRenderTarget;
        /// <summary>
        /// Side length in texels of the random noise texture; 32 gives 1024 texels.
        /// </summary>
        int resolution = 32;                    // Resolution of static cloud map
        Texture2D cloudStaticMap;

        VertexPositionTexture[] fullScreenVertices;
        VertexDeclaration fullScreenVertexDeclaration;

        public SkyDome(ContentManager Content, GraphicsDevice device)
        {
            skyEffect = Content.Load<Effect>("Effects\\Series4Effects");
            model = Content.Load<Model>("Models\\dome");
            // The dome gets a clone, so parameters set on it in DrawSkyDome stay separate from
            // skyEffect, which GeneratePerlinNoise configures.
            model.Meshes[0].MeshParts[0].Effect = skyEffect.Clone(device);

            PresentationParameters pp = device.PresentationParameters;
            cloudsRenderTarget = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, 1, device.DisplayMode.Format);

            fullScreenVertices = SetUpFullscreenVertices();
            fullScreenVertexDeclaration = new VertexDeclaration(device, VertexPositionTexture.VertexElements);
            cloudMap = Content.Load<Texture2D>("Models\\cloudMap");

            // Build static map
            cloudStaticMap = CreateStaticMap(device);
        }

        public void DrawSkyDome(Camera myCamera, GraphicsDevice device, bool isreflected)
        {
            // Depth writes are off so the dome, drawn around the camera, never hides geometry
            // drawn after it; they are set back to true at the end, not to whatever they were
            // before.
            device.RenderState.DepthBufferWriteEnable = false;
            Matrix[] modelTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(modelTransforms);
            Matrix wMatrix;
            if (isreflected)
            {
                // Translate, then scale, then move to the camera: a model point at the origin
                // lands 0.3*2800 = 840 units below the camera here, and 0.1*10 = 1 unit below in
                // the normal pass.
                wMatrix = Matrix.CreateTranslation(0, -0.3f, 0) * Matrix.CreateScale(2800) * Matrix.CreateTranslation(myCamera.position);
            }
            else
            {
                wMatrix = Matrix.CreateTranslation(0, -0.1f, 0) * Matrix.CreateScale(10) * Matrix.CreateTranslation(myCamera.position);
            }

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {
                    Matrix worldMatrix = modelTransforms[mesh.ParentBone.Index] * wMatrix;

                    currentEffect.CurrentTechnique = currentEffect.Techniques["SkyDome"];
                    currentEffect.Parameters["xWorld"].SetValue(worldMatrix);
                    currentEffect.Parameters["xView"].SetValue(myCamera.viewMatrix);
                    if (isreflected)
                    {
                        currentEffect.Parameters["xView"].SetValue(myCamera.reflectedSkyViewMatrix);
                    }
                    currentEffect.Parameters["xProjection"].SetValue(myCamera.projectionMatrix);
                    currentEffect.Parameters["xTexture"].SetValue(cloudMap);
                    if (isreflected)
                    {
                        // The reflected pass uses black fog over 10000 to 100000, while the normal
                        // pass uses white fog over 0.1 to 0.9.
                        currentEffect.Parameters["xFogNear"].SetValue(10000f);
                        currentEffect.Parameters["xFogFar"].SetValue(100000f);
                        currentEffect.Parameters["xFogColor"].SetValue(Color.Black.ToVector4());
                    }
                    else
                    {
                        currentEffect.Parameters["xFogNear"].SetValue(.1f);
                        currentEffect.Parameters["xFogFar"].SetValue(.9f);
                        currentEffect.Parameters["xFogColor"].SetValue(Color.White.ToVector4());
                    }
                }
                mesh.Draw();
            }
            device.RenderState.DepthBufferWriteEnable = true;
        }
        public void GeneratePerlinNoise(float time, GraphicsDevice device)
        {
            // Drawing goes into the cloud target, which is cleared first; the back buffer is set
            // back once the quad is drawn.
            device.SetRenderTarget(0, cloudsRenderTarget);
            device.Clear(ClearOptions.DepthBuffer | ClearOptions.Target, Color.Black, 1.0f, 0);

            // Render Perlin Noise map
            skyEffect.CurrentTechnique = skyEffect.Techniques["PerlinNoise"];
            skyEffect.Parameters["xTexture"].SetValue(cloudStaticMap);
            skyEffect.Parameters["xOvercast"].SetValue(1.1f);
            skyEffect.Parameters["xTime"].SetValue(time / 1000f);
            skyEffect.Begin();
            foreach (EffectPass pass in skyEffect.CurrentTechnique.Passes)
            {
                pass.Begin();

                device.VertexDeclaration = fullScreenVertexDeclaration;
                // Four vertices as a triangle strip give two triangles covering the whole target.
                device.DrawUserPrimitives(PrimitiveType.TriangleStrip, fullScreenVertices, 0, 2);

                pass.End();
            }
            skyEffect.End();

            device.SetRenderTarget(0, null);
            // The dome now samples the generated clouds instead of the loaded map; this texture
            // comes from the shared render target and is refilled on the next call.
            cloudMap = cloudsRenderTarget.GetTexture();
        }

        private Texture2D CreateStaticMap(GraphicsDevice device)
        {
            Random rand = new Random();
            Color[] noisyColors = new Color[resolution * resolution];
            for (int x = 0; x < resolution; x++)
            {
                for (int y = 0; y < resolution; y++)
                {
                    // Row-major index: texel (x, y) = (3, 2) sits at 3 + 2*32 = 67. Only the red
                    // channel holds noise, from 0 to 0.999 in steps of 0.001.
                    noisyColors[x + (y * resolution)]
                        = new Color(new Vector3((float)rand.Next(1000) / 1000, 0, 0));
                }
            }

            Texture2D noiseImage = new Texture2D(device, resolution, resolution, 1,
                                                                TextureUsage.None, SurfaceFormat.Color);
            noiseImage.SetData(noisyColors);
            return noiseImage;
        }

        private VertexPositionTexture[] SetUpFullscreenVertices()
        {
            VertexPositionTexture[] vertices = new VertexPositionTexture[4];

            // Positions are clip-space corners; v is 1 at the top (y = 1) and 0 at the bottom, and
            // the order top-left, top-right, bottom-left, bottom-right makes a two-triangle strip.
            vertices[0] = new VertexPositionTexture(new Vector3(-1, 1, 0), new Vector2(0, 1));
            vertices[1] = new VertexPositionTexture(new Vector3(1, 1, 0), new Vector2(1, 1));
            vertices[2] = new VertexPositionTexture(new Vector3(-1, -1, 0), new Vector2(0, 0));
            vertices[3] = new VertexPositionTexture(new Vector3(1, -1, 0), new Vector2(1, 0));

            return vertices;
        }
    }
}
