// Stand-in for the maker's promotion notices (cross-promotion server): there are none to show.
namespace Assets.FenvilorLib.Unity3D.MoreGames
{
    public class PromoNotifyManager
    {
        public void ShowPopUps()
        {
        }
    }
}
