using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Strip;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.NGUI.Strip
{
    // A horizontal row of items under Strip: Redraw puts item i at x = i * ItemSpacing (local units of Strip), so
    // the first item is at the strip's origin. While IsManipulationsEnabled, dragging the mouse scrolls Strip
    // sideways by the drag in pixels / ScaleCoeffForDrag, no further than from the first item to the last.
    public class StripManager : MonoBehaviour
    {
        public GameObject Strip;

        public float ItemSpacing = 600f;

        public bool IsManipulationsEnabled = true;

        public float ScaleCoeffForDrag = 1f;

        public List<StripItem> Items = new List<StripItem>();

        private bool _isDragging;
        private float _lastMouseX;

        public void AddNewItem(StripItem item)
        {
            item.transform.SetParent(Strip.transform, false);
            Items.Add(item);
        }

        public void Redraw()
        {
            for (var i = 0; i < Items.Count; i++)
            {
                var itemTransform = Items[i].transform;
                itemTransform.localPosition = new Vector3(i * ItemSpacing, itemTransform.localPosition.y, itemTransform.localPosition.z);
            }
        }

        private void Update()
        {
            var mouseX = UnityEngine.Input.mousePosition.x;

            if (UnityEngine.Input.GetMouseButtonDown(0))
            {
                _isDragging = true;
            }
            else if (!UnityEngine.Input.GetMouseButton(0))
            {
                _isDragging = false;
            }
            else if (_isDragging && IsManipulationsEnabled)
            {
                Scroll((mouseX - _lastMouseX) / ScaleCoeffForDrag);
            }
            _lastMouseX = mouseX;
        }

        private void Scroll(float delta)
        {
            var stripTransform = Strip.transform;
            var minX = -System.Math.Max(0, Items.Count - 1) * ItemSpacing;
            var x = Mathf.Clamp(stripTransform.localPosition.x + delta, minX, 0f);
            stripTransform.localPosition = new Vector3(x, stripTransform.localPosition.y, stripTransform.localPosition.z);
        }
    }
}
