/*
 * Plays one of the configured sounds when the sibling Health reports a negative change, that is
 * damage, and stays silent on heals or zero changes. It subscribes in Start, and the chosen index
 * is kept between hits.
 */
using UnityEngine;

[RequireComponent(typeof(Health))]
public class SoundOnHit : MonoBehaviour
{
    [SerializeField] private MySound[] sounds;
    private int index;
    [SerializeField] private bool randomize = true;

    // Start is called before the first frame update
    void Start()
    {
        Health health = GetComponent<Health>();
        health.onHealthChanged.AddListener(OnHit);
    }

    private void OnHit(Health health, float change, Projectile projectile, Actor source)
    {
        if(change < 0)
        {
            // With a single sound the index stays 0, so that sound plays every time.
            if (sounds.Length > 1)
            {
                if (randomize)
                {
                    // The int overload of Random.Range excludes the upper bound. The sequential
                    // branch wraps around, so with 3 sounds it goes 1, 2, 0, 1.
                    index = Random.Range(0, sounds.Length);
                }
                else
                {
                    index = (index + 1) % sounds.Length;
                }
            }    
            sounds[index].Play();
        }
    }
}
