/*
 * Packs integers of varying bit widths into fixed-width words, least significant bits first.
 * AddValue queues values. GetPackedData splits each queued value into pieces that never cross a
 * word boundary, shifts those pieces into successive words, and emits each word as it fills, plus
 * a final partly filled word if bits remain.
 */
namespace TorreVik.Eulear.Utilities
{
   using System;
   using System.Collections.Generic;
   using System.Linq;

   internal class BshVariableBitValuesPacker : IVariableBitValuesPacker
   {
      /// <summary>
      /// Reports whether the process runs on a little-endian processor.
      /// </summary>
      public static bool IsSupportedProcessorArchitecture => BitConverter.IsLittleEndian;

      private readonly List<BitValue> values = new List<BitValue>();

      public void AddValue(int value, int numBitsUsedToStoreValue)
      {
         values.Add(new BitValue(value, numBitsUsedToStoreValue));
      }

      private IEnumerable<BitValue> SplitToWordLength(int numBitsPerPackedDataValue)
      {
         if (values.Count == 0)
            yield break;

         int currentWordBitsEmitted = 0;
         foreach (var value in values)
         {
            var totalValueBitsEmitted = 0;
            while (totalValueBitsEmitted < value.BitLength)
            {
               // Each piece takes the smaller of the room left in the word and the value's unsent
               // bits; for example, with 8-bit words, a 6-bit value placed after 5 used bits goes
               // out as its low 3 bits, then its high 3 bits.
               var bitsToEmit = Math.Min(numBitsPerPackedDataValue - currentWordBitsEmitted, value.BitLength - totalValueBitsEmitted);
               yield return new BitValue(value.Value >> totalValueBitsEmitted, bitsToEmit);

               totalValueBitsEmitted += bitsToEmit;

               // The modulo resets the word position to zero once a word is full, so the word
               // width must be positive.
               currentWordBitsEmitted = (currentWordBitsEmitted + bitsToEmit) % numBitsPerPackedDataValue;
            }
         }
      }

      public int GetTotalPackedLength(int numBitsPerPackedDataValue)
      {
         // Example: values of 5 and 6 bits in 8-bit words need ceil(11 / 8) = 2 words.
         return (int)Math.Ceiling(values.Sum(v => v.BitLength) / (double)numBitsPerPackedDataValue);
      }

      public IEnumerable<int> GetPackedData(int numBitsPerPackedDataValue)
      {
         int bitsInsertedInPartialPackedDataValue = 0;
         int partialPackedDataValue = 0 ;

         foreach (var item in SplitToWordLength(numBitsPerPackedDataValue))
         {
            // Pieces never overlap, so adding the masked piece at the current offset sets only its
            // own bits.
            partialPackedDataValue += item.MaskedValue << bitsInsertedInPartialPackedDataValue;
            bitsInsertedInPartialPackedDataValue += item.BitLength;

            if (bitsInsertedInPartialPackedDataValue == numBitsPerPackedDataValue)
            {
               yield return partialPackedDataValue;

               bitsInsertedInPartialPackedDataValue = 0;
               partialPackedDataValue = 0;
            }
         }

         if (bitsInsertedInPartialPackedDataValue > 0)
         {
            yield return partialPackedDataValue;
         }
      }

      public IEnumerable<long> GetPackedDataAsLongs(int numBitsPerPackedDataValue)
      {
         foreach (var result in GetPackedData(numBitsPerPackedDataValue))
            yield return result;
      }

      private struct BitValue
      {
         public BitValue(int value, int bitLength)
         {
            if (bitLength < 1 || bitLength > 32)
               throw new ArgumentOutOfRangeException(nameof(bitLength));

            Value = value;
            BitLength = bitLength;
         }

         public int Value { get; }

         public int BitLength { get; }

         /// <summary>
         /// Keeps only the low BitLength bits; the 64-bit shift lets a length of 32 give a mask of
         /// all ones.
         /// </summary>
         public int MaskedValue => Value & (int)((1L << BitLength) - 1);
      }
   }
}
