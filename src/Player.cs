/*
 * Reads player input each frame and passes the move direction to Movement2D, which applies it
 * during physics steps. A Fire press only sets the Attack animator trigger. AttackEvent is raised
 * separately through the public Attack method. Both On and Active must be true for input or
 * movement to happen; SetActive also clears the stored direction.
 */
using Zalletro.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

/* 
Описание скрипта:
Скрипт управляет действиями игрока, через него все данные передаются в аниматоры, а точнее 
через анимационые параметры

Задачи:
1 - Отработка действий персонажа
===============================================================
*/

public class Player : MonoBehaviour
{
    [Header("Настройки:")]
    [Tooltip("Активность")]
    public bool On = true;
    [Tooltip("Активность")]
    public bool Active = true;

    [Header("Тонкие настройки:")]
    [Tooltip("Событие атаки")]
    public UnityEvent AttackEvent;

    [Header("Закрытые:")]
    private PlayerInput m_Input;
    private Animator m_Animator;
    private Movement2D m_Movement;
    private Vector2 moveInput;
    private static readonly int AttackHash = Animator.StringToHash("Attack");
    private static readonly int DamageHash = Animator.StringToHash("Damage");
    private static readonly int DeathHash = Animator.StringToHash("Death");

    private void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_Movement = GetComponent<Movement2D>();
    }

    void Start()
    {
        // Taken in Start rather than Awake, so MenuManager.Instance has a chance to be assigned
        // first.
        m_Input = MenuManager.Instance.m_Input;
    }

    void Update()
    {
        if (!Active || !On)
            return;
        // Action names must match the input asset exactly; the lookup is by string.
        moveInput = m_Input.actions["Move"].ReadValue<Vector2>();
        m_Movement.SetMove(moveInput);

        // Only the animation is started here; Attack is not called from this class.
        if (m_Input.actions["Fire"].WasPressedThisFrame())
        {
            m_Animator.SetTrigger(AttackHash);
        }
    }

    private void FixedUpdate()
    {
        // This gate matches Update, so a disabled player neither reads new input nor keeps moving.
        if (!Active || !On)
            return;
        m_Movement.FixedMove();
    }

    /// <summary> Устанавливает активность Игрока </summary>
    public void SetActive(bool value)
    {
        Active = value;
        // Clears the stored direction and the walk animation; otherwise FixedMove would keep the
        // last input if the player were re-enabled.
        if (!value)
            m_Movement.SetMove(Vector3.zero);
    }

    public void Attack()
    {
        AttackEvent?.Invoke();
    }
}
