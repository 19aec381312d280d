/*
 * Pins the numeric helpers: rounding and truncation directions, clipping, bit tests and bit
 * counts, English ordinals, base inference from a text prefix, and decibel conversions with power
 * sums and interval overlap.
 */
using System;
using System.Linq;
using Xunit;

namespace TorreVik.Eulear.Utilities.Tests
{
    public class CommonMathTests
    {
        private static int ToInt(string text)
        {
            // The helper infers the base, and the delegate parses the text in that base.
            return CommonMath.ConvertToNumberDeterminingBaseFromString(text, (s, b) => Convert.ToInt32(s, b));
        }

        [Fact]
        public void RoundingTiesGoAwayFromZeroAndTruncationTowardsIt()
        {
            // Halves round away from zero for both decimal and double, while truncation drops the
            // fraction towards zero.
            Assert.Equal(3, CommonMath.StandardRound(2.5m));
            Assert.Equal(-3, CommonMath.StandardRound(-2.5));
            Assert.Equal(-1.0, CommonMath.Truncate(-1.7));
            Assert.Equal(10m, CommonMath.ClipToLimits(12m, 0m, 10m));
            Assert.Equal(0m, CommonMath.ClipToLimits(-1m, 0m, 10m));
        }

        [Fact]
        public void BitHelpersTestSetAndCountBits()
        {
            Assert.True(0b1011.BitsAreSet(0b0011));
            Assert.False(0b1011.BitsAreSet(0b0110));
            // A signed range of −4 to 4 needs 4 bits, because 3 bits only reach −4 to 3.
            Assert.Equal(3, CommonMath.CalcNumBitsRequiredToRepresentRange(0, 7));
            Assert.Equal(4, CommonMath.CalcNumBitsRequiredToRepresentRange(-4, 4));
            // A true flag sets bit 4, giving 16, and a null flag gives 0.
            Assert.Equal(16, CommonMath.SetBitIf(true, 4));
            Assert.Equal(0, CommonMath.SetBitIf(null, 4));
        }

        [Fact]
        public void OrdinalsTakeTheTeensAsTh()
        {
            // 11 and 112 take "th" despite ending in 1 and 2; 104 takes "th" because its tens
            // digit is 0.
            var ordinals = new[] { 1, 2, 3, 11, 112, 23, 104 }.Select(n => n.GetNumberAsOrdinalString());

            Assert.Equal(new[] { "1st", "2nd", "3rd", "11th", "112th", "23rd", "104th" }, ordinals);
        }

        [Fact]
        public void TheBaseIsTakenFromThePrefix()
        {
            // Surrounding spaces are trimmed. A "0x" prefix means hex, and a leading zero means
            // octal, so "017" is 15.
            Assert.Equal(31, ToInt(" 0x1F "));
            Assert.Equal(15, ToInt("017"));
            Assert.Equal(17, ToInt("17"));
        }

        [Fact]
        public void DecibelsConvertToLinearAndPowersSum()
        {
            Assert.Equal(100m, Math.Round(CommonMath.DecibelToLinearPower(20), 10));
            Assert.Equal(10m, Math.Round(CommonMath.DecibelToLinearAmplitude(20), 10));
            Assert.Equal(20m, Math.Round(CommonMath.LinearToDecibelAmplitude(10), 10));
            // Three equal 60 dB powers sum to 60 + 10·log10(3), which is 64.7712 dB.
            Assert.Equal(64.7712m, Math.Round(new[] { 60m, 60m, 60m }.DecibelPowerSum(), 4));
            Assert.Equal(5m, CommonMath.Overlap(0, 10, 5, 20));
            Assert.Equal(0m, CommonMath.Overlap(0, 10, 15, 20));
        }
    }
}
