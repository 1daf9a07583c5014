/*
 * Moves a Rigidbody2D by a stored direction, flips the sprite to face it and drives the walk
 * animation and footstep events. A caller sets the direction with SetMove, then calls FixedMove
 * from a physics step. Player and Enemy both work this way.
 */
using UnityEngine;
using UnityEngine.Events;

/* 
Описание скрипта:
Скрипт управляет перемещением персонажа и анимацией движения
===============================================================
*/

public class Movement2D : MonoBehaviour
{
    [Header("Настройки:")]
    [Tooltip("Скорость передвижения")]
    public float speed = 5f;
    [Tooltip("Интервал между шагами")]
    public float baseStepSpeed = 0.5f;

    public StepEvents StepEvents;

    [Header("Закрытые:")]
    private Rigidbody2D m_Rb;
    private Animator m_Animator;
    private SpriteRenderer m_Renderer;
    private Vector2 m_MoveInput;
    /// <summary>
    /// Starts true, so the sprite is taken to face right, unflipped, at start; Flip toggles this
    /// flag and flipX together to keep them matched.
    /// </summary>
    private bool isFacingRight = true;
    private static readonly int IsWalkHash = Animator.StringToHash("IsWalk");

    void Awake()
    {
        m_Rb = GetComponent<Rigidbody2D>();
        m_Animator = GetComponent<Animator>();
        m_Renderer = GetComponent<SpriteRenderer>();
    }

    /// <summary> Поворот Плеера </summary>
    private void Flip()
    {
        isFacingRight = !isFacingRight;
        m_Renderer.flipX = !m_Renderer.flipX;
    }

    /// <summary> Остановка персонажа </summary>
    public void SetStop()
    {
        m_Rb.angularVelocity = 0f;
    }

    /// <summary> Устанавливает направление движения </summary>
    public void SetMove(Vector2 moveInput)
    {
        m_MoveInput = moveInput;
        // Any non-zero input, however small, counts as walking.
        bool isMove = moveInput.magnitude > 0;
        m_Animator.SetBool(IsWalkHash, isMove);
        // An x of exactly 0 keeps the current facing, so vertical movement does not turn the
        // sprite.
        if (moveInput.x < 0 && isFacingRight)
        {
            Flip();
        }
        else if (moveInput.x > 0 && !isFacingRight)
        {
            Flip();
        }
        if (isMove)
        {
            // Steps are counted per SetMove call, so the footstep rate follows how often the
            // caller sets the direction.
            StepEvents.Invoke(baseStepSpeed);
        }
    }

    /// <summary> Фиксированное движение </summary>
    public void FixedMove()
    {
        // The input is normalized, so diagonal input is not faster. With speed 5 and a 0.02 step,
        // each call moves 0.1 units. A zero input normalizes to zero and leaves the body in place.
        m_Rb.MovePosition(m_Rb.position + speed * Time.fixedDeltaTime * m_MoveInput.normalized);
    }
}

[System.Serializable]
public class StepEvents
{
    [Tooltip("Событие шага при ходьбе")]
    public UnityEvent WalkEvent;
    /// <summary>
    /// Starts at 0, so the first moving call fires WalkEvent at once.
    /// </summary>
    [Tooltip("Таймер для звука шагов")]
    private float m_FootstepTimer;

    public void Invoke(float interval)
    {
        // Inside FixedUpdate, Time.deltaTime reports the fixed step, so the countdown works from
        // both Update and FixedUpdate callers.
        m_FootstepTimer -= Time.deltaTime;
        if (m_FootstepTimer <= 0f)
        {
            WalkEvent?.Invoke();
            // The timer is reset to the full interval rather than carrying over: with an interval
            // of 0.5 and a delta of 0.02, WalkEvent fires every 25 calls.
            m_FootstepTimer = interval;
        }
    }
}
