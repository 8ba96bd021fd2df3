/*
 * Activity menu page that starts the menu background music each time it is navigated to.
 */
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.NGUI.Layout;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using letters.Scripts.Pages.ActivitiesMenu;

namespace letters.Scripts.Pages
{
    public class ActivitiesMenuPage : PageBase
    {
        #region Публичные методы

        /// <summary>
        /// Music starts after the base navigation logic has run.
        /// </summary>
        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);
            ((Application)EntryPointBase.Current).AppMediaPlayer.PlayBackgroundMusic("Sounds/BackgroundMusic/MenuSound", false);
        }

        #endregion
    }
}
