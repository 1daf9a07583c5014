using UnityEngine;

namespace Zalletro.World.Targets
{
    /// <summary>
    /// Цель с подсказкой для интерфейса.
    /// </summary>
    public class Info : BaseTarget
    {
        [Header("Настройки подсказки:")]
        [Tooltip("Текст подсказки")]
        public string Label;
        [Tooltip("Показывать подсказку")]
        public bool LabelOn = true;
    }
}
