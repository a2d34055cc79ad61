/*
 * Drives a floating ghost companion that drifts toward a target Actor and bobs around it, playing
 * its sound at random intervals. Update runs one cooldown timer that both plays the sound and
 * rerolls the motion style, so the bob pattern can only change when the sound plays. Steering,
 * bobbing and sprite flipping all happen in the same frame, only while a target is set, and
 * SetTarget can change that target at any time.
 */
using UnityEngine;

public class MiniGhost : MonoBehaviour
{
    [SerializeField] private Animator theAnimator;
    [SerializeField] private GameObject sortPivot;
    [SerializeField] private Actor target;
    [SerializeField] private MySound sound;
    [SerializeField] private float idleAnimationTime = 1f;
    [SerializeField] private float movementspeed = 2f;
    [SerializeField] private float sinCosSpeedFac = 1f;
    /// <summary>
    /// Aims half a unit below the target's center.
    /// </summary>
    private Vector3 targetOffset = new Vector3(0f, -0.5f);
    private float time;
    private float curSoundCooldown;
    private bool isFunny;

    private const float amplitude = 1.25f;
    private const float MIN_SOUND_CD = 5f;
    private const float MAX_SOUND_CD = 15f;

    /// <summary>
    /// Scales animation playback so one idle cycle lasts idleAnimationTime seconds, e.g. 0.5 gives
    /// Speed 2.
    /// </summary>
    void Start ()
    {
        theAnimator.SetFloat("Speed", 1f / idleAnimationTime);
	}

    void Update ()
    {
        // The cooldown starts at zero, so the sound plays on the very first frame.
        curSoundCooldown -= Time.deltaTime;
        if(curSoundCooldown < 0f)
        {
            // Each time the sound plays, a coin flip picks the bob pattern used until the next
            // play.
            isFunny = Random.value < 0.5f;
            curSoundCooldown = Random.Range(MIN_SOUND_CD, MAX_SOUND_CD);
            sound.SetVolume(Random.Range(0.5f, 1f));
            sound.Play();
        }
        if (target)
        {
            Vector3 dirToTarget = target.GetCenter() + targetOffset - sortPivot.transform.position;
            float dirToTargetLength = dirToTarget.magnitude;
            // Normalizing is skipped at zero length to avoid dividing by zero; dirToTarget then
            // stays the zero vector.
            if(dirToTargetLength != 0f)
            {
                dirToTarget = dirToTarget / dirToTargetLength;
            }

            // Stops approaching within 0.75 units, so the ghost hovers near the target instead of
            // stacking on it.
            if (dirToTargetLength > 0.75f)
            {                
                gameObject.transform.position += dirToTarget * movementspeed * Time.deltaTime;
            }

            time += Time.deltaTime * sinCosSpeedFac;
            if (isFunny)
            {
                // Sin(t) against Cos(2t) traces a figure-eight loop on top of the approach
                // movement.
                Vector3 superDirVector = new Vector3(Mathf.Sin(time) * amplitude, Mathf.Cos(2 * time) * amplitude);
                gameObject.transform.position += superDirVector * Time.deltaTime * movementspeed;
            }
            else
            {
                // Plain vertical bob at half amplitude.
                Vector3 myDirVector = new Vector3(0f, Mathf.Cos(time) * amplitude * 0.5f);
                gameObject.transform.position += myDirVector * Time.deltaTime * movementspeed;
            }
            
            // Positive x scale when the target is to the left, negative when it is to the right;
            // an exact x of zero leaves the facing unchanged.
            if (dirToTarget.x < 0f)
            {
                Vector3 sortScale = gameObject.transform.localScale;
                sortScale.x = Mathf.Abs(sortScale.x);
                gameObject.transform.localScale = sortScale;
            }
            if (dirToTarget.x > 0f)
            {
                Vector3 sortScale = gameObject.transform.localScale;
                sortScale.x = -Mathf.Abs(sortScale.x);
                gameObject.transform.localScale = sortScale;
            }            
        }
    }

    public void SetTarget(Actor target)
    {
        this.target = target;
    }
}
