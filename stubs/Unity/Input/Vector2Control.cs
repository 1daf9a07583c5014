// Stand-in for the Input System's Vector2Control: a control whose value is what the host set.
namespace UnityEngine.InputSystem
{
    public class Vector2Control
    {
        private Vector2 m_Value;

        internal Vector2Control()
        {
        }

        public Vector2 ReadValue()
        {
            return m_Value;
        }

        // Host-only: the value that ReadValue gives until it is changed.
        public void SetValue(Vector2 value)
        {
            m_Value = value;
        }
    }
}
