using Assets.FenvilorLib.Unity3D.Application;
using Assets.FenvilorLib.Unity3D.Pages.ResourcesLoader;

namespace letters.Scripts
{
    /// <summary>
    /// The entry point seen with the game's own types.
    /// </summary>
    public static class EntryPoint
    {
        public static Application Current
        {
            get { return (Application)EntryPointBase.Current; }
        }

        public static ResourcesLoaderBase ResourcesLoader
        {
            get { return EntryPointBase.ResourcesLoader; }
        }
    }
}
