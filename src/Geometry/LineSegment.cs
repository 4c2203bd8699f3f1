/*
 * Holds a 2D line segment as two settable endpoints, V1 and V2.
 */
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry
{
    public class LineSegment
    {
        public Vector2 V1 { get; set; }
        public Vector2 V2 { get; set; }

        public LineSegment(Vector2 v1, Vector2 v2)
        {
            V1 = v1;
            V2 = v2;
        }
    }
}
