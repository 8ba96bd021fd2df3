/*
 * Shows one activity button on the map in three looks: open, opened or closed. It swaps the sprite
 * name between a base name and a suffix, and switches the backlight sprite between "shadow" and
 * "light".
 */
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.Pages;
using UnityEngine;

namespace letters.Scripts.Pages.ActivitiesMap
{
    public class MapButton : MonoBehaviour
    {
        #region Публичные поля и свойства

        public PageBase TargetPage;

        public UIButtonSimpleBase Button;

        public UISprite Sprite;

        public UISprite Backlight;

        #endregion

        #region Приватные поля и свойства

        private string _name;

        #endregion
        
        #region Unity

        private void Awake()
        {
            var spriteName = Sprite.spriteName;
            // Cuts the name from the first underscore onward, so "naming_close" becomes "naming".
            // The sprite name must contain an underscore, or IndexOf returns -1 and Remove throws.
            _name = spriteName.Remove(spriteName.IndexOf('_'), spriteName.Length - spriteName.IndexOf('_'));
        }

        private void OnEnable()
        {
            // Resets the backlight on every enable, so a "light" set by SetBacklight lasts only
            // until the object is enabled again.
            Backlight.spriteName = "shadow";
        }
        
        #endregion

        #region Публичные методы

        public void Open()
        {
            Sprite.spriteName = _name + "_open";
        }

        /// <summary>
        /// Unlike Open and Closed, this also activates the backlight object.
        /// </summary>
        public void Opened()
        {
            Sprite.spriteName = _name + "_opened";
            Backlight.gameObject.SetActive(true);
        }

        public void Closed()
        {
            Sprite.spriteName = _name + "_close";
        }

        public void SetBacklight()
        {
            Backlight.spriteName = "light";
        }
        #endregion
    }
}
