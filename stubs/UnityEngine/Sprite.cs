// Stand-in for UnityEngine.Sprite and UnityEngine.SpriteRenderer (Unity engine): a rectangle of a texture, and the
// component that shows one (no drawing).
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;

        private Sprite()
        {
        }

        public Texture2D texture
        {
            get { return _texture; }
        }

        // in pixels of the texture
        public Rect rect
        {
            get { return _rect; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            var sprite = new Sprite();
            sprite._texture = texture;
            sprite._rect = rect;
            return sprite;
        }
    }

    public class SpriteRenderer : Component
    {
        [SerializeField]
        private Sprite _sprite;

        [SerializeField]
        private Color _color = Color.white;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }
}
