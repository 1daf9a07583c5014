// Stand-in for the Input System's InputActionAsset: answers actions by name, making each on first ask.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset
    {
        private readonly Dictionary<string, InputAction> m_Actions = new Dictionary<string, InputAction>(StringComparer.OrdinalIgnoreCase);

        internal InputActionAsset()
        {
        }

        // Names match without regard to case, as in the Input System.
        public InputAction this[string actionNameOrId]
        {
            get
            {
                if (!m_Actions.TryGetValue(actionNameOrId, out InputAction action))
                {
                    action = new InputAction();
                    m_Actions[actionNameOrId] = action;
                }
                return action;
            }
        }
    }
}
