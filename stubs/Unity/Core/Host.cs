// Stand-in for the part of the Unity engine that runs a scene: the life cycle of its objects and one frame at a time.
// Host-only: a test or the example plays Unity's part through Reset, Prefab, Frame and Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        private class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Rate;
        }

        private static readonly List<GameObject> m_Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> m_PendingStarts = new List<MonoBehaviour>();
        private static readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> m_Invokes = new List<InvokeEntry>();
        private static readonly List<(Object obj, float time)> m_Destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> m_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static float m_FixedTime;
        private static bool m_NextIsPrefab;

        internal static event Action FrameEnded;
        internal static event Action SceneReset;

        /// <summary>Every live scene object (not prefabs, not destroyed), active or not.</summary>
        internal static IEnumerable<GameObject> SceneObjects => m_Objects.Where(o => !o.m_Destroyed && !IsPrefab(o)).ToArray();

        /// <summary>Starts a fresh scene: forgets every object, timer and coroutine, and sets time and Random back.</summary>
        public static void Reset()
        {
            foreach (GameObject go in m_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component component in go.m_Components)
                {
                    component.m_Destroyed = true;
                }
            }
            m_Objects.Clear();
            m_PendingStarts.Clear();
            m_Coroutines.Clear();
            m_Invokes.Clear();
            m_Destroys.Clear();
            m_FixedTime = 0f;
            Time.time = 0f;
            Time.frameCount = 0;
            Time.deltaTime = 1f / 60f;
            Time.fixedDeltaTime = 0.02f;
            Random.InitState(0);
            Application.Reset();
            SceneReset?.Invoke();
        }

        /// <summary>Makes an object outside the scene, as a prefab asset: it gets no messages; its copies are scene objects.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            m_NextIsPrefab = true;
            return new GameObject(name, components);
        }

        /// <summary>Runs one frame: FixedUpdate steps, Update, invokes, coroutines, LateUpdate, then the frame's destroys.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.frameCount++;
            Time.time += deltaTime;
            RunStarts();
            // Every fixed step that the frame's time reaches runs here with no upper limit,
            // whereas Unity caps the catch-up through Time.maximumDeltaTime. For example, after
            // Reset, Frame(1f) with fixedDeltaTime 0.02 gives 50 FixedUpdate calls in one frame,
            // and the 1e-5 margin keeps float drift from dropping the last one.
            while (m_FixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                m_FixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
            }
            Time.deltaTime = deltaTime;
            RunStarts();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines();
            RunStarts();
            Broadcast("LateUpdate");
            RunDestroys();
            FrameEnded?.Invoke();
        }

        /// <summary>Runs frames until the given seconds have passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.time + seconds - deltaTime * 0.5f;
            while (Time.time < end)
            {
                Frame(deltaTime);
            }
        }

        internal static bool TakePrefabFlag()
        {
            bool flag = m_NextIsPrefab;
            m_NextIsPrefab = false;
            return flag;
        }

        internal static void Register(GameObject go)
        {
            m_Objects.Add(go);
        }

        private static bool IsPrefab(GameObject go)
        {
            Transform root = go.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            return root.gameObject.m_IsPrefab;
        }

        // LIFE CYCLE ====================================================

        internal static void Wake(Component component)
        {
            if (!(component is MonoBehaviour behaviour) || behaviour.m_Destroyed)
            {
                return;
            }
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Send(behaviour, "Awake");
            }
            Enable(behaviour);
        }

        private static void Enable(MonoBehaviour behaviour)
        {
            if (!behaviour.m_EnableSent && behaviour.isActiveAndEnabled)
            {
                behaviour.m_EnableSent = true;
                Send(behaviour, "OnEnable");
                if (!behaviour.m_Started)
                {
                    m_PendingStarts.Add(behaviour);
                }
            }
        }

        private static void Disable(MonoBehaviour behaviour)
        {
            if (behaviour.m_EnableSent)
            {
                behaviour.m_EnableSent = false;
                Send(behaviour, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour component)
        {
            if (component is MonoBehaviour behaviour && behaviour.m_Awoken)
            {
                if (behaviour.enabled)
                {
                    Enable(behaviour);
                }
                else
                {
                    Disable(behaviour);
                }
            }
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (!wasActive && isActive)
            {
                Activate(go.transform);
            }
            else if (wasActive && !isActive)
            {
                Deactivate(go.transform);
            }
        }

        private static void Activate(Transform transform)
        {
            if (!transform.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in transform.gameObject.m_Components.ToArray())
            {
                Wake(component);
            }
            foreach (Transform child in transform.m_Children.ToArray())
            {
                Activate(child);
            }
        }

        private static void Deactivate(Transform transform, bool root = true)
        {
            if (!root && !transform.gameObject.activeSelf)
            {
                return;
            }
            foreach (Component component in transform.gameObject.m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    Disable(behaviour);
                    StopCoroutines(behaviour);
                }
            }
            foreach (Transform child in transform.m_Children.ToArray())
            {
                Deactivate(child, false);
            }
        }

        private static void RunStarts()
        {
            while (m_PendingStarts.Count > 0)
            {
                MonoBehaviour[] pending = m_PendingStarts.ToArray();
                m_PendingStarts.Clear();
                foreach (MonoBehaviour behaviour in pending)
                {
                    if (!behaviour.m_Started && behaviour.isActiveAndEnabled)
                    {
                        behaviour.m_Started = true;
                        Send(behaviour, "Start");
                    }
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (GameObject go in m_Objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.m_Components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && behaviour.m_Started && behaviour.isActiveAndEnabled)
                    {
                        Send(behaviour, message);
                    }
                }
            }
        }

        // MESSAGES ======================================================

        /// <summary>Finds the method by name on the most derived class that declares it, private ones too, and calls it.</summary>
        internal static void Send(MonoBehaviour behaviour, string message, object value = null)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (m_Methods.TryGetValue((type, name), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type current = type; found == null && current != null && current != typeof(MonoBehaviour); current = current.BaseType)
            {
                found = current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            m_Methods[(type, name)] = found;
            return found;
        }

        // COROUTINES AND INVOKES ========================================

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            m_Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            try
            {
                if (coroutine.m_Routine.MoveNext())
                {
                    coroutine.m_Wait = coroutine.m_Routine.Current;
                    coroutine.m_YieldFrame = Time.frameCount;
                    if (coroutine.m_Wait is WaitForSeconds wait)
                    {
                        coroutine.m_ResumeTime = Time.time + wait.m_Seconds;
                    }
                }
                else
                {
                    coroutine.m_Done = true;
                }
            }
            catch (Exception exception)
            {
                coroutine.m_Done = true;
                Debug.LogException(exception);
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in m_Coroutines.ToArray())
            {
                if (coroutine.m_Done)
                {
                    continue;
                }
                if (coroutine.m_Owner.m_Destroyed || !coroutine.m_Owner.gameObject.activeInHierarchy)
                {
                    coroutine.m_Done = true;
                    continue;
                }
                bool ready;
                if (coroutine.m_Wait is Coroutine inner)
                {
                    ready = inner.m_Done;
                }
                else
                {
                    // Any yielded value other than a Coroutine or WaitForSeconds, null included,
                    // counts here as a one-frame wait, whereas Unity runs a yielded IEnumerator as
                    // a nested coroutine before resuming.
                    ready = Time.frameCount > coroutine.m_YieldFrame
                        && (!(coroutine.m_Wait is WaitForSeconds) || Time.time >= coroutine.m_ResumeTime - 1e-5f);
                }
                if (ready)
                {
                    Step(coroutine);
                }
            }
            m_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in m_Coroutines)
            {
                if (coroutine.m_Owner == (object)owner)
                {
                    coroutine.m_Done = true;
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            m_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            m_Invokes.RemoveAll(e => e.Owner == (object)owner && (method == null || e.Method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in m_Invokes.ToArray())
            {
                if (entry.Owner.m_Destroyed)
                {
                    m_Invokes.Remove(entry);
                    continue;
                }
                if (Time.time < entry.Time - 1e-5f || !entry.Owner.gameObject.activeInHierarchy || !m_Invokes.Contains(entry))
                {
                    continue;
                }
                if (entry.Rate > 0f)
                {
                    entry.Time += entry.Rate;
                }
                else
                {
                    m_Invokes.Remove(entry);
                }
                // A method name that the owner's class doesn't declare is dropped silently, unlike
                // Unity, which logs an error when an Invoke target can't be called.
                Send(entry.Owner, entry.Method);
            }
        }

        // DESTROY =======================================================

        internal static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null))
            {
                m_Destroys.Add((obj, Time.time + t));
            }
        }

        private static void RunDestroys()
        {
            foreach ((Object obj, float time) entry in m_Destroys.ToArray())
            {
                if (Time.time >= entry.time - 1e-5f)
                {
                    m_Destroys.Remove(entry);
                    DestroyNow(entry.obj);
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go.transform);
                }
                go.transform.Detach();
                DestroyTree(go.transform);
            }
            else if (obj is Component component && !(obj is Transform))
            {
                DestroyComponent(component);
                component.gameObject.m_Components.Remove(component);
            }
        }

        private static void DestroyTree(Transform transform)
        {
            foreach (Transform child in transform.m_Children.ToArray())
            {
                DestroyTree(child);
            }
            foreach (Component component in transform.gameObject.m_Components.ToArray())
            {
                DestroyComponent(component);
            }
            transform.gameObject.m_Destroyed = true;
            m_Objects.Remove(transform.gameObject);
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                Disable(behaviour);
                if (behaviour.m_Awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
                StopCoroutines(behaviour);
                CancelInvoke(behaviour, null);
            }
            component.m_Destroyed = true;
        }

        // INSTANTIATE ===================================================

        internal static Object Clone(Object original, Transform parent, bool hasParent, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is GameObject go ? go : ((Component)original).gameObject;
            Dictionary<Object, Object> remap = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source.transform, remap).gameObject;
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in remap)
            {
                if (pair.Key is Component component)
                {
                    Serializer.Copy(component, pair.Value, remap);
                }
            }
            Transform transform = copy.transform;
            if (!hasParent && position == null)
            {
                transform.localPosition = source.transform.position;
                transform.localRotation = source.transform.rotation;
            }
            if (hasParent && parent != null)
            {
                parent.AttachChild(transform);
            }
            if (position != null)
            {
                transform.position = position.Value;
                transform.rotation = rotation.Value;
            }
            copy.m_IsPrefab = false;
            if (copy.activeInHierarchy)
            {
                Activate(transform);
            }
            return remap[original];
        }

        private static Transform CloneTree(Transform source, Dictionary<Object, Object> remap)
        {
            GameObject from = source.gameObject;
            m_NextIsPrefab = true;
            GameObject to = new GameObject(from.name, source is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            to.layer = from.layer;
            if (!from.activeSelf)
            {
                to.SetActive(false);
            }
            remap[from] = to;
            remap[source] = to.transform;
            foreach (Component component in from.m_Components)
            {
                if (component is Transform || component.m_Destroyed)
                {
                    continue;
                }
                Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                to.Attach(clone);
                remap[component] = clone;
            }
            foreach (Transform child in source.m_Children)
            {
                Transform childCopy = CloneTree(child, remap);
                childCopy.gameObject.m_IsPrefab = false;
                to.transform.AttachChild(childCopy);
            }
            return to.transform;
        }
    }
}
