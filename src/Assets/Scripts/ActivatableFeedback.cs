/*
 * Switches the player's look feedback to interactive while at least one overlapping Activatable is
 * enabled and asks for look feedback. It switches it back off when the last such one leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivatableFeedback : MonoBehaviour {
    
	[SerializeField]
	private PlayerLookFeedback playerLookFeedback;

	/// <summary>
	/// Holds each overlapping Activatable once; the Contains check keeps a repeated enter from
	/// adding a duplicate.
	/// </summary>
	List<Activatable> collidingActivatables = new List<Activatable>();

	void OnTriggerEnter2D(Collider2D collider2D) {
        Activatable activatable = collider2D.GetComponent<Activatable>();
		if(activatable && activatable.enabled && activatable.GetTriggerLookFeedback()) {
			if(!this.collidingActivatables.Contains(activatable)) {
				this.collidingActivatables.Add(activatable);
				if(collidingActivatables.Count > 0) {
					playerLookFeedback.SetInteractive(true);
				}
			}		
		}
	}

	void OnTriggerExit2D(Collider2D collider2D) {
		Activatable activatable = collider2D.GetComponent<Activatable>();
		// Exit does not recheck enabled or the feedback flag, so anything added is removed even if
		// those changed in the meantime.
		if(activatable) {
			if(this.collidingActivatables.Contains(activatable)) {
				this.collidingActivatables.Remove(activatable);
				if(collidingActivatables.Count == 0) {
					playerLookFeedback.SetInteractive(false);
				}
			}
		}
	}
}
