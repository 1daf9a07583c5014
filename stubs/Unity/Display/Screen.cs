// Stand-in for Unity's Screen: no window; keeps the size and mode it is told, starting at 1920 x 1080, full-screen window.
namespace UnityEngine
{
    public static class Screen
    {
        private const int DisplayWidth = 1920;
        private const int DisplayHeight = 1080;
        private const uint DisplayRate = 60;

        private static int s_Width;
        private static int s_Height;
        private static FullScreenMode s_Mode;

        static Screen()
        {
            Host.SceneReset += Reset;
            Reset();
        }

        public static int width => s_Width;

        public static int height => s_Height;

        public static FullScreenMode fullScreenMode
        {
            get => s_Mode;
            set => s_Mode = value;
        }

        // The sizes the display offers, smallest first, all at 60 Hz.
        public static Resolution[] resolutions => new[]
        {
            MakeResolution(1280, 720),
            MakeResolution(1600, 900),
            MakeResolution(DisplayWidth, DisplayHeight)
        };

        // The display's own resolution, which SetResolution does not change.
        public static Resolution currentResolution => MakeResolution(DisplayWidth, DisplayHeight);

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            s_Width = width;
            s_Height = height;
            s_Mode = fullscreenMode;
        }

        private static Resolution MakeResolution(int width, int height)
        {
            return new Resolution
            {
                width = width,
                height = height,
                refreshRateRatio = new RefreshRate { numerator = DisplayRate, denominator = 1 }
            };
        }

        private static void Reset()
        {
            s_Width = DisplayWidth;
            s_Height = DisplayHeight;
            s_Mode = FullScreenMode.FullScreenWindow;
        }
    }
}
