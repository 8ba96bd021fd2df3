// Stand-in for UnityEngine.Random (Unity engine): one shared generator; InitState makes a run repeatable.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            // Unity's generator differs, so a seed gives other numbers here.
            _random = new System.Random(seed);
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
    }
}
