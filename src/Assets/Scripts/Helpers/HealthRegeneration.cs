/*
 * Heals a Health over a limited time, either continuously every frame or in fixed ticks, and then
 * removes itself. It registers with Health in Start and unregisters just before destroying itself.
 * It can be set up in the Inspector or through SetValues right after AddComponent, which runs
 * before Start.
 */
using UnityEngine;

public class HealthRegeneration : MonoBehaviour
{
    [SerializeField]
    private Health health;

    [SerializeField]
    private float healAmount;

    [SerializeField]
    private float secondTick;

    /// <summary>
    /// Countdown to the next tick. SetValues starts it at a full interval, while a component set up
    /// only in the Inspector starts at zero and heals on its first frame.
    /// </summary>
    private float curSecondTick;

    [SerializeField]

    private float duration;

    private float curDuration;

    /// <summary>
    /// When true, healAmount is health per second rather than health per tick.
    /// </summary>
    private bool smoothRefill;

    public void SetValues(float healAmount, float timeToTick, float duration, Health health)
    {
        this.healAmount = healAmount;
        this.secondTick = timeToTick;
        this.duration = duration;
        this.health = health;

        this.curSecondTick = this.secondTick;
        this.curDuration = 0;

        if (timeToTick <= 0)
        {
            this.smoothRefill = true;
        }
    }

    private void Start()
    {
        // A zero or negative interval switches to continuous healing here as well, which covers
        // components set up only in the Inspector.
        if (secondTick <= 0)
        {
            smoothRefill = true;
        }

        health.OnHealthRegenerationAdded(this);
    }

    // Update is called once per frame
    private void Update()
    {
        if (health)
        {
            if (smoothRefill)
            {
                health.ChangeHealth(healAmount * Time.deltaTime, true);
            }
            else
            {
                // Example: secondTick 1, healAmount 5 and duration 10 heal 5 about once a second,
                // roughly 50 in total.
                curSecondTick -= Time.deltaTime;

                if (curSecondTick <= 0)
                {
                    curSecondTick = secondTick;
                    health.ChangeHealth(healAmount, true);
                }
            }


            // Duration only advances while a Health is assigned. When it runs out, the component
            // unregisters and destroys only itself, not its GameObject.
            curDuration += Time.deltaTime;

            if (curDuration >= duration)
            {
                health.OnHealthRegenerationRemoved(this);
                Destroy(this);
            }
        }
    }
}
