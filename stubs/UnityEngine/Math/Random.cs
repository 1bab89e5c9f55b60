// Stand-in for Unity's Random: System.Random from a fixed seed (0 at each reset of the stand-in), so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Source = new System.Random(0);

        public static void InitState(int seed) { s_Source = new System.Random(seed); }

        /// <summary>0 to 1, both included.</summary>
        public static float value => s_Source.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        /// <summary>min to max, both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>min to max - 1; min when max is not above it.</summary>
        public static int Range(int min, int max) => max > min ? s_Source.Next(min, max) : min;
    }
}
