/*
 * Fills a building info window from an InfoProdValues object: two sprites and two strings. The
 * resource sprite is only replaced when one is supplied.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/* 
===============================================================
                        ОПИСАНИЕ СКРИПТА

Скрипт для окна описания здания

===============================================================
*/

public class InfoProdWindow : BaseWindow
{
    [Header("Изображения:")]
    [Tooltip("Исходный")]
    public Image SourceImg;
    [Tooltip("Ресурс")]
    public Image ResourseImg;

    [Header("Значения:")]
    [Tooltip("Титульник")]
    public TMP_Text Title;
    [Tooltip("Прирост ресурса")]
    public TMP_Text ResourseIncome;

    public override void Open(BaseWindowValues values)
    {
        // A values object of another type becomes null here and the next line throws.
        InfoProdValues newValues = values as InfoProdValues;

        SourceImg.sprite = newValues.SourceImg;
        // When no resource sprite is given, the image keeps whatever sprite it showed before.
        if (newValues.ResourseImg != null)
            ResourseImg.sprite = newValues.ResourseImg;
        Title.text = newValues.Title;
        ResourseIncome.text = newValues.ResourseIncome;
    }
}
/// <summary>
/// Serializable container set per building in the inspector and passed by ClickableBuilding for the
/// InfoProd kind.
/// </summary>
[System.Serializable]
public class InfoProdValues : BaseWindowValues
{
    [Header("Изображения:")]
    [Tooltip("Исходный")]
    public Sprite SourceImg;
    [Tooltip("Ресурс")]
    public Sprite ResourseImg;

    [Header("Значения:")]
    [Tooltip("Титульник")]
    public string Title;
    [Tooltip("Прирост ресурса")]
    public string ResourseIncome;
}
