using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.FullVersionHelper
{
    public abstract class FullVersionHelperComponentBase : MonoBehaviour
    {
        /// <summary>
        /// Where the purchase flow returns to.
        /// </summary>
        public enum PageForAioPopup
        {
            PreviousPage
        }
    }
}
