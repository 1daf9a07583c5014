// Stand-in for Unity's EventSystem: sends no UI events; it is the current one once enabled, and answers whether the pointer is over UI as the host set.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem s_Current;

        private bool m_PointerOverGameObject;

        static EventSystem()
        {
            Host.SceneReset += Reset;
        }

        public static EventSystem current
        {
            get => s_Current;
            set => s_Current = value;
        }

        // Host-only: what IsPointerOverGameObject answers.
        public bool PointerOverGameObject
        {
            get => m_PointerOverGameObject;
            set => m_PointerOverGameObject = value;
        }

        public bool IsPointerOverGameObject()
        {
            return m_PointerOverGameObject;
        }

        private void OnEnable()
        {
            s_Current = this;
        }

        private void OnDisable()
        {
            if (ReferenceEquals(s_Current, this))
            {
                s_Current = null;
            }
        }

        private static void Reset()
        {
            s_Current = null;
        }
    }
}
