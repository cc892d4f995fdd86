// Small working replacement for UnityEngine's Random, backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random();

        // min inclusive, max exclusive (returns min when max <= min).
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        // min and max both inclusive.
        public static float Range(float min, float max)
        {
            float t = (float)(generator.Next(0, (1 << 24) + 1) / (double)(1 << 24));
            return min + (max - min) * t;
        }
    }
}
