// Stand-in for UnityEngine.AudioClip (Unity engine): a sound's length, made by AudioClip.Create (no samples are kept).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float _length;

        private AudioClip()
        {
        }

        // seconds
        public float length
        {
            get { return _length; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip._length = lengthSamples / (float) frequency;
            return clip;
        }
    }
}
