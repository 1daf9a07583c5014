// Stand-in for Unity's UnityEvent classes: a list of runtime listeners that Invoke calls in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        // Runtime listeners only: not serialized, so a copy made by Instantiate starts without them.
        private List<UnityAction> m_Listeners;

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call)
        {
            if (call == null)
            {
                throw new ArgumentNullException(nameof(call));
            }
            if (m_Listeners == null)
            {
                m_Listeners = new List<UnityAction>();
            }
            m_Listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            if (m_Listeners != null)
            {
                m_Listeners.Remove(call);
            }
        }

        public void Invoke()
        {
            if (m_Listeners == null || m_Listeners.Count == 0)
            {
                return;
            }
            // A listener may add or remove listeners while it runs; this call serves those present at its start.
            UnityAction[] calls = m_Listeners.ToArray();
            foreach (UnityAction listener in calls)
            {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        // Runtime listeners only: not serialized, so a copy made by Instantiate starts without them.
        private List<UnityAction<T0>> m_Listeners;

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0> call)
        {
            if (call == null)
            {
                throw new ArgumentNullException(nameof(call));
            }
            if (m_Listeners == null)
            {
                m_Listeners = new List<UnityAction<T0>>();
            }
            m_Listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            if (m_Listeners != null)
            {
                m_Listeners.Remove(call);
            }
        }

        public void Invoke(T0 arg0)
        {
            if (m_Listeners == null || m_Listeners.Count == 0)
            {
                return;
            }
            // A listener may add or remove listeners while it runs; this call serves those present at its start.
            UnityAction<T0>[] calls = m_Listeners.ToArray();
            foreach (UnityAction<T0> listener in calls)
            {
                listener(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1>
    {
        // Runtime listeners only: not serialized, so a copy made by Instantiate starts without them.
        private List<UnityAction<T0, T1>> m_Listeners;

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0, T1> call)
        {
            if (call == null)
            {
                throw new ArgumentNullException(nameof(call));
            }
            if (m_Listeners == null)
            {
                m_Listeners = new List<UnityAction<T0, T1>>();
            }
            m_Listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            if (m_Listeners != null)
            {
                m_Listeners.Remove(call);
            }
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            if (m_Listeners == null || m_Listeners.Count == 0)
            {
                return;
            }
            // A listener may add or remove listeners while it runs; this call serves those present at its start.
            UnityAction<T0, T1>[] calls = m_Listeners.ToArray();
            foreach (UnityAction<T0, T1> listener in calls)
            {
                listener(arg0, arg1);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2>
    {
        // Runtime listeners only: not serialized, so a copy made by Instantiate starts without them.
        private List<UnityAction<T0, T1, T2>> m_Listeners;

        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0, T1, T2> call)
        {
            if (call == null)
            {
                throw new ArgumentNullException(nameof(call));
            }
            if (m_Listeners == null)
            {
                m_Listeners = new List<UnityAction<T0, T1, T2>>();
            }
            m_Listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0, T1, T2> call)
        {
            if (m_Listeners != null)
            {
                m_Listeners.Remove(call);
            }
        }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            if (m_Listeners == null || m_Listeners.Count == 0)
            {
                return;
            }
            // A listener may add or remove listeners while it runs; this call serves those present at its start.
            UnityAction<T0, T1, T2>[] calls = m_Listeners.ToArray();
            foreach (UnityAction<T0, T1, T2> listener in calls)
            {
                listener(arg0, arg1, arg2);
            }
        }
    }
}
