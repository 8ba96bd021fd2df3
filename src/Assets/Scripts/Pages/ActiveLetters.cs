using System.Collections.Generic;

namespace letters.Scripts.Pages
{
    public static class ActiveLetters
    {
        // The letters of each ship set, in the order of Ship.Set
        private static readonly string[] Sets = { "abc", "def", "ghij", "klmn", "opqr", "stuv", "wxyz" };

        /// <summary>
        /// A new list of the lower-case letters of ship set <paramref name="set"/>.
        /// </summary>
        public static List<char> GetLettersList(int set)
        {
            return new List<char>(Sets[set]);
        }
    }
}
