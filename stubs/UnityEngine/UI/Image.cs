// Stand-in for UnityEngine.UI.Image (Unity UI): the component that shows a sprite on a canvas (no drawing).
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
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
