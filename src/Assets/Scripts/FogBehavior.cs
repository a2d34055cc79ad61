/*
 * Disables its GameObject in Awake when the current level info has fog off.
 */
using UnityEngine;

public class FogBehavior : MonoBehaviour {

	
	void Awake () {
        LevelInfo currentLevelInfo = LevelManager.Instance.GetLevelInfo();
        if (!currentLevelInfo.fogActive)
        {
            gameObject.SetActive(false);
        }
	}
}
