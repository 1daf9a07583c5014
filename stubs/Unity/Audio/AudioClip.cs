// Stand-in for Unity's AudioClip: a name and a length in seconds; no samples.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float m_Length;

        private AudioClip()
        {
        }

        public float length => m_Length;

        // The length is lengthSamples / frequency seconds; channels and stream change nothing here.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (frequency <= 0)
            {
                throw new ArgumentException("frequency must be greater than 0", nameof(frequency));
            }
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Length = (float)lengthSamples / frequency;
            return clip;
        }
    }
}
