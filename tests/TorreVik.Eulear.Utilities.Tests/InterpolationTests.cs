/*
 * Checks a point collection that interpolates linearly between neighbouring points, clips beyond
 * its ends and can interpolate on a transformed x axis. It also covers neighbour lookup, cloning,
 * and a two-point interpolator that can extrapolate.
 */
using System;
using Xunit;

namespace TorreVik.Eulear.Utilities.Tests
{
    public class InterpolationTests
    {
        private static PointCollection Points()
        {
            return new PointCollection(new[] { new Point2D(0, 0), new Point2D(10, 100), new Point2D(20, 50) });
        }

        [Fact]
        public void PointsInterpolateBetweenNeighboursAndClipAtTheEnds()
        {
            var points = Points();

            Assert.Equal(50m, points.GetInterpolatedYValueAt(5));
            Assert.Equal(75m, points.GetInterpolatedYValueAt(15));
            Assert.Equal(0m, points.GetInterpolatedYValueAt(-5));
            Assert.Equal(50m, points.GetInterpolatedYValueAt(30));
            // With x squared, 10, 15 and 20 become 100, 225 and 400, so the fraction is 125/300
            // and y is 100 − 0.41667 × 50, or 79.1667.
            Assert.Equal(79.1667m, Math.Round(points.GetInterpolatedYValueAt(15, x => x * x), 4));
        }

        [Fact]
        public void NeighboursAreTheNearestPointAndTheOneOnTheOtherSide()
        {
            // At 12 the nearest point is the one at 10, and its partner is the next point on the
            // far side, at 20.
            var pair = Points().GetPointsEitherSideOf(12);

            Assert.Equal(new Point2D(10, 100), pair.Item1);
            Assert.Equal(new Point2D(20, 50), pair.Item2);
        }

        [Fact]
        public void ChangingACloneLeavesTheOriginal()
        {
            var original = Points();
            var clone = original.Clone();

            // The clone has its own points, so shifting its y values leaves the original's
            // unchanged.
            clone.ChangeAllYValuesBy(1);

            Assert.Equal(101m, clone[1].Y);
            Assert.Equal(100m, original[1].Y);
        }

        [Fact]
        public void InterpolatorClipsUnlessAskedToExtrapolate()
        {
            // The points may be given in falling x order. The slope is 0.1, so at 20 the
            // interpolator clips to 1, while extrapolation gives 2.
            var interpolator = new LinearInterpolator2D(new Point2D(10, 1), new Point2D(0, 0));

            Assert.Equal(1m, interpolator.GetYAt(20));
            Assert.Equal(2m, interpolator.GetYExtrapolatingAt(20));
        }

        [Fact]
        public void InterpolatorRefusesPointsItCannotJoin()
        {
            // Two points with the same x cannot define a line, and a null point is refused as
            // null.
            Assert.Throws<ArgumentException>(() => new LinearInterpolator2D(new Point2D(1, 1), new Point2D(1, 2)));
            Assert.Throws<ArgumentNullException>(() => new LinearInterpolator2D(null, new Point2D(1, 2)));
        }
    }
}
