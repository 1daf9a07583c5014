/*
 * Drives an enemy that walks toward Target, attacks when within Range, takes distance-scaled
 * damage from Pulse triggers and dies when health runs out. FixedUpdate steers through Movement2D
 * unless On is false or StopOn is set. Attack and Hit both set StopOn and start a DeferredEvent
 * coroutine with FullAttackDelay whose callback clears it, so the enemy pauses while attacking or
 * hit. The coroutine handles are kept so Hit can cancel a pending AttackEvent and replace the
 * pause. Death turns everything off and disables the collider.
 */
using Zalletro.World.Logics;
using System;
using UnityEngine;
using UnityEngine.Events;
using static Zalletro.Tools.Timer;

public class Enemy : MonoBehaviour
{
    [Header("Настройки:")]
    [Tooltip("Активность")]
    public bool On = true;
    [Tooltip("Остановка")]
    public bool StopOn;
    [Tooltip("Жизни")]
    public float Healh = 100f;

    [Header("Настройки атаки:")]
    [Tooltip("Цель")]
    public Transform Target;
    [Tooltip("Радиус атаки")]
    public float Range = 1f;
    [Tooltip("Задержка на время атаки")]
    public float FullAttackDelay = 1f;
    [Tooltip("Задержка перед событием атаки")]
    public float AttackEventDelay = 1f;
    [Tooltip("Событие при атаке")]
    public UnityEvent AttackEvent;
    [Tooltip("Событие при атаке")]
    public UnityEvent HitEvent;
    [Tooltip("Событие при атаке")]
    public UnityEvent DeathEvent;

    [Header("Закрытые:")]
    private Animator m_Animator;
    private CapsuleCollider2D m_Collider;
    private static readonly int AttackHash = Animator.StringToHash("Attack");
    private static readonly int DamageHash = Animator.StringToHash("Damage");
    private static readonly int IsDeathHash = Animator.StringToHash("IsDeath");

    private Movement2D m_Movement;
    private Vector2 moveInput;

    /// <summary>
    /// Handle of the pause that ends by clearing StopOn; null when none is pending.
    /// </summary>
    private Coroutine FullCoroutine;
    /// <summary>
    /// Handle of the pending AttackEvent call; Hit stops it so a hit cancels the strike.
    /// </summary>
    private Coroutine AttackCoroutine;

    private void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_Collider = GetComponent<CapsuleCollider2D>();
        m_Movement = GetComponent<Movement2D>();
    }

    private void FixedUpdate()
    {
        if (!On || StopOn)
            return;
        if (Target != null)
        {
            // In range, Attack sets StopOn. Later FixedUpdates return early until the pause ends,
            // so repeated attacks are spaced by FullAttackDelay.
            if (Vector3.Distance(Target.transform.position, transform.position) <= Range)
            {
                Attack();
                return;
            }
            else
            {
                Vector3 direction = Target.position - transform.position;
                // The raw offset is passed in; Movement2D normalizes it, so the speed does not
                // depend on distance.
                moveInput = new Vector2(direction.x, direction.y);
            }
        }
        else
        {
            // Without a target, a zero input stops walking and turns off the walk animation.
            moveInput = Vector2.zero;
        }

        m_Movement.SetMove(moveInput);
        m_Movement.FixedMove();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Death sets On to false, so pulses after death deal no damage.
        if (!On)
            return;
        if (collision.TryGetComponent<Pulse>(out var pulse))
        {
            float distance = Vector3.Distance(pulse.transform.position, transform.position);
            distance = Mathf.Clamp(distance, 0, pulse.radius);
            float damage = (1f - (distance / pulse.radius)) * pulse.Value;
            // Unlike buildings, enemies always take at least 0.1. With radius 4 and Value 20, a
            // hit 1 unit away deals 15, and one at the edge deals 0.1 instead of 0.
            damage = Mathf.Clamp(damage, 0.1f, pulse.Value);

            Healh -= damage;

            if (Healh <= 0)
            {
                Death();
                return;
            }

            Hit();
        }
    }

    public void Attack()
    {
        StopOn = true;
        m_Animator.SetTrigger(AttackHash);
        m_Movement.SetStop();
        // Two independent timers: one ends the pause after FullAttackDelay, the other fires
        // AttackEvent after AttackEventDelay.
        FullCoroutine = StartCoroutine(DeferredEvent(FullAttackDelay, () =>
        {
            StopOn = false;
            FullCoroutine = null;
        }));
        AttackCoroutine = StartCoroutine(DeferredEvent(AttackEventDelay, () =>
        {
            AttackEvent?.Invoke();
            AttackCoroutine = null;
        }));
    }

    public void Death()
    {
        On = false;
        m_Movement.SetStop();
        // This also stops the pause timer, so StopOn may stay true; On being false already blocks
        // movement and damage.
        StopAllCoroutines();
        m_Animator.SetBool(IsDeathHash, true);
        // With the collider off, no further trigger hits reach this enemy.
        m_Collider.enabled = false;
        DeathEvent?.Invoke();
    }

    public void Hit()
    {
        // A hit before AttackEventDelay has passed cancels the strike, so AttackEvent never fires
        // for that attack.
        if (AttackCoroutine != null)
        {
            StopCoroutine(AttackCoroutine);
        }
        HitEvent?.Invoke();
        StopOn = true;
        // A new pause replaces any earlier one, so no older timer clears StopOn first.
        if (FullCoroutine != null)
        {
            StopCoroutine(FullCoroutine);
        }
        FullCoroutine = StartCoroutine(DeferredEvent(FullAttackDelay, () =>
        {
            StopOn = false;
            FullCoroutine = null;
        }));
        m_Animator.SetTrigger(DamageHash);
    }
}
