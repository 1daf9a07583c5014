// Stand-in for Unity UI's Image: draws nothing; keeps its sprite.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }
    }
}
