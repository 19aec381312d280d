/*
 * Concatenates packed words into one string of '0'/'1' characters, numBitsPerValue characters per
 * word. It then reads fields of any width from it in order, with RetrievalIndex as a cursor that
 * only moves forward. When the compatibility flag is set, each word and each field read is
 * reversed, character by character.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorreVik.Eulear.Utilities
{
    internal class VariableBitValuesUnpacker : IVariableBitValuesUnpacker
    {
        public VariableBitValuesUnpacker(IEnumerable<int> packedData, int numBitsPerValue, bool isDelphiBitListPackerCompatible = false)
        {
            // This must run first, because the conversion on the next line calls the reversal
            // delegate it assigns.
            SetupCompatibilityOptions(isDelphiBitListPackerCompatible);
            PackedDataAsString = ConvertValuesToASingleBinaryString(packedData, numBitsPerValue);
            RetrievalIndex = 0;
        }

        public VariableBitValuesUnpacker(IEnumerable<long> packedData, int numBitsPerValue, bool isDelphiBitListPackerCompatible = false)
            : this(packedData.Select(x => (int) x), numBitsPerValue, isDelphiBitListPackerCompatible)
        {
        }

        #region Private variables

        private int RetrievalIndex { get; set; }

        private string PackedDataAsString { get; set; }

        private Func<string, string> BitReverseIfDelphiBitListPackerCompatible { get; set; }

        #endregion

        #region IVariableBitValuesUnpacker Members

        public int RetrieveBitsAsValue(int numBits)
        {
            // Reading past the end makes Substring throw ArgumentOutOfRangeException, and in that
            // case the cursor is not advanced.
            var valueAsString = BitReverseIfDelphiBitListPackerCompatible(PackedDataAsString.Substring(RetrievalIndex, numBits));
            RetrievalIndex += numBits;
            return Convert.ToInt32(valueAsString, 2);
        }

        public int RetrieveBitsAsSignedValue(int numBits)
        {
            // Reads numBits as an unsigned field, passes it through a FixedPointType constructed
            // with true, numBits - 1 and 0, and casts the decimal result to int.
            var transform = new FixedPointType(true, numBits - 1, 0);
            return (int) transform.FixedPointToDecimal(RetrieveBitsAsValue(numBits));
        }

        #endregion

        #region Private methods

        private void SetupCompatibilityOptions(bool isDelphiBitListPackerCompatible)
        {
            BitReverseIfDelphiBitListPackerCompatible = isDelphiBitListPackerCompatible
                ? s => s.ReverseString()
                : (Func<string, string>)(s => s);
        }

        private string ConvertValuesToASingleBinaryString(IEnumerable<int> packedDataValues, int numBitsPerValue)
        {
            // An empty packedData leaves Aggregate with no seed, so it throws
            // InvalidOperationException.
            return ConvertValuesToBinaryStrings(packedDataValues, numBitsPerValue).Aggregate(string.Concat);
        }

        private IEnumerable<string> ConvertValuesToBinaryStrings(IEnumerable<int> packedDataValues, int numBitsPerValue)
        {
            return packedDataValues.Select(value => ConvertValueToBinaryString(value, numBitsPerValue));
        }

        /// <returns>Binary representation of the value as a string with exactly numBitsPerValue characters.</returns>
        private string ConvertValueToBinaryString(int value, int numBitsPerValue)
        {
            // The string is left-padded to the word width. For example, 5 with width 8 gives
            // "00000101", and that string is reversed when the flag is set.
            var valueAsString = Convert.ToString(value, 2).PadLeft(numBitsPerValue, '0');
            return
                BitReverseIfDelphiBitListPackerCompatible(valueAsString.Substring(0, numBitsPerValue));
        }

        #endregion
    }
}
