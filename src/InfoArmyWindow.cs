/*
 * Fills a soldier description window from an InfoArmyValues object. Open copies each sprite and
 * string straight into the matching Image or TMP_Text. InfoArmyValues is a serializable
 * inspector-filled container, which ClickableBuilding passes for the InfoArmy kind. All numbers
 * arrive as ready-made strings, so formatting happens wherever the values are filled.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/* 
===============================================================
                        ОПИСАНИЕ СКРИПТА

Скрипт для окна описания солдата

===============================================================
*/

public class InfoArmyWindow : BaseWindow
{
    [Header("Изображения:")]
    [Tooltip("Исходный")]
    public Image SourceImg;
    [Tooltip("Исходный")]
    public Image IconImg;
    [Tooltip("Исходный")]
    public Image RankImg;

    [Header("Значения:")]
    [Tooltip("Титульник")]
    public TMP_Text Title;
    [Tooltip("Имя солдата")]
    public TMP_Text Name;
    [Tooltip("Расход пива")]
    public TMP_Text BeerNeed;
    [Tooltip("Расход золота")]
    public TMP_Text GoldNeed;
    [Tooltip("Прирост ресурса")]
    public TMP_Text ResourseIncome;

    public override void Open(BaseWindowValues values)
    {
        // The as cast yields null for any other values type, and the first field access then
        // throws a NullReferenceException.
        InfoArmyValues newValues = values as InfoArmyValues;

        // Every field is overwritten on each Open, including with null sprites, so nothing from a
        // previous soldier lingers.
        SourceImg.sprite = newValues.SourceImg;
        IconImg.sprite = newValues.IconImg;
        RankImg.sprite = newValues.RankImg;
        Title.text = newValues.Title;
        Name.text = newValues.Name;
        BeerNeed.text = newValues.BeerNeed;
        GoldNeed.text = newValues.GoldNeed;
        ResourseIncome.text = newValues.ResourseIncome;
    }
}
/// <summary>
/// Plain serializable data for the soldier window; each field maps one-to-one onto a field of
/// InfoArmyWindow.
/// </summary>
[System.Serializable]
public class InfoArmyValues : BaseWindowValues
{
    [Header("Изображения:")]
    [Tooltip("Исходный")]
    public Sprite SourceImg;
    [Tooltip("Иконка солдата")]
    public Sprite IconImg;
    [Tooltip("Иконка солдата")]
    public Sprite RankImg;

    [Header("Значения:")]
    [Tooltip("Титульник")]
    public string Title;
    [Tooltip("Имя солдата")]
    public string Name;
    [Tooltip("Требуемое дерева")]
    public string BeerNeed;
    [Tooltip("Требуемое руды")]
    public string GoldNeed;
    [Tooltip("Прирост ресурса")]
    public string ResourseIncome;
}
