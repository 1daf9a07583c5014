using UnityEngine;

namespace Zalletro.World.Logics
{
    /// <summary>
    /// Импульс: урон спадает от Value в центре до нуля на радиусе.
    /// </summary>
    public class Pulse : BaseLogic
    {
        [Header("Настройки:")]
        [Tooltip("Радиус импульса")]
        public float radius;
        [Tooltip("Сила импульса")]
        public float Value;
    }
}
