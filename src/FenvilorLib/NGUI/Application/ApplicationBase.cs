using Assets.FenvilorLib.Unity3D.Application;

namespace Assets.FenvilorLib.Unity3D.NGUI.Application
{
    /// <summary>
    /// The entry point of an application drawn with NGUI.
    /// </summary>
    public abstract class ApplicationBase : EntryPointBase
    {
    }
}
