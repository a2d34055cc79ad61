/*
 * Deactivates this object in Awake unless the current level info has rain enabled.
 */
using UnityEngine;

public class RainBehavior : MonoBehaviour
{
    private void Awake()
    {
        LevelInfo li = LevelManager.Instance.GetLevelInfo();
        if (!li.rainActive)
        {
            gameObject.SetActive(false);
        }
    }
}
