// Stand-in for the Unity engine: UnityEngine.Audio mixer and mixer groups (parameters kept, no sound output).
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    // There is no mixer asset here: the host creates the mixer, with its "Master" group and any group paths
    // below it it names (e.g. new AudioMixer("Music", "Sound/Chat")). Exposed parameters exist once set.
    public class AudioMixer : Object
    {
        private readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
        private readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        public AudioMixer(params string[] groupPaths)
        {
            name = "AudioMixer";
            AddGroup("Master");
            foreach (var path in groupPaths)
            {
                var full = "Master";
                foreach (var part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
                {
                    if (full == "Master" && part == "Master") continue;
                    full += "/" + part;
                    if (m_Groups.Find(g => g.m_Path == full) == null) AddGroup(full);
                }
            }
        }

        private void AddGroup(string path)
        {
            var group = new AudioMixerGroup { m_Path = path };
            group.name = path.Substring(path.LastIndexOf('/') + 1);
            m_Groups.Add(group);
        }

        // A group matches when subPath names whole steps of its path: "Chat" and "Sound/Chat" find "Master/Sound/Chat".
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            var found = new List<AudioMixerGroup>();
            if (string.IsNullOrEmpty(subPath)) return found.ToArray();
            var key = "/" + subPath.Trim('/') + "/";
            foreach (var group in m_Groups)
                if (("/" + group.m_Path + "/").Contains(key, StringComparison.OrdinalIgnoreCase)) found.Add(group);
            return found.ToArray();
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
        internal string m_Path;

        internal AudioMixerGroup() { }
    }
}
