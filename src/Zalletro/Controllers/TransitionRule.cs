/*
 * Serializable rule pairing a source and a destination ActionMode, with a hidden Name for display.
 */
using System;
using Zalletro.Types;
using UnityEngine;

namespace Zalletro.Controllers
{
    [Serializable]
    public class TransitionRule
    {
        [Tooltip("Название")][HideInInspector]  public string Name;

        public ActionMode fromMode;
        public ActionMode toMode;
    }
}
