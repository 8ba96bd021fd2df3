// Stand-in for UnityEngine.Random (Unity engine): one shared generator; InitState makes a run repeatable.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        // in [0, 1], both ends included
        public static float value
        {
            get { return (float)(_random.Next(0, 16777217) / 16777216.0); }
        }

        // max excluded; min when the range is empty
        public static int Range(int min, int max)
        {
            if (min >= max)
            {
                return min;
            }
            return _random.Next(min, max);
        }

        // both ends included
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
