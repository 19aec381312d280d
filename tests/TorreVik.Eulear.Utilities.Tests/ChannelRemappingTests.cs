/*
 * Exercises the remapping of decibel powers from one channel layout onto another: FFT bins onto
 * FFT bins, and channels given by start or end frequencies. Each new channel takes the linear
 * power of every old channel it overlaps, in proportion to the fraction of the old channel's width
 * it covers, and converts the sum back to decibels. Past the last old channel, the layout carries
 * on with the last width and value. The remaining tests pin the lookups on such an extended layout
 * and which layouts and new channel lists are refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace TorreVik.Eulear.Utilities.Tests
{
    public class ChannelRemappingTests
    {
        /// <summary>
        /// Rounds to four places so the expected decibels can be written as short decimal literals.
        /// </summary>
        private static decimal[] Rounded(IEnumerable<decimal> decibels)
        {
            return decibels.Select(d => Math.Round(d, 4)).ToArray();
        }

        [Fact]
        public void FftBinPowersRemapOntoFewerAndMoreBins()
        {
            // Old bins are 1000 Hz wide from 0 to 7500 Hz; new bins are 2000 Hz wide. New bin 0
            // (0–1000 Hz) takes all of old bin 0 and half of old bin 1, so 1.5 × 10^6 gives
            // 61.7609 dB; the others cover two whole old widths, giving 63.0103 dB.
            var fewer = ChannelRemapper.RemapDecibelPowersForFftBins(16000m, Enumerable.Repeat(60m, 8), 16000m, 4);
            // New bin 1 (500–1500 Hz) takes half of old bin 0 and a quarter of old bin 1, so 0.5e5
            // + 0.25e6 gives 54.7712 dB. New bin 7 (6500–7500 Hz) runs past the old 7000 Hz end
            // and still gets half of 80 dB, because the last old bin is extended.
            var more = ChannelRemapper.RemapDecibelPowersForFftBins(16000m, new[] { 50m, 60m, 70m, 80m }, new FftBins(16000m, 8));

            Assert.Equal(new[] { 61.7609m, 63.0103m, 63.0103m, 63.0103m }, Rounded(fewer));
            Assert.Equal(new[] { 46.9897m, 54.7712m, 56.9897m, 64.3933m, 66.9897m, 74.3933m, 76.9897m, 76.9897m }, Rounded(more));
        }

        [Fact]
        public void ChannelsByStartFrequencySplitIntoNarrowerChannels()
        {
            // The old channels are given out of order and are placed by start frequency. New
            // channel 0–500 Hz is half of the 60 dB channel, which gives 56.9897 dB.
            var powers = ChannelRemapper.RemapDecibelPowersForStartFrequencies(
                new[] { new Point2D(1000, 70), new Point2D(0, 60) }, 2000m, new[] { 0m, 500m, 1000m, 1500m }, 2000m);

            Assert.Equal(new[] { 56.9897m, 56.9897m, 66.9897m, 66.9897m }, Rounded(powers));
        }

        [Fact]
        public void ChannelsByEndFrequencyExtrapolatePastTheLastChannel()
        {
            // The new 0–2000 Hz channel sums 10^6 and 10^7 to 70.4139 dB. The new 2000–4000 Hz
            // channel lies wholly past the old end, so it is two extended 1000 Hz widths of 70 dB,
            // which gives 73.0103 dB.
            var powers = ChannelRemapper.RemapDecibelPowersForEndFrequencies(
                new[] { new Point2D(1000, 60), new Point2D(2000, 70) }, new[] { 2000m, 4000m });

            Assert.Equal(new[] { 70.4139m, 73.0103m }, Rounded(powers));
        }

        [Fact]
        public void ExtrapolatedChannelsRepeatTheLastWidthAndValue()
        {
            // Channel 0 ends at 8000 Hz, so channel 1 spans 8000–10000 Hz. Beyond 14000 Hz the
            // channels keep the 2000 Hz width, so index 4 covers 14000–16000 Hz and index 5 ends
            // at 18000 Hz.
            var channels = ExtrapolatedChannels.CreateWithEndFrequencies(
                new[] { new Point2D(8000, 1), new Point2D(10000, 2), new Point2D(12000, 3), new Point2D(14000, 4) });

            Assert.Equal(1, channels.ChannelIndexFor(9000m));
            Assert.Equal(4, channels.ChannelIndexFor(15000m));
            Assert.Equal(8000m, channels.StartFrequencyFor(1));
            Assert.Equal(18000m, channels.EndFrequencyFor(5));
            Assert.Equal(2m, channels.ValueFor(1));
            Assert.Equal(4m, channels.ValueFor(9));
        }

        [Fact]
        public void BadChannelLayoutsAreRefused()
        {
            // The refused layouts are a first channel ending at 0 Hz, two channels ending at the
            // same frequency, a last start equal to the overall end frequency, and an empty list.
            Assert.Throws<InvalidOperationException>(() =>
                ExtrapolatedChannels.CreateWithEndFrequencies(new[] { new Point2D(0, 1), new Point2D(1000, 2) }));
            Assert.Throws<InvalidOperationException>(() =>
                ExtrapolatedChannels.CreateWithEndFrequencies(new[] { new Point2D(1000, 1), new Point2D(1000, 2) }));
            Assert.Throws<InvalidOperationException>(() =>
                ExtrapolatedChannels.CreateWithStartFrequencies(new[] { new Point2D(0, 1), new Point2D(2000, 2) }, 2000m));
            Assert.Throws<InvalidOperationException>(() =>
                ExtrapolatedChannels.CreateWithEndFrequencies(new Point2D[0]));
        }

        [Fact]
        public void RemappingRefusesNoNewChannelsAndZeroWidthNewChannels()
        {
            var oldChannels = new[] { new Point2D(1000, 60), new Point2D(2000, 70) };

            Assert.Throws<InvalidOperationException>(() =>
                ChannelRemapper.RemapDecibelPowersForEndFrequencies(oldChannels, new decimal[0]));
            // The zero-width error names the offending new channel by its index.
            var zeroWidth = Assert.Throws<InvalidOperationException>(() =>
                ChannelRemapper.RemapDecibelPowersForEndFrequencies(oldChannels, new[] { 1000m, 1000m }));
            Assert.Contains("New channel (index=1)", zeroWidth.Message);
        }
    }
}
