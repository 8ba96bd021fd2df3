// Stand-in for UnityEngine.Collider and UnityEngine.BoxCollider (Unity engine): axis-aligned boxes in world space
// through the transform's position and lossyScale (rotation is not applied); the trigger contacts are in Physics.cs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        // every collider made, in order of creation; Physics prunes the destroyed ones
        internal static readonly List<Collider> All = new List<Collider>();
        private static int _nextId;

        internal readonly int Id;

        [SerializeField]
        private bool _enabled = true;

        protected Collider()
        {
            Id = ++_nextId;
            All.Add(this);
        }

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        // an empty box at the origin while the collider is disabled or its object inactive, as in Unity
        public Bounds bounds
        {
            get
            {
                if (!_enabled || !gameObject.activeInHierarchy)
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
                return WorldBounds();
            }
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 _size = Vector3.one;

        public Vector3 size
        {
            get { return _size; }
            set { _size = value; }
        }

        internal override Bounds WorldBounds()
        {
            var scale = transform.lossyScale;
            var worldSize = Vector3.Scale(_size, scale);
            worldSize = new Vector3(Mathf.Abs(worldSize.x), Mathf.Abs(worldSize.y), Mathf.Abs(worldSize.z));
            return new Bounds(transform.position, worldSize);
        }
    }
}
