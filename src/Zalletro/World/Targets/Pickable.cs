/*
 * A hand-held target with key-driven uses. Awake indexes ListeningUses by key name and builds
 * LabelUse, one help line per use that has text. HandActivate fires the matching event.
 */
using System.Collections.Generic;
using Zalletro.Tools;
using Zalletro.Types;
using UnityEngine;

namespace Zalletro.World.Targets
{
    /// <summary>
    /// Предмет, который берут в руку; его действия идут от клавиш руки.
    /// </summary>
    public class Pickable : BaseTarget
    {
        [Header("Заведёные действия в руке:")]
        public InputHandEvent[] ListeningUses;

        [Header("Закрытые:")]
        [Tooltip("Словарь действий: [Имя клавиши -> действие]")]
        private readonly Dictionary<string, InputHandEvent> m_UseKeys = new Dictionary<string, InputHandEvent>();

        /// <summary>
        /// Uses with text, listed as Action.LabelAct.
        /// </summary>
        public string LabelUse { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            // Keyed by the string form of each InputAction, so HandActivate must receive that same
            // string.
            DictExtensions.UpdateDictionary(m_UseKeys, ListeningUses, n => n.InputAction.ToString());

            LabelUse = "";

            foreach (InputHandEvent item in ListeningUses)
            {
                if (!string.IsNullOrEmpty(item.Text))
                {
                    string html = InputHelper.GetKeyText(item.InputAction);
                    // For example, a use with text "Eat" adds the key text, then " Eat<br>". Uses
                    // with empty text get no line.
                    LabelUse += $"{html} {item.Text}<br>";
                }
            }
        }

        public void HandActivate(string key)
        {
            // An unknown key or a missing EventAction does nothing.
            if (m_UseKeys.TryGetValue(key, out InputHandEvent use))
            {
                use.EventAction?.Invoke();
            }
        }
    }
}
