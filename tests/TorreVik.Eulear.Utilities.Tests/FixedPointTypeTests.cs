/*
 * Checks fixed-point types described by a sign flag, integer bits and fraction bits: their limits,
 * conversions to and from the raw two's-complement bits, rounding, clipping, and refusal of
 * oversized layouts.
 */
using System;
using Xunit;

namespace TorreVik.Eulear.Utilities.Tests
{
    public class FixedPointTypeTests
    {
        [Fact]
        public void S7F4ConvertsDecimalsToTwosComplementAndBack()
        {
            var type = FixedPointType.S7F4;

            // S7F4 is 1 + 7 + 4 = 12 bits with steps of 1/16, so it spans −128 to 128 − 0.0625.
            Assert.Equal(-128m, type.MinimumDecimal);
            Assert.Equal(127.9375m, type.MaximumDecimal);
            Assert.Equal(0.0625m, type.Resolution);
            Assert.Equal(0x018, type.DecimalToFixedPoint(1.5m));
            // −1.5 is −24 steps, and in 12-bit two's complement that is 4096 − 24 = 0xFE8.
            Assert.Equal(0xFE8, type.DecimalToFixedPoint(-1.5m));
            Assert.Equal(-1.5m, type.FixedPointToDecimal(0xFE8));
            // Three hex digits hold the 12 bits.
            Assert.Equal("X3", type.HexFormatString);
        }

        [Fact]
        public void ValuesRoundHalfAwayFromZeroAndClipToTheRange()
        {
            var unsigned = new FixedPointType(false, 8, 8);

            // 0.03125 is half a step, so it rounds away from zero to one step.
            Assert.Equal(0x001, FixedPointType.S7F4.DecimalToFixedPoint(0.03125m));
            // Clipping maps −999 to the minimum, 0x800, and 999 to the maximum, 0x7FF.
            Assert.Equal(0x800, FixedPointType.S7F4.DecimalToFixedPointClipped(-999m));
            Assert.Equal(0x7FF, FixedPointType.S7F4.DecimalToFixedPointClipped(999m));
            // An unsigned 8.8 type scales by 256, so 1.5 becomes 384, or 0x180.
            Assert.Equal(0x180, unsigned.DecimalToFixedPoint(1.5m));
            Assert.Equal(0, unsigned.DecimalToFixedPointClipped(-999m));
        }

        [Fact]
        public void OutOfRangeValuesAndOversizedTypesAreRefused()
        {
            // Without clipping, a value outside the range throws, and so do raw bits wider than
            // 12.
            Assert.Throws<ArgumentOutOfRangeException>(() => FixedPointType.S7F4.DecimalToFixedPoint(200m));
            Assert.Throws<ArgumentOutOfRangeException>(() => FixedPointType.S7F4.FixedPointToDecimal(0x1000));
            var tooBig = Assert.Throws<InvalidOperationException>(() => new FixedPointType(true, 60, 4));
            // With the sign bit, 60 + 4 needs 65 bits.
            Assert.Contains("<s60.4> requires too many bits (65)", tooBig.Message);
        }

        [Fact]
        public void TypesAreEqualByTheirLayout()
        {
            // Equality compares the sign flag and bit counts, not the instance.
            Assert.True(new FixedPointType(true, 7, 4) == FixedPointType.S7F4);
            Assert.True(new FixedPointType(false, 7, 4) != FixedPointType.S7F4);
            Assert.NotEqual(FixedPointType.S19F0, FixedPointType.S23F0);
        }
    }
}
