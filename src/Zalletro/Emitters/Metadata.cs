/*
 * Gives an object a set of tag hashes baked in Awake from path-like metatags, and answers whether
 * it shares any hash with a filter set.
 */
using System.Collections.Generic;
using Zalletro.Tools;
using UnityEngine;

namespace Zalletro.Emitters
{
    public class Metadata : MonoBehaviour
    {
        [Header("Закрытые:")]
        [Tooltip("Запечённые хеши метатегов")]
        private readonly HashSet<long> m_Hashes = new HashSet<long>();
                
        [Tooltip("Список метатегов, например 'Target/Lived/Player'")]
        [SerializeField] private string[] Metatags;

        private void Awake()
        {
            foreach (var metatag in Metatags)
                m_Hashes.UnionWith(Hasher.BakePath(metatag));
        }
        
        public bool MatchesAny(HashSet<long> filterHashes)
        {
            // True when at least one hash is common; an empty filter never matches.
            return m_Hashes.Overlaps(filterHashes);
        }
    }
}
