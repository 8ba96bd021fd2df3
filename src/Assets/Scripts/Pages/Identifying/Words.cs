/*
 * Holds the fixed pool of English words for the identifying page as a static list. Callers read
 * Words.AllWords without needing an instance, and the component itself has no other fields or
 * behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace letters.Scripts.Pages.Identifying
{
    public class Words : MonoBehaviour
    {
        /// <summary>
        /// Readonly only stops the field being reassigned; the list itself can still be changed,
        /// and because it is static, every reader sees any change.
        /// </summary>
        public static readonly List<string> AllWords = new List<string>()
        {
            "Ancient","Ankle","Ant","Apple","Apron","Avid","Baby","Back","Bag","Ball",
            "Bat","Bee","Belt","Bent","Best","Bold","Boots","Box","Broken","Cab",
            "Candle","Cape","Cat","Celery","Chair","Cheeks","Chimp","Chubby","Coffee","Cold",
            "Costly","Crazy","Dad","Decent","Deer","Dense","Disc","Dizzy","Dog","Door",
            "Drab","Dress","Duck","Eager","Ear","Early","Egg","Engine","Eye","Eyes",
            "Face","Fat","Feet","Fish","Flashy","Fly","Fox","Frog","Game","Giant",
            "Gift","Girl","Gloves","Golf","Good","Goofy","Goose","Great","Gums","Hair",
            "Hand","Hasty","Hat","Hawk","Heavy","Herb","Hockey","Hot","Huge","Ice",
            "Icy","Insect","Iris","Ivy","Jagged","Jaguar","Jam","Jaw","Jeans","Jet",
            "Jolly","Joy","Judo","Jug","Jumbo","Jumpy","Junior","Kids","Kind","Kite",
            "Knees","Known","Lame","Leaf","Legs","Leg","Lively","Long","Lost","Lovely",
            "Major","Mango","Meteor","Modest","Moon","Mouth","Mug","Net","Old","Orange",
            "Oyster","Pen","Pie","Plain","Pretty","Quilt","Queen","Quick","Rabbit","Red",
            "Ride","Robe","Robot","Roof","Sofa","Star","Sun","Tap","Tie","Tiger",
            "Useful","Vase","Vest","Vital","Warm","Wasp","Watch","Weird","Worm","Zany",
            "Zebra","Zesty","Zigzag","Zip"
        };
    }
}
