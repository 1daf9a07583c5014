/*
 * Shows a building upgrade window and forwards the build request to MenuManager. Open copies
 * RepareValues into the images and texts and keeps BuildName. Build later sends that name with the
 * prefix "2". Build relies on m_Menu, which BaseWindow sets in Start, and on a prior Open for the
 * name.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zalletro.Managers;

/* 
===============================================================
                        ОПИСАНИЕ СКРИПТА

Скрипт для окна описания здания

===============================================================
*/

public class RepareWindow : BaseWindow
{
    [Header("Изображения:")]
    [Tooltip("Исходный")]
    public Image IconImg;
    [Tooltip("Исходный")]
    public Image SourceImg;
    [Tooltip("Во что превратить")]
    public Image TargetImg;
    [Tooltip("Ресурс")]
    public Image ResourseImg;

    [Header("Значения:")]
    [Tooltip("Титульник")]
    public TMP_Text Title;
    [Tooltip("Требуемое дерева")]
    public TMP_Text WoodNeed;
    [Tooltip("Требуемое руды")]
    public TMP_Text OreNeed;
    [Tooltip("Прирост ресурса")]
    public TMP_Text ResourseIncome;

    public string BuildName;

    public override void Open(BaseWindowValues values)
    {
        // Passing any other values type leaves this null and the next line throws.
        RepareValues newValues = values as RepareValues;

        // Both the icon and the source image show the source sprite.
        IconImg.sprite = newValues.SourceImg;
        SourceImg.sprite = newValues.SourceImg;
        TargetImg.sprite = newValues.TargetImg;
        ResourseImg.sprite = newValues.ResourseImg;
        Title.text = newValues.Title;
        WoodNeed.text = newValues.WoodNeed;
        OreNeed.text = newValues.OreNeed;
        ResourseIncome.text = newValues.ResourseIncome;
        // Stored so Build, called later, knows which building the window was opened for.
        BuildName = newValues.BuildName;
    }

    public void Build()
    {
        // The name gets the prefix "2": "Mill" becomes "2Mill". Before any Open, BuildName is null
        // and the string is just "2".
        m_Menu.Build((2).ToString() + BuildName);
    }
}
/// <summary>
/// Serializable data for this window; ClickableBuilding sends it for the Build, Repare, Hiring and
/// Castle kinds.
/// </summary>
[System.Serializable]
public class RepareValues : BaseWindowValues
{
    [Header("Изображения:")]
    [Tooltip("Исходный")]
    public Sprite SourceImg;
    [Tooltip("Во что превратить")]
    public Sprite TargetImg;
    [Tooltip("Ресурс")]
    public Sprite ResourseImg;

    [Header("Значения:")]
    [Tooltip("Титульник")]
    public string Title;
    [Tooltip("Требуемое дерева")]
    public string WoodNeed;
    [Tooltip("Требуемое руды")]
    public string OreNeed;
    [Tooltip("Прирост ресурса")]
    public string ResourseIncome;
    [Tooltip("Имя здания")]
    public string BuildName;
}
