// Stand-in for Unity's AudioMixer: keeps the floats it is given by name; no audio output.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public AudioMixer()
        {
        }

        public bool SetFloat(string name, float value)
        {
            m_Floats[name] = value;
            return true;
        }

        // Host-readable: false, and 0, for a name never set.
        public bool GetFloat(string name, out float value)
        {
            return m_Floats.TryGetValue(name, out value);
        }
    }
}
