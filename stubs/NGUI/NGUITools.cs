// Stand-in for NGUI's NGUITools (NGUI): AddChild, which instantiates a prefab under a parent.
using UnityEngine;

namespace NGUI.Scripts.Internal
{
    public static class NGUITools
    {
        // a copy of prefab under parent, keeping the prefab's local position, rotation and scale
        public static GameObject AddChild(GameObject parent, GameObject prefab)
        {
            return Object.Instantiate(prefab, parent != null ? parent.transform : null);
        }
    }
}
