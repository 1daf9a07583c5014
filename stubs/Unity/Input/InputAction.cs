// Stand-in for the Input System's InputAction: holds the value and the press that the host gave it; no devices.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        // Actions pressed since the last frame ended; their presses are cleared when a frame ends.
        private static readonly List<InputAction> s_Pressed = new List<InputAction>();

        private object m_Value;
        private bool m_PressedThisFrame;
        private bool m_Held;

        static InputAction()
        {
            Host.FrameEnded += ClearPresses;
            Host.SceneReset += ClearPresses;
        }

        internal InputAction()
        {
        }

        // The value the host gave; default(TValue) when none was given or it is of another type.
        public TValue ReadValue<TValue>() where TValue : struct
        {
            return m_Value is TValue value ? value : default(TValue);
        }

        public bool WasPressedThisFrame()
        {
            return m_PressedThisFrame;
        }

        // True while held, and during the frame of a press.
        public bool IsPressed()
        {
            return m_Held || m_PressedThisFrame;
        }

        // Host-only: the value that ReadValue gives until it is changed.
        public void SetValue<TValue>(TValue value) where TValue : struct
        {
            m_Value = value;
        }

        // Host-only: a press for the next frame that runs (cleared when that frame ends).
        public void Press()
        {
            if (!m_PressedThisFrame)
            {
                m_PressedThisFrame = true;
                s_Pressed.Add(this);
            }
        }

        // Host-only: holds the button down (true) or lets it go (false); IsPressed follows.
        public void Hold(bool held)
        {
            m_Held = held;
        }

        private static void ClearPresses()
        {
            foreach (InputAction action in s_Pressed)
            {
                action.m_PressedThisFrame = false;
            }
            s_Pressed.Clear();
        }
    }
}
