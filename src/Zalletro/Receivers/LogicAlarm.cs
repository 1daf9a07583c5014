/*
 * Watches trigger entries on LogicMask layers. When the entering object carries a BaseLogic with
 * metadata, it fires the first ListeningLogics alert whose Hashes that metadata matches. Every
 * alert is baked in Awake before any trigger is tested. Colliders inside Main are ignored, so
 * parts of the same object are not reported.
 */
using Zalletro.Types;
using Zalletro.World.Logics;
using UnityEngine;

namespace Zalletro.Receivers
{
    public class LogicAlarm : MonoBehaviour
    {
        [Header("Сигнализация логики:")]
        [Tooltip("Отслеживать логику")]
        public bool LogicOn;
        [Tooltip("Слой логики")]
        public LayerMask LogicMask;
        [Tooltip("Основной объект")]
        public Transform Main;
        [Tooltip("Заведённые логика")]
        public LogicAlert[] ListeningLogics;



        // BASE ===========================================================

        void Awake()
        {
            if (Main == null) Main = transform;

            foreach (var alert in ListeningLogics)
                alert.Bake();
        }

        void OnTriggerEnter(Collider other)
        {
            // The shift builds the bit for the collider's layer, and LogicOn must also be set.
            if ((LogicMask & (1 << other.gameObject.layer)) != 0 && LogicOn)
            {
                if (other.transform.IsChildOf(Main)) return;
                if (!other.gameObject.TryGetComponent(out BaseLogic logic))
                    return;
                if (logic.Metadata == null) return;

                // Array order is priority: only the first matching alert fires and later matches
                // are skipped.
                foreach (var alert in ListeningLogics)
                {
                    if (logic.Metadata.MatchesAny(alert.Hashes))
                    {
                        alert.EventFind?.Invoke(logic, alert.paramFind);
                        return;
                    }
                }
            }
        }

        void OnTriggerExit(Collider other)
        {
        }



        // PUBLIC =========================================================

        public void Print(BaseLogic logic, string param)
        {
            // Logs with this object's name as a prefix. Its parameters match the arguments
            // EventFind receives above, so it can be hooked up as a listener to trace detections.
            if (logic == null)
                Debug.Log($"[{name}]: logic = null");
            else
                Debug.Log($"[{name}]: {logic.name} [{param}]");
        }
    }
}
