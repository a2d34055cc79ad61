/*
 * Runs a 2D character: it holds mana, movement and facing, moves the rigidbody every physics step,
 * and runs actions through a charge-then-release cycle that an animator drives. Start fills in any
 * missing pivots and health from this object, collects every ActorAction on the object and its
 * children, and takes base values from actorInfo. TryAction checks and spends mana. An action with
 * a nonzero PercentTrigger is kept as lastAction until StateUpdate fires it, which happens once
 * the ConsumeAction state passes that point. Callers report animation state through StateEntered
 * and StateUpdate. At zero health the actor gives experience to its killer, drops loot, sets a
 * save flag for once-per-game actors and destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Start fetches both required components with GetComponent, and FixedUpdate and
/// EnableObstacleCollider then use them without null checks.
/// </summary>
[RequireComponent(typeof(Rigidbody2D), typeof(Collider2D))]
public class Actor : MonoBehaviour 
{
    public enum OnDeathBehavior
    {
        None,
        Destroy,
        DeathAnimation
    }

    /// <summary>
    /// In FixedUpdate, None moves at full speed, Hidden does not move at all, and every other state
    /// moves at a quarter of the speed; SetLookDir ignores changes during ConsumeAction.
    /// </summary>
    public enum State
    {
        None,
        Charging,
        ConsumeAction,
        Busy,
        Hidden
    }

    [HideInInspector]
    public VoidEvent onNotEnoughMana;

    [SerializeField] 
    private ActorAttributes attributes;

    [SerializeField] 
    private float baseMana = 100.0f;

    [SerializeField] 
    private float baseSpeed;

    [SerializeField]
    private bool useMoveAnim = true;

    [SerializeField] 
    private GameObject sortPivot;

    [SerializeField] 
    private GameObject attackPivot;

    [SerializeField] 
    private OnDeathBehavior onDeathMode = OnDeathBehavior.Destroy;

    [SerializeField] 
    private Health health;

    [SerializeField] 
    private GameObject visualRoot;

    [SerializeField]
    private GameObject itemDropPosition;

    [SerializeField] 
    private ActorAnimator actorAnimator;

    [SerializeField] 
    private LookFeedback lookFeedbackPrefab;

    /// <summary>
    /// A scene-assigned instance is kept; Start and GetLookFeedback create one from the prefab only
    /// when this is empty, and OnDestroy destroys it together with the actor.
    /// </summary>
    [SerializeField] 
    private LookFeedback lookFeedbackInstance;

    [SerializeField] 
    private float lookFeedbackOffset = 1.5f;

    /// <summary>
    /// When set, Start destroys the actor if the loaded save already has the flag from
    /// GetProgressString, and Die sets that flag.
    /// </summary>
    [SerializeField] 
    private bool oncePerGame;

    [SerializeField] 
    private ActorInfo actorInfo;

    [SerializeField] 
    private int experiencePoints = 0;

    /// <summary>
    /// Recorded at the top of Start, before any movement, so GetProgressString builds the same key
    /// in Start and in Die.
    /// </summary>
    private Vector3 startPos;

    private State state;

    private List<ActorAction> actorActions = new List<ActorAction>();

    /// <summary>
    /// Holds an action that was triggered but not yet released; while it is non-null, CanUseAction
    /// and StartAttack refuse new attacks.
    /// </summary>
    private ActorAction lastAction = null;

    /// <summary>
    /// Reset to 0 whenever the Charging state is entered, increased during Charging, and passed to
    /// OnActualTrigger when the action is released.
    /// </summary>
    private float attackChargeTime;

    private float moveSpeedPercent = 1.0f;

    private float curMana = 100.0f;

    private Vector2 moveDirection = Vector2.zero;

    private Vector3 lookDirection;

    private Rigidbody2D rigidBody;

    private bool movementIsBlocked;

    private bool lookDirIsBlocked;

    private Collider2D obstacleCollider;

    private GameObject manaEffect;
    /// <summary>
    /// Counts the ManaRegeneration sources currently attached; the mana effect is hidden when the
    /// count drops back to 0.
    /// </summary>
    private int manaRegenerationCount;
    private bool givesExp = true;
    /// <summary>
    /// Read only in Start, so SetManaPercent changes the starting mana only if it is called before
    /// Start runs.
    /// </summary>
    private float startManaPercent = 1.0f;
    /// <summary>
    /// When true, Start keeps these attributes and the current experience instead of taking them
    /// from actorInfo.
    /// </summary>
    private bool setAttributes = false;

    public ActorStateEvent onEnterState;

    [HideInInspector]
    public VoidEvent onExpChange;
    [HideInInspector]
    public VoidEvent onManaHitChanged;

    public ActorInfo GetActorInfo()
    {
        return actorInfo;
    }

    public void EnableExp(bool val)
    {
        givesExp = val;
    }

    public void ChangeMana(float delta, bool fromHit)
    {
        // Clamped to [0, max]: with baseMana 100 and willpower 2 the max is 120, so curMana 110
        // plus 30 becomes 120.
        curMana = Mathf.Clamp(curMana + delta, 0.0f, GetMaxMana());

        // Only gains marked as coming from hits raise the event; TryAction's spending passes
        // fromHit false.
        if (fromHit && delta > 0.0f)
        {
            onManaHitChanged.Invoke();
        }
    }

    public void RemoveAction(ActorAction action)
    {
        // The Contains check means SetActor(null) runs only for actions that were actually
        // registered.
        if (actorActions.Contains(action))
        {
            actorActions.Remove(action);
            action.SetActor(null);
        }
    }

    public void AddAction(ActorAction action)
    {
        // Skips duplicates, so the list holds each action once and SetActor(this) runs once per
        // addition.
        if (!actorActions.Contains(action))
        {
            actorActions.Add(action);
            action.SetActor(this);
        }
    }

    public float GetMaxMana()
    {
        var mult = 1.0f;

        // Without attributes the multiplier stays 1 and max mana equals baseMana.
        if (attributes != null)
        {
            mult = attributes.GetManaIncrease();
        }
        return baseMana * mult;
    }

    public float GetCurMana()
    {
        return curMana;
    }

    public bool HasFullMana
    {
        // Exact equality holds after curMana is set or clamped to GetMaxMana(), because a number
        // divided by itself is exactly 1.
        get { return GetManaPercent() == 1.0f; }
    }

    public float GetManaPercent()
    {
        // If GetMaxMana() is 0 the result is not a finite number.
        return curMana / GetMaxMana();
    }

    public Rigidbody2D GetRigidBody()
    {
        return rigidBody;
    }

    public List<ActorAction> GetActions()
    {
        return actorActions;
    }

    public Health GetHealth()
    {
        return health;
    }

    public GameObject GetAttackPivot()
    {
        return attackPivot;
    }

    public ActorAttributes Attributes
    {
        get { return attributes; }
    }

    public void SetAttributes(ActorAttributes attributes)
    {
        this.attributes = attributes;
        setAttributes = true;
    }

    public GameObject GetSortPivot()
    {
        return sortPivot;
    }

    public void SetPosition(float x, float y)
    {
        // Moves the whole object so that sortPivot, not the object's own origin, lands on (x, y,
        // 0). Example: pivot (2,1,0) and object (2,1.5,0); SetPosition(5,5) gives diff (3,4,0), so
        // the object moves to (5,5.5,0).
        var diff = new Vector3(x, y, 0) - sortPivot.transform.position;
        gameObject.transform.position += diff;
    }

    public void SetPosition(Vector2 pos)
    {
        SetPosition(pos.x, pos.y);
    }

    public void SetPosition(Vector3 pos)
    {
        SetPosition(pos.x, pos.y);
    }

    public Vector3 GetPosition()
    {
        return sortPivot.transform.position;
    }

    public Vector3 GetCenter()
    {
        // Uses Unity's object truth test, so a destroyed Health falls back to the actor's own
        // position.
        if (health)
        {
            return health.gameObject.transform.position;
        }
        return gameObject.transform.position;
    }

    public void SetLookDir(Vector3 dir, bool normalize = false)
    {
        SetLookDir(new Vector2(dir.x, dir.y), normalize);
    }

    public void SetMoveAndLookDir(Vector2 dir, bool normalize = false)
    {
        if (normalize)
        {
            dir.Normalize();
        }
        SetLookDir(dir, false);
        SetMoveDirection(dir, false);
    }

    public Vector2 LookAt(Vector3 pos, out float distance)
    {
        var dir = pos - GetPosition();
        var dir2D = new Vector2(dir.x, dir.y);
        distance = dir2D.magnitude;
        // At zero distance the direction stays (0,0), which SetLookDir ignores, so the old facing
        // remains.
        if (distance != 0.0f)
        {
            dir2D = dir2D / distance;
        }

        SetLookDir(dir2D, false);
        return dir2D;
    }

    public float GetBaseMoveSpeed()
    {
        return baseSpeed;
    }

    public void SetBaseMoveSpeed(float speed)
    {
        baseSpeed = speed;
    }

    public Vector2 LookAt(Vector3 pos)
    {
        var dir = pos - GetPosition();
        var dir2D = new Vector2(dir.x, dir.y);
        // Normalizing a zero vector leaves it at zero, so looking at the actor's own position
        // keeps the previous direction.
        dir2D.Normalize();
        SetLookDir(dir2D, false);
        return dir2D;
    }

    public void SetLookDir(Vector2 dir, bool normalize = false)
    {
        // In ConsumeAction, while blocked, or for a zero vector, the previous facing and scale
        // stay as they are.
        if (state == State.ConsumeAction || lookDirIsBlocked || ((dir.x == 0.0f) && (dir.y == 0.0f)))
        {
            return;
        }
        if (normalize)
        {
            dir.Normalize();
        }

        // Flips localScale.x when it has the same sign as dir.x, so facing left ends with positive
        // scale and facing right ends with negative scale. Example: scale.x 1 and dir.x 0.5 gives
        // scale.x -1. A dir.x of 0 never flips.
        if ((gameObject.transform.localScale.x < 0.0f && dir.x < 0.0f) || (gameObject.transform.localScale.x > 0.0f && dir.x > 0.0f))
        {
            gameObject.transform.localScale = new Vector3(-gameObject.transform.localScale.x, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
        }

        lookDirection = dir;
    }

    public Vector3 GetLookDirection()
    {
        return lookDirection;
    }

    public void SetMoveDirection(Vector3 moveDir, bool normalize = false)
    {
        SetMoveDirection(new Vector2(moveDir.x, moveDir.y), normalize);
    }

    public void SetMoveDirection(Vector2 moveDir, bool normalize = false)
    {
        if (normalize)
        {
            moveDir.Normalize();
        }

        // Stored unnormalized unless asked, so its length scales the distance moved in
        // FixedUpdate.
        moveDirection = new Vector2(moveDir.x, moveDir.y);

        // The animator's IsMoving is refreshed after each change so that it matches the new
        // direction.
        if (actorAnimator && useMoveAnim)
        {
            actorAnimator.SetMoving(IsMoving());
        }
    }

    public Vector3 GetMoveDirection()
    {
        return moveDirection;
    }

    public void SetSpeedPercent(float speedPercent)
    {
        // Example: 1.5 becomes 1 and -0.2 becomes 0.
        moveSpeedPercent = Mathf.Clamp(speedPercent, 0.0f, 1.0f);
        if (actorAnimator && useMoveAnim)
        {
            actorAnimator.SetMoving(IsMoving());
        }
    }

    public float GetSpeedPercent()
    {
        return moveSpeedPercent;
    }

    public float GetCurrentSpeed()
    {
        return GetMaxSpeed() * moveSpeedPercent;
    }

    public float GetMaxSpeed()
    {
        // Example: baseSpeed 4 and swiftness 4 give a multiplier of 1.1, so the result is 4.4.
        var multiplierFromSwiftness = attributes.GetMovementIncrease();
        return baseSpeed*multiplierFromSwiftness;
    }

    public bool IsMoving()
    {
        // All three must hold: a nonzero direction, a nonzero current speed, and movement that is
        // not blocked.
        return (moveDirection.x != 0.0f || moveDirection.y != 0.0f) && GetCurrentSpeed() != 0.0f && !movementIsBlocked;
    }

    public ActorAnimator TheAnimator
    {
        get { return actorAnimator; }
    }

    private void Start()
    {
        startPos = gameObject.transform.position;

        // startPos has to be set first, because the flag key is built from it.
        if (oncePerGame && SaveGameManager.Instance.GetCurrentLoadedSaveGame().HasFlag(GetProgressString()))
        {
            Destroy(gameObject);
            return;
        }

        if (lookFeedbackPrefab && (!lookFeedbackInstance))
        {
            lookFeedbackInstance = Instantiate(lookFeedbackPrefab);
        }
        // Start facing left; by SetLookDir's flip rule this leaves localScale.x positive.
        SetLookDir(Vector2.left, false);
        if (!sortPivot)
        {
            sortPivot = gameObject;
        }
        if (!health)
        {
            health = GetComponent<Health>();
        }
        if (health)
        {
            health.onZeroHealth.AddListener(OnZeroHealth);
        }
        if (!attackPivot)
        {
            attackPivot = gameObject;
        }
        // Walks the object and all of its descendants depth-first and registers every ActorAction
        // it finds.
        FindActorActionsSources(gameObject);
        rigidBody = GetComponent<Rigidbody2D>();

        // actorInfo overrides the serialized baseMana, baseSpeed and health base values.
        if (actorInfo)
        {
            baseMana = actorInfo.GetBaseMana();
            baseSpeed = actorInfo.GetBaseSpeed();
            if (health)
            {
                health.SetBaseHealth(actorInfo.GetBaseHealth());
            }

            if (!setAttributes)
            {
                experiencePoints = actorInfo.GetExp();
                attributes = actorInfo.GetAttributes();
            }
        }

        obstacleCollider = GetComponent<Collider2D>();
        // Done last, because GetMaxMana depends on the final attributes. Example: 0.5 × 120 gives
        // 60.
        curMana = startManaPercent * GetMaxMana();
    }

    private void OnDestroy()
    {
        if (lookFeedbackInstance)
        {
            Destroy(lookFeedbackInstance.gameObject);
        }
    }

    private void FixedUpdate() 
    {
        if (lookFeedbackInstance)
        {
            UpdateLookFeedback();
        }

        // Blocking skips all movement, but the look feedback above is still positioned.
        if (movementIsBlocked)
        {
            return;
        }

        if (state == State.None)
        {
            // Moves the body position directly. Example: direction (1,0), speed 4, percent 0.5 and
            // a fixed step of 0.02 move 0.04 per step.
            rigidBody.position += moveDirection * GetCurrentSpeed() * Time.fixedDeltaTime;
        }
        else if (state != State.Hidden)
        {
            rigidBody.position += moveDirection*GetCurrentSpeed() * 0.25f * Time.fixedDeltaTime;
        }

    }

    private void UpdateLookFeedback()
    {
        lookFeedbackInstance.transform.position = GetCenter() + lookDirection*lookFeedbackOffset;
        lookFeedbackInstance.transform.up = lookDirection;
    }

    public bool CanUseAction(ActorAction action)
    {
        // A new action needs no pending action, the None state, an action that can be triggered,
        // and a level that is not fading.
        return (lastAction == null && state == State.None && action.CanBeTriggered() && (!LevelManager.Instance.LevelIsFading));
    }

    public bool HasEnoughMana(ActorAction action)
    {
        return curMana >= action.GetManaCost();
    }

    public bool TryAction(ActorAction attemptAction)
    {
        if (!CanUseAction(attemptAction))
        {
            return false;
        }

        if (!HasEnoughMana(attemptAction))
        {
            onNotEnoughMana.Invoke();
            return false;
        }

        // With PercentTrigger 0 the action fires now with zero charge and is never stored;
        // otherwise StateUpdate releases it later.
        if (attemptAction.PercentTrigger == 0.0f)
        {
            //unleash the attack now
            attemptAction.TriggerAction();
            attemptAction.OnActualTrigger(0.0f);
        }
        else
        {
            attemptAction.TriggerAction();
            lastAction = attemptAction;
        }
        // Mana is spent when the action is triggered on both paths, not when it is released.
        ChangeMana(-attemptAction.GetManaCost(), false);
        return true;
    } 

    private void FindActorActionsSources(GameObject gObj)
    {
        var actions = gObj.GetComponents<ActorAction>();
        for (int i = 0; i < actions.Length; i++)
        {
            AddAction(actions[i]);
        }
        for (int i = 0; i < gObj.transform.childCount; i++)
        {
            FindActorActionsSources(gObj.transform.GetChild(i).gameObject);
        }
    }

    private void OnZeroHealth(Health health, float delta, Actor source)
    {

        // The killer gets this actor's experiencePoints only if exp is enabled and the source is
        // not null.
        if (givesExp && source)
        {
            source.AddExp(experiencePoints); 
        }

        Die();
    }

    public void SetExp(int exp)
    {
        experiencePoints = exp;

        // Negative values become 0; AddExp does no such clamping and is the only one of the two
        // that raises onExpChange.
        if (experiencePoints < 0)
        {
            experiencePoints = 0;
        }
    }
    public void AddExp(int exp)
    {
        experiencePoints += exp;
        onExpChange.Invoke();
    }
    public int GetExp()
    {
        return experiencePoints;
    }

    private void SpawnItems()
    {
        var itemDrops = actorInfo.GetItemDrops();

        // A loot bag drops only for a non-empty list, at itemDropPosition if it is set and
        // otherwise at GetCenter().
        if(itemDrops.Count > 0)
        {
            if (itemDropPosition != null)
            {
                LevelManager.Instance.DropLootBag(itemDropPosition.gameObject.transform.position, itemDrops);
            }
            else
            {
                LevelManager.Instance.DropLootBag(GetCenter(), itemDrops);
            }
        }
    }

    private void Die()
    {
        if (actorInfo)
        {
            SpawnItems();
        }

        if (oncePerGame)
        {
            SaveGameManager.Instance.SetFlag(GetProgressString(), false);
        }

        // With None the object stays alive; Destroy removes it at once.
        if (onDeathMode == OnDeathBehavior.Destroy)
        {
            Destroy(gameObject);
        }
        else if (onDeathMode == OnDeathBehavior.DeathAnimation)
        {
            if (actorAnimator)
            {
                actorAnimator.TriggerDie();
            }
            // Detaching visualRoot before Destroy keeps the visuals in the scene as a renamed
            // static corpse.
            visualRoot.transform.parent = null;
            visualRoot.isStatic = true;
            visualRoot.name = gameObject.name + " - corpse";
            Destroy(gameObject);
        }
    }

    public void StateEntered(State state)
    {
        // The state is stored before the event so that listeners reading GetState see the new
        // value.
        this.state = state;
        if (state == State.Charging)
        {
            attackChargeTime = 0.0f;
        }

        onEnterState.Invoke(state);
    }

    private void ConsumeAction()
    {
        if (lastAction)
        {
            // Releases with the accumulated charge, then clears lastAction so new actions can
            // start.
            lastAction.OnActualTrigger(attackChargeTime);
            lastAction = null;
        }
    }

    public void StateUpdate(State state, float normalizedTime)
    {
        // Without a pending action, StateUpdate does nothing in any state.
        if (!lastAction)
        {
            return;
        }

        if (state == State.ConsumeAction)
        {
            // Example: with PercentTrigger 0.4 the action fires on the first update past 0.4, and
            // only once, because ConsumeAction clears lastAction.
            if (normalizedTime > lastAction.PercentTrigger)
            {
                ConsumeAction();
            }
        }
        else if (state == State.Charging)
        {
            attackChargeTime += Time.deltaTime;
            // Example: MaxChargeTime 2 with swiftness 4 (multiplier 0.9) ends the charge after 1.8
            // seconds by clearing IsAttacking.
            var maxChargeTime = lastAction.MaxChargeTime * attributes.GetAttackSpeedIncrease();
            if (attackChargeTime >= maxChargeTime)
            {
                TryStopAction();
            }
        }
        else
        {
            // Any other state while an action is pending is only logged.
            Debug.Log("Error: , state not suspected: " + state);
        }

    }

    public bool TriggerAppear()
    {
        // Appear works only from Hidden and disappear only from None; false means the trigger was
        // not sent.
        if (actorAnimator && state == State.Hidden)
        {
            actorAnimator.TriggerAppear();
            return true;
        }
        return false;
    }

    public bool TriggerDisappear()
    {
        if (actorAnimator && state == State.None)
        {
            actorAnimator.TriggerDisappear();
            return true;
        }
        return false;
    }

    public void StartAttack(float startTime, float chargeTime, float releaseTime, int attackId = 0)
    {
        if (actorAnimator && lastAction == null && state == State.None)
        {
            // Example: swiftness 4 gives 0.9, so a 0.5 second start phase becomes 0.45 seconds.
            // The request is ignored while an action is pending or the state is not None.
            var attackSwiftMult = attributes.GetAttackSpeedIncrease();
            actorAnimator.SetStartAttackTime(startTime * attackSwiftMult);
            actorAnimator.SetChargeAttackTime(chargeTime * attackSwiftMult);
            actorAnimator.SetReleaseAttackTime(releaseTime * attackSwiftMult);
            actorAnimator.SetAttackId(attackId);

            actorAnimator.SetAttacking(true);
        }
    }

    public bool IsCharging()
    {
        return state == State.Charging;
    }

    public void TryStopAction()
    {
        if (lastAction)
        {
            // Ends a charge by clearing the animator's IsAttacking flag, and only while an action
            // is pending.
            actorAnimator.SetAttacking(false);
        }
    }

    public State GetState()
    {
        return state;
    }

    //false means it did not play the animation, because of not having an animator or being in the wrong state
    public bool TriggerUseAnimation(float seconds)
    {
        if (actorAnimator && state == State.None)
        {
            actorAnimator.SetUseTime(seconds);
            actorAnimator.TriggerUse();
            return true;
        }
        return false;
    }

    public void RefillManaAndHealth()
    {
        curMana = GetMaxMana();

        if (health)
        {
            health.Refill();
        }
    }

    public void UnBlockMovement()
    {
        // Unlike BlockMovement, this does not update the animator; the next SetMoveDirection or
        // SetSpeedPercent does.
        movementIsBlocked = false;
    }

    public void BlockMovement()
    {
        movementIsBlocked = true;
        if (actorAnimator)
        {
            // IsMoving is now false, so the animator stops the move animation even when
            // useMoveAnim is off.
            actorAnimator.SetMoving(IsMoving());
        }
    }

    public void BlockLookDir()
    {
        lookDirIsBlocked = true;
    }

    public void UnBlockLookDir()
    {
        lookDirIsBlocked = false;
    }

    public LookFeedback GetLookFeedback()
    {
        // Creates the instance on first request and positions it at once, so callers never see it
        // at the origin.
        if (lookFeedbackPrefab && (!lookFeedbackInstance))
        {
            var obj = Instantiate(lookFeedbackPrefab.gameObject);
            lookFeedbackInstance = obj.GetComponent<LookFeedback>();
            UpdateLookFeedback();
        }
        return lookFeedbackInstance;
    }

    public void TryHideLookFeedback()
    {
        if (lookFeedbackInstance)
        {
            lookFeedbackInstance.Hide();
        }
    }

    public void TryShowLookFeedback()
    {
        if (lookFeedbackInstance)
        {
            lookFeedbackInstance.Show();
        }
    }

    public void OnManaRegenerationAdded(ManaRegeneration manaRegeneration)
    {
        if (manaRegeneration)
        {
            // The effect is created once, parented at the actor's origin, and reused for later
            // sources.
            if (!manaEffect)
            {
                manaEffect = LevelManager.Instance.CreateManaEffect();
                manaEffect.transform.SetParent(gameObject.transform);
                manaEffect.transform.localPosition = Vector3.zero;
            }

            manaRegenerationCount++;
            if (!manaEffect.activeSelf)
            {
                manaEffect.SetActive(true);
            }
        }

    }
    public void OnManaRegenerationRemoved(ManaRegeneration manaRegeneration)
    {
        if (manaRegeneration)
        {
            // The effect is hidden only when the last registered source is removed.
            manaRegenerationCount--;
            if (manaRegenerationCount == 0 && manaEffect.activeSelf)
            {
                manaEffect.SetActive(false);
            }
        }
    }

    public void RefillMana()
    {
        curMana = GetMaxMana();
    }

    public void SetManaPercent(float percent)
    {
        startManaPercent = percent;
    }

    private string GetProgressString()
    {
        // Key example: name "Slime" at (1.26, -0.5) in scene "Cave" gives "Actor_Slime25_-10Cave".
        // The casts truncate, so positions within a twentieth of a unit can share a key.
        return "Actor_" + gameObject.name +  ((int)(startPos.x*20.0f)).ToString() + "_" + ((int)(startPos.y*20.0f)).ToString() + SceneManager.GetActiveScene().name;
    }

    public void EnableObstacleCollider(bool value)
    {
        obstacleCollider.enabled = value;
    }

}
