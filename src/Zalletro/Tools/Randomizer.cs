/*
 * Random helpers split between two generators: Shuffle draws from the System.Random in Rnd, while
 * every other method uses UnityEngine.Random. SetSeed with a value seeds both, so runs can repeat.
 * Without a value it only creates a fresh Rnd and leaves Unity's generator as it was.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalletro.Tools
{
    public static class Randomizer
    {
        public static System.Random Rnd = new();

        public static void SetSeed(int? seed = null)
        {
            if (seed.HasValue)
            {
                Rnd = new(seed.Value);
                UnityEngine.Random.InitState(seed.Value);
            }
            else
            {
                Rnd = new();
            }
        }

        /// <summary>
        /// In-place Fisher–Yates shuffle: each position, from the end down, swaps with a random
        /// index at or before it. Lists of 0 or 1 items are left unchanged.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = Rnd.Next(n + 1);
                var temp = list[k];
                list[k] = list[n];
                list[n] = temp;
            }
        }

        // EXTENSIONS ====================================================

        public static int Next(int maxExclusive)
            => UnityEngine.Random.Range(0, maxExclusive);

        public static float Next()
            => UnityEngine.Random.value;

        /// <summary>
        /// Unity's int Range excludes its maximum, so (1, 4) yields 1, 2 or 3; the float overloads
        /// include both ends.
        /// </summary>
        public static int Range(Vector2Int range)
            => UnityEngine.Random.Range(range.x, range.y);

        public static float Range(Vector2 range)
            => UnityEngine.Random.Range(range.x, range.y);

        public static float Range(float minInclusive, float maxInclusive)
            => UnityEngine.Random.Range(minInclusive, maxInclusive);

        /// <summary>
        /// Draws 0 to 99, so prob 30 succeeds for 30 of the 100 values; 0 or less never succeeds
        /// and 100 or more always does.
        /// </summary>
        public static bool Testluck(int prob)
            => UnityEngine.Random.Range(0, 100) < prob;

        public static bool Testluck(float prob)
            => UnityEngine.Random.Range(0f, 100f) < prob;
    }
}
