// Stand-in for Unity's SpriteRenderer: draws nothing; keeps whether the sprite is flipped.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        [SerializeField] private bool m_FlipX;

        public bool flipX
        {
            get => m_FlipX;
            set => m_FlipX = value;
        }
    }
}
