/*
 * Inspector-value checks that log an error naming the sender and the field, then return false on
 * failure so callers can combine the results. CheckFields runs CheckNull over each public instance
 * field of reference type, found by reflection.
 */
using System.Reflection;
using UnityEngine;

namespace Zalletro.Tools
{
    public static class Validator
    {
        public static bool CheckRange(float value, float min, float max,
            string senderName, string fieldName)
        {
            // Both bounds are inclusive. A NaN value fails both comparisons and so passes.
            if (value < min || value > max)
            {
                Debug.LogError($"[{senderName}]: Значение '{fieldName}' ({value})" +
                    $" вышло за рамки [{min} .. {max}]!");
                return false;
            }
            return true;
        }

        public static bool CheckString(string value, string senderName, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                Debug.LogError($"[{senderName}]: Строка '{fieldName}' пустая или" +
                    " содержит только пробелы!");
                return false;
            }
            return true;
        }

        public static bool CheckNull<T>(T value, string senderName, string fieldName, Object contex)
        {
            // A destroyed UnityEngine.Object is not C# null but converts to false, so the first
            // test catches it; the second catches plain null for any type.
            if (value is Object obj && !obj || value == null)
            {
                Debug.LogError($"[{senderName}]: '{fieldName}' пустой!", contex);
                return false;
            }
            return true;
        }

        public static bool CheckFields(object target, string name,
                                                    Object contex)
        {
            if (target == null)
            {
                Debug.LogError($"[{name}]: Объект проверки пустой!");
                return false;
            }

            bool result = true;
            // Only public instance fields are read; properties and private serialized fields are
            // not checked.
            FieldInfo[] fields = target.GetType().GetFields(
                BindingFlags.Public | BindingFlags.Instance);

            foreach (FieldInfo field in fields)
                if (!field.FieldType.IsValueType)    // числовые не проверяем
                {
                    // Checking continues after a failure, so one call logs every missing
                    // reference.
                    if (!CheckNull(field.GetValue(target),
                        name, field.Name, contex))
                        result = false;
                }
            return result;
        }
    }
}
