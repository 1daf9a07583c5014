/*
 * Opens a menu window when the player clicks this object. The window kind comes from TypeWindow.
 * The matching values object from the inspector is passed to MenuManager.OpenWindow, along with
 * this object as the sender.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zalletro.Managers;

public class ClickableBuilding : MonoBehaviour
{
    public TypeWindow TypeWindow;
    public RepareValues RepareValues;
    public InfoProdValues InfoProdValues;
    public InfoArmyValues InfoArmyValues;

    private MenuManager m_Menu;

    private void Start()
    {
        m_Menu = MenuManager.Instance;
    }

    private void OnMouseDown()
    {
        // A click that lands on UI is ignored, so pressing a window button over the building does
        // not also reopen a window.
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        // Each case passes the same TypeWindow value through; the switch only picks which values
        // object goes with it.
        switch (TypeWindow)
        {
            // Build, Repare, Hiring and Castle all send RepareValues; only the two info kinds send
            // their own values objects.
            case TypeWindow.Build:
                m_Menu.OpenWindow(TypeWindow, gameObject, RepareValues);
                break;
            case TypeWindow.Repare:
                m_Menu.OpenWindow(TypeWindow, gameObject, RepareValues);
                break;
            case TypeWindow.Hiring:
                m_Menu.OpenWindow(TypeWindow, gameObject, RepareValues);
                break;
            case TypeWindow.Castle:
                m_Menu.OpenWindow(TypeWindow, gameObject, RepareValues);
                break;
            case TypeWindow.InfoProd:
                m_Menu.OpenWindow(TypeWindow, gameObject, InfoProdValues);
                break;
            case TypeWindow.InfoArmy:
                m_Menu.OpenWindow(TypeWindow, gameObject, InfoArmyValues);
                break;
            // Any other TypeWindow value opens nothing.
            default:
                break;
        }
    }
}
