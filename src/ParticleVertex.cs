/*
 * Vertex layout for particles. Each vertex stores a corner id, a start position, a velocity, a
 * random colour and a time, and the declaration maps them to shader inputs at fixed byte offsets.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;

namespace Aoob2
{
    internal struct ParticleVertex
    {
        public Microsoft.Xna.Framework.Graphics.PackedVector.Short2 Corner;
        public Vector3 Position;
        public Vector3 Velocity;
        public Color Random;
        public float Time;

        // see that the sizeinbytes is the sum of the sizes of these members
        public const int SizeInBytes = sizeof(short) * 2 + sizeof(float) * 7
            + sizeof(byte) * 4;

        /// <summary>
        /// Offsets are 0, 4, 16, 28 and 32. Corner takes Position index 0, so Position uses index
        /// 1; Velocity enters as Normal and Time as TextureCoordinate 0. Any field that is
        /// reordered or resized needs matching offsets here and in SizeInBytes.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration
            (
                new VertexElement(0, VertexElementFormat.Short2,
                    VertexElementUsage.Position, 0),
                new VertexElement(sizeof(short) * 2, VertexElementFormat.Vector3,
                    VertexElementUsage.Position, 1),
                new VertexElement(sizeof(short) * 2
                    + sizeof(float) * 3, VertexElementFormat.Vector3,
                    VertexElementUsage.Normal, 0),
                new VertexElement(sizeof(short) * 2
                    + sizeof(float) * 6, VertexElementFormat.Color,
                    VertexElementUsage.Color, 0),
                new VertexElement(sizeof(short) * 2 +
                    sizeof(float) * 6 + sizeof(byte) * 4,
                    VertexElementFormat.Single,
                    VertexElementUsage.TextureCoordinate, 0)
            );
    }
}
