// Stand-in for NGUI's NGUITools (NGUI): AddChild, which instantiates a prefab under a parent.
using UnityEngine;

public static class NGUITools
{
    // a copy of prefab under parent, keeping the prefab's local position, rotation and scale
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        // NGUI resets them and copies the parent's layer.
        return Object.Instantiate(prefab, parent != null ? parent.transform : null);
    }
}
