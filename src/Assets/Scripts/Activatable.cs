/*
 * Runs its onActivation event when activated, but only if the object is active and every required
 * progression flag is set in the save data. The return value tells whether the event ran.
 */
using UnityEngine;
using UnityEngine.Events;

public class Activatable : MonoBehaviour {

	[SerializeField]
	private bool startActivate;
	[SerializeField]
	private EProgressionFlags[] neededFlag;
	public VoidEvent onActivation;

	[SerializeField]
	private bool triggersPlayerLookFeedback = true;

	public bool GetTriggerLookFeedback() {
		return triggersPlayerLookFeedback;
	}

	// Use this for initialization
	void Start () {
		if(startActivate) {
			this.Activate();
        }
	}

	public bool Activate() {
		if(!gameObject.activeSelf) {
			return false;
		}
		// An empty flag array requires nothing. The first missing flag stops activation before the
		// event runs.
		if(neededFlag.Length > 0) {
			for(int i = 0; i < neededFlag.Length; i++) {
				if(!SaveGameManager.Instance.HasFlag(neededFlag[i])) {
					return false;
				}
			}
		}
		onActivation.Invoke();
		return true;
	}
}
