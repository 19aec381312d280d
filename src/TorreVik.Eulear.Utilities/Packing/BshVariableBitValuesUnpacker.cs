/*
 * Reads values of chosen bit widths back out of fixed-width words, taking bits from the low end of
 * each word first, in the layout the packer uses. One enumerator and a position within the current
 * word persist across calls. Values must therefore be read in the same order and with the same
 * widths they were packed with.
 */
namespace TorreVik.Eulear.Utilities
{
   using System;
   using System.Collections.Generic;

   internal class BshVariableBitValuesUnpacker : IVariableBitValuesUnpacker
   {
      private readonly IEnumerator<int> enumerator;
      private readonly int numBitsPerValue;

      private int partialValue;
      private int bitsReadInPartialValue;

      public static bool IsSupportedProcessorArchitecture => BitConverter.IsLittleEndian;

      public BshVariableBitValuesUnpacker(IEnumerable<int> packedData, int numBitsPerValue)
      {
         if (numBitsPerValue < 0 || numBitsPerValue > 32)
            throw new ArgumentOutOfRangeException(nameof(numBitsPerValue));

         if (packedData == null)
            throw new ArgumentNullException(nameof(packedData));

         enumerator = packedData.GetEnumerator();
         this.numBitsPerValue = numBitsPerValue;

         // Marking the word as fully read at the start makes the first request fetch the first
         // word.
         bitsReadInPartialValue = numBitsPerValue;
      }

      public int RetrieveBitsAsSignedValue(int numBits)
      {
         if (numBits < 2)
            throw new ArgumentOutOfRangeException(nameof(numBits), "At least two bits are required for a signed value");

         var value = RetrieveBitsAsValue(numBits);

         var signMask = 1 << (numBits - 1);
         if ((value & signMask) > 0)
         {
            // The arithmetic shift fills bit numBits and everything above it with ones; for 4 bits
            // this gives -16, so a raw 14 (binary 1110) becomes -2.
            var valueTop = int.MinValue >> (31 - numBits);

            return value + valueTop;
         }
         else
         {
            return value;
         }
      }

      public int RetrieveBitsAsValue(int numBits)
      {
         if (numBits < 1 || numBits > 32)
            throw new ArgumentOutOfRangeException(nameof(numBits));

         int bitsRead = 0;
         int value = 0 ;

         while (bitsRead < numBits)
         {
            if (bitsReadInPartialValue == numBitsPerValue)
            {
               // Running out of words partway through a value throws instead of returning a
               // partial value.
               if (!enumerator.MoveNext())
                  throw new InvalidOperationException("The packed data enumerable did not contain enough data to satisfy the request");

               partialValue = enumerator.Current;
               bitsReadInPartialValue = 0;
            }

            int bitsRetrievedFromPartialValue;
            var valueBits = GetBitsFromCachedWord(numBits - bitsRead, out bitsRetrievedFromPartialValue);

            // Bits from a later word sit above those already read; for example, a 6-bit value with
            // 3 bits left in the word takes those as bits 0–2 and the next word's low 3 bits as
            // bits 3–5.
            value += valueBits << bitsRead;
            bitsRead += bitsRetrievedFromPartialValue;

            bitsReadInPartialValue += bitsRetrievedFromPartialValue;
         }

         return value;
      }

      private int GetBitsFromCachedWord(int numBits, out int bitsReadFromCachedWord)
      {
         var bitsLeftInPartialValue = numBitsPerValue - bitsReadInPartialValue;

         bitsReadFromCachedWord = Math.Max(0, Math.Min(numBits, bitsLeftInPartialValue));

         return GetBitsFromInt(partialValue, bitsReadInPartialValue, bitsReadFromCachedWord);
      }

      private static int GetBitsFromInt(int data, int startBit, int bitCount)
      {
         // The 64-bit shift lets a count of 32 build a mask of all ones.
         return (data >> startBit) & (int)((1L << bitCount) - 1);
      }
   }
}
