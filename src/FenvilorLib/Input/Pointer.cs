using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.Input
{
    // One pointer (the mouse or a finger) as reported in a frame: which one, where on the screen in pixels, what it did.
    public class Pointer
    {
        public int Id;
        public Vector3 Position;
        public PointerActionEnum Action;
    }
}
