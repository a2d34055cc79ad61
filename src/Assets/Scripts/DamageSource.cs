using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a damage source
/// </summary>
[RequireComponent(typeof(Collider2D), typeof(Rigidbody2D))]
public class DamageSource : MonoBehaviour {

	/// <summary>
	/// The delay before we trying to destroy our instance when we collide with given mask.
	/// </summary>
	[SerializeField]
	private float destroyDelay;

	/// <summary>
	/// The damage of this source.
	/// </summary>
	[SerializeField]
	private Damage damage;

	//Mana recharge

	[Range(0f, 1f)]
	[SerializeField]
	private float manaRestorePerHit;

	/// <summary>
	/// If true, damage invi frames will be ignored
	/// </summary>
	[SerializeField]
	private bool ignoreInvi;
	/// <summary>
	/// When true only apply damage once when activated
	/// </summary>
	[SerializeField]
	private bool singleHitPerActivation;

	[SerializeField]
	private LayerMask destroyMask;

	/// <summary>
	/// the source this instance is "created", attached to, whatever
	/// </summary>
	[SerializeField]
	private Actor source;

	/// <summary>
	/// The root of this DamageSource instance. Used when destroying this instance.
	/// </summary>
	[SerializeField]
	private GameObject root;

	private Projectile projectile;
	private Collider2D myCollider;

	/// <summary>
	/// Damage via sprite like flamethrower, when enemies move out they can get hit again
	/// </summary>
	private Dictionary<Collider2D, Collider2D> alreadyCollidedMap = new Dictionary<Collider2D, Collider2D>();
	/// <summary>
	/// If false, cannot apply damage.
	/// </summary>
	private bool isEnabled = true;

	/// <summary>
	/// Sets the enabled value.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void SetEnabled(bool value) {
		isEnabled = value;
	}

	void Start() {
		myCollider = GetComponent<Collider2D> ();
		// Root defaults to this GameObject so Destroy always has a target.
		if (!this.root) {
			this.root = this.gameObject;
		}
	}

	void OnEnable() {
		this.alreadyCollidedMap.Clear();
	}

	public void Init(Actor source, Projectile projectile = null) {
		this.source = source;
		this.alreadyCollidedMap.Clear();
		this.projectile = projectile;
	}

	void OnTriggerStay2D(Collider2D other) {
		if (this.isEnabled) {
			if (this.singleHitPerActivation) {
				// Entries are not removed when a collider leaves, so re-entering does not hit
				// again until the map is cleared.
				if (this.alreadyCollidedMap.ContainsKey(other)) {
					return;
				} else {
					this.alreadyCollidedMap.Add(other, other);
					ApplyDamage(other);
				}
			} else {
				ApplyDamage(other);
			}
		}
		// Runs even while disabled, so a disabled source is still destroyed on contact with
		// destroyMask.
		if (LevelManager.Instance.CheckBit(this.destroyMask, other.gameObject.layer)) {
			if (projectile) {
				projectile.OnColliderMask(this);
				// Only with a projectile is the collider disabled; otherwise the trigger keeps
				// firing and Destroy is called again during destroyDelay.
				this.myCollider.enabled = false;
			}
			Destroy(this.root, this.destroyDelay);
		}
	}

	private void ApplyDamage(Collider2D other) {
		Health health = other.GetComponent<Health>();
		if (health) {
			float chargeFactor = 0;
			// The charge bonus only applies when the projectile opts in through
			// UseChargeTimePercent.
			if (this.projectile && projectile.UseChargeTimePercent) {
				chargeFactor = projectile.GetChargeTime();
			}
			health.ChangeHealth(-damage.GetDamage(chargeFactor), this.ignoreInvi, this.projectile, source);

			// Mana is restored as a fraction of the source's max mana, only for targets with an
			// Actor, e.g. 0.1 of 50 gives 5. This happens even if Health ignored the hit.
			if (this.source && health.GetActor()) {
				source.ChangeMana(this.manaRestorePerHit * source.GetMaxMana(), true);
			}
		}
	}

	public void SetManaRecharge(float manaRecharge) {
		this.manaRestorePerHit = manaRecharge;
	}

	public void SetDamage(Damage damage) {
		this.damage = damage;
	}
	
}
