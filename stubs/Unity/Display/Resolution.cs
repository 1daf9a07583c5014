// Stand-in for Unity's Resolution: a width, a height and a refresh rate.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public RefreshRate refreshRateRatio { get; set; }
    }
}
