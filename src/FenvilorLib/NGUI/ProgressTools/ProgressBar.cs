using System;
using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Animations;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.NGUI.ProgressTools
{
    // A row of ItemsCount items (copies of ItemPrefab, centred under this object, ItemsSpacing apart). Each item's
    // UISprite shows by its fillAmount how much of it is filled: FillProgress(int) fills that many items,
    // FillProgress(float) that share of the whole row, at once or growing over FillDuration.
    public class ProgressBar : MonoBehaviour
    {
        private static readonly TimeSpan FillDuration = TimeSpan.FromSeconds(0.5);

        public GameObject ItemPrefab;
        public float ItemsSpacing = 60f;
        public int ItemsCount;

        private readonly List<UISprite> _items = new List<UISprite>();
        private Storyboard _fillAnimation;

        // in items, may be fractional
        private double _filled;

        // a row of ItemsCount empty items in place of the old one
        public void DrawProgressItems()
        {
            DestroyProgress();

            for (var i = 0; i < ItemsCount; i++)
            {
                var item = NGUITools.AddChild(gameObject, ItemPrefab);
                // Centres the row on this object: with 3 items 60 apart they sit at -60, 0 and 60;
                // with 4 at -90, -30, 30 and 90.
                item.transform.localPosition = new Vector3((i - (ItemsCount - 1) / 2f) * ItemsSpacing, 0f, 0f);

                var sprite = item.GetComponentInChildren<UISprite>(true);
                sprite.fillAmount = 0f;
                _items.Add(sprite);
            }
        }

        public void FillProgress(int items, bool animate)
        {
            Fill(items, animate);
        }

        public void FillProgress(float share, bool animate)
        {
            // A share is turned into items: 0.5 of 6 items fills 3.
            Fill(share * ItemsCount, animate);
        }

        public void DestroyProgress()
        {
            StopFilling();

            foreach (var item in _items)
            {
                var root = item.transform;
                // The sprite may sit deeper inside the prefab copy, so climb to the direct child
                // of this object and destroy the whole copy.
                while (root.parent != transform)
                {
                    root = root.parent;
                }
                Destroy(root.gameObject);
            }

            _items.Clear();
            _filled = 0;
        }

        private void Fill(double filled, bool animate)
        {
            // A running fill is stopped first so its ticks can't overwrite the new value.
            StopFilling();

            if (!animate)
            {
                SetFilled(filled);
                return;
            }

            // Starts from the current fill, which SetFilled updates on every tick, so an
            // interrupted fill goes on from where it stopped.
            var animation = new DoubleAnimation
            {
                Duration = FillDuration,
                From = _filled,
                To = filled
            };
            animation.Tick += SetFilled;

            // One Storyboard is added on first use and reused for every later fill.
            if (_fillAnimation == null)
            {
                _fillAnimation = gameObject.AddComponent<Storyboard>();
            }

            _fillAnimation.Children.Clear();
            _fillAnimation.Children.Add(animation);
            _fillAnimation.Begin();
        }

        private void StopFilling()
        {
            if (_fillAnimation != null)
            {
                _fillAnimation.Stop();
            }
        }

        private void SetFilled(double filled)
        {
            _filled = filled;
            for (var i = 0; i < _items.Count; i++)
            {
                // Item i shows the part of the fill above i: with 2.4 filled, items 0 and 1 are
                // full, item 2 is 0.4 and the rest are 0.
                _items[i].fillAmount = Mathf.Clamp01((float)(filled - i));
            }
        }
    }
}
