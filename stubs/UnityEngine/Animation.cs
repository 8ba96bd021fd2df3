// Stand-in for UnityEngine.Animation (Unity engine): the legacy animation component; it has no clips here, so Play
// only marks it playing.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public bool Play()
        {
            _playing = true;
            return true;
        }
    }
}
