/*
 * Extension helpers for sequences, strings, lists and dictionaries, most of them built on one
 * another: Batch feeds ToPoints, ReversePairs and Resample, and EulearZip feeds ZipToPointsWith
 * and SelectConsecutivePairs. The public methods that take an iterator path check their arguments
 * eagerly and then hand off to a private iterator, so bad arguments fail at the call and not at
 * first enumeration. Min/Max-by return their result as a ValueAndIndex. No state is shared between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace TorreVik.Eulear.Utilities
{
    public static class SequenceExtensions
    {
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item; //cute trick for yield return single value
        }

        /// <summary>
        /// Adds items one by one in source order through destination.Add, so a set-like collection
        /// applies its own duplicate rules to each item.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> destination, IEnumerable<T> source)
        {
            foreach (var item in source)
            {
                destination.Add(item);
            }
        }

        public static ValueAndIndex<TSource> MinAndIndexOfBy<TSource, TKey>(this IEnumerable<TSource> source,
            Func<TSource, TKey> selector
            )
        {
            return MinAndIndexOfBy<TSource, TKey>(source, selector, Comparer<TKey>.Default);
        }

        /// <summary>
        /// Walks the sequence once, keeping the first element and its key as the current minimum.
        /// Only a strictly smaller key replaces it, so ties keep the earliest element: keys {3, 1,
        /// 1} give index 1, not 2. An empty sequence throws InvalidOperationException.
        /// </summary>
        public static ValueAndIndex<TSource> MinAndIndexOfBy<TSource, TKey>(this IEnumerable<TSource> source,
            Func<TSource, TKey> selector,
            IComparer<TKey> comparer
            )
        {
            source.ThrowIfNull("source");
            selector.ThrowIfNull("selector");
            comparer.ThrowIfNull("comparer");
            using (var sourceIterator = source.GetEnumerator())
            {
                if (!sourceIterator.MoveNext())
                {
                    throw new InvalidOperationException("Sequence was empty");
                }
                var index = 0;
                var indexOfMin = index;
                var min = sourceIterator.Current;
                var minKey = selector(min);
                while (sourceIterator.MoveNext())
                {
                    // index counts the position of Current; it starts at 0 for the first element
                    // read before the loop.
                    index++;
                    var candidate = sourceIterator.Current;
                    var candidateProjected = selector(candidate);
                    if (comparer.Compare(candidateProjected, minKey) < 0)
                    {
                        indexOfMin = index;
                        min = candidate;
                        minKey = candidateProjected;
                    }
                }

                return new ValueAndIndex<TSource>(min, indexOfMin);
            }
        }

        public static void ThrowIfNull<T>(this T argument, string name)
            where T : class
        {
            if (argument == null)
                throw new ArgumentNullException(name);
        }

        public static ValueAndIndex<TSource> MaxAndIndexOfBy<TSource, TKey>(this IEnumerable<TSource> source,
            Func<TSource, TKey> selector
            )
        {
            return MaxAndIndexOfBy<TSource, TKey>(source, selector, Comparer<TKey>.Default);
        }

        /// <summary>
        /// Mirrors MinAndIndexOfBy with a strictly greater comparison, so keys {2, 5, 5} report
        /// index 1.
        /// </summary>
        public static ValueAndIndex<TSource> MaxAndIndexOfBy<TSource, TKey>(this IEnumerable<TSource> source,
            Func<TSource, TKey> selector,
            IComparer<TKey> comparer
            )
        {
            source.ThrowIfNull("source");
            selector.ThrowIfNull("selector");
            comparer.ThrowIfNull("comparer");
            using (var sourceIterator = source.GetEnumerator())
            {
                if (!sourceIterator.MoveNext())
                {
                    throw new InvalidOperationException("Sequence was empty");
                }
                var index = 0;
                var indexOfMax = index;
                var max = sourceIterator.Current;
                var maxKey = selector(max);
                while (sourceIterator.MoveNext())
                {
                    index++;
                    var candidate = sourceIterator.Current;
                    var candidateProjected = selector(candidate);
                    if (comparer.Compare(candidateProjected, maxKey) > 0)
                    {
                        indexOfMax = index;
                        max = candidate;
                        maxKey = candidateProjected;
                    }
                }

                return new ValueAndIndex<TSource>(max, indexOfMax);
            }
        }

        public static IEnumerable<TResult> EulearZip<TFirst, TSecond, TResult>(this IEnumerable<TFirst> first,
                                                                       IEnumerable<TSecond> second,
                                                                       Func<TFirst, TSecond, TResult> func)
        {
            // The checks sit outside the iterator method so they run when EulearZip is called;
            // inside EulearZipInternal they would wait until the first MoveNext.
            if (first == null)
                throw new ArgumentNullException("first");
            if (second == null)
                throw new ArgumentNullException("second");

            return first.EulearZipInternal(second, func);
        }

        static IEnumerable<TResult> EulearZipInternal<TFirst, TSecond, TResult>(this IEnumerable<TFirst> first,
                                                                        IEnumerable<TSecond> second,
                                                                        Func<TFirst, TSecond, TResult> func)
        {
            IEnumerator<TFirst> ie1 = first.GetEnumerator();
            IEnumerator<TSecond> ie2 = second.GetEnumerator();
            // Stops at the shorter sequence; because && short-circuits, second is not advanced
            // once first is exhausted. Zipping {1, 2, 3} with {a, b} yields two results.
            while (ie1.MoveNext() && ie2.MoveNext())
                yield return func(ie1.Current, ie2.Current);
        }

        public static string ToCommaString<T>(this IEnumerable<T> items)
        {
            return items.ToCommaString(x => x.ToString());
        }

        public static string ToCommaString<T>(this IEnumerable<T> items, Func<T, string> formatter)
        {
            // Wraps the joined items in braces: {1, 2, 3} becomes "{1, 2, 3}" and an empty
            // sequence becomes "{}".
            return "{" + string.Join(", ", items.Select(formatter)) + "}";
        }

        public static T[] ToArrayIfNotNullOtherwiseNull<T>(this IEnumerable<T> toBeCopiedIfNotNull)
        {
            return toBeCopiedIfNotNull != null ? toBeCopiedIfNotNull.ToArray() : null;
        }

        public static IEnumerable<IEnumerable<TSource>> Batch<TSource>(this IEnumerable<TSource> source, int size)
        {
            return Batch(source, size, x => x);
        }

        /// <summary>
        /// Groups source into consecutive chunks of size, passing each chunk to resultSelector; a
        /// size of zero or less throws ArgumentOutOfRangeException before enumeration starts.
        /// </summary>
        public static IEnumerable<TResult> Batch<TSource, TResult>(this IEnumerable<TSource> source, int size,
                                                                   Func<IEnumerable<TSource>, TResult> resultSelector)
        {
            source.ThrowIfNull("source");
            size.ThrowIfNonPositive("size");
            resultSelector.ThrowIfNull("resultSelector");

            return BatchImpl(source, size, resultSelector);
        }

        private static void ThrowIfNonPositive(this int argument, string name)
        {
            if (argument <= 0)
                throw new ArgumentOutOfRangeException(name);
        }

        static IEnumerable<TResult> BatchImpl<TSource, TResult>(this IEnumerable<TSource> source, int size,
                                                                Func<IEnumerable<TSource>, TResult> resultSelector)
        {
            // The bucket is created only when an item arrives, so an empty source, or one whose
            // length is an exact multiple of size, leaves no trailing empty batch.
            TSource[] bucket = null;
            var count = 0;

            foreach (TSource item in source)
            {
                if (bucket == null)
                    bucket = new TSource[size];

                bucket[count++] = item;
                if (count != size)
                    continue;

                // A new array is allocated for the next batch after this one, so a chunk already
                // handed out keeps its own items while iteration continues.
                yield return resultSelector(bucket.Select(x => x));

                bucket = null;
                count = 0;
            }

            // Return the last bucket with all remaining elements
            if (bucket != null && count > 0)
                yield return resultSelector(bucket.Take(count));
        }

        public static IEnumerable<T> PadOrTruncate<T>(this IEnumerable<T> sequence, int targetLength, T paddingValue)
        {
            // Count() enumerates the sequence once, and the result enumerates it again. For
            // example, padding [1, 2] to length 4 with 0 gives [1, 2, 0, 0], and [1, 2, 3, 4, 5]
            // with target 3 gives [1, 2, 3].
            var numNeededToPad = Math.Max(0, targetLength - sequence.Count());

            return sequence.Concat(Enumerable.Repeat(paddingValue, numNeededToPad)).Take(targetLength);
        }

        public static IEnumerable<Point2D> ZipToPointsWith(this IEnumerable<decimal> xvalues, IEnumerable<decimal> yvalues)
        {
            return xvalues.EulearZip(yvalues, (f, y) => new Point2D(f, y));
        }

        public static IEnumerable<Point2D> ToPoints(this string withNumbers)
        {
            // Reads decimals in order and pairs them as x, y: "(1.5, 2) (3, -4)" gives points
            // (1.5, 2) and (3, -4).
            return withNumbers.ExtractDecimals().Batch(2, x => x.ToList()).Select(x => new Point2D(x[0], x[1]));
        }

        public static IEnumerable<decimal> ExtractDecimals(this string stringWithEmbeddedDecimals)
        {
            // Every character other than a digit, '.' or '-' becomes a space, and the remaining
            // tokens are parsed. ToList makes parsing happen here rather than on later
            // enumeration.
            return
                Regex.Replace(stringWithEmbeddedDecimals, @"[^\d.-]", " ").Split(' ').Select(x => x.Trim()).Where(
                    x => !string.IsNullOrEmpty(x)).Select(decimal.Parse).ToList();
        }

        public static IEnumerable<long> ExtractHexLongs(this string stringWithEmbeddedHex)
        {
            // The "0x" prefixes and all non-hex characters become spaces, so "0x1F, 0xA" yields 31
            // and 10.
            return
                Regex.Replace(stringWithEmbeddedHex, @"(0x|[^\da-fA-F])", " ").Split(' ').Select(x => x.Trim()).Where(
                    x => !string.IsNullOrEmpty(x)).Select(s => long.Parse(s, System.Globalization.NumberStyles.HexNumber)).ToList();
        }

        public static IEnumerable<T> EveryNth<T>(this IEnumerable<T> source, int n)
        {
            // n of zero returns nothing, which keeps the modulo below from dividing by zero.
            if (n == 0)
                return Enumerable.Empty<T>();
            // Keeps the elements at positions 0, n, 2n and so on: n = 3 over a..g gives a, d, g.
            return source.Where((v, i) => i%n == 0);
        }

        public static IEnumerable<T> EveryNthStartingAt<T>(this IEnumerable<T> source, int n, int start)
        {
            return source.Skip(start).EveryNth(n);
        }

        public static IEnumerable<T> ReversePairs<T>(this IEnumerable<T> source)
        {
            // Swaps each pair, leaving a trailing odd element in place: [1, 2, 3, 4, 5] becomes
            // [2, 1, 4, 3, 5].
            return source.Batch(2, b => b.Count() > 1 ? new[] {b.Last(), b.First()} : new[] {b.First()}).SelectMany(b => b);
        }

        public static IEnumerable<TResult> Resample<TSource, TResult>(this IEnumerable<TSource> sourceData, int sourceBatchSize,
            Func<IList<TSource>, IEnumerable<TResult>> outputBatchGetter)
        {
            // Each chunk is padded with default(TSource) to sourceBatchSize, so outputBatchGetter
            // always receives a full-length list. Only a short final chunk is affected by this.
            return sourceData.Batch(sourceBatchSize, x => outputBatchGetter(x.PadOrTruncate(sourceBatchSize, default(TSource)).ToList()))
                .SelectMany(x => x);
        }

        public static string ReverseString(this string s)
        {
            var charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        public static T RotateElementBy<T>(this IList<T> list, T elementToRotate, int rotateBy)
        {
            var currentIndex = list.IndexOf(elementToRotate);
            var rotatedIndex = RotateIndexBy(currentIndex, rotateBy, list.Count);
            return list[rotatedIndex];
        }

        /// <summary>
        /// C# % keeps the sign of the dividend, so the count is added and a second modulo applied.
        /// Index 1 rotated by -3 over 5 gives (-2 + 5) % 5 = 3.
        /// </summary>
        public static int RotateIndexBy(int indexToRotate, int rotateBy, int numberOfIndexes)
        {
            return (((indexToRotate + rotateBy)%numberOfIndexes) + numberOfIndexes)%numberOfIndexes;
        }

        public static string AppendSpaceIfNotEmpty(this string s)
        {
            return string.IsNullOrEmpty(s) ? s : s + " ";
        }

        public static string PrependSpaceIfNotEmpty(this string s)
        {
            return string.IsNullOrEmpty(s) ? s : " " + s;
        }

        public static IEnumerable<TOut> SelectConsecutivePairs<TIn, TOut>(this IEnumerable<TIn> sequence, TIn endpoint, Func<TIn, TIn, TOut> op)
        {
            // Appending endpoint gives the last element a partner: [1, 2, 3] with endpoint 4
            // produces op(1,2), op(2,3), op(3,4).
            return SelectConsecutivePairs(sequence.Concat(endpoint.Yield()), op);
        }

        public static IEnumerable<TOut> SelectConsecutivePairs<TIn, TOut>(this IEnumerable<TIn> sequence, Func<TIn, TIn, TOut> op)
        {
            // Zips the sequence with itself shifted by one, enumerating the source twice; fewer
            // than two elements produce nothing.
            return sequence.EulearZip(sequence.Skip(1), op);
        }

        public static bool AllAreNullOrNoneAreNull(this IEnumerable<object> objects)
        {
            // An empty sequence returns true, since All is true on no elements.
            return objects.AllOrNone(o => o == null);
        }

        public static bool AllOrNone<T>(this IEnumerable<T> ts, Func<T, bool> predicate)
        {
            // The sequence may be enumerated twice, once for each test.
            return ts.All(predicate) || ts.None(predicate);
        }

        public static bool None<T>(this IEnumerable<T> ts, Func<T, bool> predicate)
        {
            return ts.All(Not(predicate));
        }

        public static Func<T, bool> Not<T>(Func<T, bool> predicate)
        {
            return x => !predicate(x);
        }

        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> d, TKey key, TValue defaultValue)
        {
            TValue value;
            return d.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <remarks>
        /// http://stackoverflow.com/a/1540115/136817
        /// </remarks>
        public static IEnumerable<string> Lines(this string s)
        {
            // ReadLine splits on "\r", "\n" and "\r\n"; because this is an iterator, nothing is
            // read until enumeration begins.
            using (var sr = new StringReader(s))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    yield return line;
                }
            }
        }
    }
}
