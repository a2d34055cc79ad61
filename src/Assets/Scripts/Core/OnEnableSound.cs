/*
 * Plays a sound each time this object is enabled, and can skip the very first enable.
 */
using UnityEngine;

public class OnEnableSound : MonoBehaviour
{
    [SerializeField]
    private MySound sound = null;
    [SerializeField]
    private bool playOnFirst = true;

    private bool firstEnabled = true;

    void OnEnable()
    {
        if (firstEnabled)
        {
            if (playOnFirst)
            {
                sound.Play();
            }
            // After the first enable, every later enable plays regardless of playOnFirst.
            firstEnabled = false;
        }
        else
        {
            sound.Play();
        }
    }
}
