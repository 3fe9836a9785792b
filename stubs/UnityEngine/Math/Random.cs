// Stand-in for the Unity engine type UnityEngine.Random: random numbers from one
// System.Random held in a static field; InitState(seed) reseeds it so tests are repeatable.
// Float results include both ends as in Unity; Range(int, int) excludes max. It does not
// reproduce Unity's own generator sequence, and has no rotation/onUnitSphere/ColorHSV/state.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Rng = new System.Random();

        public static void InitState(int seed) => s_Rng = new System.Random(seed);

        // Uniform in [0, 1], both ends included (2^24 + 1 evenly spaced values).
        public static float value => s_Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // [min, max) when min < max; min when equal; (max, min] when min > max, as in Unity.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return s_Rng.Next(minInclusive, maxExclusive);
            if (minInclusive == maxExclusive) return minInclusive;
            return minInclusive - s_Rng.Next(0, minInclusive - maxExclusive);
        }

        // Uniform point in the unit ball (rejection sampling).
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        // Uniform point in the unit disc (rejection sampling).
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    var p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
