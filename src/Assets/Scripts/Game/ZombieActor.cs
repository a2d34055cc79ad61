/*
 * Controls a zombie that stays hidden until a target comes within appearRadius and its trigger is
 * released, then chases and slashes it. Slashes follow a random cooldown and are sometimes chained
 * with no wait by GetNextAttack. Without a target, a visible zombie wanders. Once
 * disappearCooldown seconds have passed since it appeared, it may hide again, switching its
 * colliders off; appearing switches them back on.
 */
using UnityEngine;

[RequireComponent(typeof(Actor))]
[RequireComponent(typeof(AIActor))]
public class ZombieActor : MonoBehaviour
{
	private Actor actor;
	private AIActor aiActor;
	public ActorAction slashAction;
	[SerializeField]
	private float attackRadius = 1f;
	[SerializeField]
	private float appearRadius = 5f;
	[SerializeField]
	private float attackCooldownMin = .5f;
	[SerializeField]
	private float attackCooldownMax = 2f;
	[SerializeField]
	private MySound hurtSound;
	[SerializeField]
	private MySound sound;
	[SerializeField]
	private float disappearCooldown = 30f;
	[SerializeField]
	private float wanderCooldown = .5f;
	[SerializeField]
	private float attackAgainChance = .33f;
	[SerializeField]
	private bool canHide = true;
	[SerializeField]
	private bool waitForTrigger;
	[SerializeField]
	private Collider2D combatCollider;
	[SerializeField]
	private Collider2D obstacleCollider;
	[SerializeField]
	private bool onlyFirstHide;

	private float curAppearDelay;
	private bool firstHide;

	public void TriggerWaitTrigger()
	{
		waitTriggerTriggered = true;
	}

	void Start()
	{
		actor = GetComponent<Actor>();
		aiActor = GetComponent<AIActor>();

		waitTriggerTriggered = !waitForTrigger;
        // Only the first appearance gets this 0–1.5 s delay, since it is never reset.
        curAppearDelay = Random.value * 1.5f;
    }

	public void TriggerAndShow()
	{
		TriggerWaitTrigger();
		if (actor.TriggerAppear())
		{
			OnAppear();
		}
	}

	private void OnAppear()
	{
		obstacleCollider.enabled = true;
		combatCollider.enabled = true;
		curDisappearCooldown = disappearCooldown;
		sound.Play();
	}

	private void TryDisappear()
	{
		// With onlyFirstHide, hiding works only once.
		if (onlyFirstHide && firstHide)
		{
			return;
		}

		if (actor.TriggerDisappear())
		{
			obstacleCollider.enabled = false;
			combatCollider.enabled = false;
			firstHide = true;
		}
	}

	private float curDisappearCooldown;
	private float curAttackCooldown;
	private float curWanderCooldown;
	private bool waitTriggerTriggered;

	void Update()
	{
		if (aiActor.ClosestTarget)
		{
			actor.SetSpeedPercent(1f);
			Vector2 toPlayer = aiActor.ClosestTarget.gameObject.transform.position - actor.GetCenter();
			Vector2 dir;
			float distTo;
			HelpUtil.ComputeVectorInfo(toPlayer, out distTo, out dir);

			// The target is dropped one unit beyond AggroRadius, and all movement stops.
			if (distTo > aiActor.AggroRadius + 1)
			{
				aiActor.ResetClosestTarget();
				actor.SetMoveAndLookDir(Vector2.zero);
				return;
			}

			if (actor.GetState() == Actor.State.Hidden)
			{
				if (waitTriggerTriggered && distTo < appearRadius)
				{
					if (curAppearDelay> 0)
					{
						curAppearDelay -= Time.deltaTime;
					}
					if (curAppearDelay <= 0f && actor.TriggerAppear())
					{
						OnAppear();
					}
				}
			}
			else
			{
				actor.SetMoveAndLookDir(dir);
				curAttackCooldown -= Time.deltaTime;
                // In range, a pending cooldown or a refused slash makes the zombie stand still;
                // out of range it keeps walking toward the target.
                if (distTo < attackRadius)
				{
					if (curAttackCooldown <= 0 && slashAction.TryAction())
					{
						
						curAttackCooldown = attackCooldownMin + (attackCooldownMax - attackCooldownMin)*Random.value;
						sound.Play();
						// A chained attack zeroes the cooldown so the next slash comes at once.
						if (GetNextAttack())
						{
							attackCombo++;
							curAttackCooldown = 0;
						}
						else
						{
							attackCombo = 0;
						}
					}
					else
					{
						actor.SetMoveDirection(Vector2.zero);
					}
				}
			}
		}
		else
		{
			
			if (actor.GetState() != Actor.State.Hidden)
			{
				// The hide countdown runs only while the zombie is visible and has no target.
				curDisappearCooldown -= Time.deltaTime;
				if (canHide && curDisappearCooldown <= 0)
				{
					TryDisappear();
				}
				else
				{
					curWanderCooldown -= Time.deltaTime;
					if (curWanderCooldown <= 0)
					{
						curWanderCooldown = wanderCooldown;
						actor.SetMoveAndLookDir(HelpUtil.GetRandomDirection());
						actor.SetSpeedPercent(0.2f + Random.value*(1f - 0.2f));
					}
				}
			}
		}
	}

	private int attackCombo;

	bool GetNextAttack()
	{
		// Needs attackCombo+1 passing rolls in a row; at .33 that is about 33% after the first
		// slash and 11% after a second, so chains fade fast.
		for (int i = 0; i <= attackCombo; i++)
		{
			bool rand = Random.value < attackAgainChance;
			if (!rand)
				return false;
		}
		return true;
	}
}
