using UnityEngine;

/// <summary>
/// Detects colliders on specified layers
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class ColliderDetector : MonoBehaviour {

	/// <summary>
	/// Event that occurs when a valid collider stays in this collider's volume.
	/// </summary>
	public ColliderEvent onColliderUpdate;

	/// <summary>
	/// has the desired collision mask
	/// 
	/// has every layer that we want to detect on and takes action (change level etc)
	/// </summary>
	public LayerMask desiredLayers;

	/// <summary>
	/// The collider that will be used for detecting.
	/// </summary>
	public Collider2D theCollider;

	/// <summary>
	/// getting component 2D collider
	/// </summary>
	private void Start () {
		// if there is no collider component itself, then use collider 2d to activate collider detection
		if (!this.theCollider) {
			// Falls back to the Collider2D that RequireComponent keeps on this GameObject.
			this.theCollider = GetComponent<Collider2D> ();
		}
	}

	/// <summary>
	/// OnTriggerStay is 
	/// called once per frame for every Collider other
    /// that is touching the trigger.
	/// </summary>
	/// <param name="other">Other.</param>
	private void OnTriggerStay2D(Collider2D other) {
		// if this is a collider within desired layers/COLLIDER MASK
		// then we will invoke this OnTriggerStay thingie etc
		if (LevelManager.Instance.CheckBit(this.desiredLayers, other.gameObject.layer)) {
			// Fires every physics step while the collider stays inside, not once on entry, so
			// listeners must tolerate repeated calls.
			this.onColliderUpdate.Invoke(other);
		}
	}
}
