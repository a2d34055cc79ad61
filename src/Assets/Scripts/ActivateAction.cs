/*
 * Starts the actor's use animation on TriggerAction. When the actual trigger fires, it spawns or
 * reuses a Projectile from activatePrefab and initialises it with the source actor and no damage.
 */
using UnityEngine;

public class ActivateAction : ActorAction {

	[SerializeField]
	private AttackAction.AttackMode mode;
	[SerializeField]
	private float offset;
	[SerializeField]
	private Projectile activatePrefab;
	[SerializeField]
	private float animationDuration = 1;

	private Projectile instantiatedActivate;

	public override void TriggerAction() {
		if(this.sourceActor) {
			sourceActor.TriggerUseAnimation(animationDuration);
		}
		else {
			Debug.Log("No Actor set for AttackAction: " + this.gameObject.name);
		}
	}

	public override void OnActualTrigger(float chargeTime) {
		// In ReUse mode the first instance is kept and reactivated on later triggers. Instantiate
		// mode creates a new one each time and drops the reference to the old one.
		if(mode == AttackAction.AttackMode.Instantiate || instantiatedActivate == null) {
			GameObject obj = Instantiate(activatePrefab.gameObject);
			instantiatedActivate = obj.GetComponent<Projectile>();
		}
		instantiatedActivate.Init(this.sourceActor, mode, null);
		instantiatedActivate.gameObject.SetActive(true);
	}
	
}
