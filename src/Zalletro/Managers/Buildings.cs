/*
 * Holds the building GameObjects assigned in the inspector. On Init it copies each one into Values
 * under its field name, so other code can pick a building by string. Entries are grouped as units,
 * extras and production, and production comes in sets such as Gold_Mine, Gold_Mine_Abandoned and
 * Gold_Vein.
 */
using System.Collections.Generic;
using Zalletro.Tools;
using UnityEngine;

namespace Zalletro.Managers
{
    [System.Serializable]
    public class Buildings
    {
        [Header("Юниты:")]
        [SerializeField] private GameObject Weaponsmith;
        [SerializeField] private GameObject Keep;
        [SerializeField] private GameObject Armorsmith;
        
        [Header("Дополнительные:")]
        [SerializeField] private GameObject Forge;
        [SerializeField] private GameObject Bank;
        [SerializeField] private GameObject Tavern;
        [SerializeField] private GameObject Construction_Site;
        
        [Header("Производство:")]
        [SerializeField] private GameObject Alchemist_Lab;
        [SerializeField] private GameObject Alchemist_Lab_Abandoned;
        
        [SerializeField] private GameObject Gold_Mine;
        [SerializeField] private GameObject Gold_Mine_Abandoned;
        [SerializeField] private GameObject Gold_Vein;
        
        [SerializeField] private GameObject Ore_Pit;
        [SerializeField] private GameObject Ore_Pit_Abandoned;
        [SerializeField] private GameObject Ore_Desposit;
        
        [SerializeField] private GameObject Sawmill;
        [SerializeField] private GameObject Sawmill_Abandoned;
        [SerializeField] private GameObject Wood_Pile;

        /// <summary>
        /// Filled only by Init; before it runs, every lookup throws KeyNotFoundException.
        /// </summary>
        public Dictionary<string, GameObject> Values = new Dictionary<string, GameObject>();

        /// <summary>
        /// Keys are string literals equal to the field names, so callers must use them exactly as
        /// written, including "Ore_Desposit". Unset fields are stored as null, and a second call
        /// just overwrites them.
        /// </summary>
        public void Init()
        {
            Values["Weaponsmith"] = Weaponsmith;
            Values["Keep"] = Keep;
            Values["Armorsmith"] = Armorsmith;
            
            Values["Forge"] = Forge;
            Values["Bank"] = Bank;
            Values["Tavern"] = Tavern;
            Values["Construction_Site"] = Construction_Site;
            
            // Abandoned variants sit under their own keys, so callers choose between a working and
            // an abandoned building by name.
            Values["Alchemist_Lab"] = Alchemist_Lab;
            Values["Alchemist_Lab_Abandoned"] = Alchemist_Lab_Abandoned;
            
            Values["Gold_Mine"] = Gold_Mine;
            Values["Gold_Mine_Abandoned"] = Gold_Mine_Abandoned;
            Values["Gold_Vein"] = Gold_Vein;
            
            Values["Ore_Pit"] = Ore_Pit;
            Values["Ore_Pit_Abandoned"] = Ore_Pit_Abandoned;
            Values["Ore_Desposit"] = Ore_Desposit;
            
            Values["Sawmill"] = Sawmill;
            Values["Sawmill_Abandoned"] = Sawmill_Abandoned;
            Values["Wood_Pile"] = Wood_Pile;
        }
    }
}
