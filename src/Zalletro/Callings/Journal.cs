/*
 * Keeps a name-to-object map for the scene. Awake loads the inspector's Records into it,
 * WriteRecord adds or overwrites entries at runtime, and RequestRecordPassport wraps a found
 * object in a new Passport.
 */
using System.Collections.Generic;
using Zalletro.Tools;
using Zalletro.Types;
using UnityEngine;

namespace Zalletro.Callings
{
    /// <summary>
    /// Журнал именованных объектов сцены.
    /// </summary>
    public class Journal : MonoBehaviour
    {
        [Header("Настройки:")]
        [Tooltip("Записи, заданные в сцене")]
        public JournalRecord[] Records;

        [Header("Закрытые:")]
        [Tooltip("Словарь записей (для быстрого доступа)")]
        private readonly Dictionary<string, GameObject> m_RecordsDict = new Dictionary<string, GameObject>();

        private void Awake()
        {
            DictExtensions.UpdateDictionary(m_RecordsDict, Records, n => n.Name, n => n.GameObject);
        }

        /// <summary>
        /// Listener for RecordEvent; a record of the same name is replaced.
        /// </summary>
        public void WriteRecord(string name, GameObject obj)
        {
            m_RecordsDict[name] = obj;
        }

        /// <summary>
        /// An unknown name is logged and gives null.
        /// </summary>
        public Passport RequestRecordPassport(string name)
        {
            if (!m_RecordsDict.TryGetValue(name, out GameObject obj))
            {
                Debug.Log($"[{gameObject.name}]: У меня нету записи {name}!");
                return null;
            }

            // Each request builds a fresh Passport. A name written with a null object still counts
            // as found, so the Passport is initialized with null.
            Passport passport = new Passport();
            passport.Initialization(obj);
            return passport;
        }
    }

    [System.Serializable]
    public class JournalRecord
    {
        [Tooltip("Имя записи")] public string Name;
        [Tooltip("Объект записи")] public GameObject GameObject;
    }
}
