namespace TorreVik.Eulear.Utilities
{
   using System.Collections.Generic;
   using System.Linq;

   /// <summary>
   /// Exception methods.
   /// </summary>
   public static class ExceptionMethods
   {
      /// <summary>
      /// Throws InvalidOperationException if value out of set range.
      /// </summary>
      /// <param name="valueName">Name of value being checked.</param>
      /// <param name="units">Units of measurement.</param>
      /// <param name="value">Value to test.</param>
      /// <param name="min">Min value of range (inclusive).</param>
      /// <param name="max">Max value of range (inclusive).</param>
      public static void ThrowInvalidOperationIfValueOutOfRange(string valueName, string units, decimal value, decimal min, decimal max)
      {
         string unitsString = units.PrependSpaceIfNotEmpty();

         // Both bounds are inclusive. If min exceeds max, every value throws.
         if (value > max || value < min)
         {
            throw new System.InvalidOperationException(
               "Invalid value for " + valueName + ": " + value + unitsString + ". "
               + valueName + " should be between " + min + " and " + max + unitsString + " inclusive.");
         }
      }

      /// <summary>
      /// Throws InvalidOperationException if values out of order.
      /// </summary>
      /// <param name="lowName">Name of lower value.</param>
      /// <param name="highName">Name of higher value.</param>
      /// <param name="units">Units of measurement.</param>
      /// <param name="low">Lower value.</param>
      /// <param name="high">Higher value.</param>
      public static void ThrowInvalidOperationIfValuesOutOfOrder(string lowName, string highName, string units, decimal low, decimal high)
      {
         string unitsString = units.PrependSpaceIfNotEmpty();

         // Equal values pass; only low strictly greater than high throws.
         if (low > high)
         {
            throw new System.InvalidOperationException(lowName + " should be lower than " + highName + ". Currently " + lowName + "=" + low + unitsString + ", " + highName + "=" + high + unitsString + ".");
         }
      }

      /// <summary>
      /// Throws InvalidOperationException if any values are out of specified range.
      /// </summary>
      /// <param name="valuesToCheck">Values to check.</param>
      /// <param name="min">Min allowed value.</param>
      /// <param name="max">Max allowed value.</param>
      /// <param name="units">Units of measurement.</param>
      /// <param name="msgPrefix">Error message prefix.</param>
      public static void ThrowInvalidOperationIfAnyOutOfRange(this IEnumerable<decimal> valuesToCheck, decimal min, decimal max, string units, string msgPrefix)
      {
         // Materialised once, because the list is scanned for the check and again for the message.
         // The message lists every value, not only the offending ones.
         var valuesList = valuesToCheck as IList<decimal> ?? valuesToCheck.ToList();
         if (valuesList.Any(t => t < min || t > max))
         {
            ThrowInvalidOperationForAnyOutOfRange(valuesList.ToCommaString(), min, max, units, msgPrefix);
         }
      }

      /// <summary>
      /// Throws InvalidOperationException if any values are out of specified range.
      /// </summary>
      /// <param name="valuesToCheck">Values to check.</param>
      /// <param name="min">Min allowed value.</param>
      /// <param name="max">Max allowed value.</param>
      /// <param name="units">Units of measurement.</param>
      /// <param name="msgPrefix">Error message prefix.</param>
      public static void ThrowInvalidOperationIfAnyOutOfRange(this IEnumerable<int> valuesToCheck, int min, int max, string units, string msgPrefix)
      {
         // The int bounds widen to decimal so both overloads share one message format.
         var valuesList = valuesToCheck as IList<int> ?? valuesToCheck.ToList();
         if (valuesList.Any(t => t < min || t > max))
         {
            ThrowInvalidOperationForAnyOutOfRange(valuesList.ToCommaString(), min, max, units, msgPrefix);
         }
      }

      private static void ThrowInvalidOperationForAnyOutOfRange(
         string valuesCommaString,
         decimal min,
         decimal max,
         string units,
         string msgPrefix)
      {
         throw new System.InvalidOperationException(
            msgPrefix + ": " + valuesCommaString + ". "
            + "Values must lie between " + min + " and " + max + " " + units.AppendSpaceIfNotEmpty() + "inclusive.");
      }

      /// <summary>
      /// Throws InvalidOperationException if not all or none of specified values are supplied.
      /// </summary>
      /// <param name="objects">Values to test.</param>
      /// <param name="msgPrefix">Error message prefix.</param>
      public static void ThrowInvalidOperationIfSomeButNotAllValuesAreSupplied(this IEnumerable<object> objects, string msgPrefix)
      {
         // Passes when every value is null or none is; any mix throws.
         if (objects.AllAreNullOrNoneAreNull())
         {
            return;
         }

         // msgPrefix is joined with no separator, so callers must supply their own trailing space
         // or punctuation.
         throw new System.InvalidOperationException(msgPrefix + "Either all must be supplied, or none.");
      }

      /// <summary>
      /// Throws InvalidOperationException if not all specified list counts are of specified length.
      /// </summary>
      /// <typeparam name="T">Element type of lists.</typeparam>
      /// <param name="names">Names of lists.</param>
      /// <param name="toBeChecked">Lists to check count.</param>
      /// <param name="expectedCount">Expected numeber of elements in list.</param>
      /// <param name="msgPrefix">Error message prefix.</param>
      public static void ThrowInvalidOperationIfNotAllTheCorrectLength<T>(
         IEnumerable<string> names,
         IEnumerable<ICollection<T>> toBeChecked,
         int expectedCount,
         string msgPrefix)
      {
         var listCounts = names.EulearZip(toBeChecked, (name, list) => new { name, list.Count }).ToList();
         // Every list whose count differs is reported, not just the first.
         var incorrectlyCountedLists = listCounts.Where(x => x.Count != expectedCount).ToList();

         if (incorrectlyCountedLists.Any())
         {
            // Example: lists A (3) and B (4) with expectedCount 3 give "Invalid count for B (4).
            // All counts should be 3.  (A=3, B=4.)".
            var incorrectNamesAndCounts = string.Join(", ", incorrectlyCountedLists.Select(x => x.name + " (" + x.Count + ")"));
            var allNamesAndCounts = string.Join(", ", listCounts.Select(x => x.name + "=" + x.Count));
            var errorMessage = "Invalid count for " + incorrectNamesAndCounts + ".  All counts should be " + expectedCount + ".  (" + allNamesAndCounts + ".)";
            throw new System.InvalidOperationException(msgPrefix + errorMessage);
         }
      }
   }
}
