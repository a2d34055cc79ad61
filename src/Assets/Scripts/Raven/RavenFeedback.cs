/*
 * An animator state behaviour that, once given its raven, reports each entry into its state to
 * rearm the idle timer and optionally plays the crow sound.
 */
using UnityEngine;

public class RavenFeedback : StateMachineBehaviour
{
    [SerializeField]
    bool doSound;
    RavenActor raven;

    public void SetRaven(RavenActor raven)
    {
        this.raven = raven;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (raven)
        {
            raven.OnIdleEnter();
            if (doSound)
            {
                raven.DoSound();
            }
        }
    }
}
