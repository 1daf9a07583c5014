/*
 * A ground target with key-driven events. Awake indexes ListeningActs by key name and builds
 * LabelAct, the hotkey help text. GroundActivate then fires the event for a given key name.
 */
using System.Collections.Generic;
using Zalletro.Tools;
using Zalletro.Types;
using UnityEngine;

namespace Zalletro.World.Targets
{
    /// <summary>
    /// Объект на земле, с которым можно действовать клавишами.
    /// </summary>
    public class Action : Info
    {
        [Header("Заведёные действия на земле:")]
        public InputGroundEvent[] ListeningActs;

        [Header("Частично закрытые:")]
        [Tooltip("Кто активировал")][HideInInspector]
        public BaseTarget Causer;
        [Tooltip("Словарь действий: [Имя клавиши -> действие]")]
        public readonly Dictionary<string, InputGroundEvent> ActKeys = new Dictionary<string, InputGroundEvent>();

        /// <summary>
        /// Acts with text, as Player.GreateLabelHelp lists hotkeys.
        /// </summary>
        public string LabelAct { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            // Keys are the string form of each InputAction, so GroundActivate must be called with
            // that same string.
            DictExtensions.UpdateDictionary(ActKeys, ListeningActs, n => n.InputAction.ToString());

            LabelAct = "";

            foreach (InputGroundEvent item in ListeningActs)
            {
                if (!string.IsNullOrEmpty(item.Text))
                {
                    string html = InputHelper.GetKeyText(item.InputAction);
                    // Each act with text adds one line: the key text, a space, the text, then
                    // "<br>". Acts without text still work but get no line.
                    LabelAct += $"{html} {item.Text}<br>";
                }
            }
        }

        public void GroundActivate(string key)
        {
            // An unknown key or a missing EventAction does nothing.
            if (ActKeys.TryGetValue(key, out InputGroundEvent act))
            {
                act.EventAction?.Invoke();
            }
        }
    }
}
