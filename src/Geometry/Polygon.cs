/*
 * Holds simple shape data: a polygon kept as an ordered vertex array that can be split into
 * triangles, and a 2D circle given by a center and a radius. ListTriangles is the only computation
 * here; the rest is storage.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry {
    // Assumes points are in a coplanar convex region.
    public class Polygon : GeometricObject3D {
        #region Polygon Members
        
        private Vector3[] vertices;

        public Vector3[] Vertices {
            get { return vertices; }
            private set { vertices = value; }
        }
        #endregion

        #region Initialization Methods
        
        public Polygon(params Vector3[] points) {
            Vertices = points;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fan triangulation from Vertices[0]: n vertices give n-2 triangles, and fewer than three
        /// vertices give an empty list. For four vertices A, B, C, D it yields (A,B,C) and (A,C,D).
        /// </summary>
        public List<Triangle> ListTriangles() {
            List<Triangle> triangles = new List<Triangle>();
            for (int i = 1; i < Vertices.Length - 1; i++) {
                triangles.Add(new Triangle(Vertices[0], Vertices[i], Vertices[i + 1]));
            }

            return triangles;
        }

        #endregion
    }

    public class Circle {
        private Vector2 center;

        public Vector2 Center {
            get { return center; }
            set { center = value; }
        }

        private float radius;

        public float Radius {
            get { return radius; }
            set { radius = value; }
        }

        public Circle(Vector2 center, float radius) {
            Center = center;
            Radius = radius;
        }

        public Circle(float radius) : this(new Vector2(0, 0), radius) { }
    }
}
