// Stand-in for UnityEngine.Random (Unity engine): a random number source.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_Random = new System.Random();

        // [0, 1] inclusive, as Unity's.
        public static float value { get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min inclusive, max exclusive (min when max <= min).
        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
    }
}
