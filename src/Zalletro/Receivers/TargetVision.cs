/*
 * Finds tagged targets either along a single forward ray or inside a view sector, and reports them
 * through find and lost events of TargetDetect scopes. Update scans every other frame while
 * EyesOpen is set. Ray mode calls GetBestHit and then Process, which tracks one selected scope and
 * its Last target. Sector mode gathers nearby colliders, filters them by angle and line of sight,
 * and compares the scopes seen in this scan with the previous one. Both modes use m_MaxRange, the
 * largest scope Range, as their reach, then check each scope's own Range.
 */
using Zalletro.Types;
using Zalletro.World.Targets;
using System.Collections.Generic;
using UnityEngine;

namespace Zalletro.Receivers
{
    public class TargetVision : MonoBehaviour
    {
        [Header("Настройки:")]
        [Tooltip("Активность зрения")]
        public bool EyesOpen = true;
        [Tooltip("Слой целей")]
        public LayerMask TargetMask;
        [Tooltip("Начальная позиция и поворот луча зрения")]
        public Transform CastStart;
        [Tooltip("Основной объект")]
        public Transform Main;

        [Tooltip("Секторный луч, иначе одинарный луч")]
        public bool SectorRayOn = false;
        [Tooltip("Угол обзора для секторного луча")]
        public float ViewAngle = 90f;
        /// <summary>
        /// Order matters in ray mode, where the first matching scope wins. Sector mode handles
        /// every matching scope.
        /// </summary>
        [Tooltip("Заведённые цели")]
        public TargetDetect[] ListeningTargets;

        [Header("Настройки визуализации:")]
        [Tooltip("Отображение визуализации")]
        public bool DrawGismo = true;
        [Tooltip("Цвет точек")]
        public Color GizmoPointColor = Color.cyan;
        [Tooltip("Цвет линии")]
        public Color GizmoLineColor = Color.green;

        [Header("Закрытые:")]
        [Tooltip("Максимальная дистанция луча")]
        private float m_MaxRange;
        [Tooltip("Текущая цель, для одиночного луча")]
        private TargetDetect m_SelectTarget;
        [Tooltip("Буфер для отловли лучей")]
        private readonly RaycastHit[] m_RayHits = new RaycastHit[16];
        [Tooltip("Буфер для отловли коллайдеров")]
        private readonly Collider[] m_OverlapHits = new Collider[128];
        [Tooltip("Буфер целей для секторного луча (прошлый кадр)")]
        private readonly Dictionary<TargetDetect, bool> m_LastScan = new Dictionary<TargetDetect, bool>();
        [Tooltip("Буфер целей для секторного луча (текущий кадр)")]
        private readonly Dictionary<TargetDetect, bool> m_CurrScan = new Dictionary<TargetDetect, bool>();
        [Tooltip("Задержки перед окончательной потерей цели")]
        private readonly Dictionary<TargetDetect, Coroutine> m_LostDelays = new Dictionary<TargetDetect, Coroutine>();





        //Встроенные методы
        private void OnValidate()
        {
            // Recomputed in the editor so the gizmo shows the reach before play starts.
            m_MaxRange = 0f;
            if (ListeningTargets == null) return;

            foreach (TargetDetect scope in ListeningTargets)
                if (m_MaxRange < scope.Range)
                    m_MaxRange = scope.Range;
        }
        private void OnDrawGizmos()
        {
            if (DrawGismo && m_MaxRange > 0f)
            {
                Transform origin = CastStart != null ? CastStart : transform;

                // Used both as the sphere radius and as a pull-back from the end. With Range 10,
                // the sphere is centred at 9.8 and its far edge reaches 10.
                float headPosition = 0.2f;
                Vector3 start = origin.position;
                Vector3 end = start + origin.forward * (m_MaxRange - headPosition);

                Gizmos.color = GizmoLineColor;
                Gizmos.DrawLine(start, end);

                Gizmos.color = GizmoPointColor;
                foreach (TargetDetect scope in ListeningTargets)
                    Gizmos.DrawSphere(start + origin.forward * (scope.Range - headPosition), headPosition);

                if (SectorRayOn)
                {
                    Gizmos.color = GizmoLineColor;

                    float halfFov = ViewAngle * 0.5f;
                    int step = 5;
                    // The arc is drawn in 5 segments rotated about the world up axis. With
                    // ViewAngle 90, rays run from -45 to 45 degrees in 18-degree steps, with edge
                    // lines at the first and last steps.
                    float stepSize = ViewAngle / step;
                    Vector3 prev = Vector3.zero;

                    for (int i = 0; i <= step; i++)
                    {
                        float angle = -halfFov + stepSize * i;
                        Vector3 worldDir = Quaternion.Euler(0, angle, 0) * origin.forward;
                        Vector3 point = origin.position + worldDir * m_MaxRange;

                        if (i == 0 || i == step)
                            Gizmos.DrawLine(origin.position, point);

                        if (i > 0)
                            Gizmos.DrawLine(prev, point);

                        prev = point;
                    }
                }
            }
        }
        private void Awake()
        {
            if (Main == null) Main = transform;
            // Without a Main, this object is used. Without a CastStart, Main is the ray origin.
            CastStart = CastStart != null ? CastStart : Main;

            foreach (TargetDetect scope in ListeningTargets)
            {
                // Each scope is baked once here, before any scan matches against its Hashes.
                scope.Bake();

                if (m_MaxRange < scope.Range)
                    m_MaxRange = scope.Range;
            }
        }
        private void Update()
        {
            // Scanning only on even frames halves the cost, so find and lost events come at most
            // every other frame.
            if (EyesOpen && Time.frameCount % 2 == 0)
            {
                if (SectorRayOn) SectorScan();
                else RayScan();
            }
        }

        //Сканирование
        private void RayScan()
        {
            RaycastHit hit = new RaycastHit();
            BaseTarget target = null;

            if (GetBestHit(CastStart.position, CastStart.forward, m_MaxRange, out RaycastHit bestHit))
            {
                // Only the nearest hit is tested. A non-target collider in front counts as nothing
                // seen and leads to a lost event.
                if (bestHit.collider.TryGetComponent(out BaseTarget t))
                {
                    hit = bestHit;
                    target = t;
                }
            }

            Process(target, hit);
        }
        private bool GetBestHit(Vector3 start, Vector3 direction, float range, out RaycastHit bestHit)
        {
            float minDist = float.MaxValue;
            bestHit = new RaycastHit();
            bool found = false;

            // Triggers are included, and only TargetMask layers can hit, so colliders on other
            // layers neither block nor count.
            int count = Physics.RaycastNonAlloc(start, direction, m_RayHits, range, TargetMask, QueryTriggerInteraction.Collide);
            for (int i = 0; i < count; i++)
            {
                // Colliders under Main are skipped so the viewer does not see itself.
                if (m_RayHits[i].collider.transform.IsChildOf(Main)) continue;
                if (m_RayHits[i].distance < minDist)
                {
                    minDist = m_RayHits[i].distance;
                    bestHit = m_RayHits[i];
                    found = true;
                }
            }

            return found;
        }
        private void Process(BaseTarget target, RaycastHit hit)
        {
            if (target != null)
            {
                // True when nothing is selected or the hit target differs from the last one. The
                // same target still in range then fires no event.
                bool inIteration = m_SelectTarget == null || m_SelectTarget.Last != target;

                // Example: a scope with Range 5 whose target is hit again at 7 fires its lost
                // event and clears the selection.
                if (!inIteration && hit.distance > m_SelectTarget.Range)
                {
                    m_SelectTarget.EventLost?.Invoke(target, m_SelectTarget.ParamLost);
                    m_SelectTarget = null;
                    return;
                }

                if (inIteration)
                {
                    // When switching targets, the previous one gets its lost event before a new
                    // scope is searched.
                    if (m_SelectTarget != null && m_SelectTarget.Last != null)
                    {
                        m_SelectTarget.EventLost?.Invoke(m_SelectTarget.Last, m_SelectTarget.ParamLost);
                        m_SelectTarget.Last = null;
                        m_SelectTarget = null;
                    }

                    if (target.Metadata == null) return;
                    foreach (TargetDetect scope in ListeningTargets)
                    {
                        // Example: scopes A (Range 5) and B (Range 15) both match a target hit at
                        // 10. A fails the range check, so B is selected and fires its find event.
                        if (target.Metadata.MatchesAny(scope.Hashes) && hit.distance <= scope.Range)
                        {
                            m_SelectTarget = scope;
                            m_SelectTarget.Last = target;
                            scope.EventFind?.Invoke(target, scope.ParamFind);
                            return;
                        }
                    }
                }
            }
            else if (m_SelectTarget != null)
            {
                m_SelectTarget.EventLost?.Invoke(m_SelectTarget.Last, m_SelectTarget.ParamLost);
                m_SelectTarget = null;
            }
        }
        private void SectorScan()
        {
            m_CurrScan.Clear();
            // Scopes seen last scan are seeded as false, and only scopes seen this time flip back
            // to true. Scopes already lost are not carried over, so each loss is reported once.
            foreach (var last in m_LastScan)
                if (last.Value) m_CurrScan[last.Key] = false;

            // The sector scan centres on Main, not on CastStart.
            int overlap = Physics.OverlapSphereNonAlloc(Main.position, m_MaxRange, m_OverlapHits, TargetMask, QueryTriggerInteraction.Collide);
            for (int i = 0; i < overlap; i++)
            {
                Collider collider = m_OverlapHits[i];
                if (collider.transform.IsChildOf(Main)) continue;

                Vector3 direction = (collider.transform.position - Main.position);
                float angle = Vector3.Angle(Main.forward, direction);
                // The full 3D angle to the collider's pivot must be under half of ViewAngle. With
                // 90, that means under 45 degrees.
                if (angle >= ViewAngle * 0.5f) continue;

                if (GetBestHit(Main.position, direction.normalized, m_MaxRange, out RaycastHit bestHit))
                {
                    // Line of sight: the nearest hit toward the pivot must be this same collider,
                    // otherwise it is hidden.
                    if (bestHit.collider != collider) continue;
                    if (bestHit.collider.TryGetComponent(out BaseTarget target))
                    {
                        if (target.Metadata == null) continue;
                        foreach (TargetDetect scope in ListeningTargets)
                        {
                            if (target.Metadata.MatchesAny(scope.Hashes) && bestHit.distance <= scope.Range)
                            {
                                // Seeing the scope again cancels its pending delayed loss.
                                if (m_LostDelays.TryGetValue(scope, out Coroutine coroutine))
                                {
                                    StopCoroutine(coroutine);
                                }

                                // The find event fires only when the scope was absent from this
                                // scan's set. If several targets match one scope, it fires once,
                                // for the first.
                                if (!m_CurrScan.ContainsKey(scope))
                                {
                                    scope.EventFind?.Invoke(target, scope.ParamFind);
                                    scope.Last = target;
                                }
                                m_CurrScan[scope] = true;
                            }
                        }
                    }
                }
            }

            m_LastScan.Clear();
            foreach (var item in m_CurrScan)
            {
                m_LastScan[item.Key] = item.Value;
                if (!item.Value)
                {
                    // With a delay, the lost event and the removal from m_LostDelays run when the
                    // timer ends. Last is read only at that moment.
                    if (item.Key.DelayLost > 0f)
                    {
                        Coroutine coroutine = StartCoroutine(Tools.Timer.DeferredEvent(item.Key.DelayLost, () =>
                        {
                            item.Key.EventLost?.Invoke(item.Key.Last, item.Key.ParamLost);
                            m_LostDelays.Remove(item.Key);
                        }));
                        m_LostDelays[item.Key] = coroutine;
                    }
                    else
                    {
                        item.Key.EventLost?.Invoke(item.Key.Last, item.Key.ParamLost);
                    }
                }
            }
        }

        /// <summary>
        /// Тестовый метод вывода
        /// </summary>
        /// <param name="target"></param>
        /// <param name="param"></param>
        public void Print(Zalletro.World.Targets.BaseTarget target, string param)
        {
            if (target == null)
            {
                Debug.Log("target = null");
                return;
            }
            Debug.Log(target.name + " [" + param + "]");
        }
    }
}
