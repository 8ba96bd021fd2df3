using System.Collections.Generic;
using Assets.FenvilorLib.Unity3D.Input;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.NGUI.Input
{
    // Reads Unity's Input each frame and reports the mouse as pointer 0: Down in the frame it is pressed,
    // Move while it is held and has moved, Up in the frame it is released (a press and release within one frame
    // reports Down then Up). Frames with nothing to report raise nothing.
    public class PointerManipulationReporter : MonoBehaviour
    {
        private const int MousePointerId = 0;

        public event ManipulatedEventHandler Manipulated;

        private Vector3 _lastMousePosition;

        private void Update()
        {
            var pointers = new List<Pointer>();
            var position = UnityEngine.Input.mousePosition;

            if (UnityEngine.Input.GetMouseButtonDown(0))
            {
                pointers.Add(new Pointer { Id = MousePointerId, Position = position, Action = PointerActionEnum.Down });
            }
            else if (UnityEngine.Input.GetMouseButton(0) && position != _lastMousePosition)
            {
                pointers.Add(new Pointer { Id = MousePointerId, Position = position, Action = PointerActionEnum.Move });
            }
            if (UnityEngine.Input.GetMouseButtonUp(0))
            {
                pointers.Add(new Pointer { Id = MousePointerId, Position = position, Action = PointerActionEnum.Up });
            }
            _lastMousePosition = position;

            if (pointers.Count > 0 && Manipulated != null)
            {
                Manipulated(this, pointers);
            }
        }
    }
}
