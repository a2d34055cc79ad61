/*
 * Base for actions an Actor performs. It holds the charge, mana and trigger-percent settings and
 * the acting Actor. TryAction hands the action to that Actor, which decides whether to run it.
 * Subclasses define the start in TriggerAction and the moment the effect happens in
 * OnActualTrigger, which receives the charged time.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ActorAction : AnAction {

	[SerializeField]
	protected float maxChargeTime = 1;
	[SerializeField]
	private float manaCost;
	// what percentage of a charge needs to be reached to trigger an action
	[SerializeField]
	protected float percentTrigger;

	[SerializeField]
	protected Actor sourceActor;

	public abstract override void TriggerAction();

	public abstract void OnActualTrigger(float chargeTime);

	public float PercentTrigger {
		get {
			return percentTrigger;
		}
	}

	public float MaxChargeTime {
		get {
			return maxChargeTime;
		}
		set {
			this.maxChargeTime = value;
		}
	}

	public float GetManaCost() {
		return this.manaCost;
	}

	public void SetActor(Actor actor) {
		this.sourceActor = actor;
	}

	public bool TryAction() {
		if(!sourceActor) {
			Debug.Log("No Actor set!");
			return false;
		}
		return sourceActor.TryAction(this);
	}

	/// <summary>
	/// Subclasses override this to refuse triggering, for example during a cooldown.
	/// </summary>
	public virtual bool CanBeTriggered() {
		return true;
	}
}
