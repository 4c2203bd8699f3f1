/*
 * Defines the contract for intersecting a ray with one kind of geometric object: every hit as a
 * ray parameter or point, or only the nearest one, with null when nothing is hit.
 */
namespace Eldedex.RaldaNia.Geometry.Intersections
{
    using System.Collections.Generic;

    using Vector3 = Microsoft.Xna.Framework.Vector3;

    public abstract class RayIntersector<T>
        where T : GeometricObject3D
    {
        public abstract List<float> GetIntersectionValues(Ray ray, T geometricObject);
        public abstract List<Vector3> GetIntersectionPoints(Ray ray, T geometricObject);

        public abstract float? GetNearestIntersectionValue(Ray ray, T geometricObject);
        public abstract Vector3? GetNearestIntersectionPoint(Ray ray, T geometricObject);
    }
}
