// Stand-in for Unity's Animator: plays no animation; keeps its trigger and bool parameters by hash.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly HashSet<int> m_Triggers = new HashSet<int>();
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();

        // A stable hash (32-bit FNV-1a of the name's characters): the same name always gives the same number.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name ?? string.Empty)
                {
                    hash ^= c;
                    hash *= 16777619;
                }
                return (int)hash;
            }
        }

        // A trigger stays set until ResetTrigger: no state machine consumes it here.
        public void SetTrigger(int id)
        {
            m_Triggers.Add(id);
        }

        public void ResetTrigger(int id)
        {
            m_Triggers.Remove(id);
        }

        // Host-only: whether the trigger is set.
        public bool GetTrigger(int id)
        {
            return m_Triggers.Contains(id);
        }

        public void SetBool(int id, bool value)
        {
            m_Bools[id] = value;
        }

        public bool GetBool(int id)
        {
            return m_Bools.TryGetValue(id, out bool value) && value;
        }
    }
}
