/*
 * Defines the per-vertex layout of point sprite particles: position, velocity, a packed random
 * colour and a time, with a table that maps each field onto a shader input.
 */
using System.Linq;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Solrizo
{
    /// <summary>
    /// Custom vertex structure for drawing point sprite particles.
    /// </summary>
    struct ParticleVertex
    {
        /// <summary>
        /// Equals 12 + 12 + 4 + 4 bytes, the sizes of the four fields.
        /// </summary>
        public const int SizeInBytes = 32;

        public Vector3 Position;
        public Vector3 Velocity;
        public Color Random;
        public float Time;

        /// <summary>
        /// Offsets 0, 12, 24 and 28 follow the field order. Velocity reaches the shader as the
        /// Normal input and Time as a one-float texture coordinate.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3,
                              VertexElementMethod.Default,
                              VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3,
                              VertexElementMethod.Default,
                              VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Color,
                              VertexElementMethod.Default,
                              VertexElementUsage.Color, 0),
            new VertexElement(0, 28, VertexElementFormat.Single,
                              VertexElementMethod.Default,
                              VertexElementUsage.TextureCoordinate, 0)
        };
    }
}
