/*
 * Loads a terrain model by name from the HeightMaps content folder and requires its Tag to hold
 * HeightMapInfo, which is kept in a public field. DrawModel renders every mesh through BasicEffect
 * with the camera's matrices. It swaps in the reflection view when drawing reflected and picks a
 * fog setup depending on whether the pass is refracted.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
            

namespace Solrizo
{
    /// <summary>
    /// Terrain component.
    /// </summary>
    class Terrain
    {
        Model myModel;
        public HeightMapInfo heightMapInfo;

        // the constructor loads the terrain content, and reads its
        // height map information
        public Terrain(ContentManager content, string terrainName)
        {
            myModel = content.Load<Model>("HeightMaps\\" + terrainName);
            // The as-cast gives null both when Tag is unset and when it holds another type, so
            // either case reaches the throw below.
            heightMapInfo = myModel.Tag as HeightMapInfo;
            if (heightMapInfo == null)
            {
                string message = "The terrain model did " +
                                 " not have a HeightMapInfo object attached. Are" +
                                 " you sure you are using the TerrainProcessor?";

                throw new InvalidOperationException(message);
            }
        }


        // quick and dirty model rendering.
        public void DrawModel(Camera currentCamera, bool isReflected, bool isRefracted)
        {
            Matrix[] bones = new Matrix[myModel.Bones.Count];
            // Absolute bone transforms place each mesh in model space through its parent bone's
            // index.
            myModel.CopyAbsoluteBoneTransformsTo(bones);


            foreach (ModelMesh mesh in myModel.Meshes)
            {

                // Each effect is cast to BasicEffect, so a mesh using any other effect type throws
                // InvalidCastException.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = bones[mesh.ParentBone.Index];
                    effect.View = currentCamera.viewMatrix;
                    effect.Projection = currentCamera.projectionMatrix;
                    if (isReflected)
                    {
                        // This replaces the normal view set above, while the projection stays the
                        // same.
                        effect.View = currentCamera.reflectionViewMatrix;
                    }

                    effect.EnableDefaultLighting();
                    effect.PreferPerPixelLighting = true;
                    // This branch and the next test opposite conditions, so exactly one fog setup
                    // applies and fog is always on. Above water it runs 5000–10000; in the
                    // refracted pass it runs 1000–25000.
                    if (!isRefracted)
                    {
                        effect.FogEnabled = true;
                        effect.FogColor = Color.White.ToVector3();	// For standard environment, atmosphere will be white.
                        effect.FogStart = 5000;
                        effect.FogEnd = 10000;
                    }
                    if (isRefracted)
                    {
                        effect.FogEnabled = true;
                        effect.FogColor = Color.CornflowerBlue.ToVector3();	// For refraction underwater - thick murky blue fog.
                        effect.FogStart = 1000;
                        effect.FogEnd = 25000;
                    }
                }

                mesh.Draw();
            }
        }

    }
}
