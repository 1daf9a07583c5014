// Stand-in for Unity's QualitySettings: keeps the vSync count it is told (0 at the start of a scene).
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int s_VSyncCount;

        static QualitySettings()
        {
            Host.SceneReset += Reset;
        }

        public static int vSyncCount
        {
            get => s_VSyncCount;
            set => s_VSyncCount = value;
        }

        private static void Reset()
        {
            s_VSyncCount = 0;
        }
    }
}
