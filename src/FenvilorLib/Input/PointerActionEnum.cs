/*
 * A pointer's action in a frame: pressed, moved while held, released.
 */
namespace Assets.FenvilorLib.Unity3D.Input
{
    public enum PointerActionEnum
    {
        Down,
        Move,
        Up
    }
}
