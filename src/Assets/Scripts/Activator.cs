/*
 * Collects enabled Activatables that enter its trigger and activates them when this component is
 * disabled. With multiUse it activates all of them, otherwise only the one nearest this object.
 * The list is then cleared, so each disable acts only on what entered since the previous one.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Activator : MonoBehaviour {

	[SerializeField]
	private bool multiUse;

	private List<Activatable> collidedActivatables = new List<Activatable>();

    private void OnDisable() {
		if(multiUse) {
			for(int i = 0; i < collidedActivatables.Count; i++) {
				collidedActivatables[i].Activate();
			}
		}
		else {
			ActivateClosest();
        }
		collidedActivatables.Clear();
    }

    private void OnTriggerEnter2D(Collider2D other) {
        Activatable activatable = other.GetComponent<Activatable>();
		if(activatable && activatable.enabled) {
			// There is no duplicate check and no exit handling. One that enters twice is listed
			// twice, and one that left stays listed until the next disable.
			collidedActivatables.Add(activatable);
        }
    }

	private void ActivateClosest() {
		// Squared 3D distances are compared. With nothing collected the index stays -1 and nothing
		// activates.
		float minDist = float.MaxValue;
		int minDistIndex = -1;
		for(int i = 0; i < collidedActivatables.Count; i ++) {
			float sqrDist = (collidedActivatables[i].gameObject.transform.position - this.gameObject.transform.position).sqrMagnitude;
			if(sqrDist < minDist) {
				minDist = sqrDist;
				minDistIndex = i;
			}
		}
		if(minDistIndex != -1) {
			collidedActivatables[minDistIndex].Activate();
		}
	}
}
