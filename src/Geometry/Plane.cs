using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry {
    /// <summary>
    /// A plane given by a point on it and a normal; the normal is stored as given, not normalized.
    /// </summary>
    public class Plane : GeometricObject3D {
        #region Plane Members

        /// <summary>
        /// Gets or sets this Plane's normal.
        /// </summary>
        private Vector3 normal;

        public Vector3 Normal {
            get { return normal; }
            set { normal = value; }
        }

        /// <summary>
        /// Gets or sets this Plane's position.
        /// </summary>
        private Vector3 position;

        public Vector3 Position {
            get { return position; }
            set { position = value; }
        }

        #endregion

        #region Initialization Methods

        /// <summary>
        /// Initializes a new Plane object with position <see cref="Vector3.Zero"/> and normal <see cref="Vector3.UnitY">UnitY</see>.
        /// </summary>
        public Plane() : this(new Vector3(0, 0, 0), Vector3.UnitY) { }

        /// <summary>
        /// Initializes a new Plane object with the specified position and normal.
        /// </summary>
        /// <param name="position">The Plane's position.</param>
        /// <param name="normal">The Plane's normal.</param>
        public Plane(Vector3 position, Vector3 normal) {
            // Position and Normal are independent, so any point on the plane may serve as
            // Position.
            Position = position;
            Normal = normal;
        }

        #endregion
    }
}
