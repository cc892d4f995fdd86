// Stand-in for UnityEngine's audio (plain: nothing is heard). An AudioSource keeps its settings and its play
// state: Play and PlayDelayed make it playing, Stop and Pause end that (UnPause resumes), and a source that does
// not loop stops by itself once its clip's length has passed (in real time).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startedAt;
        private float _pausedAt = -1f;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool mute { get; set; }

        public int priority { get; set; } = 128;

        public bool isPlaying
        {
            get { return _playing && _pausedAt < 0f && (loop || clip == null || time < clip.length); }
        }

        // Seconds into the clip.
        public float time
        {
            get { return (_pausedAt >= 0f ? _pausedAt : Time.realtimeSinceStartup) - _startedAt; }
            set { _startedAt = (_pausedAt >= 0f ? _pausedAt : Time.realtimeSinceStartup) - value; }
        }

        public void Play()
        {
            _playing = true;
            _pausedAt = -1f;
            _startedAt = Time.realtimeSinceStartup;
        }

        public void PlayDelayed(float delay)
        {
            Play();
            _startedAt += delay;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }

        public void Stop()
        {
            _playing = false;
            _pausedAt = -1f;
        }

        public void Pause()
        {
            if (_playing && _pausedAt < 0f)
            {
                _pausedAt = Time.realtimeSinceStartup;
            }
        }

        public void UnPause()
        {
            if (_pausedAt >= 0f)
            {
                _startedAt += Time.realtimeSinceStartup - _pausedAt;
                _pausedAt = -1f;
            }
        }
    }
}
