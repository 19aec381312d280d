/*
 * Converts byte sequences to and from strings with two hex digits per byte; for example, bytes
 * 0x0A and 0xFF give "0AFF".
 */
namespace TorreVik.Eulear.Utilities
{
   using System.Collections.Generic;
   using System.Text;

   public static class ByteHelper
   {
      public static string BytesToString(IEnumerable<byte> bytes)
      {
         if (bytes == null)
         {
            return string.Empty;
         }

         var builder = new StringBuilder();

         foreach (var b in bytes)
         {
            // X2 pads each byte to two uppercase digits, so the output is always twice the byte
            // count in length.
            builder.AppendFormat("{0:X2}", b);
         }

         return builder.ToString();
      }

      public static IEnumerable<byte> StringToBytes(string toConvert)
      {
         if (string.IsNullOrEmpty(toConvert))
         {
            return new byte[0];
         }

         var result = new List<byte>();
         // Characters are read in pairs, so a trailing odd character is dropped; a pair that is
         // not hex makes byte.Parse throw.
         for (int i = 0; (i + 1) < toConvert.Length; i += 2)
         {
            var digit = string.Format("{0}{1}", toConvert[i], toConvert[i + 1]);
            result.Add(byte.Parse(digit, System.Globalization.NumberStyles.HexNumber));
         }

         return result;
      }
   }
}
