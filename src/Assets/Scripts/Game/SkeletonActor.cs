/*
 * Drives a skeleton enemy's per-frame decisions through its Actor and AIActor. While hidden it
 * waits for a target and a released trigger before appearing, then waits until the actor re-enters
 * State.None. With a target it may dodge a charging enemy and backs off when too close. When far
 * it approaches or circles by a weighted random pattern, and in range it strafes, then attacks.
 * Without a target it chases its last attacker within strikeBackDistance, or else wanders if
 * allowIdle is set.
 */
using UnityEngine;

[RequireComponent(typeof(Actor))]
[RequireComponent(typeof(AIActor))]
public class SkeletonActor : MonoBehaviour
{
	public enum SkeletonMovement
	{
		None,
		Idle,
		Approach,
		LeftCircle,
		RightCircle
	}

	/// <summary>
	/// One weighted entry for the pattern picker; accumChance is the cumulative threshold filled in
	/// by CalculateMovementChances.
	/// </summary>
	[System.Serializable]
	public class SkeletonMovementInfo
	{
		public SkeletonMovement movement = SkeletonMovement.Approach;
		public float weightToChoose = 1f;
		public float minDur = 1f;
		public float maxDur = 2f;
		[HideInInspector]
		public float accumChance;
	}

	private Actor actor;
	private AIActor aiActor;
	[SerializeField]
	private GameObject lightObject;
	[SerializeField]
	private float attackRange = 5f;
	[SerializeField]
	private float runAwayDistance = 4f;
	[SerializeField]
	private float loseTargetDistance = 7.5f;
	[SerializeField]
	private ActorAction attackAction;
	[SerializeField]
	private float minAttackCooldown = 1f;
	[SerializeField]
	private float maxAttackCooldown = 2f;
	[SerializeField]
	private float chanceToAttackWhenRunAway = .15f;
	[SerializeField]
	private DodgeAction dodgeAction;
	[SerializeField]
	private float dodgeCooldown = 2f;
	[SerializeField]
	private float dodgeChance = .3f;
	[SerializeField]
	private bool startOnFloor;
	[SerializeField]
	private bool waitForTrigger;
	[SerializeField]
	private bool dontMove;
	[SerializeField]
	private bool allowMovementChange;
	[SerializeField]
	private bool allowIdle;
	[SerializeField]
	private bool strikeBack;
	[SerializeField]
	private float strikeBackDistance = 10f;
	[SerializeField]
	private SkeletonMovementInfo[] movementPatterns;
	/// <summary>
	/// Starts at 0, so the first approach frame with allowMovementChange picks a pattern at once.
	/// </summary>
	private float curMovementChangeTime;

	private float curDodgeCooldown;

	private float curWanderCooldown;
	private SkeletonMovement movementType = SkeletonMovement.Approach;
	private float wanderCooldown = 1.5f;
	private float curRotateAroundObstacleTime;
	/// <summary>
	/// Set while strafing around the target in attack range; together with
	/// curRotateAroundObstacleTime it gates the next attack.
	/// </summary>
	private bool wasNotInLineOfSight;

	/// <summary>
	/// Strafe side used in range and for dodges; it is re-rolled after each strafe-then-attack.
	/// </summary>
	private bool moveLeft;
	private float curAttackCooldown;

	private Vector2 currentIdleDir;
	private SkeletonMovementInfo currentSkeletonMovement;

	void Start()
	{
		actor = GetComponent<Actor>();
		aiActor = GetComponent<AIActor>();

		// Hooks death and state changes; startOnFloor hides the actor at once and switches off its
		// colliders and light.
		actor.GetHealth().onZeroHealth.AddListener(OnZeroHealth);
		actor.onEnterState.AddListener(OnEnterState);

		if (startOnFloor)
		{
			if (actor.TriggerDisappear())
			{
				OnDisappear();
			}
		}

		if (Random.value < .5f)
		{
			actor.SetLookDir(new Vector2(1, 0));
		}
		else
		{
			actor.SetLookDir(new Vector2(-1, 0));
		}

		CalculateMovementChances();
	}

	private void OnEnterState(Actor.State state)
	{
		// Clears the post-appear hold set by OnAppear once the actor returns to State.None,
		// letting Update resume.
		if (wasHidden && state == Actor.State.None)
		{
			wasHidden = false;
		}
	}

	private void CalculateMovementChances()
	{
		// Turns weights into cumulative thresholds; e.g. weights 1 and 3 give totalW 4, and
		// accumChance .25, then 1.0.
		float totalW = 0;
		for (int i = 0; i < movementPatterns.Length; i++)
		{
			totalW += movementPatterns[i].weightToChoose;
		}

		float sumBefore = 0;
		float chance = 0;
		for (int i = 0; i < movementPatterns.Length; i++)
		{
			chance = movementPatterns[i].weightToChoose/totalW;
			movementPatterns[i].accumChance = sumBefore + chance;
			sumBefore = movementPatterns[i].accumChance;
		}
	}

	

	private void OnZeroHealth(Health arg0, float arg1, Actor arg2)
	{
		// Death switches off the actor, health, AI, their colliders, the light and this script, so
		// Update stops, then plays the die animation.
		actor.enabled = false;
		actor.EnableObstacleCollider(false);

		actor.GetHealth().enabled = false;
		actor.GetHealth().EnableHealthCollider(false);

		aiActor.enabled = false;
		aiActor.EnableColliderDetector(false);

		lightObject.SetActive(false);

		this.enabled = false;

		actor.TheAnimator.TriggerDie();
	}

	private void OnAppear()
	{
		actor.GetHealth().EnableHealthCollider(true);
		actor.EnableObstacleCollider(true);
		lightObject.SetActive(true);
		wasHidden = true;
	}

	private void OnDisappear()
	{
		actor.GetHealth().EnableHealthCollider(false);
		actor.EnableObstacleCollider(false);
		lightObject.SetActive(false);
	}

	/// <summary>
	/// Releases the hold that keeps a hidden skeleton from appearing; SkeletonArmyBoss calls it to
	/// release skeletons one by one.
	/// </summary>
	public void TriggerTrigger()
	{
		waitForTrigger = false;		
	}

	private void SetMovementType( SkeletonMovement movement )
	{
		movementType = movement;
	}

	private bool wasHidden;

	void Update()
	{
		if (actor.GetState() == Actor.State.Hidden)
		{
			// Appearing needs both the released trigger and a target; colliders and light return
			// only if TriggerAppear succeeds.
			if (!waitForTrigger && aiActor.ClosestActorTarget)
			{
				if (actor.TriggerAppear())
				{
					OnAppear();
				}
			}
			return;
		}

		// Nothing else runs until OnEnterState sees State.None after an appearance.
		if (wasHidden)
		{
			return;
		}
		
		//cooldowns
		if (curAttackCooldown >= 0)
		{
			// Cooldowns stop decreasing just below zero, and the readiness checks test for < 0.
			curAttackCooldown -= Time.deltaTime;
		}

		if (curDodgeCooldown >= 0)
		{
			curDodgeCooldown -= Time.deltaTime;
		}

		//is in battle
		if (aiActor.ClosestActorTarget)
		{
			actor.SetSpeedPercent(1f);

			Vector2 toActor = HelpUtil.ToVec2(aiActor.ClosestActorTarget.GetPosition() - actor.GetPosition());

			//calculate important data about the character in battle
			float distTo;
			Vector2 toActorDir;
			HelpUtil.ComputeVectorInfo(toActor, out distTo, out toActorDir);

			//try dodge first
			if (dodgeAction != null)
			{
				// A successful dodge uses up the frame, skipping the look and move logic below.
				if (TryDodge(toActorDir))
				{
					return;
				}
			}
			
			actor.SetLookDir(toActorDir);

			// Backing off only starts while the actor is in State.None.
			if (distTo < runAwayDistance && actor.GetState() == Actor.State.None)
			{
				//run away (or stay)
				if (dontMove)
				{
					// With dontMove the skeleton only turns away instead of retreating.
					actor.SetLookDir(-toActorDir);
				}
                else
				{
					actor.SetMoveAndLookDir(-toActorDir);

				}

				if (curAttackCooldown < 0)
				{
					// Each time the cooldown runs out, one roll decides whether to attack. A miss
					// restarts the cooldown; e.g. min 1, max 2 and a roll of .25 give 1.25 s
					// before the next roll.
					if (Random.value < chanceToAttackWhenRunAway)
					{
						if (!dontMove)
						{
							actor.SetMoveDirection(Vector2.zero);
						}
						TryAttack(toActorDir);
					}
					else
					{
						curAttackCooldown = Random.value * (maxAttackCooldown - minAttackCooldown) + minAttackCooldown;
					}
				}
			}
			else
			{
				if (distTo > attackRange)
				{
					//approach
					if (allowMovementChange)
					{
						// When the change timer expires, a new weighted pattern is picked and held
						// for a random time between its minDur and maxDur.
						curMovementChangeTime -= Time.deltaTime;
						if (curMovementChangeTime < 0)
						{
							ChangeMovementType();
							curMovementChangeTime = Random.Range(currentSkeletonMovement.minDur, currentSkeletonMovement.maxDur);
						}
					}
				
					if (movementType == SkeletonMovement.Approach)
					{
						if (!dontMove)
						{
							actor.SetMoveDirection(toActorDir);
						}
                    }
					else if (movementType == SkeletonMovement.LeftCircle)
					{
						if (!dontMove)
						{
							Vector2 leftPerp = HelpUtil.LeftPerpendicular(toActorDir);
							actor.SetMoveDirection(leftPerp);	
						}
                    }
					else if (movementType == SkeletonMovement.RightCircle)
					{
						if (!dontMove)
						{
							Vector2 rightPerp = HelpUtil.RightPerpendicular(toActorDir);
							actor.SetMoveDirection(rightPerp);
						}
                    }
					else if (movementType == SkeletonMovement.Idle)
					{
						// Idle ignores dontMove and walks in a direction re-rolled every
						// wanderCooldown seconds.
						actor.SetMoveAndLookDir(currentIdleDir);
						curWanderCooldown -= Time.deltaTime;
						if (curWanderCooldown < 0)
						{
							curWanderCooldown = wanderCooldown;
							currentIdleDir = HelpUtil.GetRandomDirection();
						}
                    }
					else if (movementType == SkeletonMovement.None)
					{
						actor.SetMoveDirection(Vector2.zero);
					}
				}
				else if (distTo < attackRange && curAttackCooldown < 0)
				{
					//attack
					if (wasNotInLineOfSight && curRotateAroundObstacleTime > .5f)
					{
						//just rotated, attack
						if (!dontMove)
						{
							actor.SetMoveDirection(Vector2.zero);
						}
						TryAttack(toActorDir);
						curRotateAroundObstacleTime = 0;
						wasNotInLineOfSight = false;
						//switch direction next time
						moveLeft = Random.value < .5f;
					}
					else
					{
						// In range the skeleton first strafes to one side and adds up the time.
						// Once that exceeds .5 s, the branch above stops it, attacks, resets the
						// counter and picks a side at random.
						wasNotInLineOfSight = true;
						curRotateAroundObstacleTime += Time.deltaTime;

						if (!dontMove)
						{
							if (moveLeft)
							{
								actor.SetMoveDirection(HelpUtil.LeftPerpendicular(toActorDir));
							}
							else
							{
								actor.SetMoveDirection(HelpUtil.RightPerpendicular(toActorDir));
							}
						}
					}
				}
				else if (distTo > loseTargetDistance)
				{
					aiActor.ResetClosestTarget();
				}
			}
		}
		else
		if (aiActor.LastAttacker)
		{
			// With no current target it turns and moves toward the last attacker, dropping it once
			// farther than strikeBackDistance; it attacks back only if strikeBack is set.
			float distance;
			Vector2 dir = actor.LookAt(aiActor.LastAttacker.GetCenter(), out distance);

			if (distance > strikeBackDistance)
			{
				aiActor.ResetLastAttacker();
				return;
			}

			if (!dontMove)
			{
				actor.SetSpeedPercent(1f);
				actor.SetMoveAndLookDir(dir);
			}
			if (strikeBack)
			{
				TryAttack(dir);
			}
		}
		else
		{
			if (allowIdle)
			{
				curWanderCooldown -= Time.deltaTime;
				if (curWanderCooldown <= 0)
				{
					curWanderCooldown = wanderCooldown;
					// Every wanderCooldown seconds: two times in three it walks a random direction
					// at 20–100% speed, otherwise it stands still.
					if (Random.value < .66f)
					{
						actor.SetMoveAndLookDir(HelpUtil.GetRandomDirection());
						actor.SetSpeedPercent(0.2f + Random.value*(1f - 0.2f));
					}
					else
					{
						actor.SetSpeedPercent(0f);
					}
				}
			}
		}
	}

	void ChangeMovementType()
	{
		// Picks the first pattern whose cumulative threshold exceeds the roll; with thresholds .25
		// and 1.0, a roll of .6 picks the second.
		float random = Random.value;

		for (int i = 0; i < movementPatterns.Length; i++)
		{
			if (random < movementPatterns[i].accumChance)
			{
				SetMovementType(movementPatterns[i].movement);
				currentSkeletonMovement = movementPatterns[i];
				return;
			}
		}
	}

	private bool TryAttack( Vector2 dir )
	{
		// The cooldown is rerolled only when the action can be used; a refused attack leaves it
		// unchanged.
		if (actor.CanUseAction( attackAction ))
		{
			curAttackCooldown = Random.value*(maxAttackCooldown - minAttackCooldown) + minAttackCooldown;
			actor.SetLookDir(dir);
			attackAction.TryAction();

			return true;
		}

		return false;
	}

	private Vector3 MoveTo(Actor actor)
	{
		return MoveTo(actor.GetPosition());
	}

	/// <summary>
	/// Normalized direction toward the target, applied as movement and returned.
	/// </summary>
	private Vector3 MoveTo(Vector3 target)
	{
		Vector3 dir = target - actor.GetPosition();
		dir.Normalize();
		actor.SetMoveDirection(dir);
		return dir;
	}

	private Vector3 MoveTo(GameObject gameObject)
	{
		return MoveTo(gameObject.transform.position);
	}

	private bool TryDodge( Vector2 toTargetNormalized )
	{
		// Dodges only when off cooldown, in State.None, facing a charging target, and when a
		// dodgeChance roll passes.
		if (dodgeAction && curDodgeCooldown < 0 && actor.GetState() == Actor.State.None && aiActor.ClosestActorTarget.GetState() == Actor.State.Charging &&
			Random.value < dodgeChance)
		{
			//try dodge the attack of the actor
			Vector2 diff = HelpUtil.RightPerpendicular(toTargetNormalized);
			if (moveLeft)
			{
				diff = HelpUtil.LeftPerpendicular(toTargetNormalized);
			}
			// An even blend of sideways and toward-target, so the dodge moves diagonally forward.
			diff = diff*.5f + toTargetNormalized*.5f;

			actor.SetMoveDirection(diff);

			if (dodgeAction.TryAction())
			{
				// The cooldown starts only if the dodge action fires; the move direction set above
				// stays either way.
				curDodgeCooldown = dodgeCooldown;
				return true;
			}
		}
		return false;
	}

	public Actor GetActor()
	{
		return actor;
	}
}
