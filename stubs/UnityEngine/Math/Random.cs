// Stand-in for the Unity engine: Random (seedable; one generator for the whole game).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();
        private static int seedValue;

        public static int seed
        {
            get => seedValue;
            set { seedValue = value; generator = new System.Random(value); }
        }

        public static void InitState(int newSeed) { seed = newSeed; }

        // Whole numbers: min inclusive, max exclusive (max when min >= max gives min).
        public static int Range(int min, int max) => min >= max ? min : generator.Next(min, max);

        // Floats: both ends inclusive.
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }
}
