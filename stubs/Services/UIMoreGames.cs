// Stand-in for the maker's "more games" list drawn with NGUI (cross-promotion server): the list stays empty.
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.NGUI.MoreGames
{
    public class UIMoreGames : MonoBehaviour
    {
        public MoreGamesItemsList ItemsList = new MoreGamesItemsList();

        public void Init(bool isNeedLoad)
        {
        }
    }

    public class MoreGamesItemsList
    {
        public void OnReposition()
        {
        }
    }
}
