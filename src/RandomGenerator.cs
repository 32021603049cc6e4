/*
 * Picks random whole numbers with both bounds included.
 */
using System;

namespace Obsalin
{
    public class RandomGenerator
    {
        static readonly Random random = new Random();

        /// <summary>
        /// Next excludes its upper bound, hence max + 1.
        /// </summary>
        public int RandomNumber(int min, int max) => random.Next(min, max + 1);
    }
}
