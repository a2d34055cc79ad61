/*
 * Runs a wave-style boss fight made of the skeleton children of this object. One frame after Start
 * it hooks their health events, aims them at the player and queues them in random order.
 * TriggerStart releases the first, and each death releases NUM_SPAWN more. The boss bar shows
 * their summed health. When all have died, a save flag is set, exp is awarded and the bar is
 * cleared. If the flag for the active scene is already set, Start destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SkeletonArmyBoss : MonoBehaviour
{
	private const int NUM_SPAWN = 2;
	[SerializeField]
	private ActorInfo skeletonArmyBossInfo;
	[SerializeField]
	private bool justOnce;
	private bool triggered;
	private int killedCounter;
	public VoidEvent onTrigger;
	public VoidEvent onDefeatedAllEnemies;
	private Queue<SkeletonActor> skeletons = new Queue<SkeletonActor>();
	private int skeletonCount;
	private float totalHealth;
	private float curHealth;
	[SerializeField,Range(0f,1f)]
	private float chanceSpawnAdditional = .2f;


	private string GetDefeatedProgressString()
	{
		return "SkeletonArmyBossDefeated_" + SceneManager.GetActiveScene().name;
	}

	// Use this for initialization
	void Start()
	{
		justOnce = true;

		if (justOnce)
		{
			if (SaveGameManager.Instance.HasFlag(GetDefeatedProgressString()))
			{
				Destroy(gameObject);
				return;
			}
		}

		StartCoroutine(DelayedStart());
	}

	private IEnumerator DelayedStart()
	{
		// Waiting for the end of the frame lets the children's Start run first, so GetActor
		// returns the cached Actor.
		yield return new WaitForEndOfFrame();
		FindSkeletons();
	}

	private void SpawnNext()
	{
		if (skeletons.Count > 0)
		{
			var skeleton = skeletons.Dequeue();
			skeleton.TriggerTrigger();
			//spawn additional
			if (Random.value < chanceSpawnAdditional)
			{
				// Each release chains another with chance chanceSpawnAdditional; at .2, one extra
				// comes 20% of the time and two extra 4%.
				SpawnNext();
			}
		}
	}

	public void TriggerStart()
	{
		// Guarded so repeated triggers start the fight only once.
		if (!triggered)
		{
			triggered = true;
			UIManager.Instance.SetBossBar(skeletonArmyBossInfo.GetActorName(), 1f);
			onTrigger.Invoke();
			SpawnNext();
		}
	}

	private void FindSkeletons()
	{
		totalHealth = 0;
		var playerHealth = LevelManager.Instance.GetPlayer().GetPlayerActor().GetHealth();
		List<SkeletonActor> all = new List<SkeletonActor>();
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			var obj = gameObject.transform.GetChild(i).gameObject;
			var skel = obj.GetComponent<SkeletonActor>();
			if (skel)
			{
				var actor = skel.GetActor();
				var health = actor.GetHealth();
				var aiActor = skel.GetComponent<AIActor>();
				// The army's kills give no individual exp; the whole reward comes from OnBeaten.
				actor.EnableExp(false);
				aiActor.EnableColliderDetector(false);
				aiActor.SetClosestTarget(playerHealth.gameObject);
				health.onHealthChanged.AddListener(this.OnHealthChanged);
				health.onZeroHealth.AddListener(this.OnZeroHealth);
				totalHealth += health.CurrentHealth;

				all.Add(skel);

				skeletonCount++;
			}
		}

		Shuffle(all);

		for (int i = 0; i < all.Count; i++)
		{
			skeletons.Enqueue(all[i]);
		}

		curHealth = totalHealth;
	}

	private void OnZeroHealth(Health health, float delta, Actor source)
	{
		skeletonCount--;
		killedCounter++;
		// Each death releases up to NUM_SPAWN more queued skeletons; when the queue is empty,
		// SpawnNext does nothing.
		for (int i = 0; i < NUM_SPAWN; i++)
		{
			SpawnNext();
		}
		
		if (skeletonCount <= 0)
		{
			OnBeaten();
		}
	}

	private void OnBeaten()
	{
		UIManager.Instance.SetBossBar((Actor)null);
		onDefeatedAllEnemies.Invoke();
		if (justOnce)
		{
			SaveGameManager.Instance.SetFlag(GetDefeatedProgressString(), true);
		}
		LevelManager.Instance.GetPlayer().GetPlayerActor().AddExp(skeletonArmyBossInfo.GetExp());

		UIManager.Instance.BossDefeated();
	}

	private void OnHealthChanged(Health health, float delta, Projectile projectile, Actor source)
	{
		// Damage deltas are negative; e.g. a -30 hit against totalHealth 300 shows 270/300 = .9.
		curHealth += delta;
		UIManager.Instance.SetBossBar(curHealth/totalHealth);
	}

	void Shuffle(List<SkeletonActor> list)
	{
		// Fisher–Yates shuffle; Random.Range with ints excludes the upper bound, so k lies in
		// 0..n.
		int n = list.Count;
		while (n > 1)
		{
			n--;
			int k = Random.Range(0, n + 1);
			SkeletonActor value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}
}
