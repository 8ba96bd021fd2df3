using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.FullVersionHelper;

namespace Assets.FenvilorLib.Unity3D.NGUI.FullVersionHelper
{
    /// <summary>
    /// The purchase flow of the full version.
    /// </summary>
    public class FullVersionHelperBase
    {
        /// <summary>
        /// Asks the store for the full version; once it is paid, returns to <paramref name="page"/>
        /// if <paramref name="returnWhenBought"/>.
        /// </summary>
        public void Buy(bool returnWhenBought, FullVersionHelperComponentBase.PageForAioPopup page)
        {
            if (!Store.Purchase())
            {
                return;
            }

            if (returnWhenBought && page == FullVersionHelperComponentBase.PageForAioPopup.PreviousPage)
            {
                EntryPointBase.NavigationController.GoBack();
            }
        }

        public void Cancel()
        {
            EntryPointBase.NavigationController.GoBack();
        }
    }
}
