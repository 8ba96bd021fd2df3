using System.Collections.Generic;
using UnityEngine;

namespace Assets.FenvilorLib.Unity3D.StandardClassesExtended
{
    public static class GameObjectExtendedMethods
    {
        // A copy of prefab under parent. keepLocalTransform: the copy sits under parent with the prefab's own local
        // position, rotation and scale (as laid out in the prefab); otherwise it keeps the world position, rotation
        // and scale it was made with, as plain reparenting does.
        public static GameObject AddChild(this GameObject parent, GameObject prefab, bool keepLocalTransform)
        {
            var child = Object.Instantiate(prefab);
            child.transform.SetParent(parent.transform, !keepLocalTransform);
            return child;
        }

        // Destroys every child of the object.
        public static void RemoveAllChild(this GameObject parent)
        {
            var children = new List<Transform>();
            foreach (Transform child in parent.transform)
            {
                children.Add(child);
            }
            foreach (var child in children)
            {
                Object.Destroy(child.gameObject);
            }
        }
    }
}
