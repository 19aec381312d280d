namespace TorreVik.Eulear.Utilities
{
   using System;
   using System.Collections.Generic;
   using System.Diagnostics.CodeAnalysis;
   using System.Linq;

   /// <summary>
   /// Common maths methods.
   /// </summary>
   [SuppressMessage("Microsoft.Design", "CA1062", Justification = "All are value types")]
   public static class CommonMath
   {
      public delegate TNumber NumberConverter<out TNumber>(string from, int numberBase);

      private const int DecibelToLinearPowerFactor = 10;
      private const int DecibelToLinearAmplitudeFactor = 20;

      /// <summary>
      /// A standard round operation, with ties rounding away from zero.
      /// </summary>
      /// <param name="valueToRound">The value to round.</param>
      /// <returns>The rounded value.</returns>
      public static int StandardRound(double valueToRound)
      {
         // The double-to-decimal cast throws OverflowException for NaN, infinity, or magnitudes
         // beyond the decimal range.
         return StandardRound((decimal)valueToRound);
      }

      /// <summary>
      /// A standard round operation, with ties rounding away from zero.
      /// </summary>
      /// <param name="valueToRound">The value to round.</param>
      /// <returns>The rounded value.</returns>
      public static int StandardRound(decimal valueToRound)
      {
         // Ties go away from zero: 2.5 gives 3 and -2.5 gives -3. The cast to int throws
         // OverflowException outside the int range.
         return (int)StandardRound(valueToRound, 0);
      }

      /// <summary>
      /// A standard round operation, with ties rounding away from zero.
      /// </summary>
      /// <param name="valueToRound">The value to round.</param>
      /// <param name="numberOfDecimalPlaces">Number of decimal places.</param>
      /// <returns>The rounded value.</returns>
      public static decimal StandardRound(decimal valueToRound, int numberOfDecimalPlaces)
      {
         return Math.Round(valueToRound, numberOfDecimalPlaces, MidpointRounding.AwayFromZero);
      }

      /// <summary>
      /// Truncates the specified value.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The truncated value (e.g. 1.5 becomes 1, -1.5 becomes -1).</returns>
      public static double Truncate(double value)
      {
         // Drops the fraction towards zero: -1.7 gives -1, not -2 as Math.Floor would.
         var signFactor = value < 0 ? -1 : 1;

         return signFactor * Math.Floor(Math.Abs(value));
      }

      /// <summary>
      /// Clips a value to be within the set limits.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <param name="min">The min.</param>
      /// <param name="max">The max.</param>
      /// <returns>The clipped value.  If value &lt; min, clippedValue = min.  If value &gt; max, clippedValue = max.</returns>
      public static decimal ClipToLimits(decimal value, decimal min, decimal max)
      {
         // If min exceeds max, the result is always min.
         return Math.Max(min, Math.Min(max, value));
      }

      /// <summary>
      /// Checks if all of a particular pattern of bits is set (i.e. 1) within the given long.
      /// </summary>
      /// <param name="toBeTested">The long on which the bits are to be tested.</param>
      /// <param name="bits">The pattern of bits (0s and 1s) to be tested - the 1s will be tested.</param>
      /// <returns>True iff all the bits in pattern are 1.0.</returns>
      public static bool BitsAreSet(this long toBeTested, long bits)
      {
         // An empty pattern (bits == 0) always returns true.
         return (toBeTested & bits) == bits;
      }

      /// <summary>
      /// Checks if all of a particular pattern of bits is set (i.e. 1) within the given int.
      /// </summary>
      /// <param name="toBeTested">The int on which the bits are to be tested.</param>
      /// <param name="bits">The pattern of bits (0s and 1s) to be tested - the 1s will be tested.</param>
      /// <returns>True iff all the bits in pattern are 1.0.</returns>
      public static bool BitsAreSet(this int toBeTested, int bits)
      {
         // Widening sign-extends both operands identically, so the result matches a plain int
         // test.
         return ((long)toBeTested).BitsAreSet(bits);
      }

      /// <summary>
      /// Calculates the number of bits required to represent something between a minimum and maximum.
      /// </summary>
      /// <param name="min">The minimum value.</param>
      /// <param name="max">The maximum value.</param>
      /// <returns>The number of bits required to represent something.</returns>
      public static int CalcNumBitsRequiredToRepresentRange(int min, int max)
      {
         // Example: min 0 and max 7 cover 8 values, so log2(8) gives 3 bits. When min equals max,
         // log2(1) gives 0 bits.
         return (int)Math.Ceiling(Math.Log(max - min + 1, 2)); // +1 because min and max range is maximally inclusive
      }

      public static string GetNumberAsOrdinalString(this int number)
      {
         int lastTwoDigits = number % 100;
         int lastDigit = number % 10;

         // The teens are checked before the last digit, so 11, 12, 13 and 111 get "th", while 21
         // gets "st".
         if (lastTwoDigits == 11 || lastTwoDigits == 12 || lastTwoDigits == 13)
            return number + "th";

         switch (lastDigit)
         {
            case 1:
               return number + "st";

            case 2:
               return number + "nd";

            case 3:
               return number + "rd";

            default:
               return number + "th";
         }
      }

      public static T ConvertToNumberDeterminingBaseFromString<T>(string valueToConvert, NumberConverter<T> converter)
      {
         var trimmedValue = valueToConvert.Trim();

         int numberBase = 10;
         // Only a lowercase "0x" selects hex, and the prefix stays in the string handed to
         // converter. Any other leading zero selects octal, including "0" itself.
         if (trimmedValue.StartsWith("0x"))
            numberBase = 16;
         else if (trimmedValue.StartsWith("0"))
            numberBase = 8;

         return converter(trimmedValue, numberBase);
      }

      public static long SetBitIf(bool? b, int bit)
      {
         // Null counts as false. The shift count on a long uses only its low 6 bits, so bit should
         // lie in 0-63.
         return b.GetValueOrDefault(false) ? (long)1 << bit : 0;
      }

      public static decimal DecibelToLinearPower(decimal x)
      {
         return DecibelToLinear(x, DecibelToLinearPowerFactor);
      }

      public static decimal DecibelToLinearAmplitude(decimal x)
      {
         return DecibelToLinear(x, DecibelToLinearAmplitudeFactor);
      }

      private static decimal DecibelToLinear(decimal x, int factor)
      {
         // 10^(x / factor). For example, 20 dB gives 100 as power and 10 as amplitude. Results
         // above the decimal range (above about 289 dB power) make the cast throw
         // OverflowException.
         return (decimal)Math.Pow(10, ((double)x) / factor);
      }

      public static decimal LinearToDecibelPower(decimal x)
      {
         return LinearToDecibel(x, DecibelToLinearPowerFactor);
      }

      public static decimal LinearToDecibelAmplitude(decimal x)
      {
         return LinearToDecibel(x, DecibelToLinearAmplitudeFactor);
      }

      private static decimal LinearToDecibel(decimal x, int factor)
      {
         // Math.Log10 gives -Infinity for 0 and NaN for negative x, and the decimal cast then
         // throws OverflowException.
         return ((decimal)Math.Log10((double)x)) * factor;
      }

      public static decimal DecibelPowerSum(this IEnumerable<decimal> decibelPowers)
      {
         // Powers are added linearly: two 0 dB values give about 3.01 dB. An empty sequence sums
         // to 0, so the conversion throws.
         return LinearToDecibelPower(decibelPowers.Sum(x => DecibelToLinearPower(x)));
      }

      /// <summary>
      /// Calculates how much two pairs of points are overlapping in 1-D space.
      /// </summary>
      /// <param name="low1">First lower point.</param>
      /// <param name="high1">First higher point.</param>
      /// <param name="low2">Second lower point.</param>
      /// <param name="high2">Second higher point.</param>
      /// <returns>The amount of overlap of the points.</returns>
      public static decimal Overlap(
         decimal low1,
         decimal high1,
         decimal low2,
         decimal high2)
      {
         // Disjoint or merely touching ranges give 0. For example, (0, 100, 50, 150) gives 50.
         return Math.Max(0m, Math.Min(high2, high1) - Math.Max(low2, low1));
      }
   }
}
