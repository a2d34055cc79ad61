/*
 * Asks the Actor to play start, charge and release attack animations. When the attack actually
 * fires, it spawns or reuses a Projectile and passes it the damage, the charge fraction and a
 * random mana-recharge share. It also pushes the actor along its look direction with a
 * charge-dependent impulse. SetStartPos overrides where the next projectile appears, for one
 * trigger only.
 */
using UnityEngine;
using UnityEngine.Events;

public class AttackAction : ActorAction {

	public enum AttackMode {
		Instantiate, ReUse
    }

	[Header("Animation")]
	[SerializeField]
	private int attackId;
	[SerializeField]
	private float startAnimationTime = 1;
	[SerializeField]
	private float chargeAnimationTime = 1;
	[SerializeField]
	private float releaseAnimationTime = 1;

	[SerializeField]
	private AttackAction.AttackMode mode;
	[Header("Combat")]
	[SerializeField]
	private Damage damage;
	[SerializeField]
	private float minChargeDistance;
	[SerializeField]
	private float maxChargeDistance = 0.25f;

	// The minimum regenerated Mana in percent based of full Mana
	[SerializeField]
	[Range(0,1)]
	private float minManaRecharge;
	// The maximum regenerated Mana in percent based of full Mana
	[SerializeField]
	[Range(0,1)]
	private float maxManaRecharge;


	[SerializeField]
	private Projectile spawnPrefab;
	[SerializeField]
	private MySound triggerSound;

	private Projectile lastSpawn;

	private Vector3 startPos;
	private bool useStartPos;

	public void SetStartPos(Vector3 pos) {
		this.useStartPos = true;
		this.startPos = pos;
    }

	public override void TriggerAction() {
		if(this.sourceActor) {
			sourceActor.StartAttack(this.startAnimationTime, this.chargeAnimationTime, releaseAnimationTime, attackId);
		}
		else {
			Debug.Log("No Actor set for AttackAction: " + this.gameObject.name);
		}
	}

	public override void OnActualTrigger(float chargeTime) {
		// Without a spawn prefab the trigger has no effect at all: no push and no sound.
		if(this.spawnPrefab) {
			if(mode == AttackAction.AttackMode.Instantiate || lastSpawn == null) {
				GameObject obj = Instantiate(spawnPrefab.gameObject);
				lastSpawn = obj.GetComponent<Projectile>();
			}
			lastSpawn.Init(this.sourceActor, this.mode, this.damage);
			// The charge fraction is chargeTime / maxChargeTime clamped to [0,1]. For example, 0.5
			// s of a 1 s maximum gives 0.5, and 2 s gives 1.
			float percentCharged = Mathf.Clamp(chargeTime / maxChargeTime, 0, 1);
			lastSpawn.SetChargeTimePercent(percentCharged);
			// The share is uniform between the two bounds. With 0.1 and 0.3 and a roll of 0.5, the
			// result is 0.2.
			float manaRegeneratedPercent = minManaRecharge + (Random.value) * (maxManaRecharge - minManaRecharge);
			lastSpawn.SetManaRecharge(manaRegeneratedPercent);
			lastSpawn.gameObject.SetActive(true);

			// The two distances are blended linearly by charge. With 0 and 0.25 at half charge,
			// the impulse scale is 0.125.
			float actualForceScale = (1-percentCharged) * minChargeDistance + percentCharged * maxChargeDistance;
			sourceActor.GetRigidBody().AddForce(sourceActor.GetLookDirection() * actualForceScale, ForceMode2D.Impulse);

			if(triggerSound) {
				triggerSound.Play();
			}

			// This runs after activation and the flag is cleared, so the override applies to this
			// trigger only.
			if(this.useStartPos) {
				lastSpawn.gameObject.transform.position = this.startPos;
				this.useStartPos = false;
			}
		}
	}

}
