/*
 * Holds the trunk sprite, swaps its image by index and gives a coarse drop-zone test for coins
 * near the trunk.
 */
using UnityEngine;

namespace letters.Scripts.Pages.ShipWreck
{
    public class TrunkController : MonoBehaviour
    {
        public Transform Trunk;
        public UISprite TrunkSprite;

        public void SetTrunkSprite(int index)
        {
            // Example: index 3 selects the sprite "cut_panel_trunk_3".
            TrunkSprite.spriteName = "cut_panel_trunk_" + index;
        }

        /// <summary>
        /// Uses this component's own transform, not the Trunk field; the zone spans x within ±2048
        /// of the trunk and y from 400 below it to 200 above it, with all edges excluded.
        /// </summary>
        public bool IsNearly(Transform coin)
        {
            int width = 256;
            int height = 200;
            
            float trunkX = transform.localPosition.x;
            float trunkY = transform.localPosition.y;

            Vector3 coinPosition = coin.localPosition;
            
            return coinPosition.x > trunkX - width * 8 && coinPosition.x < trunkX + width * 8 &&
                coinPosition.y > trunkY - height*2 && 
                coinPosition.y <  trunkY + height;
        }
    }
}
