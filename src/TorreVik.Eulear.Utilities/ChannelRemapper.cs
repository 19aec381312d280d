/*
 * Spreads decibel power values from one set of frequency channels onto another. Each public entry
 * point wraps its inputs as delegates and hands them to a private instance whose
 * RemapDecibelPowers does the work. The delegates map a frequency to an old channel index and give
 * the start and end of each old and new channel. For each new channel, the remapper converts the
 * overlapping old channels to linear power, weights each by the share of that old channel lying
 * inside the new one, sums them and converts the total back to decibels.
 */
namespace TorreVik.Eulear.Utilities
{
   using System;
   using System.Collections.Generic;
   using System.Linq;

   public class ChannelRemapper
   {
      private delegate decimal ChannelFrequencyGetter(int channelIndex);

      private delegate int ChannelIndexFromFrequencyGetter(decimal frequency);

      private delegate T ChannelValueGetter<out T>(int channelIndex);

      /// <summary>
      /// The constructor only stores the delegates; it rejects a count of zero or less, so every
      /// remapper returns at least one value.
      /// </summary>
      private ChannelRemapper(
         ChannelIndexFromFrequencyGetter oldChannelIndexFromFrequencyGetter,
         ChannelFrequencyGetter oldChannelStartFrequencyGetter,
         ChannelFrequencyGetter oldChannelEndFrequencyGetter,
         int numberOfNewChannels,
         ChannelFrequencyGetter newChannelStartFrequencyGetter,
         ChannelFrequencyGetter newChannelEndFrequencyGetter)
      {
         if (numberOfNewChannels <= 0)
            throw new InvalidOperationException("ChannelRemapper:  numberOfNewChannels (" + numberOfNewChannels + ") must be > 0.");

         OldChannelIndexFromFrequencyGetter = oldChannelIndexFromFrequencyGetter;
         OldChannelStartFrequencyGetter = oldChannelStartFrequencyGetter;
         OldChannelEndFrequencyGetter = oldChannelEndFrequencyGetter;

         NumberOfNewChannels = numberOfNewChannels;
         NewChannelStartFrequencyGetter = newChannelStartFrequencyGetter;
         NewChannelEndFrequencyGetter = newChannelEndFrequencyGetter;
      }

      private ChannelIndexFromFrequencyGetter OldChannelIndexFromFrequencyGetter { get; set; }

      private ChannelFrequencyGetter OldChannelStartFrequencyGetter { get; set; }

      private ChannelFrequencyGetter OldChannelEndFrequencyGetter { get; set; }

      private int NumberOfNewChannels { get; set; }

      private ChannelFrequencyGetter NewChannelStartFrequencyGetter { get; set; }

      private ChannelFrequencyGetter NewChannelEndFrequencyGetter { get; set; }

      public static IEnumerable<decimal> RemapDecibelPowersForStartFrequencies(
         IEnumerable<Point2D> valuesInChannelsByStartFrequency, decimal endFrequency,
         IEnumerable<decimal> newChannelStartFrequencies, decimal newEndFrequency)
      {
         var extrapolatedChannels = ExtrapolatedChannels.CreateWithStartFrequencies(valuesInChannelsByStartFrequency, endFrequency);

         var newStartFrequenciesWithExtraEndFrequency = newChannelStartFrequencies.Concat(newEndFrequency.Yield()).ToList();

         // Channel i spans entries i and i+1 of this list, so there is one channel fewer than
         // entries; for example, entries 0, 100, 200 and 400 give the channels 0–100, 100–200 and
         // 200–400.
         return new ChannelRemapper(
                  extrapolatedChannels.ChannelIndexFor,
                  extrapolatedChannels.StartFrequencyFor,
                  extrapolatedChannels.EndFrequencyFor,
                  newStartFrequenciesWithExtraEndFrequency.Count - 1,
                  i => newStartFrequenciesWithExtraEndFrequency[i],
                  i => newStartFrequenciesWithExtraEndFrequency[i + 1])
               .RemapDecibelPowers(extrapolatedChannels.ValueFor);
      }

      public static IEnumerable<decimal> RemapDecibelPowersForEndFrequencies(
         IEnumerable<Point2D> valuesInChannelsByEndFrequency,
         IEnumerable<decimal> newChannelEndFrequencies)
      {
         var extrapolatedChannels = ExtrapolatedChannels.CreateWithEndFrequencies(valuesInChannelsByEndFrequency);

         // The leading zero makes the first new channel start at 0 and each later one start where
         // the previous one ends; with no end frequencies the list holds one entry, which gives
         // zero channels and an exception from the constructor.
         var newEndFrequenciesWithExtraZeroStartFrequency = decimal.Zero.Yield().Concat(newChannelEndFrequencies).ToList();

         return new ChannelRemapper(
                  extrapolatedChannels.ChannelIndexFor,
                  extrapolatedChannels.StartFrequencyFor,
                  extrapolatedChannels.EndFrequencyFor,
                  newEndFrequenciesWithExtraZeroStartFrequency.Count - 1,
                  i => newEndFrequenciesWithExtraZeroStartFrequency[i],
                  i => newEndFrequenciesWithExtraZeroStartFrequency[i + 1])
            .RemapDecibelPowers(extrapolatedChannels.ValueFor);
      }

      public static IEnumerable<decimal> RemapDecibelPowersForFftBins(
         decimal fromSampleRateHz,
         IEnumerable<decimal> fromValuesInFftBins,
         decimal toSampleRateHz,
         int toNumberOfFFtBins)
      {
         // Builds the target bins from a sample rate and a bin count, then remaps through the
         // overload below.
         return RemapDecibelPowersForFftBins(fromSampleRateHz, fromValuesInFftBins, new FftBins(toSampleRateHz, toNumberOfFFtBins));
      }

      public static IEnumerable<decimal> RemapDecibelPowersForFftBins(
         decimal fromSampleRateHz,
         IEnumerable<decimal> fromValuesInFftBins,
         FftBins toFftBins)
      {
         var valuesList = fromValuesInFftBins as IList<decimal> ?? fromValuesInFftBins.ToList();
         var fromFftBins = new FftBins(fromSampleRateHz, valuesList.Count);
         // An index at or past the end of the list reads the last bin's value.
         ChannelValueGetter<decimal> valueGetter = index => index < valuesList.Count ? valuesList[index] : valuesList.Last();

         return new ChannelRemapper(
            fromFftBins.GetBinForFrequencyUnclipped,
            fromFftBins.GetStartFrequencyForBin,
            fromFftBins.GetEndFrequencyForBin,
            toFftBins.NumberOfBins,
            toFftBins.GetStartFrequencyForBin,
            toFftBins.GetEndFrequencyForBin)
            .RemapDecibelPowers(valueGetter);
      }

      /// <summary>
      /// Returns one decibel value per new channel, in new-channel order.
      /// </summary>
      private IEnumerable<decimal> RemapDecibelPowers(ChannelValueGetter<decimal> oldChannelDecibelPowerGetter)
      {
         var results = new List<decimal>();

         for (int n = 0; n < NumberOfNewChannels; n++)
         {
            var nLow = NewChannelStartFrequencyGetter(n);
            var nHigh = NewChannelEndFrequencyGetter(n);
            ThrowIfChannelWidthZero(nHigh, nLow, n, "New channel");

            // m0 and m1 bound the old channels that are consulted; any of them that shares no
            // frequency range with channel n adds nothing, because Overlap clamps at zero.
            var m0 = OldChannelIndexFromFrequencyGetter(nLow);
            var m1 = OldChannelIndexFromFrequencyGetter(nHigh);

            decimal newValueLinear = 0;
            for (int m = m0; m <= m1; m++)
            {
               // Powers are summed in linear form, because decibel values cannot be added
               // directly.
               var oldLinear = CommonMath.DecibelToLinearPower(oldChannelDecibelPowerGetter(m));

               var mLow = OldChannelStartFrequencyGetter(m);
               var mHigh = OldChannelEndFrequencyGetter(m);
               ThrowIfChannelWidthZero(mHigh, mLow, m, "Old channel");

               // oldOverlapsNew = Overlap(M, N) / Width(M), where M is the old channel m, and N is the new channel n.
               var oldOverlapsNew = CommonMath.Overlap(mLow, mHigh, nLow, nHigh) / (mHigh - mLow);
               // Example: an old channel at 100–200 Hz with 10 dB has a linear power of 10; a new
               // channel at 150–250 Hz overlaps it by 50 Hz, half its width, so the new channel
               // gains 5.
               var newComponentLinear = oldLinear * oldOverlapsNew;

               newValueLinear += newComponentLinear;
            }

            var newValueDecibel = CommonMath.LinearToDecibelPower(newValueLinear);

            results.Add(newValueDecibel);
         }

         return results;
      }

      /// <summary>
      /// Throws for any width of zero or less, which also keeps the overlap division by the old
      /// channel's width from dividing by zero.
      /// </summary>
      private static void ThrowIfChannelWidthZero(decimal hi, decimal lo, int channelIndex, string description)
      {
         var width = hi - lo;
         if (width <= 0)
            throw new InvalidOperationException("ChannelRemapper: " + description + " (index=" + channelIndex + "). Width must be greater than 0, but is " + width + ".");
      }
   }
}
