/*
 * Holds a 3D line as an origin point and a direction vector; both can be set and are zero vectors
 * until they are.
 */
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry
{
    public class Line : GeometricObject3D
    {
        private Vector3 origin;

        public Vector3 Origin
        {
            get { return origin; }
            set { origin = value; }
        }
        private Vector3 direction;

        public Vector3 Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        public Line()
        {
        }
    }
}
