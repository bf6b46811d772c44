// Stand-in for the engine's random numbers (UnityEngine.Random): int Range excludes max, float Range includes it.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        public static float value { get { return (float)rng.NextDouble(); } }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)(rng.NextDouble() * (max - min)); }
    }
}
