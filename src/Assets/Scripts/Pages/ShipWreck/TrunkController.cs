using NGUI.Scripts.UI;
using UnityEngine;

namespace letters.Scripts.Pages.ShipWreck
{
    public class TrunkController : MonoBehaviour
    {
        public Transform Trunk;
        public UISprite TrunkSprite;

        public void SetTrunkSprite(int index)
        {
            TrunkSprite.spriteName = "cut_panel_trunk_" + index;
        }

        public bool IsNearly(Transform coin)
        {
            int width = 256;
            int height = 200;
            
            float leftEdge = transform.localPosition.x;
            float bottomEdge = transform.localPosition.y;

            Vector3 tr = coin.localPosition;
            
            return tr.x > leftEdge - width * 8 && tr.x < leftEdge + width * 8 &&
                tr.y > bottomEdge - height*2 && 
                tr.y <  bottomEdge + height;
        }
    }
}
