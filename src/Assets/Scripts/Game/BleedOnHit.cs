/*
 * Spawns a blood splatter at this object's position whenever its Health reports a negative change,
 * meaning damage; healing spawns nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Health))]
public class BleedOnHit : MonoBehaviour
{
	private Health health;

	// Use this for initialization
	void Start()
	{
		health = GetComponent<Health>();
		health.onHealthChanged.AddListener(this.OnHit);
	}

	private void OnHit(Health health, float dmg, Projectile projectile, Actor source)
	{
		if (dmg < 0)
		{
			BloodSplatter.Create(health.transform.position);
		}
	}
}
