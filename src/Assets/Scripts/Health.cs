using UnityEngine;

/// <summary>
/// Health provider class containing the main health logic for this GameObject.
/// </summary>
public class Health : MonoBehaviour {

	/// <summary>
	/// The collider component of this instance. This should not be the FOV trigger.
	/// </summary>
	[SerializeField]
	private Collider2D myCollider;

	/// <summary>
	/// The root object for this GameObject. If null, it will use the given Actor or the GameObject itself.
	/// </summary>
	[SerializeField, Tooltip("The root object for this GameObject. If null, it will use the given Actor or the GameObject itself.")]
	private GameObject rootObject;

	/// <summary>
	/// The Actor for this Health. Can be null.
	/// </summary>
	[SerializeField, Tooltip("The Actor for this Health. Can be null.")]
	private Actor actor;

	/// <summary>
	/// The current health of this Health provider.
	/// </summary>
	[SerializeField, ReadOnly]
	private float curHealth;

	/// <summary>
	/// The time of a temporary invincibility when taking damage.
	/// </summary>
	[SerializeField]
	private float inviTime = 0.25f;

	[SerializeField]
	private float baseHealth = 1;

	[SerializeField]
	private float dmgReduceFactor = 1;

	[SerializeField]
	private bool showDamageText = true;

	/// <summary>
	/// The particle effect that shows a health regeneration to the player
	/// </summary>
	private GameObject regenerationEffect;

	/// <summary>
	/// How many active health regenerations are currently in use. Used to query whether the health regen effect should be show
	/// </summary>
	private int healthRegenerationCount;

	/// <summary>
	/// The health changed event.
	/// </summary>
	public DamageEvent onHealthChanged;

	/// <summary>
	/// The health zero event.
	/// </summary>
	public HealthEvent onZeroHealth;

	/// <summary>
	/// Whether this Health provider is permantely invincible and cannot take damage.
	/// </summary>
	private bool permanentInvincible;
	/// <summary>
	/// The current point in time of temporary invincibility.
	/// </summary>
	private float temporaryInviTime;
	/// <summary>
	/// Used by Start and SetBaseHealth; SetHealthPercent only takes effect if called before one of
	/// them.
	/// </summary>
	private float startHealthPercent = 1;

	/// <summary>
	/// Gets the root object.
	/// </summary>
	/// <returns>The root.</returns>
	public GameObject GetRoot() {
		return this.rootObject;
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="Health"/> is permantely invincible.
	/// </summary>
	/// <value><c>true</c> if permanent invincible; otherwise, <c>false</c>.</value>
	public bool PermanentInvincible {
		get {
			return this.permanentInvincible;
		}
		set {
			this.permanentInvincible = value;
		}
	}

	public float BaseHealth {
		get {
			return this.baseHealth;
		}
	}

	/// <summary>
	/// Determines whether this player is currently temporary invincible.
	/// </summary>
	/// <returns><c>true</c> if this instance is invincible; otherwise, <c>false</c>.</returns>
	public bool IsInvincible {
		get {
			// temporaryInviTime starts at 0, so a fresh Health counts as invincible until the
			// first Update; Update stops counting at a small negative value.
			return this.temporaryInviTime >= 0;
		}
	}

	public bool HasFullHealth {
		get {
			// Exact float comparison; after the max changes through actor attributes this can stay
			// false.
			return this.curHealth == this.GetMaxHealth();
		}
	}

	/// <summary>
	/// Gets the current health of this Health provider
	/// </summary>
	/// <value>The current health.</value>
	public float CurrentHealth {
		get {
			return this.curHealth;
		}
	}

	/// <summary>
	/// Gets the Actor of this Health provider.
	/// </summary>
	/// <returns>The actor.</returns>
	public Actor GetActor() {
		return this.actor;
	}

	public float GetDamagePercent() {
		return this.dmgReduceFactor;
	}

	/// <summary>
	/// Gets the max health of this Health provider.
	/// </summary>
	/// <returns>The max health.</returns>
	public float GetMaxHealth() {
		float multi = 1;
		if (this.actor) {
			// Example: base 100 with a health increase of 1.5 gives 150. curHealth is not rescaled
			// when the attribute changes.
			multi = actor.Attributes.GetHealthIncrease();
		}
		return this.baseHealth * multi;
	}

	public void SetBaseHealth(float baseHealth) {
		this.baseHealth = baseHealth;
		// Current health is reset to the start percent of the new max rather than keeping its
		// fraction.
		this.curHealth = this.startHealthPercent * this.GetMaxHealth();
		this.ChangeHealth(0, true, null, null);
	}

	// Use this for initialization
	void Start () {
		if (!this.rootObject) {
			if (this.actor) {
				this.rootObject = this.actor.gameObject;
			} else {
				this.rootObject = this.gameObject;
			}
		}

		this.curHealth = this.startHealthPercent * this.GetMaxHealth();
		// The zero change notifies listeners of the initial value without invincibility or damage
		// text; with a start percent of 0 it also fires onZeroHealth.
		this.ChangeHealth(0, true, null, null);
	}

	void OnDestroy() {
		this.onHealthChanged.RemoveAllListeners ();
		this.onZeroHealth.RemoveAllListeners ();
	}

	/// <summary>
	/// Changes the health of this Health provider instance by the given amount.
	/// 0 does not have any effects
	/// -X means X damage
	/// +X means healing
	/// </summary>
	/// <param name="delta">Health change amount.</param>
	public void ChangeHealth(float delta, bool ignoreTempInvi, Projectile projectile = null, Actor source = null) {
		if (delta < 0) {
			// Only damage is blocked; healing always applies. Permanent invincibility cannot be
			// bypassed by ignoreTempInvi.
			if ((!ignoreTempInvi && this.IsInvincible) || this.permanentInvincible) {
				return;
			}
		}
		if (source) {
			if (delta < 0) {
				// Scaling needs a source actor; damage without one also skips dmgReduceFactor.
				// Example: -10 with increase 1.2 and factor 0.5 becomes -6.
				delta *= source.Attributes.GetDamageIncrease() * this.dmgReduceFactor;
			}
		}

		// Keeps health within 0..max: at 30 of 100, -50 becomes -30 and +80 becomes +70. Listeners
		// and the damage text receive the clamped value.
		float minDeltaAllowed = -this.CurrentHealth;
		float maxDeltaAllowed = this.GetMaxHealth() - this.CurrentHealth;
		if (delta < minDeltaAllowed) {
			delta = minDeltaAllowed;
		} else if (delta > maxDeltaAllowed) {
			delta = maxDeltaAllowed;
		}
		this.curHealth += delta;

		if (delta < 0) {
			// Hits that ignore invincibility neither start it nor cause knockback or damage text.
			if (!ignoreTempInvi) {
				temporaryInviTime = inviTime;
				// Knockback pushes away from the source's center and needs actor, source and
				// projectile.
				if (this.actor && source && projectile) {
					Vector2 dir = this.actor.GetCenter() - source.GetCenter();
					dir.Normalize();
					this.actor.GetRigidBody().AddForce(dir * projectile.GetForce(), ForceMode2D.Impulse);
				}
				if (this.showDamageText) {
					DamageText.Create(this.gameObject.transform.position, delta);
				}
			}
		}
		onHealthChanged.Invoke(this, delta, projectile, source);
		// Fires on every change while at 0, including later hits clamped to 0, so listeners must
		// tolerate repeats. onHealthChanged always fires first.
		if (this.curHealth <= 0) {
			this.curHealth = 0;
			onZeroHealth.Invoke(this, delta, source);
		} else if (this.curHealth > this.GetMaxHealth()) {
			this.curHealth = this.GetMaxHealth();
		}
	}

	void Update() {
		if (this.IsInvincible) {
			temporaryInviTime-= Time.deltaTime;
		}
	}

	public float GetPercent() {
		// Clamped because curHealth can exceed a max lowered through attributes.
		return Mathf.Clamp(this.curHealth / this.GetMaxHealth(), 0, 1);
	}

	/// <summary>
	/// Refills the health of this Health provider
	/// </summary>
	public void Refill() {
		this.curHealth = this.GetMaxHealth();
		// Notifies with delta 0 and never fires onZeroHealth.
		this.onHealthChanged.Invoke(this, 0, null, null);
	}

	/// <summary>
	/// Enables the health collider.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void EnableHealthCollider(bool value) {
		this.myCollider.enabled = value;
	}

	public bool IsHealthColliderEnabled() {
		return this.myCollider.enabled;
	}

	public GameObject GetRegenerationEffect() {
		return this.regenerationEffect;
	}

	public void SetRegenerationEffect(GameObject regenerationEffect) {
		this.regenerationEffect = regenerationEffect;
	}

	/// <summary>
	/// Used when a new HealthRegeneration instance was added.
	/// </summary>
	/// <param name="healthRegeneration">Health regeneration.</param>
	public void OnHealthRegenerationAdded(HealthRegeneration healthRegeneration) {
		if (healthRegeneration) {
			if (!this.regenerationEffect) {
				// Created once on demand, parented to this object at zero offset and reused
				// afterwards.
				this.regenerationEffect = LevelManager.Instance.CreateHealEffect();
				this.regenerationEffect.transform.SetParent(this.gameObject.transform);
				this.regenerationEffect.transform.localPosition = Vector3.zero;
			}
			this.healthRegenerationCount++;
			if (!this.regenerationEffect.activeSelf) {
				this.regenerationEffect.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Used when a HealthRegeneration was removed.
	/// </summary>
	/// <param name="healthRegeneration">Health regeneration.</param>
	public void OnHealthRegenerationRemoved(HealthRegeneration healthRegeneration) {
		if (healthRegeneration) {
			// Calls must pair with OnHealthRegenerationAdded; the effect exists only after an
			// Added call and hides when the count reaches 0.
			this.healthRegenerationCount--;
			if (healthRegenerationCount == 0) {
				if (this.regenerationEffect.activeSelf) {
					this.regenerationEffect.SetActive(false);
				}
			}
		}
	}

	public void SetHealthPercent(float percent) {
		this.startHealthPercent = percent;
	}

	public void SetDamageFactor(float factor) {
		this.dmgReduceFactor = factor;
	}

}
