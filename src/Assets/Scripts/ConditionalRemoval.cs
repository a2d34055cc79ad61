using UnityEngine;


/// <summary>
/// A bit of a hack, but this class removes a triggervolume/gameobject that contains it
/// when a given progression flag is present in the current save game.
/// </summary>
public class ConditionalRemoval : MonoBehaviour {

	public EProgressionFlags flag;

	// Use this for initialization
	void Awake () {
		// Checked only once in Awake; a flag gained later does not remove the object.
		if (SaveGameManager.Instance.HasFlag(flag)) {
			Destroy(this.gameObject);
		}
	}

}
