// Stand-in for Unity's LayerMask: a bit mask of layers that converts to and from int.
namespace UnityEngine
{
    public struct LayerMask
    {
        private int m_Mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int mask)
        {
            LayerMask result = default;
            result.m_Mask = mask;
            return result;
        }
    }
}
