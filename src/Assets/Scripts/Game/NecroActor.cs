/*
 * Runs a boss that teleports around its start point, strafes around the player, melees at close
 * range and alternates between two void-portal attacks. Update reads a private NecroState that
 * changes only through the Actor's state callbacks in OnStateEnter: a successful portal action is
 * marked by castedVoidPortal, the following Charging state switches to CastingVoidPortal, and the
 * per-frame spawners place portals until the Actor returns to None. Falling health makes portals
 * larger and sets a larger appear/disappear speed factor on each new portal. A save flag keyed by
 * the start position removes the boss once it has been defeated.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Actor))]
public class NecroActor : MonoBehaviour
{
	enum NecroState
	{
		Idle,
		Hidden,
		CastingVoidPortal
	}

	/// <summary>
	/// Contains info about one Void Portal Circle cast
	/// </summary>
	[Serializable]
	public class VoidPortalCircInfo
	{
		/// <summary>
		/// Cast duration, raise this for bigger rings and many portals
		/// </summary>
		public float castDuration = 1.5f;
		/// <summary>
		/// Cd between circle portal casted from this ring cast. Decrease this for completing circle faster. 
		/// </summary>
		public float spawnCd = 0.5f;
		/// <summary>
		/// Init ring radius
		/// </summary>
		public float radius = 0.1f;
		/// <summary>
		/// Increase ring radius by this value after casting circle portal
		/// </summary>
		public float radiusIncrease = 0.2f;
		/// <summary>
		/// If this >0, portals will be anticlockwise otherwise clockwise
		/// </summary>
		public float radFactor = 4;
		/// <summary>
		/// Increase radius after this many portals have been created
		/// </summary>
		public int modRadiusIncrease = 1;
		/// <summary>
		/// Number of circle portals to spawn per cast. Raise this to increase portal density
		/// </summary>
		public int numPerCast = 1;
	}

	public VoidEvent onFirstAppear;
	public VoidEvent onDeath;

	[SerializeField]
	VoidPortal voidPortalProjectilePrefab;
	[SerializeField]
	GameObject lightSprite;
	[SerializeField]
	bool useBossbarOnStart = true;
	[SerializeField]
	float meleeCooldown = 1f;
	[SerializeField]
	float meleeAttackRange = 1f;

	[SerializeField]
	AIActor aiActor;
	[SerializeField]
	AttackAction meleeAction;
	[SerializeField]
	AttackAction voidPortalFollowAction;
	[SerializeField]
	float vPFollowCd = 0.5f;
	float vPFollowCastDuration = 2f;
	float curVoidPortalCastDelay;

	[Header("Void Portal Circle")]
	[SerializeField]
	AttackAction voidPortalCircleAction;
	[SerializeField]
	VoidPortalCircInfo[] vPCircInfos;
	float vPCircStartRad = 0;//set in circleinfo
	float curSpawnVoidPortalCooldown;
	int vPCircCount = 0;
	Vector3 startPos;
	float curVPCirclRadius;
	Vector3 vPCircStartPos;

	[SerializeField]
	float hideDuration = 1f;
	float curHideDuration = -1;
	bool triggered;
	Actor actor;
	bool castedVoidPortal;
	NecroState state;
	AttackAction currentVoidPortalAction;
	[SerializeField]
	float voidPortalCastDelayMin = 1f;
	[SerializeField]
	float voidPortalCastDelayMax = 1f;
	[SerializeField]
	float teleportRadius = 5f;
	float voidPortalSpawnDecreaseFactor = 1;
	float appearDistance = 0;
	bool castCirclNext;
	int curVoidPortalCircInfoId;
	bool moveLeft;

	float curMeleeCooldown = 0;
	float curVoidPortalScale = 0.5f;

	[SerializeField]
	bool justOnce = false;



	/// <summary>
	/// Combined with CHANCE_CAST_FOLLOWPORTAL, after a portal cast ends the boss hides and
	/// reappears teleportRadius away from startPos 37.5% of the time, or hides, reappears on
	/// startPos and queues a circle cast another 37.5% of the time; otherwise it stays visible and
	/// goes Idle.
	/// </summary>
	const float CHANCE_CAST_VOIDPORTAL_AFTER_TELEPORT = 0.75f;
	const float CHANCE_CAST_FOLLOWPORTAL = 0.5f;
	const float VP_SPAWN_DELAY_DECREASE_MIN = 1;
	const float VP_SPAWN_DELAY_DECREASE_MAX = 1.75f;
	const float MIN_PORTAL_SCALE = 0.75f;
	const float MAX_PORTAL_SCALE = 1.33f;
    const string PROGRESS_STRING_NAME = "NecroBoss";

    void Start()
	{
        // startPos is read before the save check because it is part of the progress key, and it
        // also serves later as the teleport centre and the fallback target position.
        startPos = gameObject.transform.position;
        justOnce = true;
        if(justOnce && SaveGameManager.Instance.HasFlag(SaveGameManager.CreateProgressString(PROGRESS_STRING_NAME, startPos)))
        {
            GameObject.Destroy(gameObject);
            return;
        }
		actor = GetComponent<Actor>();
		actor.onEnterState.AddListener(OnStateEnter);
		actor.GetHealth().onZeroHealth.AddListener(OnZeroHealth);
		actor.GetHealth().onHealthChanged.AddListener(HealthChanged);

		if (useBossbarOnStart)
		{
			UIManager.Instance.SetBossBar(actor);
		}
		// The boss starts hidden, so curHideDuration is set here and Update calls TryAppear once
		// it runs out.
		TryDisappear(0f);
		castCirclNext = true;
		curVoidPortalScale = MIN_PORTAL_SCALE;
	}

	void HealthChanged(Health health, float delta, Projectile projectile, Actor source)
	{
		float healthPercent = health.GetPercent();
		// Linear blend by lost health, for example at 50% health the scale is 0.5*1.33+0.5*0.75 =
		// 1.04 and the spawn factor is 0.5*1.75+0.5*1 = 1.375; at full health they are 0.75 and 1.
		curVoidPortalScale = (1f - healthPercent) * MAX_PORTAL_SCALE + healthPercent * MIN_PORTAL_SCALE;
		voidPortalSpawnDecreaseFactor = (1f - healthPercent) * VP_SPAWN_DELAY_DECREASE_MAX + healthPercent * VP_SPAWN_DELAY_DECREASE_MIN;
	}

	void OnZeroHealth(Health theHealth, float delta, Actor source)
	{
        if(justOnce)
        {
            SaveGameManager.Instance.SetFlag(SaveGameManager.CreateProgressString(PROGRESS_STRING_NAME, startPos), true);
        }
		UIManager.Instance.SetBossBar(null);
		// Disabling the actor, its colliders and this component stops movement, hits and the
		// Update loop before the death animation plays. The object is destroyed 5 seconds later.
		actor.enabled = false;
		actor.EnableObstacleCollider(false);
		actor.GetHealth().enabled = false;
		actor.GetHealth().EnableHealthCollider(false);
		enabled = false;
		actor.TheAnimator.TriggerDie();
		onDeath.Invoke();
		GameObject.Destroy(actor.gameObject, 5);
		UIManager.Instance.BossDefeated();
	}

	void OnStateEnter(Actor.State actorState)
	{
		if (actorState == Actor.State.None)
		{
			// Only a finished portal cast (state is still CastingVoidPortal when the Actor returns
			// to None) can lead to a teleport. A dist of 0 brings the boss back exactly on
			// startPos.
			if (UnityEngine.Random.value < CHANCE_CAST_VOIDPORTAL_AFTER_TELEPORT && state == NecroState.CastingVoidPortal)
			{
				float dist = 0f;
				if (UnityEngine.Random.value < CHANCE_CAST_FOLLOWPORTAL)
				{
					dist = teleportRadius;
				}
				else
				{
					castCirclNext = true;
				}
				TryDisappear(dist);
				state = NecroState.Hidden;
				return;
			}
			// Picks the strafe direction again each time the boss comes back to None.
			moveLeft = UnityEngine.Random.value < 0.5f;
			state = NecroState.Idle;
		}
		else if (actorState == Actor.State.Hidden)
		{
			state = NecroState.Hidden;
			OnDisappear();
		}
		else if (actorState == Actor.State.Charging && castedVoidPortal)
		{
			state = NecroState.CastingVoidPortal;
			castedVoidPortal = false;
		}
	}

	void Update()
	{
		if (curMeleeCooldown > 0)
		{
			curMeleeCooldown -= Time.deltaTime;
		}
		// The frame that first sees a target only sets triggered; chasing and attacking start on
		// the next frame because of the else-if.
		if (!triggered && aiActor.ClosestActorTarget)
		{
			triggered = true;
			if (!UIManager.Instance.IsBossBarSet())
			{
				UIManager.Instance.SetBossBar(actor);
			}
			onFirstAppear.Invoke();
		}
		else if (triggered)
		{
			float dist;
			Vector2 dir = actor.LookAt(GetPlayerPos(), out dist);
			// Moving along a perpendicular of the direction to the player makes the boss circle
			// around them instead of walking toward them.
			if (moveLeft)
			{
				actor.SetMoveDirection(dir.LeftPerpendicular());
			}
			else
			{
				actor.SetMoveDirection(dir.RightPerpendicular());
			}

			if (state == NecroState.Idle)
			{
				curVoidPortalCastDelay -= Time.deltaTime;
				// curVoidPortalCastDelay starts at 0, so the first Idle frame tries a cast at
				// once. If the follow action cannot be used, the delay stays negative and the cast
				// is tried again every frame, and no melee happens meanwhile.
				if (curVoidPortalCastDelay < 0)
				{
					if (actor.CanUseAction(voidPortalFollowAction))
					{
						if (!castCirclNext)
						{
							if (TryVoidPortalAction(voidPortalFollowAction))
							{
								InitVoidPortalFollow();
							}
						}
						else
						{
							if (TryVoidPortalAction(voidPortalCircleAction))
							{
								InitVoidPortalCircle();
							}
						}
						curVoidPortalCastDelay = voidPortalCastDelayMin + UnityEngine.Random.value * (voidPortalCastDelayMax - voidPortalCastDelayMin);
					}

				}
				else
				{
					// Melee is only tried while waiting for the next portal cast and is limited by
					// its own cooldown, which ticks down at the top of Update.
					if (curMeleeCooldown <= 0 && dist < meleeAttackRange && actor.CanUseAction(meleeAction))
					{
						curMeleeCooldown = meleeCooldown;
						meleeAction.TryAction();
					}
				}
			}
			else if (state == NecroState.CastingVoidPortal)
			{
				if (currentVoidPortalAction == voidPortalFollowAction)
				{
					CastFollowVoidPortal();
				}
				else if (currentVoidPortalAction == voidPortalCircleAction)
				{
					CastCircleVoidPortal();
				}
			}
			else if (state == NecroState.Hidden)
			{
				curHideDuration -= Time.deltaTime;
				if (curHideDuration < 0)
				{
					TryAppear();
				}
			}

		}
	}


	void InitVoidPortalFollow()
	{
		SetVoidPortalCastDuration(voidPortalFollowAction, vPFollowCastDuration);
	}

	void InitVoidPortalCircle()
	{
		// vPCircInfos must not be empty: Random.Range(0, 0) returns 0 and the indexing below would
		// fail.
		curVoidPortalCircInfoId = GetNextCircInfoId();
		castCirclNext = false;
		vPCircCount = 0;
		curVPCirclRadius = vPCircInfos[curVoidPortalCircInfoId].radius;
		// The random start angle turns each circle differently, and the random sign flip of
		// radFactor chooses clockwise instead of anticlockwise.
		vPCircStartRad = UnityEngine.Random.value * Mathf.PI * 2f;//random start complete rotation
		if (UnityEngine.Random.value < 0.5f)
		{
			//cw
			vPCircInfos[curVoidPortalCircInfoId].radFactor *= -1;
		}
		// The ring is centred where the cast began, not on the player.
		vPCircStartPos = gameObject.transform.position;
		SetVoidPortalCastDuration(voidPortalCircleAction, vPCircInfos[curVoidPortalCircInfoId].castDuration);
	}

	void CastCircleVoidPortal()
	{
		curSpawnVoidPortalCooldown -= Time.deltaTime;
		if (curSpawnVoidPortalCooldown < 0)
		{
			for (int i = 0; i < vPCircInfos[curVoidPortalCircInfoId].numPerCast; i++)
			{
				vPCircCount++;
				// With modRadiusIncrease 1 the radius grows after every portal, for example radius
				// 0.1 and increase 0.2 put the first portal at 0.3 and the second at 0.5, so the
				// ring opens into a spiral. A value of 0 would cause a division by zero here.
				if (vPCircCount % vPCircInfos[curVoidPortalCircInfoId].modRadiusIncrease == 0)
				{
					curVPCirclRadius += vPCircInfos[curVoidPortalCircInfoId].radiusIncrease;
				}
				// Each portal advances the angle by radFactor from the random start, so numPerCast
				// portals in one tick are spread along the spiral.
				Vector2 dir = HelpUtil.GetDirectionFromRotation(vPCircStartRad + vPCircCount * vPCircInfos[curVoidPortalCircInfoId].radFactor);
				SpawnPortalAt(vPCircStartPos + (dir * curVPCirclRadius).ToVec3(), curVoidPortalScale, voidPortalSpawnDecreaseFactor);
			}
			curSpawnVoidPortalCooldown = vPCircInfos[curVoidPortalCircInfoId].spawnCd;
		}

	}


	void CastFollowVoidPortal()
	{
		curSpawnVoidPortalCooldown -= Time.deltaTime;
		if (curSpawnVoidPortalCooldown < 0)
		{
			// Portals target the player's current position each time the cooldown runs out, so
			// they trail a moving player.
			SpawnPortalAt(GetPlayerPos(), curVoidPortalScale, voidPortalSpawnDecreaseFactor);
			curSpawnVoidPortalCooldown = vPFollowCd;
		}
	}

	bool TryVoidPortalAction(AttackAction action)
	{
		if (action.TryAction())
		{
			castedVoidPortal = true;
			// Remembers which action started the cast so Update can pick the matching spawner
			// while in CastingVoidPortal.
			currentVoidPortalAction = action;
			return true;
		}
		return false;
	}

	void MoveTo(Actor target)
	{
		Vector3 toTarget = target.GetPosition() - actor.GetPosition();
		float dist = toTarget.magnitude;
		toTarget /= dist;
		if (dist > 0.5f)
		{
			actor.SetMoveAndLookDir(toTarget, false);
		}
		else
		{
			actor.SetMoveAndLookDir(Vector2.zero, false);
		}
	}

	void TryAppear()
	{
		if (actor.TriggerAppear())
		{
			// The offset is applied to startPos, not to the current position, so all teleports
			// stay within teleportRadius of where the boss began.
			gameObject.transform.position = startPos + (HelpUtil.GetRandomDirection() * appearDistance).ToVec3();
			actor.GetHealth().EnableHealthCollider(true);
			lightSprite.gameObject.SetActive(true);
			actor.gameObject.layer = LevelManager.Instance.ObstacleColliderLayer;
		}
	}

	void OnDisappear()
	{
		// While hidden the boss cannot be hit, its light is off and it moves to the obstacle-only
		// layer; TryAppear undoes each of these.
		actor.GetHealth().EnableHealthCollider(false);
		lightSprite.gameObject.SetActive(false);
		actor.gameObject.layer = LevelManager.Instance.ObstacleOnlyLayer;
	}

	void TryDisappear(float appearDistance)
	{
		if (actor.TriggerDisappear())
		{
			curHideDuration = hideDuration;
			// The distance is stored for the next TryAppear, and only if the Actor accepted the
			// disappear.
			this.appearDistance = appearDistance;
		}
	}

	void SpawnPortalAt(Vector3 pos, float scale, float spawnSpeedIncrease)
	{
		var voidPortalGo = Instantiate(voidPortalProjectilePrefab.gameObject);
		VoidPortal voidPortal = voidPortalGo.GetComponent<VoidPortal>();
		voidPortal.GetProjectile().Init(actor, AttackAction.AttackMode.Instantiate, null);
		voidPortal.SetAppearDisappearSpeedIncrease(spawnSpeedIncrease);
		voidPortal.gameObject.transform.position = pos;
		// The scale multiplies the prefab's own scale rather than replacing it.
		voidPortalGo.gameObject.transform.localScale *= scale;
		voidPortal.StartVoidPortal();
	}

	void SetVoidPortalCastDuration(AttackAction action, float duration)
	{
		action.MaxChargeTime = duration;
	}

	bool IsPlayerAvailable()
	{
		return LevelManager.Instance && LevelManager.Instance.GetPlayer();
	}

	Vector3 GetPlayerPos()
	{
		if (IsPlayerAvailable())
		{
			return LevelManager.Instance.GetPlayer().GetPlayerActor().GetPosition();
		}
		// Without a player, targeting and portal placement fall back to the boss's start point.
		return startPos;
	}



	int GetNextCircInfoId()
	{
		return UnityEngine.Random.Range(0, vPCircInfos.Length);
	}
}
