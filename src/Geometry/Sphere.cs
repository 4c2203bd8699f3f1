using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry {
    /// <summary>
    /// A sphere described by its center and radius, with no validation of the radius.
    /// </summary>
    public class Sphere : GeometricObject3D {
        #region Sphere Members

        /// <summary>
        /// Gets or sets the Sphere's center position.
        /// </summary>
        private Vector3 position;

        public Vector3 Position {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Gets or sets the Sphere's radius.
        /// </summary>
        private float radius;

        public float Radius {
            get { return radius; }
            set { radius = value; }
        }

        #endregion
    }
}
