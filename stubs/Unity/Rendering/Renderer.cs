// Stand-in for Unity's Renderer: draws nothing; keeps a copy of the property block it is given.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private readonly MaterialPropertyBlock m_Properties = new MaterialPropertyBlock();

        // Copies the renderer's properties into the given block, replacing what it held.
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null)
            {
                throw new ArgumentNullException(nameof(properties));
            }
            properties.CopyFrom(m_Properties);
        }

        // Copies the given block into the renderer; null clears the renderer's properties.
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_Properties.CopyFrom(properties);
        }
    }
}
