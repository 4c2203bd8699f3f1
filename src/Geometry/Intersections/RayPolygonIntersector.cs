using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry.Intersections
{
    /// <summary>
    /// Represents an object used to perform intersection tests between a Ray and a Polygon.
    /// </summary>
    public class RayPolygonIntersector : RayIntersector<Polygon>
    {
        private RayTriangleIntersector rayTriangleIntersector;

        /// <summary>
        /// Default constructor for RayPolygonIntersector.
        /// </summary>
        public RayPolygonIntersector()
        {
            rayTriangleIntersector = new RayTriangleIntersector();
        }

        /// <summary>
        /// Returns the values for where the Ray has intersected the Polygon.
        /// </summary>
        /// <param name="ray">The Ray used in this intersection.</param>
        /// <param name="polygon">The polygon used in this intersection.</param>
        /// <returns>Returns the values of where the given Ray intersects the Polygon.</returns>
        public override List<float> GetIntersectionValues(Ray ray, Polygon polygon)
        {
            // Returns the hits from the first triangle in ListTriangles order that the ray meets,
            // not a merge across all triangles and not necessarily the nearest one.
            List<float> dists;
            foreach (var triangle in polygon.ListTriangles())
            {
                dists = rayTriangleIntersector.GetIntersectionValues(ray, triangle);
                if (dists.Count > 0)
                {
                    return dists;
                }
            }
            // An empty list means no triangle was hit.
            return new List<float>();
        }

        /// <summary>
        /// Returns the points in space where the Ray has intersected the Polygon.
        /// </summary>
        /// <param name="ray">The Ray used in this intersection.</param>
        /// <param name="polygon">The Polygon used in this intersection.</param>
        /// <returns>Returns the points in space where the given Ray intersects the Polygon.</returns>
        public override List<Vector3> GetIntersectionPoints(Ray ray, Polygon polygon)
        {
            List<float> values = GetIntersectionValues(ray, polygon);
            return values.Cast<float>().Select(value => ray.PointAt(value)).ToList();
        }

        /// <summary>
        /// Returns the smallest nonnegative value for where the Ray has intersected the Polygon.
        /// </summary>
        /// <param name="ray">The Ray used in this intersection.</param>
        /// <param name="polygon">The Polygon used in this intersection.</param>
        /// <returns>Returns the smallest nonnegative value of where the given Ray intersects the Polygon.  This can be null if they do not intersect.</returns>
        public override float? GetNearestIntersectionValue(Ray ray, Polygon polygon)
        {
            List<float> values = GetIntersectionValues(ray, polygon);
            if (values.Count == 0)
            {
                return null;
            }
            // This is the first value from the first triangle that was hit, in the order
            // RayTriangleIntersector returns them.
            return values[0];
        }

        /// <summary>
        /// Returns the point in space where the Ray has first intersected the Polygon.
        /// </summary>
        /// <param name="ray">The Ray used in this intersection.</param>
        /// <param name="polygon">The Polygon used in this intersection.</param>
        /// <returns>Returns the point in space where the given Ray intersects the Polygon.  This can be null if they do not intersect.</returns>
        public override Vector3? GetNearestIntersectionPoint(Ray ray, Polygon polygon)
        {
            List<float> values = GetIntersectionValues(ray, polygon);
            if (values.Count == 0)
            {
                return null;
            }
            // Uses the same first hit as GetNearestIntersectionValue, turned into a point along
            // the ray.
            return ray.PointAt(values[0]);
        }
    }
}
