/*
 * Animates the dotted lines between map buttons by changing each sprite's fill amount. Lines can
 * be shown fully or hidden at once, or one line can be filled gradually by a coroutine that calls
 * back once the line is full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace letters.Scripts.Pages.ActivitiesMap
{
    public class DottedLineController : MonoBehaviour
    {
        #region Публичные поля и свойства

        public List<UISprite> Lines;

        #endregion

        #region Приватные поля и свойства

        /// <summary>
        /// Fill gained per second: at 0.8, an empty line becomes full in 1.25 seconds.
        /// </summary>
        private readonly float _speed = 0.8f;

        #endregion

        #region Публичные методы

        public void DrawLine(float delay, int current, Action callBack = null)
        {
            StartCoroutine(StartDrawLine(delay, current, callBack));
        }

        /// <summary>
        /// Fills the first count lines in list order; count must not exceed Lines.Count.
        /// </summary>
        public void ShowLines(int count)
        {
            for (var i = 0; i < count; i++)
            {
                Lines[i].fillAmount = 1;
            }
        }

        public void HideLines()
        {
            foreach (var line in Lines)
            {
                line.fillAmount = 0;
            }
        }

        #endregion

        #region Приватные методы

        /// <summary>
        /// The coroutine waits the delay, then raises the fill once per frame until it reaches 1,
        /// and then runs the callback.
        /// </summary>
        private IEnumerator StartDrawLine(float delay, int current, Action callBack = null)
        {
            yield return new WaitForSeconds(delay);
            
            while (Lines[current].fillAmount < 1)
            {
                yield return null;
                Lines[current].fillAmount += _speed * Time.deltaTime;
            }
            if (callBack != null) callBack();

            // This stops every coroutine on this component, including any other line drawing that
            // is still running.
            StopAllCoroutines();
        }

        #endregion
    }
}
