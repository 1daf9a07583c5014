// Stand-in for the Input System's PlayerInput: its actions answer by name with what the host gave them.
namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        // Runtime only: a copy made by Instantiate gets its own actions.
        private InputActionAsset m_Actions;

        public InputActionAsset actions
        {
            get
            {
                if (m_Actions == null)
                {
                    m_Actions = new InputActionAsset();
                }
                return m_Actions;
            }
        }
    }
}
