#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

#endregion
namespace TorreVik.Eulear.Utilities
{
    /// <summary>
    /// This class is used to assign a value to a segment of the frequency spectrum.
    /// 
    /// The start and end frequencies will be translated into boundaries.  The value will be stored for each segment.  All frequencies 
    /// from the start to end of a segment will be given the same value.
    /// 
    /// If the end frequency of the last channel was given, the first channel will extend from 0 to the first channel's end frequency.
    /// If no end frequency for the last channel is given, the middle of the last and second to the last channel's frequency will be used
    /// as a boundary, and the last channel will extend past this to infinite.
    /// </summary>
    public class ExtrapolatedChannels
    {
        /// <summary>
        /// Both factories pass one more boundary than values. Channel i spans boundaries i to i+1,
        /// so the last boundary has index NumberOfChannels.
        /// </summary>
        private ExtrapolatedChannels(IEnumerable<decimal> channelValues,
            IEnumerable<decimal> channelBoundaries)
        {
            // The factories pass lazy sorted sequences, so copies are taken here and later calls
            // index these lists directly.
            ChannelValues = channelValues.ToList();
            ChannelBoundaries = channelBoundaries.ToList();

            ThrowIfNoChannels();
            ThrowIfAnyZeroWidthChannels();

            var lastEdgeIndex = ChannelBoundaries.Count - 1;
            // This is the width of the last configured channel, and channels beyond it are
            // extrapolated in steps of this width. It is always positive because zero or negative
            // widths were rejected above.
            LastRealChannelWidth = ChannelBoundaries[lastEdgeIndex] - ChannelBoundaries[lastEdgeIndex - 1];
        }

        private IList<decimal> ChannelBoundaries { get; set; }

        private int NumberOfChannels
        {
            get { return ChannelValues.Count; }
        }

        private IList<decimal> ChannelValues { get; set; }

        private decimal LastRealChannelWidth { get; set; }

        public static ExtrapolatedChannels CreateWithEndFrequencies(IEnumerable<Point2D> endFrequencyPoints)
        {
            IList<Point2D> endFrequencySets = endFrequencyPoints as IList<Point2D> ?? endFrequencyPoints.ToList();
            // 0 is prepended as the lowest boundary, so every end frequency must lie above it. A
            // repeated end frequency is caught later as a zero-width channel.
            if (endFrequencySets.Any(p => p.X <= 0))
            {
                throw new InvalidOperationException(
                    "ExtrapolatedChannels: when end frequencies are specified all frequencies should be > 0.  Frequencies: " +
                    endFrequencySets.Select(p => p.X).ToCommaString());
            }

            var sorted = endFrequencySets.OrderBy(p => p.X);

            // For example, end frequencies 8 kHz and 10 kHz give boundaries 0, 8 kHz and 10 kHz,
            // and two channels.
            return new ExtrapolatedChannels(sorted.Select(p => p.Y), 0m.Yield().Concat(sorted.Select(p => p.X)));
        }

		/// <summary>
		/// Creates a new <see cref="ExtrapolatedChannels"/> object where the start frequency
		/// for each bin is supplied.  The specified end frequency will be applied for
		/// the last bin.
		/// 
		/// For example:
		///    0.ThroughAndIncluding(7.KHz()) 	<-- channel interpolated up to 7kHz
		///    7.KHz().ThroughAndIncluding(11.KHz())   <-- channel is interpolated up to 11kHz
		///    11.KHz().ThroughAndIncluding(19.KHz())	<-- channel is interpolated up to 19kHz
		/// 
		/// All frequencies are interpolated up to the specified end frequency.
		/// </summary>
		/// <param name="startFrequenciesAndValues">The set of frequencies which 
		/// represent the start of each channel, and the value for each channel </param>
		/// <param name="endFrequency">The end frequency of the final channel</param>
		/// <returns></returns>
		public static ExtrapolatedChannels CreateWithStartFrequencies(IEnumerable<Point2D> startFrequenciesAndValues, decimal endFrequency)
        {
            IList<Point2D> startFrequencySets = startFrequenciesAndValues as IList<Point2D> ?? startFrequenciesAndValues.ToList();
            if (startFrequencySets.Any(p => p.X >= endFrequency))
            {
                throw new InvalidOperationException("ExtrapolatedChannels: endFrequency (" +
                                                    endFrequency + ") should be higher than all channel start frequencies: " +
                                                    startFrequencySets.Select(p => p.X).ToCommaString());
            }

            var sorted = startFrequencySets.OrderBy(p => p.X);

            // For example, starts 0, 7 kHz and 11 kHz with end 19 kHz give boundaries 0, 7k, 11k
            // and 19k, and three channels.
            return new ExtrapolatedChannels(sorted.Select(p => p.Y), sorted.Select(p => p.X).Concat(endFrequency.Yield()));
        }

        private void ThrowIfAnyZeroWidthChannels()
        {
            var zeroWidthChannels = FindZeroWidthChannels().ToList();
            if (zeroWidthChannels.Any())
            {
                throw new InvalidOperationException(
                    "ExtrapolatedChannels: Some channels have zero width (" + zeroWidthChannels.ToCommaString() + ")");
            }
        }

        private void ThrowIfNoChannels()
        {
            if (ChannelValues.Count < 1)
            {
                throw new InvalidOperationException("ExtrapolatedChannels: At least one point should be provided");
            }
        }

        private IEnumerable<int> FindZeroWidthChannels()
        {
            // The boundaries are sorted, so a width <= 0 can only come from a repeated frequency.
            // The index reported is the position of the boundary pair, which is the channel index.
            return ChannelBoundaries.SelectConsecutivePairs((a, b) => b - a)
                                    .Select((width, i) => width <= 0 ? i : -1).Where(index => index > -1);
        }

        /// <summary>
        /// Gets the start frequency of the specified channel.
        /// 
        /// Requires that <c>channelIndex</c> >= 0, otherwise an <see cref="ArgumentOutOfRangeException"/> may be 
        /// thrown.
        /// </summary>
        /// <returns>The start frequency for the specified channel in Hz</returns>
        public decimal StartFrequencyFor(int channelIndex)
        {
            // Channel 0 starts at ChannelBoundaries[0] through EndFrequencyFor(-1). Any index
            // below 0 throws from the list indexer.
            return EndFrequencyFor(channelIndex - 1);
        }

        /// <summary>
        /// Gets the end frequency of the specified channel.
        /// 
        /// Requires that <c>channelIndex</c> is a valid index into the sequence provided in the constructor.
        /// 
        /// If no end frequency for the last channel was given, the middle of the last and second to the last channel's frequency will be used
        /// as a boundary, and the last channel will extend past this to infinite.  These extrapolated channels will be created as 
        /// specified in the constructor.
        /// </summary>
        /// <returns>The end frequency for the specified channel in Hz</returns>
        public decimal EndFrequencyFor(int channelIndex)
        {
            if (channelIndex > (ChannelValues.Count - 1))
            {
                // For example, with boundaries 0, 8k, 10k, 12k and 14k the width is 2k. Channel 4
                // then ends at 14k + 2k*1 = 16k, and channel 5 at 18k.
                return ChannelBoundaries[NumberOfChannels] + LastRealChannelWidth*(channelIndex + 1 - ChannelValues.Count);
            }
            return ChannelBoundaries[channelIndex + 1];
        }

        /// <summary>
        /// Gets the index of the channel which contains the given frequency in Hz.
        /// 
        /// ie. if frequency is 9kHz, and the specified channels were created by the end frequencies (8kHz, 10kHz, 12kHz, 14kHz),
        /// then the returned channel index will be 1, since the frequency is in the interval [8kHz,10kHz).
        /// </summary>
        /// <param name="frequency">A positive frequency in Hz</param>
        /// <returns>The index of the channel which contains the given frequency</returns>
        public int ChannelIndexFor(decimal frequency)
        {
            int channelIndex = 0;
            // This scans upward until a channel ends above the frequency, so channels are
            // half-open. A frequency equal to an end frequency belongs to the next channel, and
            // anything below the first end gives 0. The loop ends because extrapolated ends keep
            // growing by a positive width. Its cost grows with how far the frequency lies beyond
            // the last boundary.
            for (; EndFrequencyFor(channelIndex) <= frequency;channelIndex++)
            {

            }
			
            return channelIndex;
        }

        /// <summary>
        /// Returns the value for the channel specified by the provided index.
        /// 
        /// If the specified index is greater than the number of channels this class was configured with, the value for the last 
        /// channel that was configured is returned.
        /// </summary>
        public decimal ValueFor(int channelIndex)
        {
            var highestUserConfiguredChannel = NumberOfChannels - 1;
            // Extrapolated channels reuse the last configured value. A negative index throws from
            // the list indexer.
            if (channelIndex > highestUserConfiguredChannel)
            {
                return ChannelValues[highestUserConfiguredChannel];
            }
            return ChannelValues[channelIndex];
        }
    }
}
