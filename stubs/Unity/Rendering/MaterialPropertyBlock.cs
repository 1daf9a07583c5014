// Stand-in for Unity's MaterialPropertyBlock: keeps the colours it is given by property name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        // A colour never set reads as default(Color), all zeros.
        public Color GetColor(string name)
        {
            return m_Colors.TryGetValue(name, out Color value) ? value : default(Color);
        }

        internal void CopyFrom(MaterialPropertyBlock source)
        {
            m_Colors.Clear();
            if (source == null)
            {
                return;
            }
            foreach (KeyValuePair<string, Color> pair in source.m_Colors)
            {
                m_Colors[pair.Key] = pair.Value;
            }
        }
    }
}
