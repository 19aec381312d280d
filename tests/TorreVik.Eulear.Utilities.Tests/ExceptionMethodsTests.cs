/*
 * Pins the exact messages of the validation helpers that throw InvalidOperationException: range
 * checks on one value or a list, ordering of two values, all-or-none supply, and list counts. The
 * passing calls come first and show which edge values are still accepted.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace TorreVik.Eulear.Utilities.Tests
{
    public class ExceptionMethodsTests
    {
        /// <summary>
        /// Compares the whole message, so any change to wording or spacing fails these tests.
        /// </summary>
        private static void AssertThrowsWithMessage(string message, Action validation)
        {
            Assert.Equal(message, Assert.Throws<InvalidOperationException>(validation).Message);
        }

        [Fact]
        public void OutOfRangeValuesAreNamedInTheMessage()
        {
            // Both limits are inclusive, so 40 at the maximum passes.
            ExceptionMethods.ThrowInvalidOperationIfValueOutOfRange("Gain", "dB", 40m, 0m, 40m);
            new[] { 0m, 40m }.ThrowInvalidOperationIfAnyOutOfRange(0m, 40m, "dB", "Gains");

            AssertThrowsWithMessage("Invalid value for Gain: 50 dB. Gain should be between 0 and 40 dB inclusive.",
                () => ExceptionMethods.ThrowInvalidOperationIfValueOutOfRange("Gain", "dB", 50m, 0m, 40m));
            // The message prints the whole list, including the in-range 1, not only the offending
            // value.
            AssertThrowsWithMessage("Gains: {1, 50}. Values must lie between 0 and 40 dB inclusive.",
                () => new[] { 1m, 50m }.ThrowInvalidOperationIfAnyOutOfRange(0m, 40m, "dB", "Gains"));
            // With an empty unit, nothing is printed between the upper limit and "inclusive".
            AssertThrowsWithMessage("Taps: {-1}. Values must lie between 0 and 7 inclusive.",
                () => new[] { -1 }.ThrowInvalidOperationIfAnyOutOfRange(0, 7, "", "Taps"));
        }

        [Fact]
        public void ValuesOutOfOrderAreRefused()
        {
            // Equal values pass; only a low value above the high one throws.
            ExceptionMethods.ThrowInvalidOperationIfValuesOutOfOrder("Low", "High", "Hz", 1m, 1m);

            AssertThrowsWithMessage("Low should be lower than High. Currently Low=2 Hz, High=1 Hz.",
                () => ExceptionMethods.ThrowInvalidOperationIfValuesOutOfOrder("Low", "High", "Hz", 2m, 1m));
        }

        [Fact]
        public void ValuesMustBeAllOrNoneSupplied()
        {
            // Only a mix of supplied and null values is refused.
            new object[] { null, null }.ThrowInvalidOperationIfSomeButNotAllValuesAreSupplied("Limits: ");
            new object[] { 1, 2 }.ThrowInvalidOperationIfSomeButNotAllValuesAreSupplied("Limits: ");

            AssertThrowsWithMessage("Limits: Either all must be supplied, or none.",
                () => new object[] { 1, null }.ThrowInvalidOperationIfSomeButNotAllValuesAreSupplied("Limits: "));
        }

        [Fact]
        public void ListsOfTheWrongLengthAreNamedWithTheirCounts()
        {
            var names = new[] { "gains", "freqs" };

            ExceptionMethods.ThrowInvalidOperationIfNotAllTheCorrectLength(names, new[] { new List<int> { 1, 2 }, new List<int> { 3, 4 } }, 2, "Tables: ");

            // The first list of the wrong length is named, then every count is listed, with double
            // spaces between the sentences.
            AssertThrowsWithMessage("Tables: Invalid count for freqs (1).  All counts should be 2.  (gains=2, freqs=1.)",
                () => ExceptionMethods.ThrowInvalidOperationIfNotAllTheCorrectLength(names, new[] { new List<int> { 1, 2 }, new List<int> { 3 } }, 2, "Tables: "));
        }
    }
}
