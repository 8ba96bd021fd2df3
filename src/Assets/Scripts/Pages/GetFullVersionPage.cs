/*
 * Offers the full-version purchase: the first navigation wires the buy button to
 * FullVersionHelper.Buy and the back button to Cancel. While the page is shown, the application's
 * LoadTypeBase is Scrolling, and it is set back to LoadingPage on leaving.
 */
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.FullVersionHelper;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using Assets.FenvilorLib.Unity3D.Pages;
using UnityEngine;

namespace letters.Scripts.Pages
{
    public class GetFullVersionPage : PageBase
    {
        public UIButtonLockable GetFullVersionButton;
        public UIButtonSimpleBase GoBackButton;
        /// <summary>
        /// Stops repeat visits from attaching duplicate Click handlers.
        /// </summary>
        private bool _isFirstRun = true;

        public override void OnNavigatedTo(object arg)
        {
            if (_isFirstRun)
            {
                _isFirstRun = false;
                InitPage();
            }
            
            base.OnNavigatedTo(arg);
            ((Application)EntryPointBase.Current).LoadTypeBase = EntryPointBase.LoadPage.Scrolling;
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            ((Application)EntryPointBase.Current).LoadTypeBase = EntryPointBase.LoadPage.LoadingPage;
        }

        private void InitPage()
        {
            var fullVersionHelper = EntryPointBase.FullVersionHelper;

            GetFullVersionButton.Click +=
                (sender, args) => fullVersionHelper.Buy(true, FullVersionHelperComponentBase.
                    PageForAioPopup.PreviousPage);

            GoBackButton.Click += (sender, args) => fullVersionHelper.Cancel();
        }
    }
}
