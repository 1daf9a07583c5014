// Stand-in for the Input System's Pointer: no device; its position is what the host set.
namespace UnityEngine.InputSystem
{
    public class Pointer
    {
        private static Pointer s_Current;

        private readonly Vector2Control m_Position = new Vector2Control();

        static Pointer()
        {
            Host.SceneReset += Reset;
        }

        // Host-settable: null until the host sets one.
        public static Pointer current
        {
            get => s_Current;
            set => s_Current = value;
        }

        public Vector2Control position => m_Position;

        private static void Reset()
        {
            s_Current = null;
        }
    }
}
