/*
 * When its Health reaches zero, it scatters a random number of randomly chosen splitter prefabs
 * around the root and pushes them away from the damage source. It then plays the destroy sound
 * prepared in Start and destroys the root. The sound object starts as a child, so it is detached
 * first and left to its DestroyAfterTime component.
 */
using UnityEngine;

/// <summary>
/// A helper class for a destructible object like a pot.
/// </summary>
public class DestroySplitter : MonoBehaviour {

	[SerializeField]
	private Health health;

	[SerializeField]
	private GameObject[] splitterObjects;

	[SerializeField]
	private int minNumSplitter = 1;
	[SerializeField]
	private int maxNumSplitter = 1;

	[SerializeField]
	private float minRadius = 1;
	[SerializeField]
	private float maxRadius = 1;

	[SerializeField]
	private float minForce = 1;
	[SerializeField]
	private float maxForce = 2;

	[SerializeField]
	private float minTorque = 1;
	[SerializeField]
	private float maxTorque = 2;

	[SerializeField]
	private float minScale = 0.75f;

	[SerializeField]
	private float maxScale = 1.25f;

	[SerializeField]
	private MySound[] destroySoundPrefabs;
	//intantiated sound on destroy
	private MySound mySound;
	//destroy that object after sound finished
	private DestroyAfterTime soundDestroy;

	// Use this for initialization
	void Start () {
		health.onZeroHealth.AddListener(OnZeroHealth);
		if(destroySoundPrefabs.Length > 0) {
			// One sound is picked in Start, so a given object always plays the same one.
			GameObject soundObject = Instantiate(destroySoundPrefabs[Random.Range(0, destroySoundPrefabs.Length)].gameObject);
			soundObject.transform.position = this.gameObject.transform.position;
			soundObject.transform.SetParent(this.gameObject.transform);
			mySound = soundObject.GetComponent<MySound>();
			soundDestroy = soundObject.GetComponent<DestroyAfterTime>();
		}
	}

	private void OnZeroHealth(Health arg0, float arg1, Actor source) {
		if(splitterObjects.Length > 0) {
			// The integer Random.Range excludes its upper bound, hence the +1. Bounds of 1 and 3
			// yield 1, 2 or 3 pieces.
			int num = Random.Range(minNumSplitter, maxNumSplitter + 1);
			for(int i = 0; i < num; i++) {
				GameObject splitterObject = splitterObjects[Random.Range(0, splitterObjects.Length)];
				GameObject instantiatedObj = Instantiate(splitterObject);
				// A uniform factor in [minScale, maxScale] multiplies the prefab's own scale on
				// all axes.
				instantiatedObj.transform.localScale = Vector3.Scale(instantiatedObj.transform.localScale, Vector3.one * Random.Range(minScale, maxScale));
				float randomLength = Random.Range(minRadius, maxRadius);
				// Each piece is placed at a random direction from the root, at a distance between
				// minRadius and maxRadius.
				Vector2 direction = HelpUtil.GetRandomDirection() * randomLength;
				instantiatedObj.transform.position = health.GetRoot().transform.position + HelpUtil.ToVec3(direction);
				// Setting either force bound to 0 turns off all pushing, including the torque.
				if(minForce != 0 && maxForce != 0) {
					float force = Random.Range(minForce, maxForce);
					// The push is the unit vector from the source's center to this object, plus
					// the piece's offset. For example, with the source directly left and an offset
					// of (0,0.5), the result is (1,0.5) before it is scaled by force.
					Vector2 forceDirection = this.gameObject.transform.position - source.GetCenter();
					forceDirection.Normalize();
					Rigidbody2D rigidbody = instantiatedObj.GetComponent<Rigidbody2D>();
					Vector2 dir = forceDirection + direction;
					rigidbody.AddForce(dir * force, ForceMode2D.Impulse);
					rigidbody.AddTorque(Random.Range(minTorque, maxTorque), ForceMode2D.Force);
				}
			}
		}

		if(mySound) {
			mySound.Play();
			// Enabling the timer and unparenting let the sound outlive the root destroyed below.
			this.soundDestroy.enabled = true;
			this.mySound.transform.SetParent(null, true);
		}

		Destroy(health.GetRoot());

	}
}
