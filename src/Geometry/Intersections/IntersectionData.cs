/*
 * Holds one ray hit: the ray parameter, the point hit and the surface normal there, as filled in
 * by AttachmentSurfaces.FindIntersection.
 */
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry.Intersections {
    public class IntersectionData {
        private double t;

        /// <summary>
        /// Stored as double, though FindIntersection assigns a float.
        /// </summary>
        public double T {
            get { return t; }
            set { t = value; }
        }

        private Vector3 position;

        public Vector3 Position {
            get { return position; }
            set { position = value; }
        }

        private Vector3 surfaceNormal;

        public Vector3 SurfaceNormal {
            get { return surfaceNormal; }
            set { surfaceNormal = value; }
        }

        public IntersectionData() {
        }
    }
}
