/*
 * Logs an analytics event on each visit and, on the first visit only, adds the shared more-games
 * prefab as a child and initialises it, keeping that instance for later visits.
 */
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.NGUI.MoreGames;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;

namespace letters.Scripts.Pages
{
    public class MoreGamesPage : PageBase
    {
        private UIMoreGames _moreGames;

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);

            FlurryAgent.Instance.logEvent("Start More Games page");

            if (this._moreGames == null)
            {
                this._moreGames = NGUITools.AddChild(this.gameObject, EntryPointBase.Current.MoreGamesPrefab).GetComponent<UIMoreGames>();
                this._moreGames.Init(true);
            }
        }

        /// <summary>
        /// Asks the item list to reposition on every physics step once the list exists.
        /// </summary>
        private void FixedUpdate()
        {
            if (this._moreGames == null)
                return;

            this._moreGames.ItemsList.OnReposition();
        }
    }
}
