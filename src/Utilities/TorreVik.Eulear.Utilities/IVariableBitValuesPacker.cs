/*
 * Declares collecting values at chosen bit widths and reading them back regrouped into fixed-width
 * int or long words.
 */
using System.Collections.Generic;

namespace TorreVik.Eulear.Utilities
{
    public interface IVariableBitValuesPacker
    {
        void AddValue(int value, int numBitsUsedToStoreValue);
        IEnumerable<int> GetPackedData(int numBitsPerPackedDataValue);
        IEnumerable<long> GetPackedDataAsLongs(int numBitsPerPackedDataValue);
    }
}
