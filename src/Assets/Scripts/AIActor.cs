/*
 * Tracks which object on the target layers is nearest to this actor and who last damaged it, for
 * other code to read through the getters. Start connects the ColliderDetector's update event to
 * the nearest-target check. It also scales the detector to aggroRadius and gives it the target
 * mask. It then subscribes to the Health's change event to record attackers. The distance check
 * uses the Actor cached in Start, so Start must run before detection updates are handled.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Actor))]
public class AIActor : MonoBehaviour {

	[SerializeField]
	private Health health;
	[SerializeField]
	private ColliderDetector colliderDetector;

	[SerializeField]
	private LayerMask targetMask;
	[SerializeField]
	private float aggroRadius;

	private Actor actor;

	private Vector3 lastAttackerPos;
	private Actor lastAttacker;

	private GameObject closestTarget;
	
	public GameObject ClosestTarget {
		get { return closestTarget; }
	}

	public Actor ClosestActorTarget { get; private set; }

	public Vector3 LastAttackerPos {
		get {
			return lastAttackerPos;
		}
	}

	public Actor LastAttacker {
		get { return lastAttacker; }
	}

	public float AggroRadius {
		get {
			return aggroRadius;
		}
	}

	public LayerMask GetTargetLayerMask() {
		return targetMask;
	}

	public void ResetLastAttacker() {
		lastAttacker = null;
	}

	public void ResetClosestTarget() {
		closestTarget = null;
	}

	// Use this for initialization
	void Start () {
		if(colliderDetector) {
			colliderDetector.onColliderUpdate.AddListener(OnColliderDetectionUpdate);
			colliderDetector.transform.localScale = new Vector3(aggroRadius, aggroRadius, aggroRadius);
			colliderDetector.desiredLayers = targetMask;
		}
		if(health) {
			health.onHealthChanged.AddListener(OnHit);
		}
		actor = GetComponent<Actor>();
	}

	private void OnColliderDetectionUpdate(Collider2D collider) {
		// Only colliders that pass LevelManager's CheckBit test against targetMask are considered.
		if(LevelManager.Instance.CheckBit(targetMask, collider.gameObject.layer)) {
			// A stored target is replaced only by a strictly closer candidate, or once it is null
			// or destroyed. It is not dropped when it moves away; ResetClosestTarget clears it.
			if(closestTarget) {
				if(closestTarget != collider.gameObject) {
					// Distances are compared in the XY plane only, with z zeroed, and as squared
					// magnitudes. For example, a candidate at offset (3,4) scores 25 against a
					// current target at (0,6) with 36, so the candidate wins.
					Vector3 dir = collider.gameObject.transform.position - actor.GetPosition();
					dir.z = 0;
					float sqrMag = dir.sqrMagnitude;

					Vector3 dirClosest = closestTarget.transform.position - actor.GetPosition();
					dirClosest.z = 0;
					float sqrMagClosest = dirClosest.sqrMagnitude;

					if(sqrMag < sqrMagClosest) {
						SetClosestTarget(collider.gameObject);
					}
				}
			}
			else {
				SetClosestTarget(collider.gameObject);
			}
		}

	}

	public void SetClosestTarget(GameObject obj) {
		this.closestTarget = obj;
		// If the new target has no Health, ClosestActorTarget keeps its previous value.
		Health h = closestTarget.GetComponent<Health>();
		if(h) {
			ClosestActorTarget = h.GetActor();
		}
	}

	private void OnHit(Health health, float delta, Projectile projectile, Actor source) {
		if(source != null) {
			this.lastAttacker = source;
			// The position is copied at hit time, so LastAttackerPos stays where the attacker was
			// when it hit.
			this.lastAttackerPos = lastAttacker.gameObject.transform.position;
		}
	}

	public void EnableColliderDetector(bool enable) {
		if(this.colliderDetector) {
			colliderDetector.enabled = enable;
			// Without a collider, the object's name is logged and only the detector component is
			// toggled.
			if(!colliderDetector.theCollider)
				Debug.Log(gameObject.name);
			else
				colliderDetector.theCollider.enabled = enable;
		}
	}


}
