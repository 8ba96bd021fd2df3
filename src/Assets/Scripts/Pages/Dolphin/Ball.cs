/*
 * Sets up a ball in the dolphin activity for reuse. Each Init restores the shift object's starting
 * position, sets the label text, resets the rotation and shows the shadow.
 */
using UnityEngine;

namespace letters.Scripts.Pages.Dolphin
{
    public class Ball : MonoBehaviour
    {
        #region Публичные поля и свойства

        public UILabel Label;

        public Assets.FenvilorLib.Unity3D.Pages.UIButtonSimpleBase Button;

        public GameObject ObjRotate;

        public GameObject ObjShift;

        public GameObject Shadow;

        public UISprite Water;

        #endregion

        #region Приватные поля и свойства

        /// <summary>
        /// Holds the shift object's local position from the first Init, to return to in later
        /// calls.
        /// </summary>
        private Vector3? _firstPosition;

        #endregion

        public void Init(string text)
        {
            // The first call records the position; later calls move the shift object back to it,
            // so moves made between uses are undone.
            if (_firstPosition == null)
                _firstPosition = ObjShift.transform.localPosition;
            else
                ObjShift.transform.localPosition = _firstPosition.Value;

            Label.text = text;
            // Resets the rotating object to zero world rotation.
            ObjRotate.transform.eulerAngles = Vector3.zero;
            Shadow.SetActive(true);
        }
    }
}
