/*
 * Animator state behaviour that, once given its Gate, reports the Gate.State set for its animator
 * state each time that state is entered.
 */
using UnityEngine;

public class GateBehavior : StateMachineBehaviour
{
    private Gate gate;

    public  Gate.State state;

    public void SetGate(Gate gate)
    {
        this.gate = gate;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (gate)
        {
            gate.OnStateEnter(state);
        }
    }
}
