/*
 * Keeps the pieces of a square grid that lie inside shapes built from circles, as one-dimensional
 * ranges per grid line. XSegments maps the x of each vertical grid line to its covered stretches
 * of y, and YSegments maps the y of each horizontal line to stretches of x. AddCircle merges each
 * grid line's chord of a circle into these lists, RemoveCircle cuts chords out, and
 * IntersectCircle clips the lists to chords and deletes lines outside the circle's span; each
 * range end carries the BoundaryType of the circle that set it. RemoveCircle and IntersectCircle
 * only touch lines already present, so AddCircle must run first, and GenerateSegments then turns
 * every stored range into a BoundaryLineSegment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Eldedex.RaldaNia.Geometry
{
    public class GridInCircleBuilder
    {
        /// <summary>
        /// The key is the x of a vertical grid line, and each Range in its list runs along y, as
        /// GenerateSegments builds segments from (x, Start) to (x, End).
        /// </summary>
        public Dictionary<float, List<Range>> XSegments { get; private set; }

        /// <summary>
        /// The key is the y of a horizontal grid line, and its ranges run along x.
        /// </summary>
        public Dictionary<float, List<Range>> YSegments { get; private set; }

        /// <summary>
        /// The circle methods visit only grid lines whose coordinate is a whole multiple of this
        /// spacing.
        /// </summary>
        public int GridSize { get; private set; } 
        
        public GridInCircleBuilder ( int gridSize ) 
        {
            XSegments = new Dictionary<float, List<Range>> ();
            YSegments = new Dictionary<float, List<Range>> ();
            GridSize  = gridSize;
        }

        /// <summary>
        /// Emits all vertical segments, then all horizontal ones, one per stored range with its two
        /// boundary types; within each group the order follows dictionary enumeration, which is not
        /// sorted by key.
        /// </summary>
        public List<LineSegment> GenerateSegments ()
        {
            var result = new List<LineSegment> ();

            foreach ( float x in XSegments.Keys ) 
            {
                var ranges = XSegments[x];
                foreach ( var xRange in ranges )
                {
                    result.Add ( new BoundaryLineSegment ( 
                        new Vector2 ( x, xRange.Start ), 
                        new Vector2 ( x, xRange.End ),
                        xRange.StartType,
                        xRange.EndType
                    ) );
                }
            }

            foreach ( float y in YSegments.Keys ) 
            {
                var ranges = YSegments[y];
                foreach ( var yRange in ranges )
                {
                    result.Add ( new BoundaryLineSegment ( 
                        new Vector2 ( yRange.Start, y ), 
                        new Vector2 ( yRange.End,   y ),
                        yRange.StartType,
                        yRange.EndType
                    ) );
                }
            }

            return result;
        }

        /// <summary>
        /// Clips every range in the list to intersectRange in place; Range is a class, so changes
        /// made through range reach the stored entry. A range that intersectRange.Contains is left
        /// as is, and one wholly outside is removed. One sticking out is cut back, its new end
        /// taking intersectRange's type: [0, 10] against [5, 25] becomes [5, 10] with
        /// intersectRange.StartType.
        /// </summary>
        public void IntersectRange ( List<Range> ranges, Range intersectRange )
        {
            for ( int i = 0; i < ranges.Count; i++ ) 
            {
                var range = ranges[i];

                if ( intersectRange.Contains ( range ) ) 
                {
                    continue;
                }

                if ( range.Start > intersectRange.End 
                  || range.End   < intersectRange.Start ) 
                {
                    // Stepping i back after RemoveAt makes the next pass check the range that
                    // moved into slot i.
                    ranges.RemoveAt ( i );
                    i--;
                    continue; 
                }

                if ( range.Start < intersectRange.Start ) 
                {
                    range.Start = intersectRange.Start;
                    range.StartType = intersectRange.StartType;
                }

                if ( range.End > intersectRange.End ) 
                {
                    range.End = intersectRange.End;
                    range.EndType = intersectRange.EndType;
                }
            }
        }

        /// <summary>
        /// Subtracts removeRange from each range, checking cases in order: a range strictly inside
        /// is deleted, a strictly surrounding one is split, a disjoint or merely touching one is
        /// skipped, and otherwise the end lying in removeRange moves to its edge. New edges take
        /// removeRange's types. A range that matches none of the cases throws partway through,
        /// leaving earlier ranges already changed.
        /// </summary>
        public void RemoveRange ( List<Range> ranges, Range removeRange )
        {
            for ( int i = 0; i < ranges.Count; i++ ) 
            {
                var range = ranges[i];

                if ( range.Start > removeRange.Start 
                  && range.End   < removeRange.End ) 
                {
                    ranges.RemoveAt ( i );
                    i--;
                    continue;
                }

                if ( range.Start < removeRange.Start 
                  && range.End   > removeRange.End ) 
                {
                    // Split example: [0, 30] minus [10, 20] leaves [0, 10] and inserts [20, 30]
                    // right after it, keeping the original EndType; the next pass reaches the
                    // inserted piece and skips it as touching, since its Start equals
                    // removeRange.End.
                    var endType = range.EndType;
                    var end     = range.End;
                    range.End     = removeRange.Start;
                    range.EndType = removeRange.StartType;

                    ranges.Insert ( i + 1, new Range ( 
                        removeRange.End,
                        end,
                        removeRange.EndType,
                        endType
                     ) );

                    continue;
                }

                if ( removeRange.Start >= range.End 
                  || removeRange.End   <= range.Start ) 
                {
                    continue;
                }

                if ( removeRange.Contains ( range.Start ) ) 
                {
                    range.Start = removeRange.End;
                    range.StartType = removeRange.EndType;
                    continue;
                }

                if ( removeRange.Contains ( range.End ) ) 
                {
                    range.End = removeRange.Start;
                    range.EndType = removeRange.StartType;
                    continue;
                }

                throw new Exception ( "Something should have matched by now..." );
            }
        }

        /// <summary>
        /// Merges newRange into a list ordered by position, joining every range it overlaps into
        /// one. Lists of zero or one range are handled directly. With one overlapping range, the
        /// stored range widens to the union, and each end equal to newRange's takes newRange's
        /// type, so on a tie the new type wins: [5, 10] plus [8, 15] gives [5, 15] with
        /// newRange.EndType.
        /// </summary>
        public void AddRange ( List<Range> ranges, Range newRange )
        {
            if ( ranges.Count == 0 ) 
            {
                ranges.Add ( newRange );
                return;
            }

            if ( ranges.Count == 1 ) 
            {
                if ( ranges[0].Start > newRange.End ) 
                {
                    ranges.Insert ( 0, newRange );
                }

                else if ( ranges[0].End < newRange.Start ) 
                {
                    ranges.Add ( newRange );
                }

                else 
                {
                    ranges[0].Start = Math.Min ( ranges[0].Start, newRange.Start );
                    ranges[0].End   = Math.Max ( ranges[0].End,   newRange.End   );

                    if ( ranges[0].Start == newRange.Start ) 
                    {
                        ranges[0].StartType = newRange.StartType;
                    }

                    if ( ranges[0].End == newRange.End ) 
                    {
                        ranges[0].EndType = newRange.EndType;
                    }
                }

                return;
            }

            // With two or more ranges, a newRange wholly before the first or after the last is
            // placed at that end without merging.
            if ( newRange.End < ranges[0].Start ) 
            {
                ranges.Insert ( 0, newRange );
                return;
            }

            if ( newRange.Start > ranges[ranges.Count - 1].End ) 
            {
                ranges.Add ( newRange );
                return;
            }

            // A newRange already inside one stored range changes nothing, not even boundary types.
            foreach ( Range range in ranges ) 
            {
                if ( range.Start <= newRange.Start && range.End >= newRange.End ) 
                {
                    return;
                }
            }

            // The three passes below absorb neighbours. Ranges with both ends in newRange are
            // dropped, and a range holding newRange.Start or End gives newRange its start or end,
            // with that end's type, and is dropped. For [0, 5], [8, 12], [20, 25] plus [3, 21],
            // [8, 12] is dropped, [0, 5] extends the start to 0 and [20, 25] extends the end to
            // 25, leaving only [0, 25]. The newRange object itself is edited and stored.
            for ( int i = 0; i < ranges.Count; i++ ) 
            {
                Range range = ranges[i];

                if ( newRange.Contains ( range.Start ) && newRange.Contains ( range.End ) ) 
                {
                    ranges.RemoveAt ( i );
                    i--;
                }
            }

            for ( int i = 0; i < ranges.Count; i++ ) 
            {
                Range range = ranges[i];

                if ( range.Contains ( newRange.Start ) ) 
                {
                    newRange.Start     = range.Start;
                    newRange.StartType = range.StartType;
                    ranges.RemoveAt ( i );
                    i--;
                }

            }

            for ( int i = 0; i < ranges.Count; i++ ) 
            {
                Range range = ranges[i];

                if ( range.Contains ( newRange.End ) ) 
                {
                    newRange.End     = range.End;
                    newRange.EndType = range.EndType;
                    ranges.RemoveAt ( i );
                    i--;
                }
            }

            if ( ranges.Count == 0 ) 
            {
                ranges.Add ( newRange );
                return;
            }

            // The merged range goes before the first range that starts after its end, or last if
            // none does.
            for ( int i = 0; i < ranges.Count; i++ ) 
            {
                if ( ranges[i].Start > newRange.End ) 
                {
                    ranges.Insert ( i, newRange );
                    return;
                }
            }

            ranges.Add ( newRange );
        }

        public void RemoveCircle ( Circle circle, BoundaryType boundaryType )
        {
            float left   = circle.Center.X - circle.Radius;
            float right  = circle.Center.X + circle.Radius;
            float top    = circle.Center.Y - circle.Radius;
            float bottom = circle.Center.Y + circle.Radius;

            // Casting to int truncates toward zero, which can leave a positive left or top one
            // step outside the circle and a negative right or bottom one step outside it. The four
            // checks below move such values one step inward. With GridSize 10, centre x 23 and
            // radius 8, left is 15 and right is 31; leftX starts at 10 and moves to 20, rightX
            // stays 30, so lines x = 20 and 30 are visited.
            int leftX   = GridSize * (int)( left   / GridSize );
            int rightX  = GridSize * (int)( right  / GridSize );
            int topY    = GridSize * (int)( top    / GridSize );
            int bottomY = GridSize * (int)( bottom / GridSize );

            if ( leftX < left ) 
            {
                leftX += GridSize;
            }

            if ( rightX > right ) 
            {
                rightX -= GridSize;
            }

            if ( topY < top ) 
            {
                topY += GridSize;
            }

            if ( bottomY > bottom ) 
            {
                bottomY -= GridSize;
            }

            for ( int x = leftX; x <= rightX; x += GridSize ) 
            {
                // Each visited line meets the circle where (x - cx)² + (y - cy)² = r², so its
                // chord runs from cy - sqrt(r² - (x - cx)²) to cy + sqrt(r² - (x - cx)²). With r =
                // 8, cx = 23 and x = 20, the half-length is sqrt(55), about 7.42. The two ends are
                // passed to Range as plus then minus.
                var plus  = (float)( circle.Center.Y + Math.Sqrt ( ( circle.Radius * circle.Radius ) - ( x - circle.Center.X ) * ( x - circle.Center.X ) ) );
                var minus = (float)( circle.Center.Y - Math.Sqrt ( ( circle.Radius * circle.Radius ) - ( x - circle.Center.X ) * ( x - circle.Center.X ) ) );

                // A line with no ranges has nothing to cut, so no list is created for it.
                if ( !XSegments.ContainsKey ( x ) ) 
                {
                    continue;
                }

                RemoveRange ( XSegments[x], new Range( plus, minus, boundaryType, boundaryType ) );
            }

            for ( int y = topY; y <= bottomY; y += GridSize ) 
            {
                var plus  = (float)( circle.Center.X + Math.Sqrt ( ( circle.Radius * circle.Radius ) - ( y - circle.Center.Y ) * ( y - circle.Center.Y ) ) );
                var minus = (float)( circle.Center.X - Math.Sqrt ( ( circle.Radius * circle.Radius ) - ( y - circle.Center.Y ) * ( y - circle.Center.Y ) ) );

                if ( !YSegments.ContainsKey ( y ) ) 
                {
                    continue;
                }

                RemoveRange ( YSegments[y], new Range( plus, minus, boundaryType, boundaryType ) );
            }

        }

        public void IntersectCircle ( Circle circle, BoundaryType boundaryType )
        {
            float left   = circle.Center.X - circle.Radius;
            float right  = circle.Center.X + circle.Radius;
            float top    = circle.Center.Y - circle.Radius;
            float bottom = circle.Center.Y + circle.Radius;

            int leftX   = GridSize * (int)( left   / GridSize );
            int rightX  = GridSize * (int)( right  / GridSize );
            int topY    = GridSize * (int)( top    / GridSize );
            int bottomY = GridSize * (int)( bottom / GridSize );

            if ( leftX < left ) 
            {
                leftX += GridSize;
            }

            if ( rightX > right ) 
            {
                rightX -= GridSize;
            }

            if ( topY < top ) 
            {
                topY += GridSize;
            }

            if ( bottomY > bottom ) 
            {
                bottomY -= GridSize;
            }

            for ( int x = leftX; x <= rightX; x += GridSize ) 
            {
                var plus  = (float)( circle.Center.Y + Math.Sqrt ( ( circle.Radius * circle.Radius ) - ( x - circle.Center.X ) * ( x - circle.Center.X ) ) );
                var minus = (float)( circle.Center.Y - Math.Sqrt ( ( circle.Radius * circle.Radius ) - ( x - circle.Center.X ) * ( x - circle.Center.X ) ) );

                if ( !XSegments.ContainsKey ( x ) ) 
                {
                    continue;
                }

                IntersectRange ( XSegments[x], new Range( plus, minus, boundaryType, boundaryType ) );
            }

            for ( int y = topY; y <= bottomY; y += GridSize ) 
            {
                var plus  = (float)( circle.Center.X + Math.Sqrt ( ( circle.Radius * circle.Radius ) - ( y - circle.Center.Y ) * ( y - circle.Center.Y ) ) );
                var minus = (float)( circle.Center.X - Math.Sqrt ( ( circle.Radius * circle.Radius ) - ( y - circle.Center.Y ) * ( y - circle.Center.Y ) ) );

                if ( !YSegments.ContainsKey ( y ) ) 
                {
                    continue;
                }

                IntersectRange ( YSegments[y], new Range( plus, minus, boundaryType, boundaryType ) );
            }

            // The loops above reach only lines within the circle's span, and lines outside it
            // cross no part of the circle, so they are deleted whole. Keys.ElementAt re-reads the
            // key collection after each removal, and i steps back so the next key is not skipped.
            for ( int i = 0; i < XSegments.Keys.Count; i++ ) 
            {
                if ( XSegments.Keys.ElementAt ( i ) < leftX || XSegments.Keys.ElementAt ( i ) > rightX ) 
                {
                    XSegments.Remove ( XSegments.Keys.ElementAt ( i ) );
                    i--;
                }
            }

            for ( int i = 0; i < YSegments.Keys.Count; i++ ) 
            {
                if ( YSegments.Keys.ElementAt ( i ) < topY || YSegments.Keys.ElementAt ( i ) > bottomY ) 
                {
                    YSegments.Remove ( YSegments.Keys.ElementAt ( i ) );
                    i--;
                }
            }

        }

        public void AddCircle ( Circle circle, BoundaryType boundaryType )
        {
            float left   = circle.Center.X - circle.Radius;
            float right  = circle.Center.X + circle.Radius;
            float top    = circle.Center.Y - circle.Radius;
            float bottom = circle.Center.Y + circle.Radius;

            int leftX   = GridSize * (int)( left   / GridSize );
            int rightX  = GridSize * (int)( right  / GridSize );
            int topY    = GridSize * (int)( top    / GridSize );
            int bottomY = GridSize * (int)( bottom / GridSize );
            
            if ( leftX < left ) 
            {
                leftX += GridSize;
            }

            if ( rightX > right ) 
            {
                rightX -= GridSize;
            }

            if ( topY < top ) 
            {
                topY += GridSize;
            }

            if ( bottomY > bottom ) 
            {
                bottomY -= GridSize;
            }

            for ( int x = leftX; x <= rightX; x += GridSize ) 
            {
                var plus  = (float)( circle.Center.Y + Math.Sqrt ( ( circle.Radius * circle.Radius ) - ( x - circle.Center.X ) * ( x - circle.Center.X ) ) );
                var minus = (float)( circle.Center.Y - Math.Sqrt ( ( circle.Radius * circle.Radius ) - ( x - circle.Center.X ) * ( x - circle.Center.X ) ) );

                // Unlike the other two circle methods, this one creates an empty list for any grid
                // line in the circle's span that has none, so every crossing line receives its
                // chord.
                if ( !XSegments.ContainsKey ( x ) ) 
                {
                    XSegments [x] = new List<Range> ();
                }

                AddRange ( XSegments[x], new Range( plus, minus, boundaryType, boundaryType ) );
            }

            for ( int y = topY; y <= bottomY; y += GridSize ) 
            {
                var plus  = (float)( circle.Center.X + Math.Sqrt ( ( circle.Radius * circle.Radius ) - ( y - circle.Center.Y ) * ( y - circle.Center.Y ) ) );
                var minus = (float)( circle.Center.X - Math.Sqrt ( ( circle.Radius * circle.Radius ) - ( y - circle.Center.Y ) * ( y - circle.Center.Y ) ) );

                if ( !YSegments.ContainsKey ( y ) ) 
                {
                    YSegments [y] = new List<Range> ();
                }

                AddRange ( YSegments[y], new Range( plus, minus, boundaryType, boundaryType ) );
            }
        }
    }
}
