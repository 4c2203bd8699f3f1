/*
 * Finds where a ray meets a sphere by solving a quadratic for the ray parameter t.
 * GetIntersectionValues does the solving, and the other methods either map its ascending list to
 * points or take its first entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry.Intersections
{
    public class RaySphereIntersector : RayIntersector<Sphere>
    {
        public override List<float> GetIntersectionValues(Ray ray, Sphere sphere)
        {
            Vector3 diff = ray.Origin - sphere.Position;

            float rayProjection = Vector3.Dot(ray.Direction, diff);
            // This is the reduced discriminant of |Origin + t*Direction - Position| = Radius,
            // which holds when Direction has unit length. For example, origin (0,0,-5), direction
            // (0,0,1) and a unit sphere at zero give projection -5 and discriminant 25 - 25 + 1 =
            // 1.
            float discriminant = rayProjection * rayProjection - Vector3.Dot(diff, diff) + sphere.Radius * sphere.Radius;

            List<float> result = new List<float>();

            if (discriminant < 0)
            {
                return result;
            }
            else if (discriminant == 0)
            {
                // A zero discriminant means the ray grazes the sphere, so there is one value.
                result.Add(-rayProjection);
                return result;
            }

            result.Add(-rayProjection + (float)Math.Sqrt(discriminant));
            result.Add(-rayProjection - (float)Math.Sqrt(discriminant));
            // Sorting puts the smaller t first; in the example the list becomes [4, 6].
            result.Sort();

            return result;
        }

        public override List<Vector3> GetIntersectionPoints(Ray ray, Sphere sphere)
        {
            List<float> intersectionValues = GetIntersectionValues(ray, sphere);

            return intersectionValues.Select(value => ray.PointAt(value)).ToList();

        }

        public override float? GetNearestIntersectionValue(Ray ray, Sphere sphere)
        {
            List<float> intersectionValues = GetIntersectionValues(ray, sphere);

            // The nearest value is the smallest t, so it can be negative when the sphere lies
            // behind the origin or contains it.
            if (intersectionValues.Count == 0)
                return null;
            return intersectionValues[0];
        }

        public override Vector3? GetNearestIntersectionPoint(Ray ray, Sphere sphere)
        {
            List<float> intersectionValues = GetIntersectionValues(ray, sphere);

            if (intersectionValues.Count == 0)
                return null;
            return ray.PointAt(intersectionValues[0]);
        }
    }
}
