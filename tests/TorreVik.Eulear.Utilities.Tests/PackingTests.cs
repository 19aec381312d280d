/*
 * Packs the same four variable-width values through each packer format and checks the words
 * produced and the values read back. The bit-shift format fills each word from its lowest bit up.
 * The legacy format fills from the highest bit down, and the legacy packer with the flag set
 * matches the bit-shift output. The other tests cover long words, full 32-bit values and reads the
 * bit-shift unpacker refuses.
 */
using System;
using System.Linq;
using Xunit;

namespace TorreVik.Eulear.Utilities.Tests
{
    public class PackingTests
    {
        /// <summary>
        /// 3 + 4 + 11 + 2 = 20 bits, so there are three 8-bit words and the last is partly filled.
        /// </summary>
        private static int[] Pack(IVariableBitValuesPacker packer)
        {
            packer.AddValue(5, 3);
            packer.AddValue(-2, 4);
            packer.AddValue(1000, 11);
            packer.AddValue(3, 2);
            return packer.GetPackedData(8).ToArray();
        }

        private static void AssertUnpacks(IVariableBitValuesUnpacker unpacker)
        {
            // Reading −2 unsigned from its 4 bits would give 14, so the signed read matters.
            Assert.Equal(5, unpacker.RetrieveBitsAsValue(3));
            Assert.Equal(-2, unpacker.RetrieveBitsAsSignedValue(4));
            Assert.Equal(1000, unpacker.RetrieveBitsAsValue(11));
            Assert.Equal(3, unpacker.RetrieveBitsAsValue(2));
        }

        [Fact]
        public void EachFormatPacksAndUnpacksTheValues()
        {
            var bitShift = new VariableBitValuePackerFactory(false);
            var legacy = VariableBitValuePackerFactory.LegacyInstance;

            var bitShiftData = Pack(bitShift.GetPacker());
            var legacyData = Pack(legacy.GetPacker());
            var delphiData = Pack(legacy.GetPacker(true));

            // Low-bit-first: 5 in bits 0–2 plus −2 (1110) in bits 3–6 gives 5 + 112 = 117.
            // High-bit-first: 101, 1110 and the leading 0 of 1000 give 10111100, or 188, and the
            // last word is 0011 padded with zeros to 48.
            Assert.Equal(new[] { 117, 244, 13 }, bitShiftData);
            Assert.Equal(new[] { 188, 250, 48 }, legacyData);
            Assert.Equal(bitShiftData, delphiData);
            AssertUnpacks(bitShift.GetUnpacker(bitShiftData, 8));
            AssertUnpacks(legacy.GetUnpacker(legacyData, 8));
            AssertUnpacks(legacy.GetUnpacker(delphiData, 8, true));
        }

        [Fact]
        public void LongWordsUnpackAsIntWordsDo()
        {
            var bitShift = new VariableBitValuePackerFactory(false);
            var legacy = VariableBitValuePackerFactory.LegacyInstance;
            var bitShiftPacker = bitShift.GetPacker();
            var legacyPacker = legacy.GetPacker();
            Pack(bitShiftPacker);
            Pack(legacyPacker);

            // Each packer is read back as long words rather than int words and must unpack to the
            // same values.
            AssertUnpacks(bitShift.GetUnpacker(bitShiftPacker.GetPackedDataAsLongs(8), 8));
            AssertUnpacks(legacy.GetUnpacker(legacyPacker.GetPackedDataAsLongs(8), 8));
        }

        [Fact]
        public void BitShiftFormatKeepsValuesAsWideAsTheWords()
        {
            var factory = new VariableBitValuePackerFactory(false);
            var packer = factory.GetPacker();
            // −5 fills all 32 bits, so the word comes back as −5 itself.
            packer.AddValue(-5, 32);
            packer.AddValue(0x12345678, 32);

            Assert.Equal(new[] { -5, 0x12345678 }, packer.GetPackedData(32));
            var unpacker = factory.GetUnpacker(new[] { -5, 0x12345678 }, 32);
            Assert.Equal(-5, unpacker.RetrieveBitsAsSignedValue(32));
            Assert.Equal(0x12345678, unpacker.RetrieveBitsAsValue(32));
        }

        [Fact]
        public void BitShiftUnpackerRefusesBadReads()
        {
            var factory = new VariableBitValuePackerFactory(false);

            var pastTheEnd = factory.GetUnpacker(new[] { 117 }, 8);
            // After 7 of the single word's 8 bits, a 2-bit read runs past the data.
            pastTheEnd.RetrieveBitsAsValue(7);
            Assert.Throws<InvalidOperationException>(() => pastTheEnd.RetrieveBitsAsValue(2));
            // A signed read of a single bit is refused as out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => factory.GetUnpacker(new[] { 117 }, 8).RetrieveBitsAsSignedValue(1));
        }
    }
}
