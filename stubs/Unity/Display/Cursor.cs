// Stand-in for Unity's Cursor: shows nothing; keeps the last cursor texture it is given.
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        private static Texture2D s_Texture;

        static Cursor()
        {
            Host.SceneReset += Reset;
        }

        // Host-only: the texture of the last SetCursor call (null before any, or after a scene reset).
        public static Texture2D CurrentTexture => s_Texture;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            s_Texture = texture;
        }

        private static void Reset()
        {
            s_Texture = null;
        }
    }
}
