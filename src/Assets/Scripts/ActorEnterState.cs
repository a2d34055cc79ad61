/*
 * An animator state behaviour that reports its state to the assigned Actor as the configured
 * State. It can report on entering, on each update, or both, as chosen by mode. Nothing is
 * reported while no Actor is assigned.
 */
using UnityEngine;

public class ActorEnterState : StateMachineBehaviour {

	public enum Mode {
		Enter, Update, EnterAndUpdate
    }
	public Mode mode;
	public Actor.State state;
	public Actor actor;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if(actor) {
			if(mode == Mode.Enter || mode == Mode.EnterAndUpdate) {
				actor.StateEntered(state);
			}
		}
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if(actor) {
			if(mode == Mode.Update || mode == Mode.EnterAndUpdate) {
				// normalizedTime is the state's progress, where 1 means one completed loop.
				actor.StateUpdate(state, stateInfo.normalizedTime);
			}
		}
	}
}
