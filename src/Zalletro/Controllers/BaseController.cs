/*
 * Runs a GameObject's behaviour as a set of modes: every BaseAction on the same object is sorted
 * under each ActionMode it suits, and only the group of CurrentMode is started, updated and told
 * about events. Awake builds those groups and the table of transitions from the inspector rules.
 * OnEnable starts the current group and OnDisable stops it. ExecuteActions runs one update of the
 * current group, and ExecuteEnd moves to the next mode listed for CurrentMode. FindLogic,
 * FindTarget and LostTarget record what was seen in Memory before passing the event on to the
 * current actions.
 */
using System.Collections.Generic;
using Zalletro.Controllers.Actions;
using Zalletro.Emitters;
using Zalletro.Types;
using Zalletro.World.Buildings;
using Zalletro.World.Logics;
using Zalletro.World.Targets;
using UnityEngine;

namespace Zalletro.Controllers
{
    public class BaseController : MonoBehaviour
    {
        [Header("Базовые настройки:")]
        [Tooltip("Активность")] public bool On = false;
        /// <summary>
        /// Read by OnEnable to pick the first group to start; ChangeMode overwrites it as modes
        /// switch.
        /// </summary>
        [Tooltip("Текущий режим")] public ActionMode CurrentMode; 
        /// <summary>
        /// Each rule maps one fromMode to one toMode. InitTransitionsTable reads the array once in
        /// Awake, so edits made later have no effect on transitions.
        /// </summary>
        [Tooltip("Правила смены режимов")] public TransitionRule[] TransitionRule;
        [Tooltip("Модуль цели")] public BaseTarget HitBox; 
        [Tooltip("Модуль звука")] public Noisy Sound;
        [Tooltip("Стартовое здание")] public BaseBuilding StartBuilding;
        [Tooltip("Улица")] public BaseBuilding Street;

        [Header("Частично закрытые:")]
        [Tooltip("Паспорт компонентов")][HideInInspector] public Passport Passport;
        [Tooltip("Память контроллера")][HideInInspector] public ControllerMemory Memory;

        [Header("Закрытые:")]
        [Tooltip("Cловарь переходов")]
        protected readonly Dictionary<ActionMode, ActionMode> m_TransitionsTable = new Dictionary<ActionMode, ActionMode>();

        [Tooltip("Словарь экшенов: [Режим -> Список экшенов, работающих в нем]")]
        protected readonly Dictionary<ActionMode, List<BaseAction>> m_ActionGroups = new Dictionary<ActionMode, List<BaseAction>>();
        [Tooltip("Кэшированный список экшенов, которые крутятся прямо сейчас")]
        protected List<BaseAction> m_CurrentActionGroups = new List<BaseAction>();
        [Tooltip("Пустая группа, дефолтная, если других нет")]
        private static readonly List<BaseAction> EmptyGroup = new List<BaseAction>();

        /// <summary>
        /// Keeps each rule's inspector label in step with its modes, so modes A and B give the
        /// label "A -&gt; B".
        /// </summary>
        protected virtual void OnValidate()
        {
            if (TransitionRule == null)
                return;

            foreach (var rule in TransitionRule)
            {
                string correctName = $"{rule.fromMode} -> {rule.toMode}";
                
                if (rule.Name != correctName)
                    rule.Name = correctName;
            }
        }

        /// <summary>
        /// Unity calls Awake before OnEnable, so the groups exist before the first
        /// ApplyModeActions. A set StartBuilding replaces Memory.Building; otherwise Memory keeps
        /// what it already holds.
        /// </summary>
        protected virtual void Awake()
        {
            InitActionGroups();
            InitTransitionsTable();
            if (StartBuilding != null)
                Memory.Building = StartBuilding;
        }
        
        private void OnEnable()
        {
            ApplyModeActions(CurrentMode);
        }

        /// <summary>
        /// Stops the running group without changing CurrentMode, so re-enabling restarts the same
        /// mode.
        /// </summary>
        private void OnDisable()
        {
            for (int i = 0; i < m_CurrentActionGroups.Count; i++)
                m_CurrentActionGroups[i].OnStopAction();
        }
        
        /// <summary>
        /// Метод группирует экшены по их режимам и сохраняет в словарь
        /// </summary>
        protected void InitActionGroups()
        {
            // Only actions on this same GameObject are collected.
            BaseAction[] actions = GetComponents<BaseAction>();
            ActionMode[] allModes = (ActionMode[])System.Enum.GetValues(typeof(ActionMode));
            foreach (var action in actions)
            {
                // Экшен должен с чем-нибудь работать
                if (action.ActiveModes == ActionMode.None)
                    continue;

                // Init runs once per action, before grouping, and only for actions that have some
                // active mode.
                action.Init(this);
                // Распределяем экшен по режимам
                foreach (var mode in allModes)
                {
                    if (mode == ActionMode.None)
                        continue;

                    // Each mode is tested separately, so an action that suits two modes is added
                    // to both lists.
                    if (action.IsSuitableFor(mode))
                    {
                        if (!m_ActionGroups.ContainsKey(mode))
                            m_ActionGroups[mode] = new List<BaseAction>();
                        m_ActionGroups[mode].Add(action);
                    }
                }
            }
        }
        
        /// <summary>
        /// Метод сортирует переходы в словарь
        /// </summary>
        protected void InitTransitionsTable()
        {
            // A later rule overrides an earlier one with the same fromMode: rules A -> B then A ->
            // C leave A mapped to C. Rules with None at either end are skipped.
            for (int i = 0; i < TransitionRule.Length; i++)
            {
                var rule = TransitionRule[i];
                
                if (rule.fromMode == ActionMode.None || rule.toMode == ActionMode.None)
                    continue;
                
                if (!m_TransitionsTable.ContainsKey(rule.fromMode))
                    m_TransitionsTable[rule.fromMode] = ActionMode.None;
                
                m_TransitionsTable[rule.fromMode] = rule.toMode;
            }
        }

        /// <summary>
        /// Метод запускает группу экшенов, определённый по режиму
        /// </summary>
        /// <param name="mode"></param>
        protected virtual void ApplyModeActions(ActionMode mode)
        {
            // Получаем список co-op действий для нового режима
            m_CurrentActionGroups = m_ActionGroups.GetValueOrDefault(mode, EmptyGroup);
                
            // Запускаем новые механники
            for (int i = 0; i < m_CurrentActionGroups.Count; i++)
                m_CurrentActionGroups[i].OnStartAction();
        }
        
        /// <summary>
        /// Метод меняет действовующую группу экшенов
        /// </summary>
        protected virtual void ChangeMode(ActionMode newMode)
        {
            // Re-entering the mode that is already running is ignored, but if its group is empty
            // the call goes on. Otherwise the old group is stopped before the new one starts.
            if (CurrentMode == newMode && m_CurrentActionGroups.Count > 0)
                 return;
            
            // Останавливаем механники
            for (int i = 0; i < m_CurrentActionGroups.Count; i++)
                m_CurrentActionGroups[i].OnStopAction();
            
            // Set before the new group starts, so an action reading CurrentMode in OnStartAction
            // sees the new mode.
            CurrentMode = newMode;
            ApplyModeActions(newMode);
        }
        
        public virtual void ExecuteActions()
        {
            // The enumerator holds the list taken at call time, so if an action switches mode
            // during ExecuteUpdate, the remaining actions of the old group are still updated this
            // round.
            foreach (var action in m_CurrentActionGroups)
                action.ExecuteUpdate();
        }

        public virtual void ExecuteEnd()
        {
            // With a rule A -> B, ending A switches to B. Ending a mode with no rule switches to
            // None, which has no group here, so every running action stops.
            if (m_TransitionsTable.TryGetValue(CurrentMode, out var nextMode))
                ChangeMode(nextMode);
            else
                ChangeMode(ActionMode.None);
        }

        /// <summary>
        /// Does nothing here; being virtual, it can be overridden by a derived controller.
        /// </summary>
        public virtual void PickUp()
        {
            
        }

        /// <summary>
        /// Does nothing here; throwDirection is not read in this class.
        /// </summary>
        public virtual void PickDown(Vector3 throwDirection)
        {
            
        }

        public virtual void FindLogic(BaseLogic logic, string param)
        {
            // Memory is updated before any action runs, so handlers read the new logic from it.
            Memory.Logic = logic;
            
            // Сохраняем режим на старте реакции
            ActionMode stateOnReact = CurrentMode;
        
            // ToArray для защиты от модификации коллекции при переключении режима
            foreach (var action in m_CurrentActionGroups.ToArray())
            {
                // If a handler switched mode, the rest of the old group is skipped, so no action
                // reacts after it was stopped.
                if (CurrentMode != stateOnReact)
                    break;
                
                action.OnFindLogic();
            }
        }

        public virtual void FindTarget(BaseTarget target, string param)
        {
            // Stored first so OnFindTarget handlers can read the new target from Memory.
            Memory.Target = target;
            
            // Сохраняем режим на старте реакции
            ActionMode stateOnReact = CurrentMode;
        
            // ToArray для защиты от модификации коллекции при переключении режима
            foreach (var action in m_CurrentActionGroups.ToArray())
            {
                if (CurrentMode != stateOnReact)
                    break;
                
                action.OnFindTarget();
            }
        }
        
        /// <summary>
        /// Only the loss of Memory.Target counts; with none remembered a null target throws.
        /// LastKnown stores a local, not world, position.
        /// </summary>
        public virtual void LostTarget(BaseTarget target, string param)
        {
            if (target != Memory.Target) return;
            // Kept so actions can still use where the target was once Memory.Target is null.
            Memory.LastKnown = Memory.Target.transform.localPosition;
            Memory.Target = null;
            
            // Сохраняем режим на старте реакции
            ActionMode stateOnReact = CurrentMode;
        
            // ToArray для защиты от модификации коллекции при переключении режима
            foreach (var action in m_CurrentActionGroups.ToArray())
            {
                if (CurrentMode != stateOnReact)
                    break;
                
                action.OnLostTarget();
            }
        }
        
        /// <summary>
        /// Destroys the whole GameObject after delay seconds; Unity calls OnDisable on destruction,
        /// which stops the running group.
        /// </summary>
        public virtual void Kill(float delay)
        {
            Destroy(gameObject, delay);
        }
    }
}
