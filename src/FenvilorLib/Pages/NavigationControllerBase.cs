/*
 * Keeps a stack of pages in static fields. Going forward pushes the new page; going back first
 * closes the current page's newest pop-up, and only when it has none does it pop the page. Each
 * change hides the old page after its OnNavigatedFrom and shows the new one, calling its
 * OnNavigatedTo at once. A loading wait or a slide-in then runs as a coroutine, and the Completed
 * callbacks fire only when that coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.NGUI.Pages;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Pages
{
    /// <summary>
    /// Stack navigation between pages. A page change either shows the loading screen for a while
    /// or scrolls the new page in; when it ends the pages hear OnNavigatedFromCompleted / OnNavigatedToCompleted.
    /// </summary>
    public abstract class NavigationControllerBase
    {
        protected const float LoadingSeconds = 0.5f;
        private const float ScrollingSeconds = 0.3f;
        private const float ScrollingDistance = 2048f;

        /// <summary>
        /// Static and shared by every controller: each constructor call restarts the stack with
        /// only its own start page.
        /// </summary>
        public static List<PageBase> Pages;
        public static int CurrentPageIndex;

        protected NavigationControllerBase(PageBase startPage)
        {
            Pages = new List<PageBase> { startPage };
            CurrentPageIndex = 0;
        }

        #region Навигация

        public void NavitageTo(PageBase page)
        {
            NavitageTo(page, EntryPointBase.Current.LoadTypeBase);
        }

        public void NavitageTo(PageBase page, EntryPointBase.LoadPage loadPage)
        {
            var from = Pages[CurrentPageIndex];
            Pages.Add(page);
            // The new page is current before ChangePage runs, so its OnNavigatedTo already finds
            // CurrentPageIndex pointing at it.
            CurrentPageIndex = Pages.Count - 1;
            ChangePage(from, page, null, loadPage, true);
        }

        /// <summary>
        /// Closes the current page's top pop-up, or else returns to the previous page.
        /// </summary>
        public void GoBack()
        {
            GoBack(null, EntryPointBase.Current.LoadTypeBase);
        }

        /// <summary>
        /// Closes the current page's top pop-up, or else returns to the previous page, handing it <paramref name="arg"/>.
        /// </summary>
        public void GoBack(object arg, EntryPointBase.LoadPage loadPage)
        {
            var from = Pages[CurrentPageIndex];

            // An open pop-up takes the back step: the newest one is removed and closed, no page
            // changes and arg is dropped.
            if (from.PopUps.Count > 0)
            {
                var popUp = from.PopUps[from.PopUps.Count - 1];
                from.PopUps.RemoveAt(from.PopUps.Count - 1);
                popUp.Close();
                return;
            }

            // On the start page with no pop-up, going back does nothing.
            if (CurrentPageIndex == 0)
            {
                return;
            }

            // The page left is taken off the stack, so it comes back only through another
            // NavitageTo.
            Pages.RemoveAt(CurrentPageIndex);
            CurrentPageIndex--;
            ChangePage(from, Pages[CurrentPageIndex], arg, loadPage, false);
        }

        internal void ShowStartPage(EntryPointBase.LoadPage loadPage)
        {
            // With from null nothing is hidden; forward makes a scrolled start page slide in from
            // the right.
            ChangePage(null, Pages[0], null, loadPage, true);
        }

        #endregion

        #region Переход

        protected abstract void ShowLoading();

        protected abstract void HideLoading();

        private void ChangePage(PageBase from, PageBase to, object arg, EntryPointBase.LoadPage loadPage, bool forward)
        {
            // The loading screen goes up before the pages swap; WaitLoading hides it
            // LoadingSeconds later.
            if (loadPage == EntryPointBase.LoadPage.LoadingPage)
            {
                ShowLoading();
            }

            if (from != null)
            {
                from.OnNavigatedFrom();
                from.gameObject.SetActive(false);
            }

            to.gameObject.SetActive(true);
            to.OnNavigatedTo(arg);

            var transition = loadPage == EntryPointBase.LoadPage.LoadingPage
                ? WaitLoading()
                : Scroll(to.transform, forward);
            // EntryPointBase.Current runs the coroutine, since this class is not a MonoBehaviour.
            EntryPointBase.Current.StartCoroutine(CompleteTransition(transition, from, to));
        }

        private IEnumerator CompleteTransition(IEnumerator transition, PageBase from, PageBase to)
        {
            while (transition.MoveNext())
            {
                yield return transition.Current;
            }

            if (from != null)
            {
                from.OnNavigatedFromCompleted();
            }

            to.OnNavigatedToCompleted();
        }

        private IEnumerator WaitLoading()
        {
            yield return new WaitForSeconds(LoadingSeconds);
            HideLoading();
        }

        private IEnumerator Scroll(Transform page, bool forward)
        {
            var target = page.localPosition;
            // Forward pages start ScrollingDistance to the right of their place, back pages as far
            // to the left.
            var start = target + new Vector3(forward ? ScrollingDistance : -ScrollingDistance, 0, 0);
            var elapsed = 0f;

            while (elapsed < ScrollingSeconds)
            {
                // Linear slide: going forward, at 0.15 of 0.3 s the page is at target.x + 1024.
                // Elapsed grows after the yield, so the first frame shows the start position.
                page.localPosition = start + (target - start) * (elapsed / ScrollingSeconds);
                yield return null;
                elapsed += Time.deltaTime;
            }

            // The loop ends before the fraction reaches 1, so this puts the page exactly at its
            // place.
            page.localPosition = target;
        }

        #endregion
    }
}
