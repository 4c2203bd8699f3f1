/*
 * Finds where a ray hits a triangle. It first intersects the triangle's plane, then tests the hit
 * point with barycentric weights. GetIntersectionValues does the work and returns zero or one ray
 * parameter. The other methods derive points, or the nearest value, from that list.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry.Intersections
{
    public class RayTriangleIntersector : RayIntersector<Triangle>
    {
        RayPlaneIntersector rayPlaneIntersector;

        public RayTriangleIntersector()
        {
            rayPlaneIntersector = new RayPlaneIntersector();
        }

        public override List<float> GetIntersectionValues(Ray ray, Triangle triangle)
        {
            float? intersectionT = rayPlaneIntersector.GetNearestIntersectionValue(ray, triangle.BuildPlane());

            if (intersectionT == null)
            {
                return new List<float>();
            }

            // A parameter on the plane is converted to a point so it can be expressed relative to
            // V1 and the two edges.
            Vector3 hitPoint = ray.PointAt(intersectionT.Value);

            Vector3 e1 = triangle.V2 - triangle.V1;
            Vector3 e2 = triangle.V3 - triangle.V1;
            Vector3 p = hitPoint - triangle.V1;

            float e1DotE2 = Vector3.Dot(e1, e2);
            float pDotE2 = Vector3.Dot(p, e2);
            float e2DotE2 = Vector3.Dot(e2, e2);
            float pDotE1 = Vector3.Dot(p, e1);
            float e1DotE1 = Vector3.Dot(e1, e1);

            // b and g are the weights in p = b*e1 + g*e2, solved from the dot-product equations.
            // Example: with V1 at the origin, V2 (1,0,0), V3 (0,1,0) and a hit at (0.25,0.25,0),
            // we get e1·e2 = 0, e1·e1 = e2·e2 = 1 and p·e1 = p·e2 = 0.25. Then b = (0 - 0.25)/(0 -
            // 1) = 0.25 and g = 0.25.
            float b = (e1DotE2 * pDotE2 - e2DotE2 * pDotE1) / (e1DotE2 * e1DotE2 - e1DotE1 * e2DotE2);
            float g = (e1DotE2 * pDotE1 - e1DotE1 * pDotE2) / (e1DotE2 * e1DotE2 - e1DotE1 * e2DotE2);

            // The point is inside when both weights are nonnegative and sum to at most one; points
            // exactly on an edge are kept.
            if (b < 0f || b > 1f || g < 0f || g > 1f || b + g > 1.0f)
            {
                return new List<float>();
            }

            return new List<float>() { intersectionT.Value };
        }

        public override List<Vector3> GetIntersectionPoints(Ray ray, Triangle triangle)
        {
            var values = GetIntersectionValues(ray, triangle);

            return values
                .Cast<float>()
                .Select(value => ray.PointAt(value))
                .ToList();
        }

        public override float? GetNearestIntersectionValue(Ray ray, Triangle triangle)
        {
            var intersectionValues = GetIntersectionValues(ray, triangle);

            if (intersectionValues.Count == 0)
            {
                return null;
            }
            else
            {
                // The list holds at most one value, so its first entry is the nearest hit.
                return intersectionValues[0];
            }
        }

        public override Vector3? GetNearestIntersectionPoint(Ray ray, Triangle triangle)
        {
            var intersectionValues = GetIntersectionValues(ray, triangle);

            if (intersectionValues.Count == 0)
            {
                return null;
            }
            else
            {
                return ray.PointAt(intersectionValues[0]);
            }
        }
    }
}
