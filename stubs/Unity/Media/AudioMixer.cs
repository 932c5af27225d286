// Stand-in for the Unity engine: UnityEngine.Audio mixer and mixer groups (parameters kept, no sound output).
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    // There is no mixer asset here: the host creates the mixer, which holds only its "Master" group.
    // Exposed parameters exist once set.
    public class AudioMixer : Object
    {
        private readonly AudioMixerGroup m_Master = new AudioMixerGroup { name = "Master" };
        private readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        public AudioMixer()
        {
            name = "AudioMixer";
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return string.Equals(subPath?.Trim('/'), "Master", StringComparison.OrdinalIgnoreCase) ? new[] { m_Master } : new AudioMixerGroup[0];
        }

        public bool SetFloat(string name, float value)
        {
            if (string.IsNullOrEmpty(name)) return false;
            m_Parameters[name] = value;
            return true;
        }

        // False, and 0, for a parameter that was never set.
        public bool GetFloat(string name, out float value)
        {
            if (name != null && m_Parameters.TryGetValue(name, out value)) return true;
            value = 0f;
            return false;
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup() { }
    }
}
