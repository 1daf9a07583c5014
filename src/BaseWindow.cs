using Zalletro.Managers;
using UnityEngine;

/* 
===============================================================
                        ОПИСАНИЕ СКРИПТА

Менеджер игровых окон №1

Описание логики:
Скрипт обеспечивает возможность создавать различные окна открытия вещей, уведомления о вещах и т д.
Окна служат лишь с созданием уведомлений и их управлению

Когда может пригодиться скрипт?
    Тогда, когда нужно сделать управление всеми окнами единым и чёткими
    Таким образом достигается максивмальный контроль и позволяет быстрее создавать логику, чтобы сконцентрироватся основном на важном , а мелочи будут сделаны и стабильны

===============================================================
*/

/// <summary>
/// Базовый класс для всех UI-окон.
/// </summary>
public class BaseWindow : MonoBehaviour
{
    /// <summary>
    /// CanvasGroup окна.
    /// </summary>
    public CanvasGroup Canvas;
    /// <summary>
    /// The object whose click opened this window.
    /// </summary>
    public GameObject Sender;

    /// <summary>
    /// Ссылка на менеджер меню (получается при запуске).
    /// </summary>
    protected MenuManager m_Menu;

    /// <summary>
    /// Получение ссылки на MenuManager при старте окна.
    /// </summary>
    protected virtual void Start()
    {
        // Taken in Start, so the MenuManager singleton must be assigned in an Awake or earlier.
        m_Menu = MenuManager.Instance;
    }

    /// <summary>
    /// Заполняет окно переданными значениями.
    /// </summary>
    public virtual void Open(BaseWindowValues values)
    {
    }
}

/// <summary>
/// Empty base type so one Open signature can carry every window's values.
/// </summary>
public class BaseWindowValues
{

}
