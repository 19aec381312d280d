/*
 * Checks a keyed collection that takes its keys from its items through a selector, keeps insertion
 * order, and refuses duplicate keys.
 */
using System;
using Xunit;

namespace TorreVik.Eulear.Utilities.Tests
{
    public class ConcreteKeyedCollectionTests
    {
        [Fact]
        public void ItemsAreFoundByTheirKeysInInsertionOrder()
        {
            // Each pair's first item is its key.
            var channels = new ConcreteKeyedCollection<string, EulearPair<string, int>>(
                new[] { new EulearPair<string, int>("low", 250), new EulearPair<string, int>("high", 4000) }, p => p.Item1);

            Assert.Equal(4000, channels["high"].Item2);
            Assert.True(channels.Contains("low"));
            Assert.False(channels.Contains("mid"));
            Assert.Equal(new[] { "low", "high" }, channels.Keys);
        }

        [Fact]
        public void ADuplicateKeyIsRefused()
        {
            // Every string has length 1, so "b" already collides with "a".
            Assert.Throws<ArgumentException>(() => new ConcreteKeyedCollection<int, string>(new[] { "a", "b", "a" }, s => s.Length));
        }
    }
}
