using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Popup;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.NGUI.Pages
{
    /// <summary>
    /// A page the navigation controller shows; the back key (Escape) goes back.
    /// </summary>
    public class PageBase : MonoBehaviour
    {
        /// <summary>
        /// The pop-ups open on this page, the top one last; going back closes it first.
        /// </summary>
        public List<PopUpBase> PopUps = new List<PopUpBase>();

        protected virtual void Awake()
        {
        }

        protected virtual void Update()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                EntryPointBase.NavigationController.GoBack();
            }
        }

        #region Navigation

        public virtual void OnNavigatedTo(object arg)
        {
        }

        public virtual void OnNavigatedToCompleted()
        {
        }

        public virtual void OnNavigatedFrom()
        {
        }

        public virtual void OnNavigatedFromCompleted()
        {
        }

        #endregion
    }
}
