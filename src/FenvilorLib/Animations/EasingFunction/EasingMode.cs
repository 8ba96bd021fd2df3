/*
 * Chooses which end of an easing curve bends; EaseOut is the default.
 */
namespace Assets.FenvilorLib.Unity3D.Animations.EasingFunction
{
    public enum EasingMode
    {
        EaseIn,
        EaseOut,
        EaseInOut
    }
}
