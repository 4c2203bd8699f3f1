using System;
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry
{
    /// <summary>
    /// Provides an infinite ray originating at Origin and travelling in direction Direction.
    /// </summary>
    public class Ray : GeometricObject3D
    {
        private Vector3 direction;
        private Vector3 origin;

        /// <summary>
        /// The starting point of the Ray.
        /// </summary>
        public Vector3 Origin
        {
            get { return origin; }
            set { origin = value; }
        }

        /// <summary>
        /// The Ray's direction.
        /// </summary>
        public Vector3 Direction
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
                // Normalized on assignment, so t in PointAt is distance along the ray. A zero
                // direction becomes NaN.
                direction.Normalize();
            }
        }

        public Ray(Vector3 origin, Vector3 direction)
        {
            Origin = origin;
            Direction = direction;
        }

        /// <summary>
        /// For example, origin (0,0,0) with direction (0,0,2) gives PointAt(3) = (0,0,3).
        /// </summary>
        public Vector3 PointAt(float t)
        {
            return Origin + (t * Direction);
        }
    }
}
