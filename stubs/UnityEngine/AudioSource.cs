// Stand-in for UnityEngine.AudioSource (Unity engine): plays its clip silently on frame time: isPlaying for the
// clip's length after Play, or until Stop when it loops.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip _clip;

        [SerializeField]
        private bool _loop;

        [SerializeField]
        private float _volume = 1f;

        [SerializeField]
        private bool _playOnAwake = true;

        /// <summary>Host: the names of the clips played so far, in order.</summary>
        public static readonly System.Collections.Generic.List<string> Played = new System.Collections.Generic.List<string>();

        private bool _playing;
        private float _startTime;

        // a new clip stops the one playing
        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                if (!ReferenceEquals(_clip, value))
                {
                    _playing = false;
                }
                _clip = value;
            }
        }

        public bool loop
        {
            get { return _loop; }
            set { _loop = value; }
        }

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public bool playOnAwake
        {
            get { return _playOnAwake; }
            set { _playOnAwake = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (!_playing || _clip == null)
                {
                    return false;
                }
                return _loop || Time.time - _startTime < _clip.length;
            }
        }

        // from the start of the clip; without a clip nothing plays
        public void Play()
        {
            _playing = _clip != null;
            _startTime = Time.time;
            if (_playing)
            {
                Played.Add(_clip.name);
            }
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
