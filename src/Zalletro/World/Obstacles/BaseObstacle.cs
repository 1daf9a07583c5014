using UnityEngine;

namespace Zalletro.World.Obstacles
{
    /// <summary>
    /// Препятствие: клетки, которые оно занимает в сетке, и модификаторы пути.
    /// </summary>
    public class BaseObstacle : MonoBehaviour
    {
        [Header("Настройки:")]
        [Tooltip("Зависимые препятствия")]
        public BaseObstacle[] Depends;
        [Tooltip("Контейнер меток клеток")]
        public Transform CellMarks;
        [Tooltip("Без меток не занимает свою клетку")]
        public bool Specter;
        [Tooltip("Модификаторы пути")]
        public PathmodPoint[] PathmodPoints;
    }
}
