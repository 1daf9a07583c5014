/*
 * Maps each ActionMode to a fixed display color; any mode not listed in the switch falls back to
 * white.
 */
using Zalletro.Types;
using UnityEngine;

namespace Zalletro.Tools
{
    public class ColorTools
    {
        public static Color GetModeColor(ActionMode mode)
        {
            // Color(r, g, b) takes components from 0 to 1 and sets alpha to 1.
            return mode switch
            {
                ActionMode.Sloth   => new Color(0.70f, 0.75f, 0.70f),
                ActionMode.Pride   => new Color(0.50f, 0.00f, 0.50f),
                ActionMode.Wrath   => new Color(1f, 0f, 0f),
                ActionMode.Greed   => new Color(1f, 0.85f, 0f),
                ActionMode.Gluttony=> new Color(1f, 0.65f, 0f),
                ActionMode.Lust    => new Color(1f, 0.41f, 0.70f),
                ActionMode.Panic   => new Color(0.68f, 1f, 0.18f),
                _ => Color.white
            };
        }
    }
}
