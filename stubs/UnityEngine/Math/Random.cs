// Stand-in for Unity's Random: a seedable pseudo-random source (System.Random inside) so runs repeat.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static int s_Seed;
        private static System.Random s_Rng = new System.Random(0);

        /// <summary>The seed last given (0 by default); setting it restarts the sequence.</summary>
        public static int seed
        {
            get => s_Seed;
            set => InitState(value);
        }

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Rng = new System.Random(seed);
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value => s_Rng.Next(0, 16777217) / 16777216f;

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>An int in [min, max): max is excluded; min when they are equal.</summary>
        public static int Range(int min, int max)
        {
            if (min < max)
                return s_Rng.Next(min, max);
            if (min == max)
                return min;
            // Reversed range: a value in (max, min].
            return min - s_Rng.Next(0, min - max);
        }
    }
}
