/*
 * Adds mana to an actor at a fixed rate for a set time, and tells the actor when the effect starts
 * and ends.
 */
using UnityEngine;

public class ManaRegeneration : MonoBehaviour
{
    [SerializeField]
    private float manaPerSecond = 0f;
    [SerializeField]
    private float duration = 0f;
    [SerializeField]
    private Actor actor = null;

    private float curDuration;

    public void SetValues(float manaPerSecond, float duration, Actor actor)
    {
        this.manaPerSecond = manaPerSecond;
        this.duration = duration;
        this.actor = actor;
    }

	// Use this for initialization
	void Start ()
    {
        curDuration = 0f;
        // SetValues, when used, has to be called before Start, because Start already notifies the
        // actor.
        actor.OnManaRegenerationAdded(this);
	}

    // Update is called once per frame
    void Update ()
    {
        if (actor)
        {
            curDuration += Time.deltaTime;
            if (curDuration > duration)
            {
                actor.OnManaRegenerationRemoved(this);
                // Destroy takes effect after this frame, so the mana step below still runs once
                // more.
                Destroy(this);
            }
            if (!actor.HasFullMana)
            {
                // Scaled by frame time: 10 mana per second at 0.02 s frames adds 0.2 each frame.
                actor.ChangeMana(manaPerSecond * Time.deltaTime, false);
            }
        }
	}
}
