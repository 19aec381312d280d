using System;
using System.Collections.Generic;
using System.Linq;

namespace TorreVik.Eulear.Utilities
{
    /// <remarks>
    /// This class is a more or less direct port of a class ultimately called BitList originally written in Delphi that was 
    /// used to pack integer words by packing word by word of a specified bit-length together.
    /// </remarks>
    internal class VariableBitValuesPacker : IVariableBitValuesPacker
    {
        /// <summary>
        /// Bits are kept as a string of '0' and '1' characters. Each value adds exactly its bit
        /// width.
        /// </summary>
        public VariableBitValuesPacker(bool isDelphiBitListPackerCompatible = false)
        {
            ValuesAsBinaryString = string.Empty;
            SetupCompatibilityOptions(isDelphiBitListPackerCompatible);
        }

        private string ValuesAsBinaryString { get; set; }

        private Func<string, string> BitReverseIfDelphiBitListPackerCompatible { get; set; }

        #region IVariableBitValuesPacker Members

        public void AddValue(int value, int numBitsUsedToStoreValue)
        {
            // In Delphi mode each value's bits are reversed before appending, so 1 stored in 3
            // bits becomes "100".
            var valueAsBinaryString = BitReverseIfDelphiBitListPackerCompatible(ConvertValueToBinaryString(value, numBitsUsedToStoreValue));
            ValuesAsBinaryString += valueAsBinaryString;
        }

        public IEnumerable<int> GetPackedData(int numBitsPerPackedDataValue)
        {
            // Chunks are parsed as Int32, so widths are limited to 32 bits. A 32-bit chunk
            // starting with '1' comes out negative.
            return Split(ValuesAsBinaryString, numBitsPerPackedDataValue).Select(x => Convert.ToInt32(x, 2)).ToList();
        }

        public IEnumerable<long> GetPackedDataAsLongs(int numBitsPerPackedDataValue)
        {
            return GetPackedData(numBitsPerPackedDataValue).Select(x => (long)x);
        }

        #endregion

        #region Private methods

        private void SetupCompatibilityOptions(bool isDelphiBitListPackerCompatible)
        {
            BitReverseIfDelphiBitListPackerCompatible = isDelphiBitListPackerCompatible 
                ? s => s.ReverseString()
                : (Func<string, string>)(s => s);
        }

        private IEnumerable<string> Split(string str, int chunkSize)
        {
            var strAsCharArray = str.ToCharArray();
            //this allows the padding to happen ONLY on the end, instead of using input size, padding, and output size
            var numNeededToPad = (chunkSize - strAsCharArray.Length % chunkSize) % chunkSize;
            return
                strAsCharArray.Concat(Enumerable.Repeat<char>('0', numNeededToPad)).Batch(chunkSize).Select(
                    charEnumerable => BitReverseIfDelphiBitListPackerCompatible(new string(charEnumerable.ToArray()))).ToList();
        }

        /// <returns>Binary representation of the value as a string with exactly numBitsPerValue characters.</returns>
        /// <remarks>
        /// This approach is done instead of using converting the number to binary as a string with something like a binary
        /// string formatting because negative values will use two's compliment representation that depends on the number of
        /// bits used to store the value. So we're actually getting the bit masked version of the value.
        /// </remarks>
        private static string ConvertValueToBinaryString(int value, int numBitsPerValue)
        {
            // A negative value gives 32 two's complement digits, and the low bits are kept, so -1
            // in 4 bits is "1111". A wider positive value is cut to its low bits, so 5 in 2 bits
            // is "01".
            var valueAsString = Convert.ToString(value, 2).PadLeft(numBitsPerValue, '0');
            return valueAsString.Substring(valueAsString.Length - numBitsPerValue, numBitsPerValue);
        }

        #endregion
    }
}
