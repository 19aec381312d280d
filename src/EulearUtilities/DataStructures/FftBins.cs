#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace TorreVik.Eulear.Utilities
{
    /// <summary>
    /// Encapsulates the operations associated with determining which frequencies are falling into which FFT bin
    /// </summary>
    public class FftBins
    {
        public FftBins(decimal sampleRateHz, int numberOfBins)
        {
            SampleRateHz = sampleRateHz;
            NumberOfBins = numberOfBins;
        }

        public decimal SampleRateHz { get; private set; }
        public int NumberOfBins { get; private set; }
        public decimal NyquistRateHz
        {
            get { return SampleRateHz/2; }
        }

        /// <summary>
        /// Gets the frequency width of an FFT bin.  This width will be the same regardless of which FFT bin is used.
        /// 
        /// This is used to confirm the actual frequency resolution of the given <see cref="FftBins"/> object, and to test
        /// conformance to the IEC61260 standard.
        /// </summary>
        /// <returns>The frequency width of an FFT bin</returns>
        public decimal FrequencyBinWidthHz()
        {
            // For example, 48000 Hz with 512 bins gives 46.875 Hz. Zero bins throws
            // DivideByZeroException.
            return SampleRateHz/(2*NumberOfBins);
        }

        /// <summary>
        /// Gets the half width sized FFT bin.  Since this value does not share factors with 
        /// the actual width of each FFT bin, it can be used to detect off-by-one errors.
        /// </summary>
        /// <returns>The frequency width of a half FFT bin</returns>
        public decimal FrequencyHalfBinWidthHz()
        {
            return FrequencyBinWidthHz()/2;
        }

        /// <summary>
        /// Returns the lowest frequency in the bin requested.
        /// </summary>
        /// <param name="bin">Bin index (zero-based)</param>
        public decimal GetStartFrequencyForBin(int bin)
        {
            // Bins are centred on multiples of the width, so bin k starts half a width below its
            // centre, at (k - 0.5)*width. Bin 0 would start below 0 Hz and is clamped to 0. For
            // example, at 48000 Hz with 512 bins, bin 1 starts at 23.4375 Hz.
            decimal result = (2*bin - 1.0m)*SampleRateHz/(4*NumberOfBins);
            return Math.Max(0, result);
        }

        /// <summary>
        /// Returns the end frequency of the bin requested.
        /// </summary>
        /// <param name="bin">Bin index (zero-based)</param>
        public decimal GetEndFrequencyForBin(int bin)
        {
            // Bins are contiguous: each one ends where the next starts.
            return GetStartFrequencyForBin(bin + 1);
        }

        public int GetBinForFrequency(decimal frequencyHz)
        {
            // Only the upper end is clamped, so frequencies above the last bin map to the last
            // bin.
            return Math.Min(NumberOfBins - 1, GetBinForFrequencyUnclipped(frequencyHz));
        }

        public int GetBinForFrequencyUnclipped(decimal frequencyHz)
        {
            // Adding 0.5 before truncating picks the nearest centre, and a frequency exactly on a
            // boundary goes to the higher bin. For example, 23.4375 Hz at 48000 Hz and 512 bins
            // gives 0.5 + 0.5 = 1, so bin 1. The value passes through double here, so full decimal
            // precision is not kept.
            return CommonMath.StandardRound(CommonMath.Truncate((double)(frequencyHz*2.0m*NumberOfBins/SampleRateHz + 0.5m)));
        }

        public decimal GetCentreFrequencyForBin(int bin)
        {
            // Bin 0 is centred at 0 Hz.
            return SampleRateHz*bin/(2*NumberOfBins);
        }

        public decimal GetNearestBinCentreFrequencyTo(decimal frequencyHz)
        {
            return GetCentreFrequencyForBin(GetBinForFrequency(frequencyHz));
        }

		/// <summary>
		/// Produces a set of 2D points located at each of the centre frequencies (X) of the bins.  Each point has the same Y value
		/// </summary>
		public IEnumerable<Point2D> CreatePointsAtCentreFrequencies(decimal yvalues)
		{
			return GetBinCentreFrequenciesHz().Select(f => new Point2D(f, yvalues));
		}

		public IEnumerable<decimal> GetBinCentreFrequenciesHz()
        {
            return GetForAllBins(GetCentreFrequencyForBin);
        }

        public IEnumerable<T> GetForAllBins<T>(Func<int, T> decimalGetterForBin)
        {
            // Covers indices 0 to NumberOfBins - 1. The result is lazy, so each enumeration
            // recomputes it.
            return Enumerable.Range(0, NumberOfBins).Select(decimalGetterForBin);
        }

        public IEnumerable<decimal> GetBinStartFrequenciesHz()
        {
            return GetForAllBins(GetStartFrequencyForBin);
        }

        public IEnumerable<decimal> GetBinEndFrequenciesHz()
        {
            return GetForAllBins(GetEndFrequencyForBin);
        }

        public decimal GetLastBinEndFrequencyHz()
        {
            // This is half a bin below Nyquist. For example, 48000 Hz with 512 bins gives
            // 23976.5625 Hz.
            return GetEndFrequencyForBin(NumberOfBins - 1);
        }

		/// <summary>
		/// Linearly interpolates the gain at the FFT bin centre frequencies.
		/// 
		/// This is typically used to convert third-octave gains to every FFT bin.    
		/// </summary>
		/// <param name="points">The x value is the frequency, and the y value is the gain at that frequency.  The points do not
		/// need to be sorted</param>
		/// <returns>For each FFT bin, the interpolated gain</returns>
		public IEnumerable<decimal> InterpolateToBins(IEnumerable<Point2D> points)
		{
			// The points are sorted because PointCollection finds neighbours by adjacent index.
			var pointCollection = new PointCollection(points.OrderBy(p => p.X));
			return pointCollection.InterpolateYValuesOnto(GetBinCentreFrequenciesHz());
		}

        /// <summary>
        /// Interpolates and rounds the values to the bins.  The source points are not rounded first, so
        /// this function is a more exact replica of the old implementation of extrapolation of one third octave
        /// bands.  The bin centre frequencies are rounded before interpolating.
        /// </summary>
        public IEnumerable<decimal> InterpolateToBinsAdrocomDelphiRounded(IEnumerable<Point2D> points)
        {
            var pointCollection = new PointCollection(points);
            // Centres are rounded to whole Hz before interpolating, and the results are rounded to
            // whole numbers. The points are used in the order given.
            var fftBins = GetBinCentreFrequenciesHz().Select(d => Math.Round(d));
            var interpolatedPoints = pointCollection.InterpolateYValuesOnto(fftBins);
            return interpolatedPoints.Select(d => CommonMath.StandardRound(d, 0));
        }

		public override string ToString()
		{
			return string.Format("SampleRateHz: {0}, NumberOfBins: {1}", SampleRateHz, NumberOfBins);
		}
    }
}
