/*
 * A line segment that also records a BoundaryType for each end, keeping which kind of boundary cut
 * it off at either side.
 */
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry
{
    public class BoundaryLineSegment: LineSegment
    {
        public BoundaryType StartType { get; set; }

        public BoundaryType EndType { get; set; }

        public BoundaryLineSegment ( Vector2 start, Vector2 end, BoundaryType startType, BoundaryType endType ) : base( start, end ) 
        {
            StartType = startType;
            EndType   = endType;
        }
    }
}
