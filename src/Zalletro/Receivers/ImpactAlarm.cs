/*
 * Turns physics collisions on this body into an impact strength from 0 to 1 and passes it to
 * ListeningImpact.EventFind with its paramFind. Each time the component is enabled, the alarm
 * stays muted for half a second and then returns to the On value captured in Awake. Disabling also
 * restores that value.
 */
using Zalletro.Types;
using Zalletro.World;
using Zalletro.World.Logics;
using UnityEngine;

namespace Zalletro.Receivers
{
    [RequireComponent(typeof(Rigidbody))]
    public class ImpactAlarm : MonoBehaviour
    {
        [Header("Настройки:")]
        [Tooltip("Активность")]
        public bool On;
        [Tooltip("Активность на момент создания")]
        private bool m_BaseOn;
        [Tooltip("Скорость минимального удара (меньше не учитывается)")]
        [SerializeField] private float minVelocity = 0.3f;
        [Tooltip("Скорость максимального удара")]
        [SerializeField] private float maxVelocity = 8f;
        [Tooltip("Заведённые касания")]
        public ImpactAlert ListeningImpact;



        // BASE ===========================================================

        void Awake()
        {
            // Captures the inspector value once, so later runtime changes to On do not alter what
            // enable and disable restore.
            m_BaseOn = On;
        }

        void OnDisable()
        {
            On = m_BaseOn;
        }

        void OnEnable()
        {
            On = false;
            // If the component is disabled before 0.5 s pass, Unity stops this coroutine and
            // OnDisable restores the value instead.
            StartCoroutine(Tools.Timer.DeferredEvent(0.5f, () =>
            {
                On = m_BaseOn;
            }));
        }

        // LOGIC ==========================================================

        private void OnCollisionEnter(Collision collision)
        {
            if (!On) return;

            var power = collision.relativeVelocity.magnitude;

            if (power < minVelocity) return; // Слабое касание? Зачем вылезал?)

            // Example: a hit at 4 m/s with maxVelocity 8 gives 0.5, and any hit at 8 or faster
            // gives 1.
            float dmg = Mathf.Clamp01(power / maxVelocity);
            ListeningImpact.EventFind?.Invoke(dmg, ListeningImpact.paramFind);
        }

        private void OnCollisionExit(Collision collision)
        {

        }
    }
}
