// Stand-in for the Unity engine: AudioSource playback state (clip, volume, loop, mixer routing); no sound is output.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioBehaviour : Behaviour
    {
    }

    public sealed class AudioSource : AudioBehaviour
    {
        private float m_Volume = 1f;
        private bool m_Playing;
        private float m_StartTime;

        public AudioClip clip { get; set; }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        public bool loop { get; set; }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // Playing from Play until Stop; a clip that is not looped and has a length ends once that much
        // unscaled time has passed. A disabled source does not play.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || !isActiveAndEnabled || !clip) return false;
                float length = clip.length;
                if (!loop && length > 0f && Time.unscaledTime - m_StartTime >= length) m_Playing = false;
                return m_Playing;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (!clip) return;
            m_Playing = true;
            m_StartTime = Time.unscaledTime;
        }

        public void Stop() => m_Playing = false;
    }

    public enum AudioType
    {
        MPEG = 13,
        OGGVORBIS = 14,
        WAV = 20
    }
}
