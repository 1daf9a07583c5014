/*
 * Gathers the resource counter labels from the inspector, and on Init maps them into Values by
 * field name. Every resource has _Value and _Income; Beer and Gold also have _Consume.
 */
using System.Collections.Generic;
using Zalletro.Tools;
using TMPro;
using UnityEngine;

namespace Zalletro.Managers
{
    [System.Serializable]
    public class Resources
    {
        [Header("Wood:")]
        [SerializeField] private TMP_Text Wood_Value;
        [SerializeField] private TMP_Text Wood_Income;

        [Header("Ore:")]
        [SerializeField] private TMP_Text Ore_Value;
        [SerializeField] private TMP_Text Ore_Income;

        [Header("Beer:")]
        [SerializeField] private TMP_Text Beer_Value;
        [SerializeField] private TMP_Text Beer_Consume;
        [SerializeField] private TMP_Text Beer_Income;

        [Header("Gold:")]
        [SerializeField] private TMP_Text Gold_Value;
        [SerializeField] private TMP_Text Gold_Consume;
        [SerializeField] private TMP_Text Gold_Income;
        
        /// <summary>
        /// Stays empty until Init runs. There is no Wood_Consume or Ore_Consume key, so looking
        /// those up throws KeyNotFoundException.
        /// </summary>
        public Dictionary<string, TMP_Text> Values = new Dictionary<string, TMP_Text>();

        /// <summary>
        /// Overwrites existing keys, so calling it again does not fail; unset labels become null
        /// entries.
        /// </summary>
        public void Init()
        {
            Values["Wood_Value"] = Wood_Value;
            Values["Wood_Income"] = Wood_Income;

            Values["Ore_Value"] = Ore_Value;
            Values["Ore_Income"] = Ore_Income;

            Values["Beer_Value"] = Beer_Value;
            Values["Beer_Income"] = Beer_Income;
            Values["Beer_Consume"] = Beer_Consume;

            Values["Gold_Value"] = Gold_Value;
            Values["Gold_Income"] = Gold_Income;
            Values["Gold_Consume"] = Gold_Consume;
        }
    }
}
