/*
 * Connects an Actor to a Unity Animator: durations in seconds become speed parameters (1 /
 * seconds), and movement, attack and event states become bool, int and trigger parameters. Start
 * finds the Animator if none is assigned, gives every ActorEnterState behaviour on it the actor
 * reference, and then pushes all stored durations. Each setter also saves its value in a field, so
 * ApplyAnimationTimes can reapply them.
 */
using UnityEngine;

public class ActorAnimator : MonoBehaviour 
{
    [SerializeField]
    private Actor actor; 
    
    [SerializeField] 
    private Animator animator;

    /// <summary>
    /// Not serialized; these stay at 1 second until Actor.StartAttack sets them.
    /// </summary>
    private float attackStartAnimTime = 1.0f;
    private float attackChargeAnimTime = 1.0f;
    private float attackReleaseAnimTime = 1.0f;

    [SerializeField]
    private float idleAnimTime = 1.0f;
    [SerializeField] 
    private float moveAnimTime = 1.0f;
    [SerializeField]
    private float dieAnimTime = 1.0f;
    [SerializeField]
    private float specialAnimTime = 1.0f;
    [SerializeField]
    private float useAnimTime = 1.0f;
    [SerializeField]
    private float appearAnimTime = 1.0f;
    [SerializeField]
    private float disappearAnimTime = 1.0f;
    [SerializeField]
    private float dodgeTime = 1.0f;

    private void Start()
    {

        if (!animator)
        {
            animator = GetComponent<Animator>();
        }
        // GetBehaviours returns the state machine behaviours of that type on the Animator; each
        // one is given this actor.
        var stateMachines = animator.GetBehaviours<ActorEnterState>();
        for (int i = 0; i < stateMachines.Length; i++)
        {
            stateMachines[i].actor = actor;
        }

        // This must run after the Animator is resolved, because every setter writes to it.
        ApplyAnimationTimes();
    }

    private void ApplyAnimationTimes()
    {
        SetStartAttackTime(attackStartAnimTime);
        SetChargeAttackTime(attackChargeAnimTime);
        SetReleaseAttackTime(attackReleaseAnimTime);
        SetIdleTime(idleAnimTime);
        SetMoveTime(moveAnimTime);
        SetDieTime(dieAnimTime);
        SetSpecialTime(specialAnimTime);
        SetUseTime(useAnimTime);
        SetAppearSpeed(appearAnimTime);
        SetDisappearSpeed(disappearAnimTime);
        SetDodgeTime(dodgeTime);
    }

    public void SetStartAttackTime(float seconds)
    {
        attackStartAnimTime = seconds;
        // Stored as the reciprocal: 0.5 seconds becomes 2.0, and 0 seconds gives infinity.
        animator.SetFloat("StartAttackSpeed", 1.0f / seconds);
    }

    public void SetChargeAttackTime(float seconds)
    {
        attackChargeAnimTime = seconds;
        animator.SetFloat("ChargeAttackSpeed", 1.0f / seconds);
    }

    public void SetReleaseAttackTime(float seconds)
    {
        attackReleaseAnimTime = seconds;
        animator.SetFloat("ReleaseAttackSpeed", 1.0f / seconds);
    }

    public void SetIdleTime(float seconds)
    {
        idleAnimTime = seconds;
        animator.SetFloat("IdleSpeed", 1.0f / seconds);
    }

    public void SetMoveTime(float seconds)
    {
        moveAnimTime = seconds;
        animator.SetFloat("MoveSpeed", 1.0f / seconds);
    }

    public void SetDieTime(float seconds)
    {
        dieAnimTime = seconds;
        animator.SetFloat("DieSpeed", 1.0f / seconds);
    }

    public void SetUseTime(float seconds)
    {
        useAnimTime = seconds;
        animator.SetFloat("UseSpeed", 1.0f/seconds);
        
    }

    public void SetSpecialTime(float seconds)
    {
        specialAnimTime = seconds;
        animator.SetFloat("SpecialSpeed", 1.0f / seconds);
    }

    public void TriggerSpecial()
    {
        animator.SetTrigger("Special");
    }

    public void SetAppearSpeed(float seconds)
    {
        appearAnimTime = seconds;
        animator.SetFloat("AppearSpeed", 1.0f / seconds);
    }

    public void SetDisappearSpeed(float seconds)
    {
        disappearAnimTime = seconds;
        animator.SetFloat("DisappearSpeed", 1.0f / seconds);
    }

    public void SetMoving(bool moving)
    {
        // Actor calls this after direction, speed or blocking changes.
        animator.SetBool("IsMoving", moving);
    }

    private void SetTrigger(string name)
    {
        animator.SetTrigger(name);
    }

    public void SetAttacking(bool attacking)
    {
        // Actor sets this true in StartAttack and false in TryStopAction to end a charge.
        animator.SetBool("IsAttacking", attacking);
    }

    public void SetAttackId(int id)
    {
        animator.SetInteger("AttackId", id);
    }

    public void TriggerDie()
    {
        animator.SetTrigger("TriggerDeath");
    }

    public void TriggerAppear()
    {
        animator.SetTrigger("Appear");
    }

    public void TriggerDisappear()
    {
        animator.SetTrigger("Disappear");
    }

    public void TriggerUse()
    {
        animator.SetTrigger("Use");
    }

    public void TriggerDodge()
    {
        animator.SetTrigger("Dodge");
    }
    public void TriggerDodge(float time)
    {
        // The duration is set before the trigger so that the dodge uses the new speed.
        SetDodgeTime(time);
        TriggerDodge();
    }

    public void SetDodgeTime(float time)
    {
        dodgeTime = time;
        animator.SetFloat("DodgeSpeed", 1.0f/time);
    }
}
