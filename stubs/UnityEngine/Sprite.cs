// Stand-in for UnityEngine.Sprite and UnityEngine.SpriteRenderer (Unity engine): a rectangle of a texture, and the
// component that shows one (no drawing).
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Rect _rect;

        private Sprite()
        {
        }

        // in pixels of the texture
        public Rect rect
        {
            get { return _rect; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            var sprite = new Sprite();
            sprite._rect = rect;
            return sprite;
        }
    }

    public class SpriteRenderer : Component
    {
        [SerializeField]
        private Sprite _sprite;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }
    }
}
