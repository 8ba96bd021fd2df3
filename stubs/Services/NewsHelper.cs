// Stand-in for the maker's news pop-up (cross-promotion server): there is no news to show.
namespace Assets.FenvilorLib.Unity3D.MoreGames
{
    public class NewsHelper
    {
        public static readonly NewsHelper Instance = new NewsHelper();

        public bool NeedShowPopUp
        {
            get { return false; }
        }

        public void ShowPopUp()
        {
        }
    }
}
