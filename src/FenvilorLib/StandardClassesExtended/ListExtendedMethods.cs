using System.Collections.Generic;

namespace Assets.FenvilorLib.Unity3D.StandardClassesExtended
{
    // Lists and arrays: shuffled in place and picked from at random with UnityEngine.Random
    // (so Random.InitState makes both repeatable).
    public static class ListExtendedMethods
    {
        public static void Shuffle<T>(this IList<T> list)
        {
            for (var i = list.Count - 1; i > 0; i--)
            {
                var j = UnityEngine.Random.Range(0, i + 1);
                var item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }

        // one item of a non-empty list, each as likely
        public static T GetRandomItem<T>(this IList<T> list)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
