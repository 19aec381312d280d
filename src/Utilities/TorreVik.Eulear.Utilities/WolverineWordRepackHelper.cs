/*
 * Converts sequences of word values, each held in a long, to byte sequences and back. The 20-bit
 * path stores two words in five bytes, and the second word starts in the low nibble of the third
 * byte. The 10-bit and top-10-bit paths first pair values into 20-bit words and then use that
 * path; their inverses split the 20-bit words back into pairs. The 16-bit paths write two bytes
 * per word, in either byte order. All methods are static and keep no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorreVik.Eulear.Utilities
{
    public class WolverineWordRepackHelper
    {
        #region Private Constants

        /// <summary>
        /// Selects bits 10 to 19 of a 20-bit word, the high half; MaskBottomTenBits below selects
        /// bits 0 to 9, the low half.
        /// </summary>
        private const int MaskTopTenBits = 0xFFC00;
        private const int MaskBottomTenBits = 0X3FF;

        #endregion

        #region Public Methods

        /// <summary>
        /// Keeps bits 10 to 19 of each value and drops bits 0 to 9, so input values must carry
        /// their 10 significant bits in the high half of a 20-bit word; BytesToWordsTop10Bit is the
        /// inverse.
        /// </summary>
        public static IEnumerable<long> WordsTop10BitToBytes(IEnumerable<long> sourceData)
        {
            return Words20BitToBytes(PackTop10BitsTo20BitWords(sourceData));
        }

        #endregion

        #region Private Methods

        private static IEnumerable<long> PackTop10BitsTo20BitWords(IEnumerable<long> sourceData)
        {
            // The even value keeps its high half in place and the odd value's high half moves down
            // to the low half: even 0x55400 and odd 0xAA800 give 0x55400 + 0x2AA = 0x556AA.
            Func<long, long, long> packedValueGetter =
                (even, odd) => (even & MaskTopTenBits) + ((odd & MaskTopTenBits) >> 10);
            return PackTwoToOne(sourceData, packedValueGetter);
        }

        private static IEnumerable<long> PackTwoToOne(IEnumerable<long> sourceData,
            Func<long, long, long> packedValueGetter)
        { 
            // Calls the getter with the first and last element of each group of two that Resample
            // yields, so each pair becomes one word.
            return sourceData.Resample(2, 
                x => new[] { packedValueGetter(x.First(), x.Last())} );
        }

        #endregion

        #region Public Methods

        public static IEnumerable<long> BytesToWordsTop10Bit(IEnumerable<long> sourceData)
        {
            return Unpack20BitWordsToTop10Bits(BytesToWords20Bit(sourceData));
        }

        #endregion

        #region Private Methods

        private static IEnumerable<long> Unpack20BitWordsToTop10Bits(IEnumerable<long> sourceData)
        {
            // Reverses PackTop10BitsTo20BitWords: 0x556AA splits into 0x55400 and 0x2AA shifted up
            // by 10, which is 0xAA800, so values come back in the high half with their low 10 bits
            // zero.
            return UnpackOneToTwo(sourceData,
                x => new[] { x & MaskTopTenBits, (x & MaskBottomTenBits) << 10 });
        }

        #endregion

        #region Public Methods
        
        public static IEnumerable<long> Words10BitToBytes(IEnumerable<long> sourceData)
        {
            return Words20BitToBytes(Pack10BitsTo20BitWords(sourceData));
        }

        #endregion

        #region Private Methods

        private static IEnumerable<long> Pack10BitsTo20BitWords(IEnumerable<long> sourceData)
        {
            // Only the low 10 bits of each value count, and the even value goes to the high half:
            // 0x155 and 0x2AA give (0x155 << 10) + 0x2AA = 0x556AA.
            Func<long, long, long> packedValueGetter =
                (even, odd) => ((even & MaskBottomTenBits) << 10) + (odd & MaskBottomTenBits);
            return PackTwoToOne(sourceData, packedValueGetter);
        }

        #endregion

        #region Public Methods

        public static IEnumerable<long> BytesToWords10Bit(IEnumerable<long> sourceData)
        {
            return Unpack20BitWordsTo10Bits(BytesToWords20Bit(sourceData));
        }

        #endregion

        #region Private Methods

        private static IEnumerable<long> Unpack20BitWordsTo10Bits(IEnumerable<long> sourceData)
        {
            // Reverses Pack10BitsTo20BitWords: 0x556AA splits back into 0x155 and 0x2AA.
            return UnpackOneToTwo(sourceData,
                x => new[] { (x & MaskTopTenBits) >> 10, x & MaskBottomTenBits });
        }

        private static IEnumerable<long> UnpackOneToTwo(IEnumerable<long> sourceData,
            Func<long, long[]> packedValueGetter)
        {
            // Each single element is expanded into the two values the getter returns, in that
            // order.
            return sourceData.Resample(1, 
                x => packedValueGetter(x[0]));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// An even-indexed word fills two bytes and the high nibble of a third, and the next odd
        /// word puts its top 4 bits into that third byte's low nibble and fills two more bytes:
        /// 0xABCDE and 0x12345 give AB CD E1 23 45. Bits above 19 are dropped, and an odd count
        /// ends with a byte whose low nibble is zero. The source is enumerated again for each Count
        /// and ElementAt, so it must yield the same sequence every time.
        /// </summary>
        public static IEnumerable<long> Words20BitToBytes(IEnumerable<long> sourceData)
        {
            var byteData = new List<byte>();
            for (var i = 0; i < sourceData.Count(); i++)
            {
                var currentValue = sourceData.ElementAt(i);
                if (i % 2 == 0)
                {
                    byteData.Add((byte) ((currentValue >> 12) & 0xFF));
                    byteData.Add((byte) ((currentValue >> 4) & 0xFF));
                    byteData.Add((byte) ((currentValue << 4) & 0xF0));
                }
                else
                {
                    // Fills the low nibble that the preceding even word left as zero.
                    byteData[byteData.Count - 1] |= (byte) ((currentValue >> 16) & 0xF);
                    byteData.Add((byte) ((currentValue >> 8) & 0xFF));
                    byteData.Add((byte) (currentValue & 0xFF));
                }
            }
            return byteData.Select(x => (long) x);
        }

        public static IEnumerable<long> Words16BitToBytesLittleEndian(IEnumerable<long> sourceData)
        {
            var byteData = new List<byte>();
            for (var i = 0; i < sourceData.Count(); i++)
            {
                var currentValue = sourceData.ElementAt(i);
                // Low byte first: 0x1234 gives 0x34 then 0x12; bits above 15 are dropped.
                byteData.Add((byte)(currentValue & 0xFF));
                byteData.Add((byte)((currentValue >> 8) & 0xFF));
            }
            return byteData.Select(x => (long)x);
        }

        public static IEnumerable<long> Words16BitToBytesBigEndian(IEnumerable<long> sourceData)
        {
            var byteData = new List<byte>();
            for (var i = 0; i < sourceData.Count(); i++)
            {
                var currentValue = sourceData.ElementAt(i);
                // High byte first: 0x1234 gives 0x12 then 0x34.
                byteData.Add((byte)((currentValue >> 8) & 0xFF));
                byteData.Add((byte)(currentValue & 0xFF));
            }
            return byteData.Select(x => (long)x);
        }

        #endregion

        #region Public Methods
        public static IEnumerable<long> BytesToWords20Bit(IEnumerable<long> sourceData)
        {
            var localSource = sourceData.Select(x => (byte) x);
            // Every five bytes hold two words and the count is rounded down, so trailing bytes too
            // few for a whole word are ignored: 3 or 4 bytes give 1 word, and 8 bytes give 3.
            var elements = (int) (localSource.Count()*2/5.0);
            var words = new List<long>();
            for (var element = 0; element < elements; element++)
            {
                var word = 0;
                // Word 1 starts at byte 2 (2.5 rounded down) and shares the byte whose high nibble
                // ended word 0; word 2 starts at byte 5.
                var position = (int) (element*5/2.0);
                if (element%2 == 0)
                {
                    // With AB CD E1, 0xAB << 12, 0xCD << 4 and 0xE give 0xABCDE.
                    word |= (localSource.ElementAt(position)) << 12;
                    word |= (localSource.ElementAt(position + 1)) << 4;
                    word |= (localSource.ElementAt(position + 2) & 0xF0) >> 4;
                }
                else
                {
                    // With E1 23 45, 0x1 << 16, 0x23 << 8 and 0x45 give 0x12345, which reverses
                    // Words20BitToBytes.
                    word |= (localSource.ElementAt(position) & 0xF) << 16;
                    word |= (localSource.ElementAt(position + 1)) << 8;
                    word |= (localSource.ElementAt(position + 2));
                }
                words.Add(word);
            }
            return words;
        }

        public static IEnumerable<long> BytesToWords16BitLittleEndian(IEnumerable<long> sourceData)
        {
            var localSource = sourceData.Select(x => (byte)x);
            // The integer division drops a trailing odd byte.
            var elements = localSource.Count() / 2;
            var words = new List<long>();
            for (var element = 0; element < elements; element++)
            {
                var word = 0;
                var position = element * 2;
                word |= (localSource.ElementAt(position));
                word |= (localSource.ElementAt(position + 1)) << 8;
                words.Add(word);
            }
            return words;
        }

        public static IEnumerable<long> BytesToWords16BitBigEndian(IEnumerable<long> sourceData)
        {
            var localSource = sourceData.Select(x => (byte)x);
            var elements = localSource.Count() / 2;
            var words = new List<long>();
            for (var element = 0; element < elements; element++)
            {
                var word = 0;
                var position = element * 2;
                word |= (localSource.ElementAt(position)) << 8;
                word |= (localSource.ElementAt(position + 1));
                words.Add(word);
            }
            return words;
        }
        #endregion
    }
}
