/*
 * Declares reading a requested number of bits back as an int, either signed or plain.
 */
namespace TorreVik.Eulear.Utilities
{
    public interface IVariableBitValuesUnpacker
    {   
        int RetrieveBitsAsSignedValue(int numBits);
        int RetrieveBitsAsValue(int numBits);
    }
}
