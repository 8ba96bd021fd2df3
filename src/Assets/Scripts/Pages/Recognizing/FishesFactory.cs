/*
 * Spawns fish that carry letters for the recognizing game, drawing them from a fixed pool of Fish
 * components. For each question the page calls Init with a letter list and a target. Init copies
 * the letters, works out an off-screen spawn x and restarts a looping 200 ms timer. On each tick a
 * free pooled fish is launched once the last one has swum far enough left. A launched fish's catch
 * callback goes to Catching, which forwards it to FishCathing, so the page must set FishCathing
 * before any catch is reported. Reset parks and hides every pooled fish between visits.
 */
using System;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Timer;
using UnityEngine;
using Random = UnityEngine.Random;

namespace letters.Scripts.Pages.Recognizing
{
    public class FishesFactory : MonoBehaviour
    {
        private const int AmountFishes = 6;

        /// <summary>
        /// Raised with the caught fish object and its label. It is invoked without a null check, so
        /// it must be assigned before any fish reports a catch.
        /// </summary>
        public Action<GameObject, string> FishCathing;

        public DispatcherTimer TimerFishes;
        public List<Fish>      Fishes;

        public UITexture    FishBg;
        public BoxCollider  HookCollider;
        /// <summary>
        /// The most recently launched fish. While it is null, the next timer tick may launch
        /// straight away.
        /// </summary>
        private GameObject  _prevFish;

        private Vector2 _screenSize;
        /// <summary>
        /// The spawn point. Its x is the right-hand start of each swim, and -x is the left-hand
        /// end.
        /// </summary>
        private Vector3 _fishPosition;
        private float   _bottomUnderwaterY;
        private string  _targetLetter;
        /// <summary>
        /// Counts launches. Launches whose count divides by the catch chance carry the target
        /// letter, and the counter wraps to 0 once it exceeds the letter count.
        /// </summary>
        private int     _letterIndex;
        /// <summary>
        /// Label of the previous fish, kept so two fish in a row do not show the same label.
        /// </summary>
        private string  _prevLetter = string.Empty;

        private readonly List<string> _lettersGameList = new List<string>();

        public void Reset()
        {
            _prevFish = null;

            foreach(var fish in Fishes )
            {
                // Parks the fish at x 2048 and hides it. Inactive fish are the ones RunFish may
                // reuse.
                fish.transform.localPosition = new Vector2(2048,0);
                fish.transform.rotation = Quaternion.identity;
                fish.gameObject.SetActive(false);
            }
        }

        public void Init()
        {
            // The outer loop runs for i = 1 to 5 and the inner loop twice, so CreateFish runs 10
            // times, each time setting up the last pooled fish's label.
            for(var i = 1; i < AmountFishes; i++)
            {
                for(var j = 0; j < 2; j++)
                {
                    CreateFish();
                }
            }
        }

        public void Init(List<string> lettersGameList, string targetLetter, Vector2 screenSize, float bottomUnderwater)
        {
            _letterIndex = 0;
            _targetLetter = targetLetter;
            _bottomUnderwaterY = bottomUnderwater;
            _screenSize = screenSize;

            _lettersGameList.Clear();

            // Spawn x is half the screen width plus one scaled fish width. For example, a
            // 2048-wide screen and a 200 px fish at scale 1 give 1024 + 200 = 1224.
            _fishPosition = new Vector3(_screenSize.x / 2.0f + FishBg.width * FishBg.transform.localScale.y, 0);
            _lettersGameList.Clear();

            // Copies the caller's letters, so the spawn loop reads its own list.
            foreach(var s in lettersGameList )
            {
                _lettersGameList.Add(s);
            }

            GeneratorFishes();
        }

        private void Catching(GameObject go, string s)
        {
            FishCathing(go, s);
        }

        private void GeneratorFishes()
        {
            var timeGenerate = TimeSpan.FromMilliseconds(200);

            // Destroys the previous question's timer before a fresh one is added.
            if(TimerFishes != null)
            {
                Destroy(TimerFishes);
            }

            TimerFishes = gameObject.AddComponent<DispatcherTimer>();
            TimerFishes.Interval = timeGenerate;
            TimerFishes.IsLooped = true;
            TimerFishes.Tick +=  (sender, args) =>
            {
                // Launches only when no fish is out yet, or the last one has moved more than 1.5
                // scaled fish widths left of the spawn x. With x 1224, width 200 and scale 1, its
                // x must fall below 924.
                if(_prevFish == null || _fishPosition.x - _prevFish.transform.localPosition.x > FishBg.width*1.5f*_prevFish.transform.localScale.x )
                {
                    RunFish();
                }
            };

            TimerFishes.Begin();
        }

        private void CreateFish()
        {
            var lastFish = Fishes[Fishes.Count-1];

            lastFish.Label.transform.parent = lastFish.transform;
            lastFish.Label.transform.localScale = Vector3.one;

            lastFish.Label.color = Color.white;

            lastFish.gameObject.SetActive(false);
        }

        private void RunFish()
        {
            var amountFishes = Fishes.Count;
            // The int overload of Random.Range excludes its upper bound, so the search starts at
            // an index from 0 to Count - 2. It then walks forward, wrapping at the end, to the
            // first inactive fish.
            var index        = Random.Range(0, amountFishes - 1);

            for(var i = 0; i < amountFishes; i++)
            {
                if (!Fishes[index].gameObject.activeSelf)
                {
                    break;
                }

                index++;

                if(index >= amountFishes)
                {
                    index = 0;
                }
            }


            // If every fish is active, the walk returns to its still-active starting index, and
            // nothing launches on this tick.
            if(!Fishes[index].gameObject.activeSelf)
            {
                _letterIndex++;

                var fish        = Fishes[index];
                fish.gameObject.SetActive(true);

                // With the page's bottom of -500, fish start on the right at y ≈ -166.7 and end on
                // the left at y -250.
                var posStart       = new Vector3(_fishPosition.x, _bottomUnderwaterY/3);
                var posEnd         = new Vector3(-_fishPosition.x, _bottomUnderwaterY / 2);
                var label      = _lettersGameList[Random.Range(0, _lettersGameList.Count-1)];

                // The int overload excludes 3, so this is always 2, and every second launch
                // carries the target letter.
                var chanceCatch = Random.Range(2, 3);

                if(_letterIndex % chanceCatch == 0)
                {
                    label = _targetLetter;
                }

                if (_prevLetter == label)
                {
                    // A repeated label is replaced with the first list entry that differs from the
                    // previous one. Find returns null if no entry differs.
                    label = _lettersGameList.Find(s => s != _prevLetter);
                }
                fish.transform.eulerAngles = Vector3.zero;
                fish.gameObject.GetComponent<BoxCollider>().enabled = true;
                // Clears handlers left over from earlier use of this pooled fish, then subscribes
                // exactly once.
                fish.FishCathing = null;
                fish.FishCathing += Catching;

                fish.Label.text    = label;
                fish.Init(posStart, posEnd, label, HookCollider);
                _prevFish = fish.gameObject;
                _prevLetter = label;

                // Keeps the counter bounded. After it wraps to 0, the next launch makes it 1.
                if (_letterIndex > _lettersGameList.Count)
                {
                    _letterIndex = 0;
                }
            }
        }
    }
}
