/*
 * Holds shared data types for the game. InputHelper turns hotkey and key enums into bracketed
 * labels. Serializable inspector classes pair names and parameters with UnityEvents, and the alert
 * and proceed classes turn their metatag strings into a HashSet of hashes through Bake. Passport
 * gathers a GameObject's controller, movement and vision components in one call. PriorityQueue is
 * a binary min-heap, and WeightedQueue draws positions at random in proportion to their weights,
 * removing each one it draws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Zalletro.World.Logics;
using Zalletro.World.Targets;
using Zalletro.Tools;
using System.Linq;
using Zalletro.Types;
using UnityEngine.Tilemaps;
using Zalletro.Callings;
using Zalletro.Controllers;
using Zalletro.Controllers.Controls;
using Zalletro.Receivers;
using Zalletro.Emitters;


namespace Zalletro.Types
{
    /// <summary>
    /// Both overloads return a fixed bracketed label for UI text, and any value not listed shows as
    /// '[?]'.
    /// </summary>
    public static class InputHelper
    {
        public static string GetKeyText(InputHotkey input)
        {
            return input switch
            {
                InputHotkey.number_1 => "[1]",
                InputHotkey.number_2 => "[2]",
                InputHotkey.number_3 => "[3]",
                InputHotkey.number_4 => "[4]",
                InputHotkey.number_5 => "[5]",
                InputHotkey.number_6 => "[6]",
                InputHotkey.number_7 => "[7]",
                InputHotkey.number_8 => "[8]",
                InputHotkey.number_9 => "[9]",
                InputHotkey.number_0 => "[0]",
                InputHotkey.F1 => "[F1]",
                InputHotkey.F2 => "[F2]",
                InputHotkey.F3 => "[F3]",
                InputHotkey.F4 => "[F4]",
                InputHotkey.F5 => "[F5]",
                InputHotkey.F6 => "[F6]",
                InputHotkey.F7 => "[F7]",
                InputHotkey.F8 => "[F8]",
                InputHotkey.F9 => "[F9]",
                InputHotkey.F10 => "[F10]",
                InputHotkey.F11 => "[F11]",
                InputHotkey.F12 => "[F12]",
                _ => "[?]"
            };
        }

        public static string GetKeyText(InputKey input)
        {
            // Fire and AltFire get mouse-button labels rather than key letters.
            return input switch
            {
                InputKey.Fire => "[ЛКМ]",
                InputKey.AltFire => "[ПКМ]",
                InputKey.Q => "[Q]",
                InputKey.E => "[E]",
                InputKey.R => "[R]",
                InputKey.T => "[T]",
                InputKey.Y => "[Y]",
                InputKey.U => "[U]",
                InputKey.I => "[I]",
                InputKey.O => "[O]",
                InputKey.P => "[P]",
                InputKey.F => "[F]",
                InputKey.G => "[G]",
                InputKey.H => "[H]",
                InputKey.J => "[J]",
                InputKey.K => "[K]",
                InputKey.L => "[L]",
                InputKey.Z => "[Z]",
                InputKey.X => "[X]",
                InputKey.C => "[C]",
                InputKey.V => "[V]",
                InputKey.B => "[B]",
                InputKey.N => "[N]",
                InputKey.M => "[M]",
                _ => "[?]"
            };
        }
    }

    #region Alert

    [System.Serializable] public class ImpactAlert
    {
        [Tooltip("Параметры для события обнаружения")]
        public string paramFind;
        [Tooltip("Событие обнаружения")]
        public ImpactEvent EventFind;
        [Tooltip("Параметры для события потери")]
        public string paramLost;
        [Tooltip("Событие потери")]
        public ImpactEvent EventLost;
    }

    /// <summary>
    /// Unlike the ground and hand versions, this class fires a TargetEvent and carries its own
    /// Param string. Name is hidden from the inspector, and On defaults to true.
    /// </summary>
    [System.Serializable] public class InputHotkeysEvent
    {
        [Tooltip("Имя действия")][HideInInspector]
        public string Name;
        [Tooltip("Название")]
        public InputHotkey InputAction;
        [Tooltip("Текст для отображения в интерфейсе")]
        public string Text;
        [Tooltip("Параметры при активации")]
        public string Param;
        [Tooltip("Событие при активации")]
        public TargetEvent EventAction;
        [Tooltip("Активность")]
        public bool On = true;
    }

    [System.Serializable] public class InputGroundEvent
    {
        [Tooltip("Имя действия")][HideInInspector]
        public string Name;
        [Tooltip("Клавиша для активации")]
        public InputKey InputAction;
        [Tooltip("Текст для отображения в интерфейсе")]
        public string Text;
        [Tooltip("Событие при активации")]
        public UnityEvent EventAction;
        [Tooltip("Активность")]
        public bool On = true;
    }

    /// <summary>
    /// Has the same fields as InputGroundEvent: a key, its label text and a parameterless
    /// UnityEvent.
    /// </summary>
    [System.Serializable] public class InputHandEvent
    {
        [Tooltip("Имя действия")][HideInInspector]
        public string Name;
        [Tooltip("Клавиша для активации")]
        public InputKey InputAction;
        [Tooltip("Текст для отображения в интерфейсе")]
        public string Text;
        [Tooltip("Событие при активации")]
        public UnityEvent EventAction;
        [Tooltip("Активность")]
        public bool On = true;
    }

    /// <summary>
    /// Класс для предупреждения о наличии логика в зоне видимости
    /// </summary>
    [System.Serializable] public class LogicAlert
    {
        [Tooltip("Название")]
        public string Name;
        [Tooltip("Список метатегов, например 'Target/Lived/Player'")][SerializeField] 
        private string[] Metatags;
        /// <summary>
        /// Unity does not serialize a readonly HashSet, so Hashes starts empty on every load and
        /// stays empty until Bake runs.
        /// </summary>
        [Tooltip("Запечённые хеши метатегов")][HideInInspector] public readonly HashSet<long> Hashes = new();
        [Tooltip("Параметры для события обнаружения")]
        public string paramFind;
        [Tooltip("Событие обнаружения")]
        public LogicEvent EventFind;
        [Tooltip("Параметры для события потери")]
        public string paramLost;
        [Tooltip("Событие потери")]
        public LogicEvent EventLost;
        /// <summary>
        /// Bake hashes each whole tag with BakeSingle, not its prefixes, so a match needs the exact
        /// tag string. A null or empty tag adds 0. Repeat calls add nothing new because the set
        /// ignores duplicates.
        /// </summary>
        public void Bake() { foreach (var tag in Metatags) { Hashes.Add(Hasher.BakeSingle(tag)); } }
    }

    /// <summary>
    /// Класс для предупреждения о наличии логика в зоне видимости
    /// </summary>
    [System.Serializable] public class LogicProceed
    {
        [Tooltip("Название")]
        public string Name;
        [Tooltip("Список метатегов, например 'Target/Lived/Player'")][SerializeField]
        private string[] Metatags;
        [Tooltip("Запечённые хеши метатегов")][HideInInspector] public readonly HashSet<long> Hashes = new();
        [Tooltip("В каком режиме")]
        public ActionMode Mode;
        [Tooltip("Событие обнаружения")]
        public UnityEvent EventFind;
        /// <summary>
        /// Bake works as in LogicAlert: it adds one hash per whole tag, and the set stays empty
        /// until it is called.
        /// </summary>
        public void Bake() { foreach (var tag in Metatags) { Hashes.Add(Hasher.BakeSingle(tag)); } }
    }

    /// <summary>
    /// Класс для предупреждения о наличии цели в зоне видимости
    /// </summary>
    [System.Serializable] public class TargetAlert
    {
        [Tooltip("Название")]
        public string Name;
        [Tooltip("Список метатегов, например 'Target/Lived/Player'")][SerializeField]
        private string[] Metatags;
        [Tooltip("Запечённые хеши метатегов")][HideInInspector] public readonly HashSet<long> Hashes = new();
        [Tooltip("Параметры для события обнаружения")]
        public string ParamFind;
        [Tooltip("Событие обнаружения")]
        public TargetEvent EventFind;
        [Tooltip("Параметры для события потери")]
        public string ParamLost;
        [Tooltip("Событие потери")]
        public TargetEvent EventLost;
        public void Bake() { foreach (var tag in Metatags) { Hashes.Add(Hasher.BakeSingle(tag)); } }
    }

    /// <summary>
    /// Класс для предупреждения о наличии цели в зоне видимости
    /// </summary>
    [System.Serializable] public class TargetDetect
    {
        /// <summary>
        /// Beyond TargetAlert's fields, this class adds a Range, a DelayLost before the lost event
        /// and a hidden Last target field. Its Bake works the same way.
        /// </summary>
        [Tooltip("Название")]
        public string Name;
        [Tooltip("Последняя цель")][HideInInspector]
        public BaseTarget Last;
        [Tooltip("Список метатегов, например 'Target/Lived/Player'")][SerializeField]
        private string[] Metatags;
        [Tooltip("Запечённые хеши метатегов")][HideInInspector] public readonly HashSet<long> Hashes = new();
        [Tooltip("Расстояние обнаружения")]
        public float Range;
        [Tooltip("Параметры для события обнаружения")]
        public string ParamFind;
        [Tooltip("Событие обнаружения")]
        public TargetEvent EventFind;
        [Tooltip("Задержка перед потерей")]
        public float DelayLost;
        [Tooltip("Параметры для события потери")]
        public string ParamLost;
        [Tooltip("Событие потери")]
        public TargetEvent EventLost;
        public void Bake() { foreach (var tag in Metatags) { Hashes.Add(Hasher.BakeSingle(tag)); } }
    }

    /// <summary>
    /// Класс для предупреждения о наличии цели в зоне видимости
    /// </summary>
    [System.Serializable] public class TargetProceed
    {
        [Tooltip("Название")]
        public string Name;
        [Tooltip("Список метатегов, например 'Target/Lived/Player'")][SerializeField]
        private string[] Metatags;
        [Tooltip("Запечённые хеши метатегов")][HideInInspector] public readonly HashSet<long> Hashes = new();
        [Tooltip("В каком режиме")]
        public ActionMode Mode;
        [Tooltip("Событие обнаружения")]
        public UnityEvent EventFind;
        public void Bake() { foreach (var tag in Metatags) { Hashes.Add(Hasher.BakeSingle(tag)); } }
    }

    /// <summary>
    /// Initialization fills the references from the given GameObject. Each GetComponent result
    /// overwrites its field, so a missing component leaves null even if a value was assigned in the
    /// inspector.
    /// </summary>
    [System.Serializable] public class Passport
    {
        // Основные компоненты
        [Header("Основные компоненты:")]
        public GameObject GameObject;
        public Transform Transform;
        public BaseController Controller;

        // Модули
        [Header("Модули:")]
        public BaseTarget Hitbox;
        public Noisy Sound;

        // Классы управления
        [Header("Компоненты перемещения:")]
        public Pathfinding Pathfinding;
        public Movement Movement;
        public Turning Turning;

        // Общие компоненты и классы
        [Header("Общие компоненты и классы:")]
        public TargetVision TargetVision;
        public Transform Head;

        // Передача
        public void Initialization(GameObject gameObject)
        {
            GameObject = gameObject;
            Transform = gameObject.transform;
            Controller = gameObject.GetComponent<BaseController>();
            // Hitbox and Sound come only from the controller, so without a BaseController they
            // keep their previous values.
            if (Controller != null)
            {
                Hitbox = Controller.HitBox;
                Sound = Controller.Sound;
            }
            Pathfinding = gameObject.GetComponent<Pathfinding>();
            Movement = gameObject.GetComponent<Movement>();
            Turning = gameObject.GetComponent<Turning>();
            TargetVision = gameObject.GetComponent<TargetVision>();
            // Head is taken from Turning, so it also keeps its old value when there is no Turning
            // component.
            if (Turning != null)
                Head = Turning.Head;
        }
    }

    /// <summary>
    /// Binary min-heap on a list: Dequeue gives the element of the lowest priority.
    /// </summary>
    public class PriorityQueue<TElement, TPriority> where TPriority : System.IComparable<TPriority>
    {
        /// <summary>
        /// Heap rule: each node's priority is no greater than its children's. Node i has children
        /// 2i+1 and 2i+2 and parent (i-1)/2, which keeps the minimum at index 0.
        /// </summary>
        private readonly List<(TElement element, TPriority priority)> _nodes = new List<(TElement, TPriority)>();
        public int Count => _nodes.Count;
        public void Enqueue(TElement element, TPriority priority)
        {
            _nodes.Add((element, priority));

            // Всплытие к корню
            int i = _nodes.Count - 1;
            // The new node swaps with its parent while it is strictly smaller, and equal
            // priorities stop the climb. Example: adding 2 to [1,5,3] puts it at index 3; it swaps
            // with 5 at index 1, then stops under 1, giving [1,2,3,5].
            while (i > 0)
            {
                int parent = (i - 1) / 2;
                if (_nodes[parent].priority.CompareTo(_nodes[i].priority) <= 0)
                    break;

                (_nodes[parent], _nodes[i]) = (_nodes[i], _nodes[parent]);
                i = parent;
            }
        }
        /// <summary>
        /// Dequeue on an empty queue throws at _nodes[0], so callers check Count first. The last
        /// node moves to the root and sinks; with one node, it is copied onto itself and then
        /// removed.
        /// </summary>
        public TElement Dequeue()
        {
            TElement element = _nodes[0].element;

            int last = _nodes.Count - 1;
            _nodes[0] = _nodes[last];
            _nodes.RemoveAt(last);

            // Погружение от корня
            int i = 0;
            // Example: from [1,2,3,5], 5 replaces the root, giving [5,2,3]. Child 2 is smaller, so
            // the two swap to [2,5,3], and 1 is returned.
            while (true)
            {
                int left = i * 2 + 1;
                int right = left + 1;
                if (left >= _nodes.Count)
                    break;

                // Picks the smaller child, taking the left one on a tie or when there is no right
                // child. The node stops sinking once it is no larger than that child.
                int min = right < _nodes.Count && _nodes[right].priority.CompareTo(_nodes[left].priority) < 0 ? right : left;
                if (_nodes[i].priority.CompareTo(_nodes[min].priority) <= 0)
                    break;

                (_nodes[min], _nodes[i]) = (_nodes[i], _nodes[min]);
                i = min;
            }

            return element;
        }
        public void Clear()
        {
            _nodes.Clear();
        }
    }
    #endregion

    #region Reacts

    /// <summary>
    /// Bundles the UnityEvents a player object raises: two parameterless menu events and four
    /// LabelEvents that each pass one string for a UI label.
    /// </summary>
    [System.Serializable] public class PlayerReactions
    {
        [Tooltip("Активация логики")]
        public UnityEvent OpenMenu;
        [Tooltip("Активация логики")]
        public UnityEvent CloseMenu;
        [Tooltip("Нашли цель")]
        public LabelEvent SetInfo;
        [Tooltip("Потеряли цель")]
        public LabelEvent SetAction;
        [Tooltip("Потеряли цель")]
        public LabelEvent SetUse;
        [Tooltip("Потеряли цель")]
        public LabelEvent SetHelp;
    }

    [System.Serializable] public class BrainReactions
    {
        [Tooltip("Изменение режима мозга")]
        public BrainModeEvent ChangeBrainMode;
    }

    /// <summary>
    /// EventSelect and EventRemove pass a BaseTarget and a string, while EventUpdate passes a
    /// string-to-string Dictionary.
    /// </summary>
    [System.Serializable] public class InventoryReactions
    {
        [Tooltip("Событие взятия предмета")]
        public TargetEvent EventSelect;
        [Tooltip("Событие снятия предмета")]
        public TargetEvent EventRemove;
        [Tooltip("Событие снятия предмета")]
        public ItemsEvent EventUpdate;
    }

    #endregion

    /// <summary>
    /// Draws positions without replacement, weighted by their integer weights. The constructor
    /// copies the list, so the caller's list is not changed, and totalWeight is kept equal to the
    /// sum of the remaining weights.
    /// </summary>
    public class WeightedQueue
    {
        // Элементы очереди: (координаты, вес)
        [Header("Закрытые:")]
        private List<(Vector2Int pos, int weight)> m_Items;
        private int totalWeight;
        /// <summary>
        /// HasItems counts zero-weight items too, but PullNext returns null once totalWeight drops
        /// to 0 or below, so HasItems can be true while PullNext yields nothing.
        /// </summary>
        public bool HasItems => m_Items.Count > 0;
        public int Count => m_Items.Count;

        public WeightedQueue(List<(Vector2Int position, int weight)> items)
        {
            m_Items = items == null ? new List<(Vector2Int, int)>() : new List<(Vector2Int, int)>(items);
            totalWeight = m_Items.Sum(item => item.weight);
        }

        public Vector2Int? PullNext(Vector2Int? exclude = null)
        {
            if (m_Items.Count == 0 || totalWeight <= 0)
                return null;

            // Scales Randomizer.Rnd.NextDouble() by totalWeight and walks the running sum; the
            // first item whose sum reaches the draw is taken. Example: with weights 2, 0, 3 (total
            // 5), a draw of 2.5 gives sums 2, 2, 5, so the third item is taken; a draw of 1.2
            // takes the first.
            var random = Randomizer.Rnd.NextDouble() * totalWeight;
            double current = 0;

            for (int i = 0; i < m_Items.Count; i++)
            {
                current += m_Items[i].weight;
                if (random <= current)
                {
                    var (pos, weight) = m_Items[i];
                    // Removing the item before the exclusion check is what makes the recursive
                    // call end, because each call shrinks the list by one.
                    m_Items.RemoveAt(i);
                    totalWeight -= weight;

                    // An excluded position is dropped from the queue and a new pick is made with
                    // the same exclusion, so a duplicate of that position is dropped too.
                    if (exclude.HasValue && pos == exclude)
                        return PullNext(exclude);

                    return pos;
                }
            }

            // Reached only when no running sum reaches the draw.
            return null;
        }
    }

}
