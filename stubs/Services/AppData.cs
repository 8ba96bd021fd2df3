// Stand-in for the maker's catalogue of its apps (cross-promotion server): the store id of an app's free version.
namespace Assets.FenvilorLib.Unity3D.MoreGames
{
    public static class AppData
    {
        public static string GetFreeVersionId(string shortName)
        {
            return shortName + ".free";
        }
    }
}
