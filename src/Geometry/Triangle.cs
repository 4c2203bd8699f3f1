using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Eldedex.RaldaNia.Geometry
{
    /// <summary>
    /// Represents and defines a 3D triangle and provides various operations on that triangle.
    /// </summary>
    public class Triangle : GeometricObject3D
    {
        /// <summary>
        /// The first point in the triangle.
        /// </summary>
        public Vector3 V1 { get; set; }

        /// <summary>
        /// The second point in the triangle.
        /// </summary>
        public Vector3 V2 { get; set; }

        /// <summary>
        /// The third point in the triangle.
        /// </summary>
        public Vector3 V3 { get; set; }

        /// <summary>
        /// Default constructor for a Triangle.
        /// </summary>
        public Triangle(Vector3 v1, Vector3 v2, Vector3 v3)
        {
            V1 = v1;
            V2 = v2;
            V3 = v3;
        }

        /// <summary>
        /// Creates a Plane from this Triangle.
        /// </summary>
        public Plane BuildPlane()
        {
            // The normal here is (V2-V1)x(V3-V1), unnormalized but facing the way Normal does.
            return new Plane(V1, Vector3.Cross(V2 - V1, V3 - V1));
        }

        public Vector3 Normal
        {
            get
            {
                // Normalizing the edges first does not change the direction of the cross product.
                // A degenerate triangle yields a zero or NaN normal.
                Vector3 e1 = V2 - V1;
                e1.Normalize();
                Vector3 e2 = V3 - V1;
                e2.Normalize();
                Vector3 normal = Vector3.Cross(e1, e2);
                normal.Normalize();
                return normal;
            }
        }
    }
}
