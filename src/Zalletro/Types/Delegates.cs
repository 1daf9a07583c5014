using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Windows;

namespace Zalletro.Types
{
    /// <summary>
    /// Класс для проверки входящего урона
    /// </summary> 
    [System.Serializable] public class ImpactEvent : UnityEvent<float, string> { }

    /// <summary>
    /// Класс для проверки обнаружения целей
    /// </summary> 
    [System.Serializable] public class TargetEvent : UnityEvent<World.Targets.BaseTarget, string> { }

    /// <summary>
    /// Класс для проверки обнаружения логики
    /// </summary> 
    [System.Serializable] public class LogicEvent : UnityEvent<World.Logics.BaseLogic, string> { }

    /// <summary>
    /// Класс для обновления подсказки в интерфейсе
    /// </summary> 
    [System.Serializable] public class LabelEvent : UnityEvent<string> { }

    /// <summary>
    /// Класс для смены режимов
    /// </summary> 
    [System.Serializable] public class BrainModeEvent : UnityEvent<ActionMode> { }

    /// <summary>
    /// Класс для обновления содержимого предметов в интерфейсе
    /// </summary> 
    [System.Serializable] public class ItemsEvent : UnityEvent<System.Collections.Generic.Dictionary<string, string>> { }

    /// <summary>
    /// Класс для обновления содержимого логов в интерфейсе
    /// </summary> 
    [System.Serializable] public class RecordEvent : UnityEvent<string, GameObject> { }

    /// <summary>
    /// Класс для проигрывания звуков
    /// </summary> 
    [System.Serializable] public class SoundEvent : UnityEvent<AudioClip, Vector3, float> { }
}
