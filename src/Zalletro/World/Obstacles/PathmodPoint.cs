using UnityEngine;

namespace Zalletro.World.Obstacles
{
    /// <summary>
    /// Клетка под меткой получает свой вес шага.
    /// </summary>
    [System.Serializable]
    public class PathmodPoint
    {
        [Tooltip("Метка клетки")]
        public Transform Mark;
        [Tooltip("Вес шага")]
        public int Weight;
    }
}
