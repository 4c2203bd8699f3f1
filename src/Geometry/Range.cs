/*
 * Represents a closed interval of floats with a boundary type tag on each end. The constructor
 * orders the bounds, so Range(5, 2) stores Start 2 and End 5.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry
{
    public class Range
    {
        public BoundaryType StartType { get; set; }
        public BoundaryType EndType { get; set; }
        public float Start { get; set; }
        public float End { get; set; }

        public Range(float start, float end, BoundaryType startType = BoundaryType.Faded, BoundaryType endType = BoundaryType.Faded)
        {
            StartType = startType;
            EndType = endType;

            Start = Math.Min(start, end);
            End = Math.Max(start, end);
        }

        /// <summary>
        /// Both ends count as inside whatever StartType and EndType hold; the tags are not read
        /// here.
        /// </summary>
        public bool Contains(float value)
        {
            return value >= Start && value <= End;
        }

        public bool Contains(Range other)
        {
            // One range contains another when both of its ends fall inside this one.
            return Contains(other.Start) && Contains(other.End);
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", Start, End);
        }
    }
}
