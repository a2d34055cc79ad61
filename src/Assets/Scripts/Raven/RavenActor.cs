/*
 * An ambient raven. Start may remove it at random, otherwise it hooks into the detector and the
 * animator's RavenFeedback states and flips it horizontally half the time. While idle, Update
 * counts down to a random Idle1–Idle4 trigger, and OnIdleEnter, called from RavenFeedback, rearms
 * the timer. A detection while it is on screen makes it flee away from the collider, and it is
 * destroyed after ten seconds of fleeing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RavenActor : MonoBehaviour
{
    private const string IDLE_TRIGGER_NAME = "Idle";
    private const string FLEE_TRIGGER_NAME = "Flee";

    [SerializeField]
    Animator ravenAnimator;
    [SerializeField]
    ColliderDetector detector;
    [SerializeField]
    float moveSpeed;
    [SerializeField]
    float minIdleTime;
    [SerializeField]
    MySound crowSound;
    [SerializeField]
    float maxIdleTime;
    [SerializeField]
    float chanceStartRemove = 0.25f;

    float timeToNextIdle;
    bool triggeredAnim;
    bool isFleeing = false;
    Vector2 fleeDirection;
    float fleeTime = 0.0f;

    private void Start()
    {
        if (Random.value < chanceStartRemove)
        {
            Destroy(gameObject);
            return;
        }
        detector.onColliderUpdate.AddListener(OnColliderDetection);
        RavenFeedback[] feedbacks = ravenAnimator.GetBehaviours<RavenFeedback>();
        for (int i_feedback = 0; i_feedback < feedbacks.Length; i_feedback++)
        {
            feedbacks[i_feedback].SetRaven(this);
        }

        if (Random.value < 0.5f)
        {
            Vector3 scale = gameObject.transform.localScale;
            scale.x = -scale.x;
            gameObject.transform.localScale = scale;
        }
    }

    private void OnColliderDetection(Collider2D collider)
    {
        // Off-screen detections are ignored and the detector stays active, so a later detection
        // can still start the flight.
        if (HelpUtil.IsPointInView(Camera.main, gameObject.transform.position))
        {
            isFleeing = true;
            detector.gameObject.SetActive(false);
            fleeDirection = gameObject.transform.position - collider.gameObject.transform.position;

            // If the collider sits exactly at the raven's position, the direction is zero and the
            // raven stays in place until it is removed.
            fleeDirection.Normalize();
            ravenAnimator.SetTrigger(FLEE_TRIGGER_NAME);

            Vector3 scale = gameObject.transform.localScale;
            if (fleeDirection.x > 0)
            {
                scale.x = -Mathf.Abs(scale.x);
            }
            else
            {
                scale.x = Mathf.Abs(scale.x);
            }

            gameObject.transform.localScale = scale;

            DoSound();
        }
    }

    private void FixedUpdate()
    {
        if (isFleeing)
        {
            gameObject.transform.position += HelpUtil.ToVec3(fleeDirection * moveSpeed * Time.fixedDeltaTime);
            fleeTime += Time.fixedDeltaTime;
            if (fleeTime > 10.0f)
            {
                Destroy(gameObject);
            }
        }
    }

    private void Update()
    {
        if (!isFleeing)
        {
            if (!triggeredAnim)
            {
                if (timeToNextIdle < 0)
                {
                    
                    // Random.Range with ints excludes the maximum, so the trigger is one of Idle1
                    // to Idle4.
                    ravenAnimator.SetTrigger(IDLE_TRIGGER_NAME + Random.Range(1, 5));
                    // Blocks further triggers until OnIdleEnter resets the flag when the animator
                    // enters an idle state.
                    triggeredAnim = true;
                }
                else
                {
                    timeToNextIdle -= Time.deltaTime;
                }
            }
        }
    }

    public void OnIdleEnter()
    {
        // A uniform pick between minIdleTime and maxIdleTime. Example: 2 and 6 with a roll of 0.5
        // give 4 seconds.
        timeToNextIdle = Random.value * (maxIdleTime - minIdleTime) + minIdleTime;
        triggeredAnim = false;
    }

    public void DoSound()
    {
        crowSound.Play();
    }
}
