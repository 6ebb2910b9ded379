// Stand-in for the game engine: the engine's random numbers, repeatable with InitState.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        // Seeds the generator so a run can be repeated.
        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // min inclusive, max exclusive (returns min when max <= min).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return rng.Next(minInclusive, maxExclusive);
        }

        // Both bounds inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            double t = rng.Next(0, 1 << 24) / (double)((1 << 24) - 1);
            return (float)(minInclusive + (maxInclusive - minInclusive) * t);
        }

        // 0..1, both inclusive.
        public static float value
        {
            get { return Range(0f, 1f); }
        }
    }
}
