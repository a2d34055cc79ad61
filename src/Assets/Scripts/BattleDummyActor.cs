/*
 * A training dummy actor that faces a set direction. While shootFireballs is on and a prefab is
 * set, it spawns projectiles at its position every fireballCooldown seconds. The damage of those
 * projectiles is fixed once in Start from the player's health values.
 */
using UnityEngine;

[RequireComponent(typeof(Actor))]
public class BattleDummyActor : MonoBehaviour {

	[SerializeField]
	private Actor actor;

	[SerializeField]
	private GameObject dialogueRoot;
	[SerializeField]
	private Vector2 startLookDir;

	[SerializeField]
	private Projectile dummyProjectilePrefab;

	[SerializeField]
	private float fireballCooldown;

	private float curFireballCooldown;

	private Damage damage;

	[SerializeField]
	private bool shootFireballs;

	/// <summary>
	/// Awake finds the Actor before Start uses it.
	/// </summary>
	private void Awake() {
		if(!actor) {
			actor = GetComponent<Actor>();
		}
	}

	// Use this for initialization
	void Start () {
		actor.SetLookDir(startLookDir, true);
		PlayerActor player = LevelManager.Instance.GetPlayer();
		Health playerHealth = player.GetPlayerActor().GetHealth();
		// The damage is maxHealth / damagePercent * 0.25. For example, 100 and 0.5 give 50. Min
		// and max are set equal, so the damage never varies.
		float maxDmg = playerHealth.GetMaxHealth() / playerHealth.GetDamagePercent() * 0.25f;
		damage = new Damage();
		damage.minDmg = maxDmg;
		damage.maxDmg = maxDmg;

	}

	void Update() {
		if(shootFireballs && dummyProjectilePrefab) {
			curFireballCooldown -= Time.deltaTime;
			// curFireballCooldown starts at 0, so the first projectile spawns on the first frame
			// with shooting enabled. After that the timer is set back to the full cooldown and
			// counts down by frame time.
			if(curFireballCooldown < 0) {
				curFireballCooldown = fireballCooldown;
				GameObject obj = Instantiate(dummyProjectilePrefab.gameObject);
				obj.transform.position = gameObject.transform.position;
				Projectile projectile = obj.GetComponent<Projectile>();
				projectile.Init(actor, AttackAction.AttackMode.Instantiate, damage);
			}
		}
	}

	public void SetShootFireballs(bool val) {
		this.shootFireballs = val;
	}
	
	public GameObject GetDialogueRoot() {
		return this.dialogueRoot;
	}

	public Health GetHealth() {
		return actor.GetHealth();
	}

	public Actor GetActor() {
		return actor;
	}

}
