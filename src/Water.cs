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
    /// Renders one flat water quad using per-frame refraction and reflection textures. Call update
    /// before Draw each frame so the maps belong to the camera being drawn.
    /// </summary>
    class Water
    {
        int[] indices;  //not used anymore, used to be used when we hard coded in vertices with triangles.
        private VertexBuffer waterVertexBuffer;         //vertex information for the water
        private VertexDeclaration waterVertexDeclaration;   //vertex information for the water
        private Effect effect;          //effect to use for the waves and the water in general
        private Texture2D waterBumpMap; //texture of the wavy water
        int waterLength = 50000;        //water length
        int waterWidth = 50000;         //water width
        public float waterHeight = -200;        //water height
        public float scale = 1.0f;              //scale
        private RenderTarget2D refractionRenderTarget;      //used for refraction and reflection
        public Texture2D refractionMap;                     //refraction and reflection
        private RenderTarget2D reflectionRenderTarget;      //used for refraction and reflection
        public Texture2D reflectionMap;                     //refraction and reflection
        DepthStencilBuffer newDepthStencilBuffer;           //to hold the newly created depth stencil
        DepthStencilBuffer oldDepthStencilBuffer;           //to hold the old depth stencil we default to.
        Vector3 windDirection = new Vector3(-1, 0, -1);     //the wind's direction
                
              

        public Water(ContentManager Content, GraphicsDevice device, float waterHeight)
        {
            PresentationParameters pp = device.PresentationParameters;
            this.waterHeight = waterHeight;
            SetUpWaterVertices(device);     //function
            this.waterVertexDeclaration = new VertexDeclaration(device, VertexPositionTexture.VertexElements); //inintialization
            this.effect = Content.Load<Effect>("Effects\\Series4Effects");              //inintialization
            this.waterBumpMap = Content.Load<Texture2D>("Textures\\waterbump");         //inintialization
            this.refractionRenderTarget = new RenderTarget2D(device, pp.BackBufferWidth,
                        pp.BackBufferHeight, 1, pp.BackBufferFormat, pp.MultiSampleType,
                        pp.MultiSampleQuality);                             //inintialization
            this.reflectionRenderTarget = new RenderTarget2D(device, pp.BackBufferWidth,
                        pp.BackBufferHeight, 1, pp.BackBufferFormat, pp.MultiSampleType,
                        pp.MultiSampleQuality);                             //inintialization
            // The render targets take the back buffer's size and multisampling, so this depth
            // buffer has to match them, or drawing into the targets with it attached can fail.
            this.newDepthStencilBuffer = new DepthStencilBuffer(device, pp.BackBufferWidth, pp.BackBufferHeight,
                                        DepthFormat.Depth24, pp.MultiSampleType, pp.MultiSampleQuality); //inintialization
        }

        private void SetUpWaterVertices(GraphicsDevice device)
        {
            float width = waterWidth;
            float length = waterLength;

            VertexPositionTexture[] waterVertices = new VertexPositionTexture[6];

            // Two triangles cover a quad centred on the origin at waterHeight. The default 50000
            // by 50000 gives corners at plus or minus 25000 on X and Z.
            waterVertices[0] = new VertexPositionTexture(new Vector3(-width/2, waterHeight, length/2), new Vector2(0, 1));
            waterVertices[2] = new VertexPositionTexture(new Vector3(width/2, waterHeight, -length/2), new Vector2(1, 0));
            waterVertices[1] = new VertexPositionTexture(new Vector3(-width/2, waterHeight, -length/2), new Vector2(0, 0));

            waterVertices[3] = new VertexPositionTexture(new Vector3(-width/2, waterHeight, length/2), new Vector2(0, 1));
            waterVertices[5] = new VertexPositionTexture(new Vector3(width/2, waterHeight, length/2), new Vector2(1, 1));
            waterVertices[4] = new VertexPositionTexture(new Vector3(width/2, waterHeight, -length/2), new Vector2(1, 0));

            // The buffer holds six vertices. Draw divides its size back into a vertex count, so a
            // different vertex layout needs both places changed.
            waterVertexBuffer = new VertexBuffer(device, waterVertices.Length * VertexPositionTexture.SizeInBytes, BufferUsage.WriteOnly);
            waterVertexBuffer.SetData(waterVertices);
        }

        private void SetUpIndices() //not used.  indices used if you were hard coding in the vertices.
        {
            // Sizes the array at (w-1)*(l-1)*6 entries. With the 50000 defaults that is about
            // 1.5e10, which is beyond int range.
            indices = new int[(waterWidth - 1) * (waterLength - 1) * 6];
            int counter = 0;
            for (int y = 0; y < this.waterLength - 1; y++)
            {
                for (int x = 0; x < this.waterWidth - 1; x++)
                {
                    int lowerLeft = x + y * waterWidth;
                    int lowerRight = (x + 1) + y * waterWidth;
                    int topLeft = x + (y + 1) * waterWidth;
                    int topRight = (x + 1) + (y + 1) * waterWidth;

                    indices[counter++] = topLeft;
                    indices[counter++] = lowerRight;
                    indices[counter++] = lowerLeft;

                    indices[counter++] = topLeft;
                    indices[counter++] = topRight;
                    indices[counter++] = lowerRight;
                }
            }
        }

        //create clip plane
        private Plane CreatePlane(float height, Vector3 planeNormalDirection, Matrix currentViewMatrix, bool clipSide, Camera camera)
        {
            // The normal is normalized first so the height term in W stays in world units.
            planeNormalDirection.Normalize();   //normalize the plane's normal
            Vector4 planeCoeff = new Vector4(planeNormalDirection, height); //create the vector for clipping
            if (clipSide)   //if we want to clip that plane, flip every direction of the vector
                planeCoeff *= -1.0f;
            // The plane is carried into clip space by the inverse transpose of view times
            // projection, because clip planes are tested after the vertices are transformed. The
            // name leaves out the world matrix; this code assumes identity.
            Matrix worldViewProj = currentViewMatrix * camera.projectionMatrix; //multiply the current view of the camera by the projection
            Matrix inverseWorldViewProj = Matrix.Invert(worldViewProj); //invert and transpose the matrix
            inverseWorldViewProj = Matrix.Transpose(inverseWorldViewProj);

            planeCoeff = Vector4.Transform(planeCoeff, inverseWorldViewProj);   //transform the plane coefficiant with the inverted matrix
            Plane finalPlane = new Plane(planeCoeff);                           //create the final plane and return it to the user

            return finalPlane;

        }

        private void DrawRefractionMap(GraphicsDevice device, Camera camera, Terrain terrain, Player player, Hunter[] hunters, WanderMerchant[] merchants, 
                                                                        EnrageHunter[] eHunters, ArmadaBoss[] armadas)
        {   
            // A downward normal keeps what lies below waterHeight, so the refraction image shows
            // only underwater geometry.
            Plane refractionPlane = CreatePlane(this.waterHeight, new Vector3(0, -1, 0), camera.viewMatrix, false, camera); //create the refraction plane
            device.ClipPlanes[0].Plane = refractionPlane;   //create the plane to clip
            device.ClipPlanes[0].IsEnabled = true;          //enable the plane
            
            device.SetRenderTarget(0, this.refractionRenderTarget); //draw to the refraction target
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);  //clear the screen

            terrain.DrawModel(camera, false, true);     //draw the terrain to the map

            // Only sinking ships are drawn here, since ships afloat sit above the clip plane and
            // would be cut away anyway.
            if (player.isSinking)                       //if the player is sinking, draw them to the map
                player.myShip.DrawGameObject(camera, false);    

            foreach (Hunter currHunter in hunters)      //if a hunter is sinking, draw them to the map
            {
                if (currHunter.isSinking)
                    currHunter.DrawGameObject(camera, false);
            }

            foreach (WanderMerchant currM in merchants) //Draw any sinking merchants as well
            {
                if (currM.isSinking)
                    currM.DrawGameObject(camera, false);
            }

            foreach (EnrageHunter currE in eHunters)    //Draw any sinking Enraged Hunters as well.
            {
                if (currE.isSinking)
                    currE.DrawGameObject(camera, false);
            }

            foreach (ArmadaBoss currA in armadas)       //Draw any sinking Armadas as well
            {
                if (currA.isSinking)
                    currA.DrawGameObject(camera, false);
            }
                        
            // The clip plane must be off before the render target is released, or it would also
            // cut the main scene drawn next.
            device.ClipPlanes[0].IsEnabled = false;     //disable the clipping plane
            device.SetRenderTarget(0, null);            //set up for the screen to be drawn

            // GetTexture has to be called after SetRenderTarget(0, null) so it returns the
            // finished image.
            refractionMap = refractionRenderTarget.GetTexture();    //get the texture that was created beforehand
        }

        /// <summary>
        /// Same as the other overload, but also draws borderTerrain into the refraction map.
        /// </summary>
        private void DrawRefractionMap(GraphicsDevice device, Camera camera, Terrain terrain, Terrain borderTerrain, Player player, Hunter[] hunters, WanderMerchant[] merchants,
                                                                        EnrageHunter[] eHunters, ArmadaBoss[] armadas)
        {   //used for left-over borders
            Plane refractionPlane = CreatePlane(this.waterHeight, new Vector3(0, -1, 0), camera.viewMatrix, false, camera);
            device.ClipPlanes[0].Plane = refractionPlane;
            device.ClipPlanes[0].IsEnabled = true;

            device.SetRenderTarget(0, this.refractionRenderTarget);
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);

            terrain.DrawModel(camera, false, true);
            borderTerrain.DrawModel(camera, false, true);

            if (player.isSinking)
                player.myShip.DrawGameObject(camera, false);

            foreach (Hunter currHunter in hunters)
            {
                if (currHunter.isSinking)
                    currHunter.DrawGameObject(camera, false);
            }

            foreach (WanderMerchant currM in merchants)
            {
                if (currM.isSinking)
                    currM.DrawGameObject(camera, false);
            }

            foreach (EnrageHunter currE in eHunters)
            {
                if (currE.isSinking)
                    currE.DrawGameObject(camera, false);
            }

            foreach (ArmadaBoss currA in armadas)
            {
                if (currA.isSinking)
                    currA.DrawGameObject(camera, false);
            }
                        
            device.ClipPlanes[0].IsEnabled = false;
            device.SetRenderTarget(0, null);

            refractionMap = refractionRenderTarget.GetTexture();
        }

        private void DrawReflectionMap(GraphicsDevice device, Camera camera, Terrain terrain, SkyDome sky, Player player, Hunter[] hunters, WanderMerchant[] merchants,
                                                                        EnrageHunter[] eHunters, ArmadaBoss[] armadas, bool isSlow)
        {
            //water plane always lower that its actual height to avoid artifacts
            Plane reflectionPlane = CreatePlane(this.waterHeight - 1, new Vector3(0, -1, 0), camera.reflectionViewMatrix, true, camera);
            device.SetRenderTarget(0, this.reflectionRenderTarget);
            // The clear colour is white, which matches the white fog colour that Draw sets.
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.White, 1.0f, 0);

            // The sky is drawn before the clip plane is turned on, so it always shows in the
            // reflection, even when isSlow skips everything else.
            sky.DrawSkyDome(camera, device, true);
            device.ClipPlanes[0].IsEnabled = true;
            device.ClipPlanes[0].Plane = reflectionPlane;

            // Every ship is drawn here whether it is sinking or not. Any part below the water is
            // removed by the clip plane.
            if (!isSlow)          //what to do when I draw the reflection map for that player
            {
                terrain.DrawModel(camera, true, false);
                player.myShip.DrawGameObject(camera, true);
                foreach (Hunter currHunter in hunters)
                {
                    currHunter.DrawGameObject(camera, true);
                }
                foreach (WanderMerchant currM in merchants)
                {
                    currM.DrawGameObject(camera, true);
                }
                foreach (EnrageHunter currE in eHunters)
                {
                    currE.DrawGameObject(camera, true);
                }
                foreach (ArmadaBoss currA in armadas)
                {
                    currA.DrawGameObject(camera, true);
                }
            }
                        
            device.ClipPlanes[0].IsEnabled = false;
            device.SetRenderTarget(0, null);
            reflectionMap = reflectionRenderTarget.GetTexture();
        }

        public void update(GraphicsDevice device, Camera camera, Terrain terrain, SkyDome sky, Player currentPlayer, int playerNumber, Hunter[] hunters,
                                                                WanderMerchant[] merchants, EnrageHunter[] eHunters, ArmadaBoss[] armadas)
        {
            bool isSlow = false;
            // The default depth buffer is swapped for one sized to the render targets for both
            // passes, then put back at the end. Skipping the restore would break drawing to the
            // screen.
            this.oldDepthStencilBuffer = device.DepthStencilBuffer; //save the default depth stencil
            device.DepthStencilBuffer = this.newDepthStencilBuffer;  //set the current one to the one we created earlier
            // Refraction is drawn before reflection. Both must be done before Draw samples
            // refractionMap and reflectionMap.
            this.DrawRefractionMap(device, camera, terrain, currentPlayer, hunters, merchants, eHunters, armadas);   //create the refraction map
            // A playerNumber of 3 or more draws only the sky into the reflection to save time. A
            // value of 2 or less draws the full scene.
            if (playerNumber > 2)   //if 3 or 4 players, only draw the sky to the reflection map
                isSlow = true;
            this.DrawReflectionMap(device, camera, terrain, sky, currentPlayer, hunters, merchants, eHunters, armadas, isSlow); //create the reflection map
            device.DepthStencilBuffer = oldDepthStencilBuffer;  //reset 

        }

        /// <summary>
        /// Same steps as the other update, with border terrain added to the refraction pass only.
        /// The reflection pass still leaves the border out.
        /// </summary>
        public void update(GraphicsDevice device, Camera camera, Terrain terrain, Terrain borderTerrain, SkyDome sky, Player currentPlayer, int playerNumber, Hunter[] hunters,
                                                                WanderMerchant[] merchants, EnrageHunter[] eHunters, ArmadaBoss[] armadas)
        {
            bool isSlow = false;
            this.oldDepthStencilBuffer = device.DepthStencilBuffer;
            device.DepthStencilBuffer = this.newDepthStencilBuffer;
            this.DrawRefractionMap(device, camera, terrain, borderTerrain, currentPlayer, hunters, merchants, eHunters, armadas);
            if (playerNumber > 2)
                isSlow = true;
            this.DrawReflectionMap(device, camera, terrain, sky, currentPlayer, hunters, merchants, eHunters, armadas, isSlow);
            device.DepthStencilBuffer = oldDepthStencilBuffer;

        }

        //draw the water
        public void Draw(GraphicsDevice device, float time, Camera myCamera)
        {
            // Every parameter name used below has to exist in the Water technique of the loaded
            // effect.
            effect.CurrentTechnique = effect.Techniques["Water"];       //use the effect's water technique
            Matrix worldMatrix = Matrix.Identity;                       //set up the world matrix
            effect.Parameters["xWorld"].SetValue(worldMatrix);
            effect.Parameters["xView"].SetValue(myCamera.viewMatrix);
            effect.Parameters["xReflectionView"].SetValue(myCamera.reflectionViewMatrix);
            effect.Parameters["xProjection"].SetValue(myCamera.projectionMatrix);
            // These are the textures from the last update call. Before the first update they are
            // still null.
            effect.Parameters["xReflectionMap"].SetValue(reflectionMap);
            effect.Parameters["xRefractionMap"].SetValue(refractionMap);
            effect.Parameters["xWaterBumpMap"].SetValue(waterBumpMap);              //all parameters passed to the effect
            effect.Parameters["xWaveLength"].SetValue(0.1f);
            effect.Parameters["xWaveHeight"].SetValue(0.3f);
            effect.Parameters["xCamPos"].SetValue(myCamera.position);
            effect.Parameters["xTime"].SetValue(time);
            effect.Parameters["xWindForce"].SetValue(0.002f);
            effect.Parameters["xWindDirection"].SetValue(windDirection);
            effect.Parameters["xFogNear"].SetValue(5000f);
            effect.Parameters["xFogFar"].SetValue(10000f);
            effect.Parameters["xFogColor"].SetValue(Color.White.ToVector4());

            
            effect.Begin();
            foreach (EffectPass pass in this.effect.CurrentTechnique.Passes)        //start to draw to the screen
            {
                pass.Begin();

                device.Vertices[0].SetSource(this.waterVertexBuffer, 0, VertexPositionTexture.SizeInBytes);
                device.VertexDeclaration = this.waterVertexDeclaration;
                // The number of vertices is bytes divided by vertex size. Dividing by three then
                // gives the triangle count, so 6 vertices make 2 triangles.
                int vertexCount = this.waterVertexBuffer.SizeInBytes / VertexPositionTexture.SizeInBytes;
                device.DrawPrimitives(PrimitiveType.TriangleList, 0, vertexCount / 3);   //draw the water with the triangles 

                pass.End();
            }
            effect.End();
        }
    }
}
