// Stand-in for Unity's UnityEngine.Random: seeded (0 after EngineLoop.Reset) so runs repeat exactly.
namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random rng = new System.Random(0);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? rng.Next(minInclusive, maxExclusive) : minInclusive;
    }
}
