/*
 * Vertex layout of a position and a normal, each three floats. VertexElements places them at byte
 * offsets 0 and 12, which gives the 24 bytes of SizeInBytes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Eldedex.RaldaNia {
    public struct VertexPositionNormal {
        public const int SizeInBytes = 24;

        public Vector3 Position;
        public Vector3 Normal;

        public VertexPositionNormal(Vector3 position, Vector3 normal) {
            Position = position;
            Normal = normal;
        }

        /// <summary>
        /// The offsets follow the field order, with Normal starting after the 12 bytes of Position.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[] {
	          new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
              new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
        };
    }
}
