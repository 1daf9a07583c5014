// Stand-in for Unity's Canvas: draws nothing; keeps its scale factor.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private float m_ScaleFactor = 1f;

        public float scaleFactor
        {
            get => m_ScaleFactor;
            set => m_ScaleFactor = value;
        }
    }
}
