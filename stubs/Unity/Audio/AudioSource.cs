// Stand-in for Unity's AudioSource: keeps what it is told; no audio output; the play position follows Time.time since Play, less paused spans.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;

        // Runtime state: started by Play and not stopped since (paused or not).
        private bool m_Started;
        private bool m_Paused;
        // Time.time at which the position was zero (while not paused).
        private float m_StartTime;
        // The position held while paused.
        private float m_PausedPosition;

        // Host-readable record of PlayOneShot.
        private AudioClip m_LastOneShotClip;
        private float m_LastOneShotVolume;
        private int m_OneShotCount;

        public AudioClip clip
        {
            get => m_Clip;
            set => m_Clip = value;
        }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = value;
        }

        // True from Play until Stop, Pause, or the position reaching the clip's length.
        public bool isPlaying => m_Started && !m_Paused && m_Clip != null && Position < m_Clip.length;

        // The play position in seconds; 0 when stopped or once the clip has ended.
        public float time
        {
            get
            {
                if (!m_Started || m_Clip == null)
                {
                    return 0f;
                }
                float position = Position;
                return position < m_Clip.length ? position : 0f;
            }
        }

        // Host-only: the clip of the last PlayOneShot call.
        public AudioClip LastOneShotClip => m_LastOneShotClip;

        // Host-only: the volume scale of the last PlayOneShot call.
        public float LastOneShotVolume => m_LastOneShotVolume;

        // Host-only: how many PlayOneShot calls this source has had.
        public int OneShotCount => m_OneShotCount;

        private float Position => m_Paused ? m_PausedPosition : Time.time - m_StartTime;

        // Plays the clip from its start; nothing without a clip.
        public void Play()
        {
            m_Paused = false;
            m_Started = m_Clip != null;
            m_StartTime = Time.time;
        }

        public void Stop()
        {
            m_Started = false;
            m_Paused = false;
        }

        // Holds the position; nothing when not playing.
        public void Pause()
        {
            if (isPlaying)
            {
                m_PausedPosition = Position;
                m_Paused = true;
            }
        }

        // Goes on from the held position; nothing when not paused.
        public void UnPause()
        {
            if (m_Started && m_Paused)
            {
                m_StartTime = Time.time - m_PausedPosition;
                m_Paused = false;
            }
        }

        // Records the clip and volume; it changes neither clip, time nor isPlaying. A null clip is ignored.
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            m_LastOneShotClip = clip;
            m_LastOneShotVolume = volumeScale;
            m_OneShotCount++;
        }
    }
}
