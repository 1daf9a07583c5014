// Stand-in for Unity's GameObject: name, layer, activity and components, with Unity's life cycle.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_IsPrefab;
        private bool m_ActiveSelf = true;

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_IsPrefab = Host.TakePrefabFlag();
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            Host.Register(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform => (Transform)m_Components[0];

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return parent == null ? !m_IsPrefab : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            Host.ActivityChanged(this, wasActive);
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Serializer.Fill(component);
            if (activeInHierarchy)
            {
                Host.Wake(component);
            }
            return component;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_Components)
            {
                if (!component.m_Destroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
            {
                if (!component.m_Destroyed && component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in m_Components)
            {
                if (!component.m_Destroyed && component is T item)
                {
                    found.Add(item);
                }
            }
            return found.ToArray();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform current = transform; current != null; current = current.parent)
            {
                // Inactive objects on the way up are searched too, unlike Unity, whose
                // GetComponentInParent skips inactive GameObjects unless includeInactive is true.
                T found = current.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object, as Unity sends contacts and clicks.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in m_Components.ToArray())
            {
                // Only destroyed behaviours are skipped, so an inactive object still gets the
                // call, unlike Unity, which sends no messages to inactive GameObjects.
                if (component is MonoBehaviour behaviour && !behaviour.m_Destroyed)
                {
                    Host.Send(behaviour, methodName, value);
                }
            }
        }
    }
}
