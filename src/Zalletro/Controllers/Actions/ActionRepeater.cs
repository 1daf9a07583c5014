/*
 * Fires a UnityEvent over and over on a timer, with the rule chosen by the controller's current
 * mode. Init files each rule under every mode flag it carries, and OnStartAction picks the rule
 * for CurrentMode. The loop then starts after that rule's start delay. Each Repeate call schedules
 * the next call before it invokes the event. OnStopAction clears the active rule and stops all
 * coroutines, which ends the loop.
 */
using Zalletro.Tools;
using System.Collections.Generic;
using Zalletro.Types;
using UnityEngine;
using UnityEngine.Events;

namespace Zalletro.Controllers.Actions
{
	/// <summary>
	/// Действие периодических процессов
	/// </summary>
	public class ActionRepeater : BaseAction
	{
		[Header("Настройки:")]
		[Tooltip("Заведённые правила повторений (1 режим, 1 правило)")]
			public RepeatRule[] RepeatRules;

		[Header("Закрытые:")]
		[Tooltip("Кешированное правило, которое крутится прямо сейчас")]
		private RepeatRule m_ActiveRepeat;
		[Tooltip("Словарь повторений: [Режим -> правило, работающее в нем]")]
		private readonly Dictionary<ActionMode, RepeatRule> m_RepeatDict = new();

		#region ивенты редактора
		private void OnValidate()
		{
			if (RepeatRules == null) return;

			foreach (var repeat in RepeatRules)
			{
				// Rebuilds each rule's Name from its settings: modes, start and loop intervals,
				// the delay as one number or a range, and an [off] tag, for example Sloth (10, 60)
				// (0).
				string message = $" ({repeat.StartInterval}, {repeat.LoopInterval})";
				string delay = repeat.DelayInterval.x == repeat.DelayInterval.y
					? $" ({repeat.DelayInterval.x})"
					: $" ({repeat.DelayInterval.x} - {repeat.DelayInterval.y})";
				string turn = repeat.On ? "" : " [off]";

				string newName = $"{repeat.ActiveModes}{message}{delay}{turn}";

				if (repeat.Name != newName) repeat.Name = newName;
			}
		}
		#endregion

		#region вызовы из контроллера
		public override void Init(BaseController controller)
		{
			base.Init(controller);

			foreach (var repeat in RepeatRules)
			{
				if (repeat.ActiveModes == ActionMode.None) continue;

				foreach (ActionMode modeFlag in System.Enum.GetValues(typeof(ActionMode)))
				{
					if (modeFlag == ActionMode.None) continue;

					// A rule with several flags is registered under each of them; when rules share
					// a flag, the later rule in the array replaces the earlier one.
					if ((repeat.ActiveModes & modeFlag) != 0) m_RepeatDict[modeFlag] = repeat;
				}
			}
		}
		public override void OnStartAction()
		{
			if (!ActionOn) return;
			// Keys are single flags, so a CurrentMode that combines several flags finds no rule
			// and nothing starts.
			if (m_RepeatDict.TryGetValue(m_Controller.CurrentMode, out RepeatRule newRule))
			{
				m_ActiveRepeat = newRule;

				if (newRule.StartInterval > 0f)
				{
					// The timer is this component's coroutine: stopping the action ends it.
					StartCoroutine(Timer.DeferredEvent(newRule.StartInterval, () => { Repeate(); }));

					return;
				}

				Repeate();
			}
		}
		public override void OnStopAction()
		{
			// Сбрасываем ссылку, чтобы корутина Repeate() узнала, что она устарела
			m_ActiveRepeat = null;
			StopAllCoroutines();
		}
		#endregion

		#region процессы
		private void Repeate()
		{
			// Если активного правила нет (например, сработал OnStopAction) - прерываем цикл
			if (m_ActiveRepeat == null || !m_ActiveRepeat.On) return;

			// The wait is LoopInterval plus a random offset, so 60 plus 3 gives 63 seconds. The
			// next call is scheduled before the event runs, so a throwing listener cannot break
			// the loop. On is checked again on every cycle.
			float nextInterval = m_ActiveRepeat.LoopInterval;

			// Добавляем рандомное смещение если оно задано
			nextInterval += Randomizer.Range(m_ActiveRepeat.DelayInterval);

			// Запускаем следующую итерацию корутины
			StartCoroutine(Timer.DeferredEvent(nextInterval, () => { Repeate(); }));

			// Выполняем действие напрямую
			m_ActiveRepeat.EventAction?.Invoke();
		}
		#endregion
	}

	/// <summary>
	/// Повторяемые элементы
	/// </summary>
	[System.Serializable]
	public class RepeatRule
	{
		/// <summary>
		/// Filled in by OnValidate from the other fields.
		/// </summary>
		[Tooltip("Название")]
		[HideInInspector]
		public string Name;
		[Tooltip("Рабочие режимы")]
		public ActionMode ActiveModes;
		[Tooltip("Интервал задержки")]
		public Vector2 DelayInterval;
		[Tooltip("Событие при активации")]
		public UnityEvent EventAction;
		[Tooltip("Активность")]
		public bool On = true;
		[Tooltip("Время до начала цикла")]
		public float StartInterval = 10f;
		[Tooltip("Интервал цикла")]
		public float LoopInterval = 60f;
	}
}
