// Stand-in for the maker's "more games" list drawn with NGUI (cross-promotion server): the list stays empty.
// Host side: IsInitialized and Repositions tell what its page asked of it.
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.NGUI.MoreGames
{
    public class UIMoreGames : MonoBehaviour
    {
        public MoreGamesItemsList ItemsList = new MoreGamesItemsList();

        public bool IsInitialized;

        public void Init(bool isNeedLoad)
        {
            IsInitialized = true;
        }
    }

    public class MoreGamesItemsList
    {
        public int Repositions;

        public void OnReposition()
        {
            Repositions++;
        }
    }
}
