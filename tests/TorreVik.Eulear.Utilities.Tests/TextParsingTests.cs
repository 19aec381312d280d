/*
 * Checks the extraction of decimals, hex values and points from free text, the zipping of numbers
 * into points, and conversion between bytes and hex strings, including empty and odd-length input.
 */
using System.Linq;
using Xunit;

namespace TorreVik.Eulear.Utilities.Tests
{
    public class TextParsingTests
    {
        [Fact]
        public void NumbersAndPointsAreReadOutOfText()
        {
            // Numbers are picked out from among the words, and the minus sign of −2 is kept.
            Assert.Equal(new[] { 1.5m, -2m, 3m }, "gain=1.5 dB, level -2; 3".ExtractDecimals());
            // Hex is read with or without a 0x prefix and in either letter case.
            Assert.Equal(new[] { 31L, 171L, 255L }, "0x1F, 0xab ff".ExtractHexLongs());
            Assert.Equal(new[] { new Point2D(1, 2), new Point2D(3.5m, -4) }, "(1,2) (3.5,-4)".ToPoints());
            // Zipping stops at the shorter list, so 5 is dropped.
            Assert.Equal(new[] { new Point2D(1, 2) }, new[] { 1m, 5m }.ZipToPointsWith(new[] { 2m }));
        }

        [Fact]
        public void BytesConvertToHexAndBack()
        {
            var bytes = new byte[] { 0, 171, 255, 16 };

            // Each byte becomes two upper-case hex digits.
            Assert.Equal("00ABFF10", ByteHelper.BytesToString(bytes));
            Assert.Equal(bytes, ByteHelper.StringToBytes("00ABFF10"));
        }

        [Fact]
        public void EmptyOrOddHexGivesWhatIsWhole()
        {
            // Null gives an empty string rather than throwing.
            Assert.Equal("", ByteHelper.BytesToString(null));
            Assert.Empty(ByteHelper.StringToBytes(""));
            // A trailing half byte is dropped.
            Assert.Equal(new byte[] { 0xAB }, ByteHelper.StringToBytes("ABF"));
        }
    }
}
