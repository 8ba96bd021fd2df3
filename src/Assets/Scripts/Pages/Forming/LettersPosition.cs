/*
 * Holds a fixed table of 2D positions for each lowercase letter from 'a' to 'z' and returns the
 * list for one letter. The table is built once, when the class is first used, and this code never
 * changes it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace letters.Scripts.Pages.Forming {
    public static class LettersPosition {
        #region Fields

        /// <summary>
        /// Keys are the 26 lowercase letters. List lengths differ by letter, from four (for example
        /// 'f', 'h', 'z') to six (for example 'a', 'm', 'y'), so callers must use the returned
        /// list's Count rather than a fixed number. A List keeps the order its entries were written
        /// in, so index i of a letter's list always refers to the same entry. Some coordinates are
        /// negative, such as the first entry of 'm' at (-108, 1).
        /// </summary>
        private static readonly Dictionary<char, List<Vector2>> Parts = new Dictionary<char,List<Vector2>>() {
            { 'a', new List<Vector2>() { new Vector2(53, 5f), new Vector2(152, -110f), new Vector2(294f, 4f), new Vector2(598f, 39f), new Vector2(597f, -180), new Vector2(798f, -73f), } },
            { 'b', new List<Vector2>() { new Vector2(97, -54f), new Vector2(137, 163f), new Vector2(200f, -129f), new Vector2(514f, 7f), new Vector2(715f, 51f), new Vector2(714f, -168f), } },
            { 'c', new List<Vector2>() { new Vector2(185, 195f), new Vector2(-14, -38f), new Vector2(225f, -192f), new Vector2(660f, 38f), new Vector2(662f, -178f), } },
            { 'd', new List<Vector2>() { new Vector2(148, 168f), new Vector2(-32, 0f), new Vector2(149f, -120f), new Vector2(655f, 109f), new Vector2(655f, -140f), } },
            { 'e', new List<Vector2>() { new Vector2(187, 215f), new Vector2(177, 20f), new Vector2(189f, -191f), new Vector2(658f, 70f), new Vector2(659f, -60f), new Vector2(656f, -202f), } },
            { 'f', new List<Vector2>() { new Vector2(352, 164f), new Vector2(334, -119f), new Vector2(727f, 172f), new Vector2(716f, -128f), } },
            { 'g', new List<Vector2>() { new Vector2(159, 249f), new Vector2(2, -12f), new Vector2(250f, -69f), new Vector2(608f, 33f), new Vector2(684f, -1f), new Vector2(672f, -194f), } },
            { 'h', new List<Vector2>() { new Vector2(12, 1f), new Vector2(253f, 1f), new Vector2(537f, 0f), new Vector2(727f, -74f), } },
            { 'i', new List<Vector2>() { new Vector2(355, 138), new Vector2(355, -144f), new Vector2(593f, 235), new Vector2(594f, -96f), } },
            { 'j', new List<Vector2>() { new Vector2(346, 152), new Vector2(341, -142f), new Vector2(624f, 250), new Vector2(624f, 64f), new Vector2(594f, -165f), } },
            { 'k', new List<Vector2>() { new Vector2(-46, 1), new Vector2(208, 162f), new Vector2(216f, -134f), new Vector2(651f, 118), new Vector2(651f, -168f), } },
            { 'l', new List<Vector2>() { new Vector2(287, 157f), new Vector2(287f, -96f), new Vector2(426f, -237), new Vector2(748f, 137), new Vector2(772f, -136), } },
            { 'm', new List<Vector2>() { new Vector2(-108, 1f), new Vector2(71, 102f), new Vector2(254, 1f), new Vector2(423, -80f), new Vector2(574f, -74), new Vector2(766f, -74), } },
            { 'n', new List<Vector2>() { new Vector2(-38, 1), new Vector2(137, -2), new Vector2(313, 1), new Vector2(547, -79), new Vector2(726, -75), } },
            { 'o', new List<Vector2>() { new Vector2(-76, 48), new Vector2(199, 94), new Vector2(125, -169f), new Vector2(642, -49), new Vector2(690, -124), } },
            { 'p', new List<Vector2>() { new Vector2(250, 168), new Vector2(225, -21), new Vector2(672, 22), new Vector2(679, -115), } },
            { 'q', new List<Vector2>() { new Vector2(54, 22), new Vector2(246, 142), new Vector2(298, -98), new Vector2(636, 80), new Vector2(634, -108), new Vector2(808, -72), } },
            { 'r', new List<Vector2>() { new Vector2(128, -40), new Vector2(297, 124), new Vector2(371, -133), new Vector2(733, 44), new Vector2(670, -161), } },
            { 's', new List<Vector2>() { new Vector2(193, 204), new Vector2(198, -8), new Vector2(189, -197), new Vector2(670, 14), new Vector2(670, -154), } },
            { 't', new List<Vector2>() { new Vector2(317, 245), new Vector2(318, -56), new Vector2(729, 168), new Vector2(766, -117), } },
            { 'u', new List<Vector2>() { new Vector2(-1, 92), new Vector2(168, -182), new Vector2(334, 92), new Vector2(587, -75), new Vector2(771, -75), } },
            { 'v', new List<Vector2>() { new Vector2(32,2), new Vector2(272,1), new Vector2(579, -79), new Vector2(760, -79), } },
            { 'w', new List<Vector2>() { new Vector2(-118, 0), new Vector2(66, 2), new Vector2(237, 0), new Vector2(466, -78), new Vector2(612, -44), new Vector2(759, -81), } },
            { 'x', new List<Vector2>() { new Vector2(134, 152), new Vector2(131, -140), new Vector2(528, -80), new Vector2(747, -79), } },
            { 'y', new List<Vector2>() { new Vector2(190, 154), new Vector2(273f, -88), new Vector2(383f, 162), new Vector2(582f, 20), new Vector2(769f, 71), new Vector2(659f, -171), } },
            { 'z', new List<Vector2>() { new Vector2(189, 120), new Vector2(185f, -114), new Vector2(673f, 24), new Vector2(668f, -185), } },
        };

        #endregion

        /// <summary>
        /// Uses the dictionary indexer, so any char outside the table, such as uppercase 'A' or a
        /// digit, throws KeyNotFoundException instead of returning null or an empty list. The
        /// returned list is the instance stored in the table, not a copy, so adding, removing or
        /// editing its entries changes what every later call returns for that letter. For example,
        /// 'c' returns a five-element list whose first element is (185, 195).
        /// </summary>
        public static List<Vector2> GetLetterPossition(char letter) {
            return Parts[letter];
        }
    }
}
