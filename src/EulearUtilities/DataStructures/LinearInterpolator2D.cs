#region Using Directives

using System;

#endregion

namespace TorreVik.Eulear.Utilities
{
	/// <summary>
	/// This class provides the ability to create linear interpolators, and then query the interpolator for values.
	/// </summary>
	public class LinearInterpolator2D
	{
		
		/// <summary>
		/// Constructs a linear interpolator between the points specified.
		/// 
		/// The X values of the 2 points do not need to be in any order.
		/// </summary>
		public LinearInterpolator2D(Point2D point1, Point2D point2) : this(point1, point2, x => x){}

		/// <summary>
		/// Constructs a linear interpolator between the points specified,
		/// after applying a mapping transform to all X values of the points.
		/// For example, my points may be in the equivalent rectangular bands, but may need to 
		/// be converted to real Hz, so the mapping transform would convert equivalent rectangular bands
		/// to real frequencies.
		/// 
		/// The X values of the 2 points do not need to be in any order.
		/// </summary>
		public LinearInterpolator2D(Point2D point1, Point2D point2, Func<decimal, decimal> transformX)
		{
			if (point1 == null)
			{
				throw new ArgumentNullException("point1");
			}
			if (point2 == null)
			{
				throw new ArgumentNullException("point2");
			}
			if (transformX == null)
			{
				throw new ArgumentNullException("transformX");
			}
			// Equal points are allowed, and the interpolator then returns their shared Y.
			if (point1.X == point2.X && point1.Y != point2.Y)
			{
				throw new ArgumentException("Cannot interpolate between points with the same x-value but different y-values");
			}

			TransformX = transformX;
			Point2D first = point1;
			Point2D second = point2;

			// The points are ordered so that XMin <= XMax for the clipping in GetYAt.
			if (point1.X > point2.X)
			{
				first = point2;
				second = point1;
			}

			XMin = first.X;
			XMax = second.X;

			// Interpolation is linear in the transformed X, not in X itself.
			TransformedX1 = TransformX(first.X);
			decimal transformedX2 = TransformX(second.X);
			Y1 = first.Y;
			decimal y2 = second.Y;

			DeltaTransformedX = transformedX2 - TransformedX1;
			DeltaY = y2 - Y1;
		}

		private Func<decimal, decimal> TransformX { get; set; }
		private decimal XMax { get; set; }
		private decimal XMin { get; set; }
		private decimal TransformedX1 { get; set; }
		private decimal Y1 { get; set; }
		private decimal DeltaY { get; set; }
		private decimal DeltaTransformedX { get; set; }

		public decimal GetYAt(decimal xvalue)
		{
			// Outside the two points, the Y of the nearer point is held.
			decimal clippedValue = CommonMath.ClipToLimits(xvalue, XMin, XMax);
			return GetYExtrapolatingAt(clippedValue);
		}

		public decimal GetYExtrapolatingAt(decimal xvalue)
		{
			// This happens when both X values are equal or when the transform maps them to the
			// same value.
			if (DeltaTransformedX == 0)
			{
				//Infeasible but possible
				return Y1;
			}

			decimal transformedX = TransformX(xvalue) - TransformedX1;
			// Multiplying first keeps precision. When DeltaY*transformedX would exceed the decimal
			// range, the division is done first instead, and that check is estimated in double.
			// For example, points (100, 0) and (200, 10) at x 150 give 10*50/100 = 5.
			decimal deltaY = 
				WouldOverflowIfDeltaYWasMultipliedBy(transformedX) ? DeltaY * (transformedX / DeltaTransformedX) 
				: DeltaY * transformedX / DeltaTransformedX;

			return Y1 + deltaY;
		}

		private bool WouldOverflowIfDeltaYWasMultipliedBy(decimal multiplier)
		{
			return Math.Abs((double)DeltaY * (double)multiplier) > (double)decimal.MaxValue;
		}
	}
}
