/*
 * A dodge that pushes the actor along its move direction, or opposite its look direction when
 * standing still. It locks movement and facing during the dodge. Update counts the cooldown down.
 * Once the configured share of it has passed, Update unlocks movement and facing and, if makesInvi
 * is set, re-enables the health collider. CanBeTriggered refuses until the cooldown is over.
 */
using UnityEngine;

public class DodgeAction : ActorAction {
    
	[SerializeField]
	private float cooldown;
	[SerializeField]
	private float force = 0.5f;
	
	[SerializeField]
	private MySound useSound;

	private float curCooldown;

	private bool reseted;

	[SerializeField]
	private bool makesInvi;

	// percent of cooldown time after which the movement will be unblocked
	[SerializeField]
	[Range(0,1)] 
	private float blockMovementPercent = 0.5f;

	[SerializeField]
	private float dodgeAnimationTime = 0.5f;

	private void Update() {
		if(curCooldown > 0) {
			curCooldown -= Time.deltaTime;
			// This is the elapsed share of the cooldown. With a cooldown of 1 and
			// blockMovementPercent of 0.5, control returns after 0.5 s.
			float timePercent = 1 - (curCooldown / cooldown);

			if(!reseted && timePercent > blockMovementPercent) {
				this.sourceActor.UnBlockMovement();
				this.sourceActor.UnBlockLookDir();
				if(makesInvi) {
					this.sourceActor.GetHealth().EnableHealthCollider(true);
				}
				// reseted makes the unlock run only once per dodge; OnActualTrigger clears it
				// again.
				reseted = true;
			}
		}
	}

	public override void TriggerAction() {

	}
	public override void OnActualTrigger(float chargeTime) {

		Vector2 dodgeDir = sourceActor.GetMoveDirection();
		if(dodgeDir.x == 0 && dodgeDir.y == 0) {
			dodgeDir = -sourceActor.GetLookDirection();
		}
		
		sourceActor.BlockMovement();
		sourceActor.GetRigidBody().AddForce(dodgeDir * force, ForceMode2D.Impulse);

		sourceActor.SetLookDir(dodgeDir, false);
		sourceActor.BlockLookDir();

		sourceActor.TheAnimator.TriggerDodge(dodgeAnimationTime);

		this.reseted = false;
		this.curCooldown = cooldown;

		if(makesInvi) {
			this.sourceActor.GetHealth().EnableHealthCollider(false);
        }
		if(useSound) {
			useSound.Play();
        }

	}

	public override bool CanBeTriggered() {
		return curCooldown <= 0;
    }
}
