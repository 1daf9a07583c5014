// Stand-in for Unity's SceneManager: loads nothing; keeps the name of the last scene asked for.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static string s_LastLoadedScene;

        static SceneManager()
        {
            Host.SceneReset += Reset;
        }

        // Host-only: the name given to the last LoadScene call (null before any, or after a scene reset).
        public static string LastLoadedScene => s_LastLoadedScene;

        public static void LoadScene(string sceneName)
        {
            s_LastLoadedScene = sceneName;
        }

        private static void Reset()
        {
            s_LastLoadedScene = null;
        }
    }
}
