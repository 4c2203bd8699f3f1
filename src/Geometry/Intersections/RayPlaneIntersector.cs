/*
 * Intersects a ray with a plane by solving for the ray parameter t. The other three methods each
 * call GetIntersectionValues and turn its result into points, a nullable value or a nullable
 * point. That result holds at most one value.
 */
namespace Eldedex.RaldaNia.Geometry.Intersections
{
    using System.Collections.Generic;
    using System.Linq;

    using Vector3 = Microsoft.Xna.Framework.Vector3;

    public class RayPlaneIntersector : RayIntersector<Plane>
    {
        /// <summary>
        /// Returns the value, t, of a ray to find the intersection point with a plane.
        /// </summary>
        /// <param name="ray">The ray to intersect</param>
        /// <param name="plane">The plane to intersect</param>
        public override List<float> GetIntersectionValues(Ray ray, Plane plane)
        {
            // The dot product is zero when the ray runs parallel to the plane, and then no hit is
            // reported even if the ray lies in the plane.
            double cosAngle = Vector3.Dot(ray.Direction, plane.Normal);

            if (cosAngle == 0)
            {
                return new List<float>();
            }

            // This solves dot(origin + t*direction - position, normal) = 0 for t. For example,
            // origin (0,5,0), direction (0,-1,0) and a plane through the origin with normal
            // (0,1,0) give -5 / -1 = 5.
            double t = Vector3.Dot(plane.Position - ray.Origin, plane.Normal) / cosAngle;

            // A negative t lies behind the ray's origin, so it is dropped; t of zero, with the
            // origin on the plane, is kept.
            if (t < 0)
            {
                return new List<float>();
            }

            return new List<float>{(float)t};
        }

        public override List<Vector3> GetIntersectionPoints(Ray ray, Plane plane)
        {
            List<float> intersectionValues = this.GetIntersectionValues(ray, plane);

            return intersectionValues.Cast<float>().Select(value => ray.PointAt(value)).ToList();
        }

        public override float? GetNearestIntersectionValue(Ray ray, Plane plane)
        {
            List<float> intersectionValues = this.GetIntersectionValues(ray, plane);

            if (intersectionValues.Count == 0)
            {
                return null;
            }

            // A plane gives at most one value, so the first value is the nearest.
            return intersectionValues[0];
        }

        public override Vector3? GetNearestIntersectionPoint(Ray ray, Plane plane)
        {
            List<float> intersectionValues = this.GetIntersectionValues(ray, plane);

            if (intersectionValues.Count == 0)
            {
                return null;
            }

            return ray.PointAt(intersectionValues[0]);
        }
    }
}
