/*
 * Coroutine helpers built on shared WaitForSeconds objects. For returns one cached instance per
 * exact delay value. The DeferredEvent coroutines wait on that instance and then invoke their
 * callbacks, so they only run when started with StartCoroutine.
 */
using System;                               // delegate
using System.Collections;                   // Enumerator
using System.Collections.Generic;           // Dictionary
using UnityEngine;                          // WaitForSeconds
using UnityEngine.Events;                   // UnityEvent

namespace Zalletro.Tools
{
    public static class Timer
    {
        /// <summary>
        /// Keyed by the exact float value; each distinct delay adds an entry that is never removed.
        /// </summary>
        private static readonly Dictionary<float, WaitForSeconds> m_TimeIntervals = new();

        /// <summary> Быстро записать в Dictionary </summary>
        public static WaitForSeconds For(float seconds)
        {
            if (!m_TimeIntervals.TryGetValue(seconds, out var wait))
            {
                wait = new(seconds);
                m_TimeIntervals.Add(seconds, wait);
            }
            return wait;
        }

        /// <summary> Отложить событие </summary>
        public static IEnumerator DeferredEvent(float delay, Action onBack)
        {
            yield return For(delay);
            onBack?.Invoke();
        }

        /// <summary> Отложить событие </summary>
        public static IEnumerator DeferredEvent(UnityEvent onTime, float delay, Action onBack)
        {
            yield return For(delay);
            // The UnityEvent fires before the plain callback, and either may be null.
            onTime?.Invoke();
            onBack?.Invoke();
        }
    }
}
