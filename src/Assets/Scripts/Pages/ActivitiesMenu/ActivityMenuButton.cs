/*
 * Shows an activity menu button with a background texture and a shadow texture. Both are loaded
 * from resource paths when the button is enabled and destroyed when it is disabled, so they exist
 * only while it is active.
 */
using Assets.FenvilorLib.Unity3D.Application;
using UnityEngine;

namespace letters.Scripts.Pages.ActivitiesMenu
{
    public class ActivityMenuButton : ChangeTextureButtons
    {
        #region Публичные поля и свойства

        public string ShadowPath;

        public string BackgroundPath;

        public UITexture Shadow;

        public UITexture Background;

        #endregion

        #region Публичные методы

        protected override void OnEnable()
        {
            base.OnEnable();

            Background.mainTexture = EntryPointBase.ResourcesLoader.Load<Texture>(BackgroundPath);
            Shadow.mainTexture = EntryPointBase.ResourcesLoader.Load<Texture>(ShadowPath);
        }

        /// <summary>
        /// Destroying the textures here pairs with the load in OnEnable; the next enable loads them
        /// again.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            Utilities.DestroyTextures(Shadow, Background);
        }

        #endregion
    }
}
