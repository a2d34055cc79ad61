/*
 * Destroys the Health's root object as soon as its health changes by a negative amount, so any
 * damage removes it. Positive changes are ignored.
 */
using UnityEngine;

public class DestroyOnHit : MonoBehaviour {

	[SerializeField]
	private Health health;
	
	void Start() {
		if(!health) {
			health = GetComponent<Health>();
		}
		if(health) {
			health.onHealthChanged.AddListener(OnHealthChanged);
		}
	}

	private void OnHealthChanged(Health arg0, float arg1, Projectile projectile, Actor arg2) {
		if(arg1 < 0) {
			Destroy(health.GetRoot());
		}
	}

}
