/*
 * Lets the player drag a UI window with the pointer and brings it to the front when pressed.
 * OnDrag moves the window by the pointer delta scaled to canvas units. It then clamps the window
 * so it stays inside the parent canvas rect, measuring from the centre.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/* 
Описание скрипта:
Скрипт позволят распаховать окно, в котором находится на сцене. 
Через него можно:
1 - ограничить размер окна до определённых значение
2 - Размер окна
===============================================================
*/

public class UIDragWindow : MonoBehaviour, IDragHandler, IPointerDownHandler
{
    [SerializeField] private RectTransform windowTransform;
    private Canvas canvas;
    private RectTransform canvasTransform;

    void Start()
    {
        canvas = GetComponentInParent<Canvas>();

        // Without an explicit target, the window moved is this object's own RectTransform.
        if (windowTransform == null)
            windowTransform = GetComponent<RectTransform>();

        if (canvas != null)
            canvasTransform = canvas.GetComponent<RectTransform>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Moving it to the end of its siblings draws it above the other windows under the same
        // parent.
        windowTransform.SetAsLastSibling();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // With no parent canvas, dragging does nothing.
        if (canvas == null || canvasTransform == null)
            return;

        // The delta is in screen pixels; dividing by the scale factor converts it to canvas units,
        // so at factor 2 a 10-pixel drag moves 5 units.
        windowTransform.anchoredPosition += eventData.delta / canvas.scaleFactor;

        // Despite the names, maxWidth is the lower (negative) bound and minWidth the upper one.
        // For a 1920-wide canvas and a 400-wide window the range is -760 to 760.
        float maxWidth = (canvasTransform.rect.width - windowTransform.rect.width) / -2;
        float minWidth = (canvasTransform.rect.width - windowTransform.rect.width) / 2;

        float maxHeight = (canvasTransform.rect.height - windowTransform.rect.height) / -2;
        float minHeight = (canvasTransform.rect.height - windowTransform.rect.height) / 2;

        //Ограничение перемещения по размеру
        Vector3 vector = windowTransform.anchoredPosition;
        // Clamping after the move keeps the window inside the canvas; the limits are symmetric
        // about the centre.
        vector.x = Mathf.Clamp(vector.x, maxWidth, minWidth);
        vector.y = Mathf.Clamp(vector.y, maxHeight, minHeight);
        windowTransform.anchoredPosition = vector;
    }
}
