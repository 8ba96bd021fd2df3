// Stand-in for UnityEngine.TextAsset (Unity engine): a text or binary file of the project; the host makes one from a
// string or from bytes.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        public TextAsset(byte[] bytes)
        {
            _bytes = bytes ?? new byte[0];
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }
    }
}
