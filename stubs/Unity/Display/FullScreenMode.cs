// Stand-in for Unity's FullScreenMode: the window modes that Screen keeps.
namespace UnityEngine
{
    public enum FullScreenMode
    {
        FullScreenWindow = 1,
        Windowed = 3
    }
}
