/*
 * Spawns prefabs by named rule. Awake indexes Rules by Name. MakeByRule looks a name up, checks
 * that the rule has a prefab and a spawn point, and instantiates the prefab there with no
 * rotation, under Parent when one is set.
 */
using System.Collections.Generic;
using Zalletro.Managers;
using Zalletro.Tools;
using UnityEngine;

namespace Zalletro.Emitters
{
    public class Maker : MonoBehaviour
    {
        [Tooltip("Правила генерации")]
        public GeretarionRule[] Rules;
                
        [Header("Закрытые:")]
        [Tooltip("Cловарь звуков (для быстрого доступа)")]
        private readonly Dictionary<string, GeretarionRule> m_RulesDict = new Dictionary<string, GeretarionRule>();
        
        private void Awake()
        {
            DictExtensions.UpdateDictionary(m_RulesDict, Rules, n => n.Name);
        }
        
        public void MakeByRule(string name)
        {
            // An unknown name is logged and ignored rather than thrown.
            if (!m_RulesDict.ContainsKey(name))
            {
                Debug.Log($"[{gameObject.name}]: У меня нету правила {name}!");
                return;
            }
            
            GeretarionRule rule =  m_RulesDict[name];

            // Prefub and Position are required; a missing Parent only means the copy is placed at
            // the scene root.
            if (rule.Prefub == null || rule.Position == null)
            {
                Debug.Log($"[{gameObject.name}]: Правило {name} с ошибкой!");
                return;
            }

            if (rule.Parent == null)
                Instantiate(rule.Prefub, rule.Position.position, Quaternion.identity);
            else
                Instantiate(rule.Prefub, rule.Position.position, Quaternion.identity, rule.Parent);
        }
    }

    [System.Serializable]
    public class GeretarionRule
    {
        [Tooltip("Имя правила")] public string Name;
        [Tooltip("Шаблон объекта")] public GameObject Prefub;
        /// <summary>
        /// Its world position is used as the spawn point; its rotation is not used.
        /// </summary>
        [Tooltip("Шаблон объекта")] public Transform Position;
        [Tooltip("Шаблон объекта")] public Transform Parent;
    }
}
