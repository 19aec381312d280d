/*
 * Pins the sequence helpers: batching and resampling, pair reversal, padding and truncation,
 * every-nth selection, first-of-ties minimum and maximum, wrapping rotation, consecutive pairs,
 * zipping, comma strings, line splitting, null checks, dictionary fallbacks and the inputs each
 * refuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace TorreVik.Eulear.Utilities.Tests
{
    public class SequenceExtensionsTests
    {
        [Fact]
        public void SequencesBatchResampleAndReorder()
        {
            // Seven items in batches of 3 leave a final batch of one.
            var batches = Enumerable.Range(1, 7).Batch(3).Select(b => b.ToArray());
            // The short last batch reaches the selector padded with 0, as {5, 0}, which gives 50.
            var resampled = new[] { 1, 2, 3, 4, 5 }.Resample(2, b => new[] { b[0] * 10 + b[1] });

            Assert.Equal(new[] { new[] { 1, 2, 3 }, new[] { 4, 5, 6 }, new[] { 7 } }, batches);
            Assert.Equal(new[] { 12, 34, 50 }, resampled);
            // Each pair is swapped, and an odd last element stays where it is.
            Assert.Equal(new[] { 2, 1, 4, 3, 5 }, Enumerable.Range(1, 5).ReversePairs());
            Assert.Equal(new[] { 1, 2, 0 }, new[] { 1, 2 }.PadOrTruncate(3, 0));
            Assert.Equal(new[] { 1, 2 }, new[] { 1, 2, 3 }.PadOrTruncate(2, 0));
        }

        [Fact]
        public void EveryNthSkipsBetweenTakenElements()
        {
            // The first element is taken, then every third one after it. A step of 0 yields
            // nothing.
            Assert.Equal(new[] { 0, 3, 6 }, Enumerable.Range(0, 8).EveryNth(3));
            Assert.Equal(new[] { 1, 4, 7 }, Enumerable.Range(0, 8).EveryNthStartingAt(3, 1));
            Assert.Empty(Enumerable.Range(0, 8).EveryNth(0));
        }

        [Fact]
        public void MinAndMaxTakeTheFirstOfTies()
        {
            var values = new[] { 3, 1, 4, 1, 4 };

            // Ties keep the first index: the 1 at index 1, not 3, and the 4 at index 2, not 4.
            var min = values.MinAndIndexOfBy(v => v);
            var max = values.MaxAndIndexOfBy(v => v);

            Assert.Equal((1, 1), (min.Value, min.Index));
            Assert.Equal((4, 2), (max.Value, max.Index));
        }

        [Fact]
        public void RotationWrapsBothWays()
        {
            var list = new[] { "a", "b", "c" };

            // Rotation wraps past either end of the list.
            Assert.Equal("a", list.RotateElementBy("c", 1));
            Assert.Equal("c", list.RotateElementBy("a", -1));
            // 0 − 5 wraps modulo 3 to 1.
            Assert.Equal(1, SequenceExtensions.RotateIndexBy(0, -5, 3));
        }

        [Fact]
        public void ConsecutivePairsZipAndJoin()
        {
            // Without a seed there is one result per adjacent pair; with one, the last element is
            // paired with the seed, here 10 − 4 = 6.
            Assert.Equal(new[] { 1, 2 }, new[] { 1, 2, 4 }.SelectConsecutivePairs((a, b) => b - a));
            Assert.Equal(new[] { 1, 2, 6 }, new[] { 1, 2, 4 }.SelectConsecutivePairs(10, (a, b) => b - a));
            // The zip stops at the shorter sequence.
            Assert.Equal(new[] { 11, 22 }, new[] { 1, 2, 3 }.EulearZip(new[] { 10, 20 }, (a, b) => a + b));
            Assert.Equal("{1, 2}", new[] { 1, 2 }.ToCommaString());
            // Lines are split on CRLF.
            Assert.Equal(new[] { "one", "two" }, "one\r\ntwo".Lines());
        }

        [Fact]
        public void NullChecksAndLookupsFallBack()
        {
            IDictionary<string, int> lookup = new Dictionary<string, int> { { "a", 1 } };

            // Either all values or none may be null; non-null values of different types still
            // count as all supplied.
            Assert.True(new object[] { null, null }.AllAreNullOrNoneAreNull());
            Assert.True(new object[] { 1, "x" }.AllAreNullOrNoneAreNull());
            Assert.False(new object[] { 1, null }.AllAreNullOrNoneAreNull());
            Assert.Equal(1, lookup.GetValueOrDefault("a", 9));
            Assert.Equal(9, lookup.GetValueOrDefault("b", 9));
        }

        [Fact]
        public void BadBatchSizesAndEmptySequencesAreRefused()
        {
            // A batch size of 0 is refused, and the minimum or maximum of an empty sequence has no
            // answer, so it throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => new[] { 1 }.Batch(0));
            Assert.Throws<InvalidOperationException>(() => new int[0].MinAndIndexOfBy(v => v));
            Assert.Throws<InvalidOperationException>(() => new int[0].MaxAndIndexOfBy(v => v));
        }
    }
}
