using Zalletro.World.Obstacles;
using UnityEngine;

namespace Zalletro.World.Buildings
{
    /// <summary>
    /// Здание: его препятствия для сетки и точка входа.
    /// </summary>
    public class BaseBuilding : MonoBehaviour
    {
        [Header("Настройки:")]
        [Tooltip("Точка входа")]
        public Transform EntryPoint;
        [Tooltip("Список препятствий")]
        public BaseObstacle[] StaticObstacles;

        /// <summary>
        /// Null when no entry point is set.
        /// </summary>
        public Vector3? GetEntryPos()
        {
            return EntryPoint != null ? EntryPoint.position : null;
        }
    }
}
