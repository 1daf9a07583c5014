// Stand-in for Unity's Random: one static seeded generator built on System.Random.
namespace UnityEngine
{
    public static class Random
    {
        // 2^24 steps give every value an exact float and let value reach both 0 and 1.
        private const int Steps = 1 << 24;

        private static System.Random s_Generator = new System.Random();

        // Reseeds the generator; the same seed gives the same sequence.
        public static void InitState(int seed)
        {
            s_Generator = new System.Random(seed);
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get
            {
                return s_Generator.Next(0, Steps + 1) / (float)Steps;
            }
        }

        // An int in [minInclusive, maxExclusive); minInclusive when maxExclusive <= minInclusive.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return s_Generator.Next(minInclusive, maxExclusive);
        }

        // A float between minInclusive and maxInclusive, both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            double t = s_Generator.Next(0, Steps + 1) / (double)Steps;
            float result = (float)(minInclusive + (maxInclusive - (double)minInclusive) * t);
            float low = minInclusive < maxInclusive ? minInclusive : maxInclusive;
            float high = minInclusive < maxInclusive ? maxInclusive : minInclusive;
            return Mathf.Clamp(result, low, high);
        }
    }
}
