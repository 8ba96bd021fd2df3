using Assets.FenvilorLib.Unity3D.Layout;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.NGUI.Layout
{
    // Scales its object evenly so that the 2048x1536 design fits the screen whole: one local unit of the design is
    // localScale pixels on the screen, so pixels / localScale.x are local units. Scales itself on Awake.
    public class Scaler : MonoBehaviour
    {
        public static readonly Vector2 DesignSize = new Vector2(2048f, 1536f);

        private void Awake()
        {
            Scale();
        }

        public void Scale()
        {
            var screenSize = Stretch.ScreenSize;
            var scale = System.Math.Min(screenSize.x / DesignSize.x, screenSize.y / DesignSize.y);
            transform.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
