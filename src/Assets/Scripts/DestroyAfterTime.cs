using UnityEngine;

/// <summary>
/// Destroys its GameObject once it has been enabled for the given number of seconds.
/// </summary>
public class DestroyAfterTime : MonoBehaviour
{
    [SerializeField]
    private float seconds = 1f;

    private float enabledTime;

    private void Update()
    {
        enabledTime += Time.deltaTime;
        if (enabledTime >= seconds)
        {
            Destroy(gameObject);
        }
    }
}
