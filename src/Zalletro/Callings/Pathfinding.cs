using System.Collections.Generic;
using Zalletro.Managers;
using UnityEngine;

namespace Zalletro.Callings
{
    /// <summary>
    /// Прокладывает путь по сетке и выдаёт его точки по одной.
    /// </summary>
    public class Pathfinding : MonoBehaviour
    {
        [Header("Настройки:")]
        [Tooltip("Сетка для поиска пути")]
        public GridManager GridManager;

        [Header("Закрытые:")]
        [Tooltip("Оставшиеся точки пути")]
        private readonly Queue<Vector3> m_Way = new Queue<Vector3>();

        /// <summary>
        /// Replaces the kept way with one from this object's position to the target.
        /// </summary>
        public void PaveTheWay(Vector3 target)
        {
            m_Way.Clear();

            foreach (Vector3 point in GridManager.PaveTheWay(transform.position, target))
                m_Way.Enqueue(point);
        }

        public bool TryNext(out Vector3? point)
        {
            if (m_Way.Count == 0)
            {
                point = null;
                return false;
            }

            point = m_Way.Dequeue();
            return true;
        }
    }
}
