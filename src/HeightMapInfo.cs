using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Solrizo
{
    #region HeightMapInfo

    //info held for the underlying heightmap used for the terrain
    public class HeightMapInfo
    {
        //the distance between 2 vertices in the x-direction
        private float terrainScale;

        //a 2D array of float variables that represents the height of each heightmap coordinate
        private float[,] heights;

        //a 2D array of Vector3 objects that represents the normal of each heightmap coordinate
        private Vector3[,] normals;

        //position of the terrain in world space
        private Vector3 heightmapPosition;

        //the width of the terrain in world space
        private float heightmapWidth;

        //the height of the terrain in world space
        private float heightmapHeight;

        /// <summary>
        /// Returns the width of the heightmap.
        /// </summary>
        public float HeightmapWidth
        {
            get { return heightmapWidth; }
        }

        /// <summary>
        /// Returns the height of the heightmap.
        /// </summary>
        public float HeightmapHeight
        {
            get { return heightmapHeight; }
        }

        /// <summary>
        /// Constructor for the HeightMapInfo object. Calculates and passes the width and length as well as setting the heightmap's world position.
        /// </summary>
        /// <param name="heights">A 2D array holding the height of each verticy required to for the terrain.</param>
        /// <param name="normals">A 2D array holding the normal of each verticy required to calculate the lighting for the terrain.</param>
        /// <param name="terrainScale">The distance between two vertices in the X direction.</param>
        public HeightMapInfo(float[,] heights, Vector3[,] normals, float terrainScale)
        {
            if (heights == null)
                throw new ArgumentNullException("heights");
            if (normals == null)
                throw new ArgumentNullException("normals");

            this.terrainScale = terrainScale;
            this.heights = heights;
            this.normals = normals;

            // Width and height count the spans between vertices. For example, 257 vertices at
            // scale 30 give 7680.
            heightmapWidth = ((heights.GetLength(0) - 1) * terrainScale); //calculates the width of the heightmap
            heightmapHeight = ((heights.GetLength(1) - 1) * terrainScale); //calculates the height of the heightmap
            
            //calculates the position of the heightmap in worldspace
            heightmapPosition.X = -(heights.GetLength(0) - 1) / 2.0f * terrainScale;
            heightmapPosition.Z = -(heights.GetLength(1) - 1) / 2.0f * terrainScale;
        }

        /// \brief Returns bool if a point is contained within the heightmap's boundaries
        /// \param position The X and Z coordinates of the world to see if they are contained
        /// \return True if the point is located on the heightmap, false if off of heightmap
        public bool IsOnHeightmap(Vector3 position)
        {
            Vector3 positionOnHeightmap = position - heightmapPosition;
            // Strict bounds exclude the edges, which keeps left+1 and top+1 inside the arrays in
            // the Get methods.
            return ((positionOnHeightmap.X > 0 && positionOnHeightmap.X < heightmapWidth) && (positionOnHeightmap.Z > 0 && positionOnHeightmap.Z < heightmapHeight));
        }

        /// \brief returns the height and normal of a certain location on the heightmap 
        /// \param position the position that needs testing
        /// \param height the actual height that needs to be applied
        /// \param normal the actual normal
        public void GetHeightAndNormal(Vector3 position, out float height, out Vector3 normal)
        {
            Vector3 positionOnHeightmap = position - heightmapPosition;
            // Uses truncated terrainScale to pick the cell while the fraction uses the float, so
            // the two agree only for a whole-number scale of at least 1.
            int left = (int)positionOnHeightmap.X / (int)terrainScale;
            int top = (int)positionOnHeightmap.Z / (int)terrainScale;
            // Fraction across the cell. With scale 30 and an offset of 45, left is 1 and
            // xNormalized is 0.5.
            float xNormalized = (positionOnHeightmap.X % terrainScale) / terrainScale;
            float zNormalized = (positionOnHeightmap.Z % terrainScale) / terrainScale;
            // Bilinear blend: along X on the top and bottom rows, then along Z between them.
            float topHeight = MathHelper.Lerp(heights[left, top], heights[left + 1, top], xNormalized);
            float bottomHeight = MathHelper.Lerp(heights[left, top + 1], heights[left + 1, top + 1], xNormalized);
            height = MathHelper.Lerp(topHeight, bottomHeight, zNormalized);
            Vector3 topNormal = Vector3.Lerp(normals[left, top], normals[left + 1, top], xNormalized);
            Vector3 bottomNormal = Vector3.Lerp(normals[left, top + 1], normals[left + 1, top + 1], xNormalized);
            normal = Vector3.Lerp(topNormal, bottomNormal, zNormalized);
            // A blend of unit normals can be shorter than unit length, so it is normalised again.
            normal.Normalize();
        }

        /// \brief returns the height of a situation
        /// \param position the position that needs testing
        /// \param height the actual height that needs to be applied
        public void GetHeight(Vector3 position, out float height)
        {
            Vector3 positionOnHeightmap = position - heightmapPosition;
            int left = (int)positionOnHeightmap.X / (int)terrainScale;
            int top = (int)positionOnHeightmap.Z / (int)terrainScale;
            float xNormalized = (positionOnHeightmap.X % terrainScale) / terrainScale;
            float zNormalized = (positionOnHeightmap.Z % terrainScale) / terrainScale;
            float topHeight = MathHelper.Lerp(heights[left, top], heights[left + 1, top], xNormalized);
            float bottomHeight = MathHelper.Lerp(heights[left, top + 1], heights[left + 1, top + 1], xNormalized);
            height = MathHelper.Lerp(topHeight, bottomHeight, zNormalized);
        }

        /// \brief returns the normal of a certain location on the heightmap 
        /// \param position the position that needs testing
        /// \param normal the normal in a specific point of the heightmap
        public void GetNormal(Vector3 position, out Vector3 normal)
        {
            Vector3 positionOnHeightmap = position - heightmapPosition;
            int left = (int)positionOnHeightmap.X / (int)terrainScale;
            int top = (int)positionOnHeightmap.Z / (int)terrainScale;
            float xNormalized = (positionOnHeightmap.X % terrainScale) / terrainScale;
            float zNormalized = (positionOnHeightmap.Z % terrainScale) / terrainScale;
            Vector3 topNormal = Vector3.Lerp(normals[left, top], normals[left + 1, top], xNormalized);
            Vector3 bottomNormal = Vector3.Lerp(normals[left, top + 1], normals[left + 1, top + 1], xNormalized);
            normal = Vector3.Lerp(topNormal, bottomNormal, zNormalized);
            normal.Normalize();
        }
    }
    #endregion


    #region HeightMapInfoReader
    //Stores the heightmap data from the compiled .xnb file into a heightmapinfo variable
    public class HeightMapInfoReader : ContentTypeReader<HeightMapInfo>
    {
        /// <summary>
        /// Reads information about the terrain contained in a .terrain file. The file contains the height of each point, the surface normal of each point and the 
        /// distance between two verticies in the terrain.
        /// </summary>
        /// <param name="input">The ContentReader object that accesses the content manager's contents.</param>
        /// <param name="existingInstance">Loads the existing HeightMapInfo content object.</param>
        /// <returns>A HeightMapInfo object.</returns>
        protected override HeightMapInfo Read(ContentReader input, HeightMapInfo existingInstance)
        {
            // Read order must match the writer: scale, vertex counts, all heights, then all
            // normals. Both arrays are read x-outer, y-inner.
            float terrainScale = input.ReadSingle(); //reads the distance between two verticies in the x direction in the heightmap
            int width = input.ReadInt32(); //reads the width of the heightmap
            int height = input.ReadInt32(); //reads the height of the heightmap
            float[,] heights = new float[width, height]; //loads a 2D array of floats that will store each hieght coordinate
            Vector3[,] normals = new Vector3[width, height]; //loads a 2D array of Vector3 objevts that will store each normal coordinate

            //reads the height of each vertex to create the height map
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    heights[x, y] = input.ReadSingle();

            //reads the normal of each vertex to create the normal map(useful in lighting)
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    normals[x, y] = input.ReadVector3();
            //uses the width, height, terrainscale, normals and heights to create the terrain object
            return new HeightMapInfo(heights, normals, terrainScale);
        }
    }
    #endregion
}
