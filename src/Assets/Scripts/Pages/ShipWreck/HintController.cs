/*
 * Plays hand-drag hints through one DragHandHint: a single flashlight move, a repeating
 * coin-to-slot demonstration, or a one-off coin-to-trunk demonstration. It remembers the coin
 * being demonstrated so StopHint can put it back at its StartPosition and resting depth.
 * _hintStopped gates the repeating hint and makes StopHint run its cleanup only once until
 * MoveCoinToTrunk or OnDisable clears the flag.
 */
using Assets.FenvilorLib.Unity3D.HandHint.Drag;
using Assets.FenvilorLib.Unity3D.Timer;
using System;
using UnityEngine;

namespace letters.Scripts.Pages.ShipWreck
{
    public class HintController : MonoBehaviour
    {
        public DragHandHint DragHint;

        private Coin _hintCoin;
        private bool _hintStopped;

        private void OnDisable()
        {
            StopHint();
            // Cleared after stopping so hints can run again the next time the page is enabled.
            _hintStopped = false;
        }

        public void StopHint()
        {
            // Repeated calls do nothing until the flag is cleared.
            if (_hintStopped)
                return;

            _hintStopped = true;
            
            // Press callbacks are dropped before the coin is reset, so they can't fire for a hint
            // that is over.
            DragHint.Onpressed = null;
            DragHint.Unpressed = null;
            
            ResetCoinHint();  
            DragHint.Stop();
        }

        /// <summary>
        /// One-second drag hint with no press callbacks; _hintStopped does not affect it.
        /// </summary>
        public void MoveFlash(Vector2 from, Vector2 to, Transform objectToMove)
        {
            DragHint.Init(from, to, TimeSpan.FromSeconds(1), objectToMove);
            DragHint.Play();
        }

        public void StartCoinToSlotHint(Vector2 from, Vector2 to, Coin objectToMove, System.Action onPress, System.Action onUnpress)
        {
            _hintCoin = objectToMove;

            // A new timer is added on each call; it replays the hint every 3 seconds and is
            // stopped and destroyed when this GameObject is disabled.
            DispatcherTimer timer = gameObject.AddComponent<DispatcherTimer>();
            timer.Interval = TimeSpan.FromSeconds(3);
            timer.DestroyOnDisable = true;
            timer.StopOnDisable = true;

            timer.Tick += (sender, args) =>
            {
                // This method does not clear the flag, so after StopHint its ticks do nothing
                // until MoveCoinToTrunk or OnDisable clears it.
                if (_hintStopped)
                    return;

                DragHint.Init(from, to, TimeSpan.FromSeconds(1), _hintCoin.transform, true, TimeSpan.FromSeconds(0.5), true);
                DragHint.Play();

                // Callbacks are assigned again after Play on every tick.
                DragHint.Onpressed = onPress;
                DragHint.Unpressed = onUnpress;
            };

            timer.Begin();
        }

        private void ResetCoinHint()
        {
            // Nothing to restore when no coin hint has run since the last reset.
            if (_hintCoin == null)
                return;

            _hintCoin.transform.localPosition = _hintCoin.StartPosition;
            _hintCoin.Down();
            _hintCoin = null;
        }

        public void MoveCoinToTrunk(Vector2 from, Vector2 to, Coin objectToMove, System.Action onPress, System.Action onUnpress)
        {   
            // Turns hints back on after an earlier StopHint.
            _hintStopped = false;
            _hintCoin = objectToMove;
            
            DragHint.Init(from, to, TimeSpan.FromSeconds(2), _hintCoin.transform, true, TimeSpan.FromSeconds(1), true);
            // Resets the hand's scale before this two-second demonstration.
            DragHint.transform.localScale = Vector3.one;
            DragHint.Play();

            DragHint.Onpressed = onPress;
            DragHint.Unpressed = onUnpress;
        }
    }
}
