// Stand-in for UnityEngine's Random (Unity engine): one seeded generator; InitState makes draws repeatable.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // 0..1
        public static float value { get { return (float)rng.NextDouble(); } }

        // min up to but not including max; min when they are equal
        public static int Range(int min, int max)
        {
            if (max < min)
            {
                return min - rng.Next(0, min - max);
            }
            return rng.Next(min, max);
        }

        // min to max, both included
        public static float Range(float min, float max)
        {
            return min + (float)rng.NextDouble() * (max - min);
        }
    }
}
