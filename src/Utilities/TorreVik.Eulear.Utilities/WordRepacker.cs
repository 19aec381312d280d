/*
 * Pairs each word-to-byte conversion of WolverineWordRepackHelper with its inverse, so a caller
 * holding one WordRepacker can pack and unpack the same format. The constructor is private, so the
 * five static instances are the only ones, and Pack and Unpack just forward to the stored
 * delegates.
 */
using System;
using System.Collections.Generic;

namespace TorreVik.Eulear.Utilities
{
    public class WordRepacker
    {
        private WordRepacker(Func<IEnumerable<long>, IEnumerable<long>> packFunction,
            Func<IEnumerable<long>, IEnumerable<long>> unpackFunction)
        {
            PackFunction = packFunction;
            UnpackFunction = unpackFunction;
        }

        private Func<IEnumerable<long>, IEnumerable<long>> PackFunction { get; set; }

        private Func<IEnumerable<long>, IEnumerable<long>> UnpackFunction { get; set; }

        public IEnumerable<long> Pack(IEnumerable<long> values)
        {
            return PackFunction(values);
        }

        public IEnumerable<long> Unpack(IEnumerable<long> values)
        {
            return UnpackFunction(values);
        } 

        /// <summary>
        /// The 20-bit pair round-trips any word count, because the 3 bytes of a lone trailing word
        /// still yield one word on the way back. The top-10-bit pair returns values with their low
        /// 10 bits cleared.
        /// </summary>
        public static readonly WordRepacker WordTop10BitToBytes = new WordRepacker(
            WolverineWordRepackHelper.WordsTop10BitToBytes, 
            WolverineWordRepackHelper.BytesToWordsTop10Bit);
        public static readonly WordRepacker Word10BitToBytes = new WordRepacker(
            WolverineWordRepackHelper.Words10BitToBytes, 
            WolverineWordRepackHelper.BytesToWords10Bit);
        public static readonly WordRepacker Word20BitToBytes = new WordRepacker(
            WolverineWordRepackHelper.Words20BitToBytes,
            WolverineWordRepackHelper.BytesToWords20Bit);
        public static readonly WordRepacker Word16BitToBytesLittleEndian = new WordRepacker(
            WolverineWordRepackHelper.Words16BitToBytesLittleEndian,
            WolverineWordRepackHelper.BytesToWords16BitLittleEndian);
        public static readonly WordRepacker Word16BitToBytesBigEndian = new WordRepacker(
            WolverineWordRepackHelper.Words16BitToBytesBigEndian,
            WolverineWordRepackHelper.BytesToWords16BitBigEndian);
    }
}
