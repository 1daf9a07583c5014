/*
 * Collects the army counter labels set in the inspector. On Init it copies them into Values under
 * string keys, so other code can reach a label by name instead of by field. Each unit has a _Value
 * and an _Income label.
 */
using System.Collections.Generic;
using Zalletro.Tools;
using TMPro;
using UnityEngine;

namespace Zalletro.Managers
{
    [System.Serializable]
    public class Army
    {
        [Header("Dwarf_11:")]
        [SerializeField] private TMP_Text Dwarf_11_Value;
        [SerializeField] private TMP_Text Dwarf_11_Income;

        [Header("Dwarf_12:")]
        [SerializeField] private TMP_Text Dwarf_12_Value;
        [SerializeField] private TMP_Text Dwarf_12_Income;

        [Header("Dwarf_21:")]
        [SerializeField] private TMP_Text Dwarf_21_Value;
        [SerializeField] private TMP_Text Dwarf_21_Income;

        [Header("Dwarf_22:")]
        [SerializeField] private TMP_Text Dwarf_22_Value;
        [SerializeField] private TMP_Text Dwarf_22_Income;

        [Header("Golem_1:")]
        [SerializeField] private TMP_Text Golem_1_Value;
        [SerializeField] private TMP_Text Golem_1_Income;

        [Header("Golem_2:")]
        [SerializeField] private TMP_Text Golem_2_Value;
        [SerializeField] private TMP_Text Golem_2_Income;

        [Header("Peasant_1:")]
        [SerializeField] private TMP_Text Peasant_1_Value;
        [SerializeField] private TMP_Text Peasant_1_Income;

        [Header("Peasant_2:")]
        [SerializeField] private TMP_Text Peasant_2_Value;
        [SerializeField] private TMP_Text Peasant_2_Income;

        /// <summary>
        /// Empty until Init runs, and reading a key before that throws KeyNotFoundException. Keys
        /// match the field names exactly, as in "Golem_2_Income".
        /// </summary>
        public Dictionary<string, TMP_Text> Values = new Dictionary<string, TMP_Text>();

        /// <summary>
        /// Must run before any lookup in Values; it does not check for unset labels.
        /// </summary>
        public void Init()
        {
            // Assigning through the indexer means a second Init overwrites the same keys instead
            // of failing, and a label left unset in the inspector is stored as null.
            Values["Dwarf_11_Value"] = Dwarf_11_Value;
            Values["Dwarf_11_Income"] = Dwarf_11_Income;

            Values["Dwarf_12_Value"] = Dwarf_12_Value;
            Values["Dwarf_12_Income"] = Dwarf_12_Income;

            Values["Dwarf_21_Value"] = Dwarf_21_Value;
            Values["Dwarf_21_Income"] = Dwarf_21_Income;

            Values["Dwarf_22_Value"] = Dwarf_22_Value;
            Values["Dwarf_22_Income"] = Dwarf_22_Income;

            Values["Golem_1_Value"] = Golem_1_Value;
            Values["Golem_1_Income"] = Golem_1_Income;

            Values["Golem_2_Value"] = Golem_2_Value;
            Values["Golem_2_Income"] = Golem_2_Income;
            
            Values["Peasant_1_Value"] = Peasant_1_Value;
            Values["Peasant_1_Income"] = Peasant_1_Income;
            
            Values["Peasant_2_Value"] = Peasant_2_Value;
            Values["Peasant_2_Income"] = Peasant_2_Income;
        }
    }
}
