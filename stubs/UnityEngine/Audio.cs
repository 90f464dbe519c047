// Stand-in for the Unity engine: audio. No sound is made; a source plays for its clip's length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int frequency { get { return 44100; } }
        public int channels { get { return 2; } }
        public int samples { get { return (int)(length * frequency); } }
        public bool isReadyToPlay { get { return true; } }
    }

    public class AudioSource : Behaviour
    {
        float m_startedAt = -1f;
        float m_offset;
        float m_pausedAt = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }

        float Length { get { return clip != null ? clip.length : 0f; } }

        public bool isPlaying
        {
            get { return m_startedAt >= 0f && (loop || m_offset + Time.time - m_startedAt < Length); }
        }
        public float time
        {
            get
            {
                if (m_pausedAt >= 0f)
                    return m_pausedAt;
                if (m_startedAt < 0f)
                    return 0f;
                float t = m_offset + Time.time - m_startedAt;
                return loop && Length > 0f ? t % Length : Mathf.Min(t, Length);
            }
            set
            {
                m_offset = value;
                if (m_startedAt >= 0f)
                    m_startedAt = Time.time;
                else if (m_pausedAt >= 0f)
                    m_pausedAt = value;
            }
        }

        public void Play()
        {
            if (m_pausedAt >= 0f)
                m_offset = m_pausedAt;
            else if (m_startedAt >= 0f || m_offset >= Length)
                m_offset = 0f;
            m_pausedAt = -1f;
            m_startedAt = Time.time;
        }
        /// <summary>
        /// The delay is ignored, while Unity waits that many samples before playing.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        /// <summary>
        /// Unity plays c over the current clip at the given volume scale; here c only becomes the
        /// clip if none is set, playback starts if stopped, and volumeScale is ignored.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (clip == null)
                clip = c;
            if (!isPlaying)
                Play();
        }
        public void Stop()
        {
            m_startedAt = -1f;
            m_pausedAt = -1f;
            m_offset = 0f;
        }
        public void Pause()
        {
            if (m_startedAt >= 0f)
            {
                m_pausedAt = time;
                m_startedAt = -1f;
            }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
