/*
 * Holds the building and army data set in the inspector and exposes the last-awoken instance
 * through a static Instance property. The Values dictionary starts empty here and is filled
 * elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }
    public Building[] Buildings;
    public Army[] Armys;

    private void Awake()
    {
        // If several GameManagers exist, the one whose Awake runs last becomes Instance.
        Instance = this; 
    }

    /// <summary>
    /// Initialized inline, so it exists before Awake and is never null unless reassigned.
    /// </summary>
    public Dictionary<string, Building> Values = new Dictionary<string, Building>();
}

[System.Serializable]
public class Building
{
    [Header("Базовое:")]
    [Tooltip("Название здания")]
    public string Name;
    [Tooltip("Префаб здания")]
    public GameObject GameObject;
    [Tooltip("Иконка здания")]
    public Sprite Icon;
    [Tooltip("Иконка прихода")]
    public Sprite IncomeIcon;

    [Header("Ресурсы:")]
    [Tooltip("Требования дерева")]
    public int WoodNeed;
    [Tooltip("Требования руды")]
    public int OreNeed;
    [Tooltip("Приход")]
    public int Income;
}

[System.Serializable]
public class Army
{
    [Tooltip("Название солдата")]
    public string Name;
    [Tooltip("Иконка здания")]
    public Sprite Icon;
    [Tooltip("Иконка ранга")]
    public Sprite Rank;

    [Header("Ресурсы:")]
    [Tooltip("Требования пива")]
    public int BeerNeed;
    [Tooltip("Требования золота")]
    public int GoldNeed;
    [Tooltip("Приход")]
    public int Income;
}
