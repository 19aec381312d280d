/*
 * Checks the word repackers that split words of 20, 10, top-10 or 16 bits into bytes and join them
 * back, including how a partial byte or word at the end is padded or dropped.
 */
using System.Linq;
using Xunit;

namespace TorreVik.Eulear.Utilities.Tests
{
    public class WordRepackingTests
    {
        [Fact]
        public void TwentyBitWordsPackToBytesAndBack()
        {
            // Three 20-bit words are 60 bits, written high nibble first. The last byte is padded
            // to 0xF0, and unpacking still yields exactly three words.
            var words = new long[] { 0x12345, 0x6789A, 0xBCDEF };

            var bytes = WordRepacker.Word20BitToBytes.Pack(words).ToList();

            Assert.Equal(new long[] { 0x12, 0x34, 0x56, 0x78, 0x9A, 0xBC, 0xDE, 0xF0 }, bytes);
            Assert.Equal(words, WordRepacker.Word20BitToBytes.Unpack(bytes));
        }

        [Fact]
        public void TenBitWordsPairIntoTwentyBitWords()
        {
            // Pairs become 20-bit words, with the first value in the high 10 bits: (1 << 10) | 2 =
            // 0x00402 and (3 << 10) | 1023 = 0x00FFF, which give bytes 00 40 20 0F FF.
            var bytes = WordRepacker.Word10BitToBytes.Pack(new long[] { 1, 2, 3, 1023 }).ToList();

            Assert.Equal(new long[] { 0, 64, 32, 15, 255 }, bytes);
            Assert.Equal(new long[] { 1, 2, 3, 1023 }, WordRepacker.Word10BitToBytes.Unpack(bytes));
        }

        [Fact]
        public void Top10BitWordsKeepOnlyTheirTopBitsAndPadAnOddCount()
        {
            // 0x12345 keeps only its top 10 bits, which gives 0x12000. The odd third word gets a
            // zero partner, so four words come back.
            var bytes = WordRepacker.WordTop10BitToBytes.Pack(new long[] { 0xFFC00, 0x400, 0x12345 });

            Assert.Equal(new long[] { 0xFFC00, 0x400, 0x12000, 0 }, WordRepacker.WordTop10BitToBytes.Unpack(bytes));
        }

        [Fact]
        public void SixteenBitWordsFollowTheirByteOrderAndDropAnOddTrailingByte()
        {
            var words = new long[] { 0x1234, 0xABCD };

            // Each byte order is shown for packing, and on unpacking a lone trailing byte 0x99 is
            // dropped.
            Assert.Equal(new long[] { 0x34, 0x12, 0xCD, 0xAB }, WordRepacker.Word16BitToBytesLittleEndian.Pack(words));
            Assert.Equal(new long[] { 0x12, 0x34, 0xAB, 0xCD }, WordRepacker.Word16BitToBytesBigEndian.Pack(words));
            Assert.Equal(words, WordRepacker.Word16BitToBytesLittleEndian.Unpack(new long[] { 0x34, 0x12, 0xCD, 0xAB, 0x99 }));
            Assert.Equal(words, WordRepacker.Word16BitToBytesBigEndian.Unpack(new long[] { 0x12, 0x34, 0xAB, 0xCD, 0x99 }));
        }
    }
}
