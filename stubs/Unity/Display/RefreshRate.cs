// Stand-in for Unity's RefreshRate: a refresh rate as a ratio, in hertz.
namespace UnityEngine
{
    public struct RefreshRate
    {
        public uint numerator;
        public uint denominator;

        public double value => denominator == 0 ? 0.0 : (double)numerator / denominator;
    }
}
