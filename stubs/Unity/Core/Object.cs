// Stand-in for Unity's Object: a destroyed object equals null, as the game's checks expect.
namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        private string m_Name = "";

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Host.Destroy(obj, t);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Host.Clone(original, parent, true, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Host.Clone(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Host.Clone(original, parent, true, position, rotation);
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public override bool Equals(object other)
        {
            if (other is Object obj)
            {
                return this == obj;
            }
            return other == null && m_Destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // This gives the short type name, as in "Cube (GameObject)", while Unity prints the
            // namespace-qualified type, as in "Cube (UnityEngine.GameObject)".
            return $"{name} ({GetType().Name})";
        }
    }
}
