/*
 * Checks the FFT bin layout for a sample rate and bin count: bin width, centre, start and end
 * frequencies, the mapping of a frequency to a bin, and the interpolation of gain points onto the
 * bin centres.
 */
using System;
using System.Linq;
using Xunit;

namespace TorreVik.Eulear.Utilities.Tests
{
    public class FftBinsTests
    {
        /// <summary>
        /// The points are deliberately unsorted by frequency.
        /// </summary>
        private static readonly Point2D[] UnsortedGains =
        {
            new Point2D(250, 0), new Point2D(1000, 10), new Point2D(500, 5), new Point2D(4000, 20)
        };

        [Fact]
        public void BinsSpanTheSpectrumUpToNyquist()
        {
            var bins = new FftBins(16000m, 8);

            // 16000 Hz over 2 × 8 bins gives 1000 Hz. Bins are centred on multiples of the width
            // and start half a width below, except bin 0, which starts at 0.
            Assert.Equal(1000m, bins.FrequencyBinWidthHz());
            Assert.Equal(new[] { 0m, 1000m, 2000m, 3000m, 4000m, 5000m, 6000m, 7000m }, bins.GetBinCentreFrequenciesHz());
            Assert.Equal(new[] { 0m, 500m, 1500m, 2500m, 3500m, 4500m, 5500m, 6500m }, bins.GetBinStartFrequenciesHz());
            Assert.Equal(7500m, bins.GetLastBinEndFrequencyHz());
        }

        [Fact]
        public void FrequenciesFallIntoTheBinWhoseHalfOpenRangeHoldsThem()
        {
            var bins = new FftBins(16000m, 8);

            // Each bin's range is half-open, so 2500 Hz already falls in bin 3.
            Assert.Equal(2, bins.GetBinForFrequency(2499m));
            Assert.Equal(3, bins.GetBinForFrequency(2500m));
            Assert.Equal(7, bins.GetBinForFrequency(99999m));
            // Unclipped, 99999 Hz rounds to the nearest centre, which gives bin 100; clipped, it
            // is the last bin, 7.
            Assert.Equal(100, bins.GetBinForFrequencyUnclipped(99999m));
        }

        [Fact]
        public void UnsortedGainsInterpolateOntoTheBinCentres()
        {
            var gains = new FftBins(16000m, 8).InterpolateToBins(UnsortedGains).Select(g => Math.Round(g, 4));

            // The 0 Hz centre lies below the first point, so it clips to 0 dB. 2000 Hz lies
            // between 1000 Hz (10 dB) and 4000 Hz (20 dB), so it gets 13.3333 dB, and every centre
            // past 4000 Hz clips to 20 dB.
            Assert.Equal(new[] { 0m, 10m, 13.3333m, 16.6667m, 20m, 20m, 20m, 20m }, gains);
        }

        [Fact]
        public void DelphiRoundedInterpolationRoundsEachGain()
        {
            var sorted = UnsortedGains.OrderBy(p => p.X);

            // Six bins are 1333.33 Hz wide. The centre at 1333.33 Hz interpolates to 11.11 dB and
            // the one at 2666.67 Hz to 15.56 dB, which round to 11 and 16.
            var gains = new FftBins(16000m, 6).InterpolateToBinsAdrocomDelphiRounded(sorted);

            Assert.Equal(new[] { 0m, 11m, 16m, 20m, 20m, 20m }, gains);
        }
    }
}
