// Stand-in for Unity's serializer: fills serialized fields as a loaded scene leaves them, and copies them for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Nesting stops after 7 levels here, while Unity's serializer goes down 10 levels.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Dictionary<Type, FieldInfo[]> m_Fields = new Dictionary<Type, FieldInfo[]>();

        private static FieldInfo[] SerializedFields(Type type)
        {
            if (m_Fields.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized)
                    {
                        continue;
                    }
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    if (IsSerializable(field.FieldType))
                    {
                        fields.Add(field);
                    }
                }
            }
            cached = fields.ToArray();
            m_Fields[type] = cached;
            return cached;
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsElement(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsElement(type.GetGenericArguments()[0]);
            }
            return IsSerializableClass(type) || (type.IsValueType && (type.Namespace == "UnityEngine" || type.IsSerializable) && !IsSystem(type));
        }

        private static bool IsElement(Type type)
        {
            return !type.IsArray && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(type);
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.IsSerializable && !IsSystem(type)
                && !typeof(Delegate).IsAssignableFrom(type) && !typeof(Object).IsAssignableFrom(type);
        }

        private static bool IsSystem(Type type)
        {
            return type.Namespace != null && type.Namespace.StartsWith("System");
        }

        /// <summary>Gives every null serialized field an empty array, list, string or a new instance of its class.</summary>
        public static void Fill(object target, int depth = 0)
        {
            if (depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                object value = field.GetValue(target);
                if (value == null)
                {
                    if (type == typeof(string))
                    {
                        value = "";
                    }
                    else if (type.IsArray)
                    {
                        value = Array.CreateInstance(type.GetElementType(), 0);
                    }
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        value = Activator.CreateInstance(type);
                    }
                    else if (IsSerializableClass(type) && depth < MaxDepth)
                    {
                        value = Activator.CreateInstance(type, true);
                    }
                    field.SetValue(target, value);
                }
                if (value != null && IsSerializableClass(type))
                {
                    Fill(value, depth + 1);
                }
                else if (value is IList list && IsSerializableClass(ElementType(type)))
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null && depth < MaxDepth)
                        {
                            list[i] = Activator.CreateInstance(ElementType(type), true);
                        }
                        if (list[i] != null)
                        {
                            Fill(list[i], depth + 1);
                        }
                    }
                }
            }
        }

        private static Type ElementType(Type type)
        {
            return type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
        }

        /// <summary>Copies the serialized fields of source into target; references into the copied hierarchy point at the copies.</summary>
        public static void Copy(object source, object target, Dictionary<Object, Object> remap)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, remap));
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> remap)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                return remap.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (value is Array array)
            {
                Type element = type.GetElementType();
                Array result = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(CopyValue(array.GetValue(i), element, remap), i);
                }
                return result;
            }
            if (value is IList list)
            {
                Type element = type.GetGenericArguments()[0];
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    result.Add(CopyValue(item, element, remap));
                }
                return result;
            }
            if (IsSerializableClass(value.GetType()))
            {
                object result = Activator.CreateInstance(value.GetType(), true);
                Copy(value, result, remap);
                return result;
            }
            // A struct value is returned as it is, so an Object reference inside a serialized
            // struct keeps pointing at the source's object, whereas Unity's Instantiate points
            // such references at the copies too.
            return value;
        }
    }
}
