/*
 * A projectile fired by an Actor. Init places it along the actor's look direction, configures its
 * DamageSource, moves it onto the friendly or hostile projectile layer and subscribes to the
 * actor's zero-health event so that it is destroyed when the actor dies. FixedUpdate counts down
 * lifeTime, then destroys the object in Instantiate mode or only deactivates it in other modes.
 * Init also handles being called again on the same object. Movement accumulates in deltaPos along
 * direction, and space decides whether deltaPos is an offset from the actor or a world position.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public enum SpawnSpace
    {
        World,
        Relative
    }

    [SerializeField]
    MySound initSound;
    [SerializeField]
    Animator projectileAnimator;
    [SerializeField]
    SpawnSpace space;
    [SerializeField]
    float force = 1.5f;
    [SerializeField]
    float speed = 0.5f;
    [SerializeField]
    float offset = 0.5f;
    [SerializeField]
    float lifeTime = 0.5f;
    [SerializeField]
    DamageSource damageSource;
    [SerializeField]
    bool inheritLayer = true;
    [SerializeField]
    bool rotateWithActor = false;
    [SerializeField]
    float minScale = 1;
    [SerializeField]
    float maxScale = 1;
    [SerializeField]
    bool scaleWithRechargePercent = false;
    [SerializeField]
    bool move = true;

    AttackAction.AttackMode mode;
    private float curLifeTime;
    private Vector3 direction;
    private Vector3 deltaPos;
    /// <summary>
    /// The actor whose zero-health event this projectile listens to; OnDestroy and a later Init use
    /// it to unsubscribe.
    /// </summary>
    private Actor source;

    bool useChargeTime = false;
    float chargeTimePercent;

    public float GetChargeTime()
    {
        return chargeTimePercent;
    }

    public SpawnSpace GetSpawnSpace()
    {
        return space;
    }

    public bool UseChargeTimePercent
    {
        get { return useChargeTime; }
    }

    public void SetChargeTimePercent(float chargeTime)
    {
        useChargeTime = true;
        chargeTimePercent = chargeTime;

        if (scaleWithRechargePercent)
        {
            // Linear scale between the two limits. Example: minScale 0.5, maxScale 1.5 and a
            // charge of 0.5 give a uniform scale of 1.0.
            float scale = minScale + (maxScale - minScale) * chargeTime;
            gameObject.transform.localScale = new Vector3(scale, scale, scale);
        }
        
    }

    public void SetManaRecharge(float recharge)
    {
        if (damageSource)
        {
            damageSource.SetManaRecharge(recharge);
        }
    }

    public void SetScale(Vector3 scale)
    {
        gameObject.transform.localScale = scale;
    }

    public void Init(Actor actor, AttackAction.AttackMode mode, Damage damage)
    {
        if (damageSource && damage != null)
        {
            damageSource.SetDamage(damage);
        }

        deltaPos = new Vector3();
        // The previous actor is kept so that re-initialising a reused projectile can move the
        // death listener from the old actor to the new one.
        Actor oldSource = source;
        source = actor;
        this.mode = mode;
        curLifeTime = lifeTime;
        direction = actor.GetLookDirection();
        if (move)
        {
            if (space == SpawnSpace.Relative)
            {
                // In Relative space deltaPos is an offset from the actor's centre, so the
                // projectile keeps following the actor as it moves.
                deltaPos = direction * offset;
                gameObject.transform.position = actor.GetCenter() + deltaPos;
            }
            else
            {
                // In World space deltaPos holds the absolute position. Example: centre (2,0),
                // direction (1,0) and offset 0.5 start it at (2.5,0).
                deltaPos = actor.GetCenter() + direction * offset;
                gameObject.transform.position = deltaPos;
            }
        }

        if (rotateWithActor)
        {
            gameObject.transform.up = actor.GetLookDirection();
        }

        if (!this.damageSource)
        {
            damageSource = GetComponent<DamageSource>();
        }

        if (this.damageSource)
        {
            damageSource.Init(actor, this);
        }

        Health actorHealth = actor.GetHealth();
        if (actorHealth)
        {
            if (inheritLayer)
            {
                // An actor on any other layer leaves the projectile's layer unchanged.
                if (actorHealth.gameObject.layer == LevelManager.Instance.FriendlyLayer)
                {
                    if (damageSource)
                    {
                        damageSource.gameObject.layer = LevelManager.Instance.FriendlyProjectileLayer;
                    }
                    gameObject.layer = LevelManager.Instance.FriendlyProjectileLayer;

                }
                else if (actorHealth.gameObject.layer == LevelManager.Instance.HostileLayer)
                {
                    if (damageSource)
                    {
                        damageSource.gameObject.layer = LevelManager.Instance.HostileProjectileLayer;
                    }
                    gameObject.layer = LevelManager.Instance.HostileProjectileLayer;
                }
            }
            
            // Re-initialising with the same actor keeps the existing subscription, so the listener
            // is not added twice.
            if (oldSource != actor)
            {
                if(oldSource != null && oldSource.GetHealth())
                {
                    oldSource.GetHealth().onZeroHealth.RemoveListener(OnActorDeath);
                }
                actorHealth.onZeroHealth.AddListener(OnActorDeath);
            }
        }
        if (initSound)
        {
            initSound.Play();
        }
    }

    private void OnActorDeath(Health arg0, float arg1, Actor arg2)
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Unsubscribes so that the actor's event no longer points at a destroyed projectile.
    /// </summary>
    private void OnDestroy()
    {
        if (source && source.GetHealth())
        {
            source.GetHealth().onZeroHealth.RemoveListener(OnActorDeath);
        }
    }

    private void FixedUpdate()
    {
        curLifeTime -= Time.fixedDeltaTime;
        if (curLifeTime <= 0f)
        {
            // A deactivated projectile skips further FixedUpdates until it is enabled again, but
            // this step still applies its movement below.
            if (mode == AttackAction.AttackMode.Instantiate)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        if (move)
        {
            // Example: speed 0.5 and a fixed step of 0.02 advance it 0.01 units along direction
            // per step.
            deltaPos += direction * speed * Time.fixedDeltaTime;
            if (space == SpawnSpace.Relative)
            {
                gameObject.transform.position = source.GetCenter() + deltaPos;
            }
            else
            {
                gameObject.transform.position = deltaPos;
            }

        }
    }

    public void OnColliderMask(DamageSource damageSource)
    {
        // Zeroing direction stops deltaPos from growing; in Relative space the projectile still
        // tracks the actor. The object itself is removed only when lifeTime runs out.
        direction = Vector3.zero;
        if (projectileAnimator)
        {
            projectileAnimator.SetTrigger("Destroy");
        }
    }

    public float GetForce()
    {
        return force;
    }
}
