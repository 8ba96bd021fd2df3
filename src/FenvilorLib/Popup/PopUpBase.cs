/*
 * The pop-up animates its own scale, from 0 to 1 as it wakes and from 1 to 0 before it destroys
 * itself on close, through AnimateScale coroutines. AnimateOpenClose is static, so it applies to
 * every pop-up, and Awake and Close each read it separately. In the shown code,
 * NavigationControllerBase.GoBack calls Close after taking the pop-up off its page's list.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Popup
{
    /// <summary>
    /// A pop-up on a page. It grows in when opened and shrinks away when closed if AnimateOpenClose
    /// is set at that moment; closing raises ClosedEvent and destroys it.
    /// </summary>
    public abstract class PopUpBase : MonoBehaviour
    {
        private const float AnimationSeconds = 0.2f;

        public static bool AnimateOpenClose;

        public event Action ClosedEvent;

        protected virtual void Awake()
        {
            if (AnimateOpenClose)
            {
                StartCoroutine(AnimateScale(0f, 1f));
            }
        }

        internal void Close()
        {
            if (ClosedEvent != null)
            {
                // ClosedEvent fires before any animation, while the pop-up is still alive and at
                // full size.
                ClosedEvent();
            }

            if (AnimateOpenClose)
            {
                StartCoroutine(CloseAnimated());
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private IEnumerator CloseAnimated()
        {
            var scale = AnimateScale(1f, 0f);
            while (scale.MoveNext())
            {
                yield return scale.Current;
            }

            Destroy(gameObject);
        }

        private IEnumerator AnimateScale(float from, float to)
        {
            var elapsed = 0f;

            while (elapsed < AnimationSeconds)
            {
                // Example: 0.1 s into a 0-to-1 open the scale is 0.5. Elapsed grows after the
                // yield, so the first frame shows exactly the start scale.
                transform.localScale = Vector3.one * Mathf.Lerp(from, to, elapsed / AnimationSeconds);
                yield return null;
                elapsed += Time.deltaTime;
            }

            transform.localScale = Vector3.one * to;
        }
    }
}
