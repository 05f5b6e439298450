// Stand-in for UnityEngine.Random (Unity engine): random numbers from a seeded System.Random.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The generator starts from a fixed seed, so every run repeats the same numbers, unlike
        /// Unity, which seeds from the system clock.
        /// </summary>
        static System.Random rng = new System.Random(12345);
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static float value => rng.Next(0x1000001) / (float)0x1000000;
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1) return v;
                }
            }
        }
    }
}
