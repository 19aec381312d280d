/*
 * Keeps a list of points and answers linear-interpolation queries on it. For each x it finds the
 * point nearest in X, pairs it with the neighbour on x's side, and hands the pair to
 * LinearInterpolator2D, which clips x to the pair's span. Finding the neighbour by index assumes
 * the points are sorted by X. The base collection and Points wrap one list, so AddRange and
 * ChangeAllYValuesBy act on the same items that indexing and Count see.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

#endregion

namespace TorreVik.Eulear.Utilities
{
    [ComVisible(false)]
    public class PointCollection : System.Collections.ObjectModel.Collection<Point2D>
    {
        public PointCollection() : this(new List<Point2D>())
        {
        }

        /// <summary>
        /// ToList copies the caller's sequence, so later changes to the caller's list do not reach
        /// this collection.
        /// </summary>
        public PointCollection(IEnumerable<Point2D> points) : this(points.ToList())
        {
        }

        private PointCollection(List<Point2D> points) : base(points)
        {
            Points = points;
        }

        private List<Point2D> Points { get; set; }

        #region Public Methods

        public PointCollection Clone()
        {
            return new PointCollection(Items.Select(p => p.Clone()));
        }

        public void AddRange(IEnumerable<Point2D> pointsToAdd)
        {
            Points.AddRange(pointsToAdd);
        }

        public decimal GetInterpolatedYValueAt(decimal xvalue)
        {
            return GetInterpolatedYValueAt(xvalue, x => x);
        }

        public decimal GetInterpolatedYValueAt(decimal xvalue, Func<decimal, decimal> transformX)
        {
            EulearPair<Point2D, Point2D> pointPair = GetPointsEitherSideOf(xvalue);

            var interpolator = new LinearInterpolator2D(pointPair.Item1, pointPair.Item2, transformX);
            return interpolator.GetYAt(xvalue);
        }

        public EulearPair<Point2D, Point2D> GetPointsEitherSideOf(decimal xvalue)
        {
            int index = GetIndexOfPointNearestTo(xvalue);

            Point2D nearestPoint = this[index];
            int autocorrectedOtherPointIndex = index;

            // With points at X = 1, 2, 4 and x = 3.5, the nearest point is 4 at index 2; since 3.5
            // < 4, the other point is index 1 (X = 2).
            if (xvalue > nearestPoint.X)
            {
                autocorrectedOtherPointIndex = index + 1;
            }
            else if (xvalue < nearestPoint.X)
            {
                autocorrectedOtherPointIndex = index - 1;
            }

            // Beyond either end, the other point falls back to the nearest one, so the
            // interpolator gets two equal points and returns that point's Y.
            if (autocorrectedOtherPointIndex >= Count || autocorrectedOtherPointIndex < 0)
            {
                autocorrectedOtherPointIndex = index;
            }

            Point2D otherPoint = this[autocorrectedOtherPointIndex];
            return new EulearPair<Point2D, Point2D>(nearestPoint, otherPoint);
        }

        public int GetIndexOfPointNearestTo(decimal valueX)
        {
            return GetIndexOfPointNearestTo(valueX, x => x);
        }

        public int GetIndexOfPointNearestTo(decimal valueX, Func<decimal, decimal> transformX)
        {
            return
                this.MinAndIndexOfBy(point => Math.Abs(transformX(point.X) - transformX(valueX))).Index;
        }

        public void ChangeAllYValuesBy(decimal delta)
        {
            foreach (Point2D p in Points)
            {
                p.Y += delta;
            }
        }

		public IEnumerable<decimal> InterpolateYValuesOnto(IEnumerable<decimal> xvaluesToInterpolateOnto)
		{
			return xvaluesToInterpolateOnto.Select(GetInterpolatedYValueAt);
		}
        #endregion
    }
}
