// Stand-in for Unity UI's Slider: keeps its value and raises onValueChanged when the value changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged => m_OnValueChanged;

        public float value
        {
            get => m_Value;
            set
            {
                if (m_Value == value)
                {
                    return;
                }
                m_Value = value;
                m_OnValueChanged?.Invoke(m_Value);
            }
        }
    }
}
