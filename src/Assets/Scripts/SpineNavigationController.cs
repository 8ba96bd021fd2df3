/*
 * Ties the navigation controller's loading hooks to the shared Loading object that
 * EntryPointBase.Awake creates inactive.
 */
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.Pages;

namespace letters.Scripts
{
    /// <summary>
    /// Navigation whose page changes show the Spine loading screen (EntryPointBase.Loading).
    /// </summary>
    public class SpineNavigationController : NavigationControllerBase
    {
        public SpineNavigationController(PageBase startPage)
            : base(startPage)
        {
        }

        /// <summary>
        /// Both hooks use the static EntryPointBase.Loading, so every controller instance toggles
        /// the same loading object.
        /// </summary>
        protected override void ShowLoading()
        {
            EntryPointBase.Loading.SetActive(true);
        }

        protected override void HideLoading()
        {
            EntryPointBase.Loading.SetActive(false);
        }
    }
}
