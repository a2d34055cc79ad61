/*
 * Short-lived blood effect drawn from static pools, one pool per prefab index. Create picks a
 * random index, reuses a pooled instance of that index or instantiates a new one, then places and
 * shows it. Each instance counts its lifetime down and leaves one unpooled decal partway through.
 * It then deactivates itself, which sends it back to the queue of its index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BloodSplatter : MonoBehaviour
{
	[SerializeField]
	private float lifeTime = .5f;
	[SerializeField]
	private float randomRadius = .5f;
	[SerializeField]
	private float decalSpawnTimeNormalized = .75f;

	private static bool poolsCreated = false;
	private static int numSplatterEffects;
	private static Queue<BloodSplatter>[] effectPool = null;

	public static void Create(Vector3 pos)
	{
		// Pools are built lazily on the first call, sized by the level's splatter prefab count.
		if (!poolsCreated)
		{
			poolsCreated = true;
			numSplatterEffects = LevelManager.Instance.GetNumBloodSplatters();
			effectPool = new Queue<BloodSplatter>[numSplatterEffects];
			for (int i = 0; i < numSplatterEffects; i++)
			{
				effectPool[i] = new Queue<BloodSplatter>();
			}
		}

		BloodSplatter splatter = null;
		int randIndex = Random.Range(0, numSplatterEffects);
		if (effectPool[randIndex].Count > 0)
		{
			splatter = effectPool[randIndex].Dequeue();
		}

		if (!splatter)
		{
			GameObject spl = GameObject.Instantiate(LevelManager.Instance.GetBloodSplatterPrefab(randIndex).gameObject);
			splatter = spl.GetComponent<BloodSplatter>();
		}

		// Stored so OnDisable returns the instance to the queue it came from.
		splatter.randIndex = randIndex;

		splatter.gameObject.transform.position = pos + HelpUtil.ToVec3(Random.insideUnitCircle*splatter.randomRadius);
		float randAngle = Random.value*360;
		splatter.gameObject.transform.Rotate(new Vector3(0, 0, randAngle));
		splatter.gameObject.SetActive(true);
	}

	void OnEnable()
	{
		// Reused instances only get OnEnable, so this resets the lifetime and the decal flag on
		// every reuse.
		Start();
	}

	void OnDisable()
	{
		effectPool[randIndex].Enqueue(this);
	}

	private float curLifeTime;
	private int randIndex;

	private bool spawnedDecal;

	void Start()
	{
		curLifeTime = lifeTime;
		spawnedDecal = false;
	}

	void Update()
	{
		curLifeTime -= Time.deltaTime;

		float normalized = curLifeTime/lifeTime;
		if (!spawnedDecal)
		{
			// With lifeTime .5 and threshold .75, the decal appears once curLifeTime drops below
			// .375, that is after .125 s.
			if (normalized < decalSpawnTimeNormalized)
			{
				SpawnDecal();
			}
		}

		if (curLifeTime <= 0f)
		{
			gameObject.SetActive(false);
		}
	}

	private void SpawnDecal()
	{
		spawnedDecal = true;
		var decalPrefab = LevelManager.Instance.GetBloodDecalPrefab(Random.Range(0, LevelManager.Instance.GetNumBloodDecals()));
		var decal = Instantiate(decalPrefab);
		decal.gameObject.transform.position = gameObject.transform.position + HelpUtil.ToVec3(Random.insideUnitCircle*randomRadius);
	}
}
