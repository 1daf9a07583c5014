// Stand-in for TextMeshPro's TMP_Text: draws nothing; keeps its text. Concrete, so a host adds it directly.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        [SerializeField] private string m_Text = string.Empty;

        public string text
        {
            get => m_Text;
            set => m_Text = value;
        }
    }
}
