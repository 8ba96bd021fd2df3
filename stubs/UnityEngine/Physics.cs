// Stand-in for UnityEngine.Physics and UnityEngine.Physics2D (Unity engine): trigger contacts between box colliders
// (OnTriggerEnter when two start to overlap) and the 2D point query.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // pairs of collider ids that overlapped at the last update
        private static HashSet<long> _touching = new HashSet<long>();

        // Called by the engine once a frame, after FixedUpdate: every pair of enabled box colliders on active
        // objects that overlaps now and did not at the last call gets OnTriggerEnter(Collider other) sent to the
        // components of both objects.
        internal static void UpdateTriggers()
        {
            Collider.All.RemoveAll(c => c == null);
            var live = Collider.All.FindAll(c => c is BoxCollider && c.enabled && c.gameObject.activeInHierarchy);
            var touching = new HashSet<long>();
            var entered = new List<KeyValuePair<Collider, Collider>>();
            for (var i = 0; i < live.Count; i++)
            {
                var first = live[i].bounds;
                for (var j = i + 1; j < live.Count; j++)
                {
                    if (live[i].gameObject == live[j].gameObject || !first.Intersects(live[j].bounds))
                    {
                        continue;
                    }
                    var key = ((long) live[i].Id << 32) | (uint) live[j].Id;
                    touching.Add(key);
                    if (!_touching.Contains(key))
                    {
                        entered.Add(new KeyValuePair<Collider, Collider>(live[i], live[j]));
                    }
                }
            }
            _touching = touching;

            foreach (var pair in entered)
            {
                if (pair.Key != null)
                {
                    pair.Key.gameObject.SendMessage("OnTriggerEnter", pair.Value, SendMessageOptions.DontRequireReceiver);
                }
                if (pair.Value != null)
                {
                    pair.Value.gameObject.SendMessage("OnTriggerEnter", pair.Key, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public static class Physics2D
    {
        // the enabled 2D collider on an active object that holds the point; of several, the one with the lowest z
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D.All.RemoveAll(c => c == null);
            Collider2D found = null;
            foreach (var collider in Collider2D.All)
            {
                if (collider.OverlapPoint(point)
                    && (found == null || collider.transform.position.z < found.transform.position.z))
                {
                    found = collider;
                }
            }
            return found;
        }
    }
}
