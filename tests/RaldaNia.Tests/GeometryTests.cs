/*
 * Unit tests for ray intersections with spheres, planes, triangles and fan-split polygons, for
 * bone bases and parent-chained transforms, and for the span lists that GridInCircleBuilder keeps
 * per grid line. Inputs are chosen so the answers can be checked by hand. Transform tests compare
 * vectors within 1e-4 through Near. Span lists are rendered by Spans, so one string checks the
 * order of the spans and the type of every end.
 */
using System.Collections.Generic;
using System.Linq;
using Eldedex.RaldaNia.Geometry;
using Eldedex.RaldaNia.Geometry.Intersections;
using Microsoft.Xna.Framework;
using Xunit;
using Plane = Eldedex.RaldaNia.Geometry.Plane;
using Ray = Eldedex.RaldaNia.Geometry.Ray;

namespace Eldedex.RaldaNia.Tests
{
    public class IntersectionTests
    {
        /// <summary>
        /// Vertical ray from height 5 at (x, z) whose direction has length 3. The tests expect a
        /// hit value of 5 at y = 0, not 5/3, so the value is a distance along the ray.
        /// </summary>
        private static Ray Down(float x, float z)
        {
            return new Ray(new Vector3(x, 5, z), new Vector3(0, -3, 0));
        }

        [Fact]
        public void RaySphereGivesBothHitsNearestFirstAndNothingOnAMiss()
        {
            var intersector = new RaySphereIntersector();
            var sphere = new Sphere { Position = Vector3.Zero, Radius = 1 };

            // A ray from x = -5 along +X enters the unit sphere at x = -1 and leaves at x = 1,
            // giving 4 then 6.
            Assert.Equal(new List<float> { 4, 6 }, intersector.GetIntersectionValues(new Ray(new Vector3(-5, 0, 0), Vector3.UnitX), sphere));
            Assert.Equal(new Vector3(-1, 0, 0), intersector.GetNearestIntersectionPoint(new Ray(new Vector3(-5, 0, 0), Vector3.UnitX), sphere));
            // From inside, the hit behind the origin is kept and comes first.
            Assert.Equal(-1, intersector.GetNearestIntersectionValue(new Ray(Vector3.Zero, Vector3.UnitX), sphere));
            // At y = 2 the ray passes above the radius-1 sphere, so there are no points and no
            // nearest value.
            Assert.Empty(intersector.GetIntersectionPoints(new Ray(new Vector3(-5, 2, 0), Vector3.UnitX), sphere));
            Assert.Null(intersector.GetNearestIntersectionValue(new Ray(new Vector3(-5, 2, 0), Vector3.UnitX), sphere));
        }

        [Fact]
        public void RayPlaneRejectsParallelRaysAndPlanesBehindTheOrigin()
        {
            var intersector = new RayPlaneIntersector();
            var plane = new Plane();

            // A default Plane is expected to be y = 0: Down(1, 2) starts 5 above it and lands at
            // (1, 0, 2).
            Assert.Equal(5, intersector.GetNearestIntersectionValue(Down(1, 2), plane));
            Assert.Equal(new Vector3(1, 0, 2), intersector.GetNearestIntersectionPoint(Down(1, 2), plane));
            // A ray along X at height 5 never meets y = 0, and one going up meets it only behind
            // its origin; both give null.
            Assert.Null(intersector.GetNearestIntersectionValue(new Ray(new Vector3(0, 5, 0), Vector3.UnitX), plane));
            Assert.Null(intersector.GetNearestIntersectionPoint(new Ray(new Vector3(0, 5, 0), Vector3.UnitY), plane));
        }

        [Fact]
        public void RayTriangleHitsInsideAndOnEdgesOnly()
        {
            var intersector = new RayTriangleIntersector();
            // Legs of length 2 on the X and Z axes cover x >= 0, z >= 0, x + z <= 2. The factor 4
            // asserted at the end is the product of the two leg lengths.
            var triangle = new Triangle(Vector3.Zero, new Vector3(2, 0, 0), new Vector3(0, 0, 2));

            Assert.Equal(5, intersector.GetNearestIntersectionValue(Down(0.5f, 0.5f), triangle));
            // (1, 1) lies exactly on the hypotenuse, so edges count as hits. (1.5, 1.5) sums to 3
            // and misses. The next two rays lie 0.1 outside each leg.
            Assert.Equal(new Vector3(1, 0, 1), intersector.GetNearestIntersectionPoint(Down(1, 1), triangle));
            Assert.Empty(intersector.GetIntersectionPoints(Down(1.5f, 1.5f), triangle));
            Assert.Null(intersector.GetNearestIntersectionValue(Down(-0.1f, 0.5f), triangle));
            Assert.Null(intersector.GetNearestIntersectionPoint(Down(0.5f, -0.1f), triangle));
            // The triangle's plane faces the way its Normal does.
            Assert.Equal(triangle.Normal * 4, triangle.BuildPlane().Normal);
        }

        [Fact]
        public void RayPolygonTestsEachFanTriangle()
        {
            var intersector = new RayPolygonIntersector();
            // A fan from the first corner splits the square along x = z into a first triangle with
            // z <= x and a second with z >= x.
            var square = new Polygon(Vector3.Zero, new Vector3(2, 0, 0), new Vector3(2, 0, 2), new Vector3(0, 0, 2));

            Assert.Equal(2, square.ListTriangles().Count);
            // (1.5, 1.8) lies only in the second triangle of the fan.
            Assert.Equal(new Vector3(1.5f, 0, 1.8f), intersector.GetNearestIntersectionPoint(Down(1.5f, 1.8f), square));
            // (0.5, 0.2) has z < x, so only the first fan triangle reports it. (3, 1) lies outside
            // the square.
            Assert.Equal(new List<Vector3> { new Vector3(0.5f, 0, 0.2f) }, intersector.GetIntersectionPoints(Down(0.5f, 0.2f), square));
            Assert.Null(intersector.GetNearestIntersectionValue(Down(3, 1), square));
            Assert.Empty(new Polygon(Vector3.Zero, Vector3.UnitX).ListTriangles());
        }
    }

    public class TransformationTests
    {
        /// <summary>
        /// A NaN component fails the check, because a NaN distance is never below the bound.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " != " + actual);
        }

        [Theory]
        [InlineData(1, 1, 0)]
        [InlineData(1, 2, 3)]
        [InlineData(-1, 0.5f, -2)]
        [InlineData(0, 0, 1)]
        [InlineData(0, 0, -1)]
        public void BasisMatricesTurnTheStandardAxesOntoTheBasisAndBack(float x, float y, float z)
        {
            Basis basis = BoneTransformation.FromNormal(new Vector3(x, y, z)).Basis;

            // MatrixToBasis must send Y to the normal and Z to the tangent, and MatrixFromBasis
            // must send them back. The last line keeps the normal and tangent perpendicular to
            // four places.
            Near(basis.Normal, Vector3.TransformNormal(Vector3.UnitY, basis.MatrixToBasis()));
            Near(basis.Tangent, Vector3.TransformNormal(Vector3.UnitZ, basis.MatrixToBasis()));
            Near(Vector3.UnitY, Vector3.TransformNormal(basis.Normal, basis.MatrixFromBasis()));
            Near(Vector3.UnitZ, Vector3.TransformNormal(basis.Tangent, basis.MatrixFromBasis()));
            Assert.Equal(0, Vector3.Dot(basis.Normal, basis.Tangent), 4);
        }

        [Fact]
        public void BasisFacingDownIsAHalfTurnAboutZAndFacingUpNoTurn()
        {
            Basis basis = BoneTransformation.FromNormal(-Vector3.UnitY).Basis;

            // A half turn about Z maps (x, y, z) to (-x, -y, z). This fixes which of the turns
            // that reach -Y is used.
            Near(-Vector3.UnitY, Vector3.TransformNormal(Vector3.UnitY, basis.MatrixToBasis()));
            Near(-Vector3.UnitX, Vector3.TransformNormal(Vector3.UnitX, basis.MatrixToBasis()));

            // A normal a rounding step past +Y, so its dot product with +Y is just over one.
            var up = new Basis(Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ) { Normal = new Vector3(0, 1.0000001f, 0) };
            // X must stay X both ways, so a normal this close to +Y means no turn. A NaN from the
            // over-one dot product would fail Near.
            Near(Vector3.UnitX, Vector3.TransformNormal(Vector3.UnitX, up.MatrixToBasis()));
            Near(Vector3.UnitX, Vector3.TransformNormal(Vector3.UnitX, up.MatrixFromBasis()));
        }

        [Fact]
        public void SignedAngleOfVectorsWhoseDotRoundsPastOneIsZeroOrPi()
        {
            // These unnormalised vectors are the case where the cosine can round past 1 or -1. The
            // angles must still come out exactly 0 and Pi.
            Assert.Equal(0, new Vector2(10, 10).SignedAngle(new Vector2(10, 10)));
            Assert.Equal(MathHelper.Pi, new Vector2(10, 10).SignedAngle(new Vector2(-10, -10)));
        }

        [Fact]
        public void BoneTransformationChainsToItsParentAndInverts()
        {
            // The child's normal is along Y, so it adds no turn of its own. Its position (0, 2, 0)
            // is read in the parent's frame.
            var parent = BoneTransformation.FromNormalAndPosition(Vector3.UnitX, new Vector3(0, 1, 0));
            var child = BoneTransformation.FromNormalAndPosition(Vector3.UnitY, new Vector3(0, 2, 0));
            child.Parent = parent;

            // The child sits 2 along its parent's normal, which points along world X.
            Near(new Vector3(2, 1, 0), child.Matrix.Translation);
            // Adding the parent's (0, 1, 0) to the turned offset (2, 0, 0) gives the translation
            // (2, 1, 0) above. With no turn of its own, the child's Y axis ends on world X.
            Near(Vector3.UnitX, Vector3.TransformNormal(Vector3.UnitY, child.Matrix));
            // A matrix times its inverse must be the identity: no translation, and Z left on Z.
            Matrix product = child.Matrix * child.InverseMatrix;
            Near(Vector3.Zero, product.Translation);
            Near(Vector3.UnitZ, Vector3.TransformNormal(Vector3.UnitZ, product));

            // The origin (2, 6, 0), less the child's world position (2, 1, 0), is (0, 5, 0).
            // Turned into the child's frame, it becomes 5 along -X, and the downward direction
            // becomes +X.
            Ray local = child.TransformRay(new Ray(new Vector3(2, 6, 0), -Vector3.UnitY));
            // World +Y is the child's local -X.
            Near(new Vector3(-5, 0, 0), local.Origin);
            Near(Vector3.UnitX, local.Direction);
        }
    }

    public class GridTests
    {
        private static Range R(float start, float end, BoundaryType type = BoundaryType.Faded)
        {
            return new Range(start, end, type, type);
        }

        /// <summary>
        /// For example, (0, 30)fs is a span from 0 to 30 that starts faded and ends solid.
        /// </summary>
        private static string Spans(List<Range> ranges)
        {
            return string.Join(" ", ranges.Select(range => range + (range.StartType == BoundaryType.Solid ? "s" : "f") + (range.EndType == BoundaryType.Solid ? "s" : "f")));
        }

        [Fact]
        public void RangeOrdersItsEndsAndContainsBothEnds()
        {
            // The ends are stored in ascending order and Contains includes both. A range contains
            // another only if both of its ends are inside, so (1, 3) fails on 1.
            var range = new Range(5, 2);

            Assert.Equal("(2, 5)", range.ToString());
            Assert.True(range.Contains(2) && range.Contains(5));
            Assert.False(range.Contains(5.01f));
            Assert.True(range.Contains(new Range(3, 5)));
            Assert.False(range.Contains(new Range(1, 3)));
        }

        [Fact]
        public void AddRangeKeepsSpansOrderedAndMergesOverlaps()
        {
            var builder = new GridInCircleBuilder(10);
            var ranges = new List<Range>();

            builder.AddRange(ranges, R(0, 10));
            builder.AddRange(ranges, R(20, 30, BoundaryType.Solid));
            builder.AddRange(ranges, R(-10, -5));
            builder.AddRange(ranges, R(40, 50));
            Assert.Equal("(-10, -5)ff (0, 10)ff (20, 30)ss (40, 50)ff", Spans(ranges));

            // (22, 25) lies inside (20, 30) and changes nothing. (5, 25) bridges (0, 10) and (20,
            // 30) into (0, 30), which keeps the faded start of 0 and the solid end of 30.
            builder.AddRange(ranges, R(22, 25));
            builder.AddRange(ranges, R(5, 25));
            Assert.Equal("(-10, -5)ff (0, 30)fs (40, 50)ff", Spans(ranges));

            builder.AddRange(ranges, R(-20, 60, BoundaryType.Solid));
            Assert.Equal("(-20, 60)ss", Spans(ranges));

            var one = new List<Range> { R(0, 10) };
            // Each merged end takes the type of the span that reaches furthest that way: 0 is
            // faded and 15 is solid.
            builder.AddRange(one, R(5, 15, BoundaryType.Solid));
            Assert.Equal("(0, 15)fs", Spans(one));
        }

        [Fact]
        public void RemoveRangeSplitsTrimsAndDropsSpans()
        {
            var builder = new GridInCircleBuilder(10);
            var ranges = new List<Range> { R(0, 10), R(20, 30), R(40, 50) };

            // Cutting (3, 5) from inside (0, 10) splits it. The two new cut ends take the removed
            // range's Solid type.
            builder.RemoveRange(ranges, R(3, 5, BoundaryType.Solid));
            Assert.Equal("(0, 3)fs (5, 10)sf (20, 30)ff (40, 50)ff", Spans(ranges));

            // (8, 25) trims (5, 10) back to 8 and (20, 30) forward to 25, and both trimmed ends
            // become solid.
            builder.RemoveRange(ranges, R(8, 25, BoundaryType.Solid));
            Assert.Equal("(0, 3)fs (5, 8)ss (25, 30)sf (40, 50)ff", Spans(ranges));

            // (39, 51) covers (40, 50) and drops it. (3, 5) only touches its neighbours' ends, so
            // it changes neither them nor their types.
            builder.RemoveRange(ranges, R(39, 51));
            builder.RemoveRange(ranges, R(3, 5));
            Assert.Equal("(0, 3)fs (5, 8)ss (25, 30)sf", Spans(ranges));
        }

        [Fact]
        public void IntersectRangeClipsSpansAndDropsThoseOutside()
        {
            var builder = new GridInCircleBuilder(10);
            var ranges = new List<Range> { R(-20, -15), R(-10, 5), R(6, 7), R(8, 30) };

            // (-20, -15) lies outside and is dropped. (-10, 5) and (8, 30) are clipped at 0 and
            // 10, and those ends turn Solid. (6, 7) stays as it is.
            builder.IntersectRange(ranges, R(0, 10, BoundaryType.Solid));

            Assert.Equal("(0, 5)sf (6, 7)ff (8, 10)fs", Spans(ranges));
        }

        [Fact]
        public void CirclesAddCutAndClipChordsOnTheGridLines()
        {
            var builder = new GridInCircleBuilder(10);

            // Grid lines at multiples of 10 inside radius 25 run from -20 to 20. At x = 20 the
            // half chord is sqrt(625 - 400) = 15, and y = 0 spans the full diameter.
            builder.AddCircle(new Circle(new Vector2(0, 0), 25), BoundaryType.Faded);
            Assert.Equal(new float[] { -20, -10, 0, 10, 20 }, builder.XSegments.Keys.OrderBy(x => x));
            Assert.Equal("(-15, 15)ff", Spans(builder.XSegments[20]));
            Assert.Equal("(-25, 25)ff", Spans(builder.YSegments[0]));

            builder.RemoveCircle(new Circle(new Vector2(0, 0), 5), BoundaryType.Solid);
            Assert.Equal("(-25, -5)fs (5, 25)sf", Spans(builder.XSegments[0]));

            // This circle reaches x from 5 to 35, so only the lines at 10 and 20 remain. At x = 20
            // its chord equals the span already there, and those ends stay faded.
            builder.IntersectCircle(new Circle(new Vector2(20, 0), 15), BoundaryType.Solid);
            Assert.Equal(new float[] { 10, 20 }, builder.XSegments.Keys.OrderBy(x => x));
            Assert.Equal("(-15, 15)ff", Spans(builder.XSegments[20]));

            // The x = 20 span becomes a segment from its lower to its upper end, and y = 0 must
            // also yield a horizontal segment.
            List<LineSegment> segments = builder.GenerateSegments();
            var vertical = (BoundaryLineSegment)segments.First(segment => segment.V1.X == 20 && segment.V2.X == 20);
            Assert.Equal(new Vector2(20, -15), vertical.V1);
            Assert.Equal(new Vector2(20, 15), vertical.V2);
            Assert.Contains(segments, segment => segment.V1.Y == segment.V2.Y && segment.V1.Y == 0);
        }
    }
}
