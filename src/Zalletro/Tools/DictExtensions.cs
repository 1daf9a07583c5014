/*
 * Extension methods that rebuild a dictionary in place from a sequence. The plain form keeps one
 * value per key, while the group form collects every value under its key in a list. The shorter
 * overloads use each item as its own value. Each call clears the dictionary first, so the result
 * reflects only the given source.
 */
using System;
using System.Collections.Generic;
using Zalletro.Types;
using UnityEngine;

namespace Zalletro.Tools
{
    public static class DictExtensions
    {
        public static void UpdateDictionary<TSource, TKey, TValue>(
            this Dictionary<TKey, TValue> dict,
            IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector,
            Func<TSource, TValue> valueSelector)
        {
            // A null source or dictionary returns before Clear, which leaves the existing entries
            // untouched.
            if (source == null || dict == null) return;
            dict.Clear();
            foreach (var item in source)
            {
                if (item == null) continue;

                var key = keySelector(item);
                var value = valueSelector(item);

                // Null items and null keys are skipped, and on a repeated key the first item wins:
                // items a(k1), b(k1), c(k2) give {k1: a, k2: c}.
                if (key != null && !dict.ContainsKey(key))
                {
                    dict.Add(key, value);
                }
            }
        }

        public static void UpdateDictionary<TSource, TKey>(
            this Dictionary<TKey, TSource> dict,
            IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector)
        {
            UpdateDictionary(dict, source, keySelector, item => item);
        }

        public static void UpdateGroupDictionary<TSource, TKey, TValue>(
            this Dictionary<TKey, List<TValue>> dict,
            IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector,
            Func<TSource, TValue> valueSelector)
        {
            if (source == null || dict == null) return;
            dict.Clear();
            foreach (var item in source)
            {
                if (item == null) continue;

                var key = keySelector(item);
                var value = valueSelector(item);

                // Values keep source order within each list, so the same items give {k1: [a, b],
                // k2: [c]}.
                if (key != null)
                {
                    // TryGetValue - быстрая проверка и получение в одном методе
                    if (!dict.TryGetValue(key, out var list))
                    {
                        list = new List<TValue>();
                        dict[key] = list; // Добавляем новый список
                    }
                    list.Add(value);
                }
            }
        }

        public static void UpdateGroupDictionary<TSource, TKey>(
            this Dictionary<TKey, List<TSource>> dict,
            IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector)
        {
            UpdateGroupDictionary(dict, source, keySelector, item => item);
        }
    }
}
