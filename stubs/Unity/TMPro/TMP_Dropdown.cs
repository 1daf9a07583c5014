// Stand-in for TextMeshPro's TMP_Dropdown: keeps its options and value, raising onValueChanged when the value changes; draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_Dropdown : MonoBehaviour
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get => m_Text;
                set => m_Text = value;
            }
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options => m_Options;

        public DropdownEvent onValueChanged => m_OnValueChanged;

        // The value is kept within the options (0 when there are none); a change raises onValueChanged.
        public int value
        {
            get => m_Value;
            set
            {
                int last = m_Options.Count - 1;
                int index = value < 0 ? 0 : (value > last ? Math.Max(last, 0) : value);
                if (index == m_Value)
                {
                    return;
                }
                m_Value = index;
                RefreshShownValue();
                m_OnValueChanged?.Invoke(m_Value);
            }
        }

        // Empties the options and puts the value back to 0 without raising onValueChanged.
        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                m_Options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        // There is no caption to redraw in the stand-in.
        public void RefreshShownValue()
        {
        }
    }
}
