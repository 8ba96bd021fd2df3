// Stand-in for UnityEngine.Collider2D and UnityEngine.BoxCollider2D (Unity engine): axis-aligned rectangles in world
// space through the transform's position and lossyScale (rotation is not applied); Physics2D.OverlapPoint finds them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        // every 2D collider made, in order of creation; Physics2D prunes the destroyed ones
        internal static readonly List<Collider2D> All = new List<Collider2D>();

        protected Collider2D()
        {
            All.Add(this);
        }

        public virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2 _size = Vector2.one;

        public Vector2 size
        {
            get { return _size; }
            set { _size = value; }
        }

        // the edges count as inside; a disabled collider or one on an inactive object holds no point
        public override bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            var scale = transform.lossyScale;
            var position = transform.position;
            var centerX = position.x;
            var centerY = position.y;
            var halfWidth = Mathf.Abs(_size.x * scale.x) * 0.5f;
            var halfHeight = Mathf.Abs(_size.y * scale.y) * 0.5f;
            return point.x >= centerX - halfWidth && point.x <= centerX + halfWidth
                && point.y >= centerY - halfHeight && point.y <= centerY + halfHeight;
        }
    }
}
