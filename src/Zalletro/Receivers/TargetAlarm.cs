/*
 * Handles BaseTarget components the way LogicAlarm handles logic. A trigger entry on a TargetMask
 * layer, with TargetOn set, invokes the first ListeningTargets alert whose Hashes the target's
 * metadata matches, passing the target and ParamFind. Alerts are baked once in Awake, and
 * colliders under this object's own transform are skipped.
 */
using Zalletro.Types;
using Zalletro.World.Targets;
using UnityEngine;

namespace Zalletro.Receivers
{
    public class TargetAlarm : MonoBehaviour
    {
        [Header("Сигнализация целей:")]
        [Tooltip("Отслеживать цели")]
        public bool TargetOn;
        [Tooltip("Слой целей")]
        public LayerMask TargetMask;
        [Tooltip("Заведённые цели")]
        public TargetAlert[] ListeningTargets;



        // BASE ===========================================================

        void Awake()
        {
            foreach (var alert in ListeningTargets)
                alert.Bake();
        }

        void OnTriggerEnter(Collider other)
        {
            if ((TargetMask & (1 << other.gameObject.layer)) != 0 && TargetOn)
            {
                // There is no separate main object here, so only this transform's own hierarchy is
                // excluded.
                if (other.transform.IsChildOf(transform)) return;
                if (!other.gameObject.TryGetComponent(out BaseTarget target)) return;
                if (target.Metadata == null) return;

                // Only the first matching alert in array order fires.
                foreach (var alert in ListeningTargets)
                {
                    if (target.Metadata.MatchesAny(alert.Hashes))
                    {
                        alert.EventFind?.Invoke(target, alert.ParamFind);
                        return;
                    }
                }
            }
        }

        void OnTriggerExit(Collider other)
        {
        }



        // PUBLIC =========================================================

        public void Print(BaseTarget target, string param)
        {
            // Logs without an object-name prefix, so the line does not show which alarm printed
            // it.
            if (target == null)
                Debug.Log("target = null");
            else
                Debug.Log($"{target.name} [{param}]");
        }
    }
}
