using System.Collections;
using UnityEngine;

/// <summary>
/// A void portal of the Necro boss: it appears, deals damage through its Projectile while open,
/// disappears the same way and then destroys itself.
/// </summary>
public class VoidPortal : MonoBehaviour
{
	[SerializeField]
	private Projectile projectile;
	[SerializeField]
	private DamageSource damageSource;
	[SerializeField]
	private SpriteRenderer visual;
	[SerializeField]
	private float appearTime = 1f;
	[SerializeField]
	private float openTime = 1f;
	[SerializeField]
	private float disappearTime = 0.5f;

	private float appearDisappearSpeedIncrease = 1f;

	public Projectile GetProjectile()
	{
		return projectile;
	}

	public void SetAppearDisappearSpeedIncrease(float speedIncrease)
	{
		appearDisappearSpeedIncrease = speedIncrease;
	}

	public void StartVoidPortal()
	{
		StartCoroutine(PortalRoutine());
	}

	private IEnumerator PortalRoutine()
	{
		// Damage is dealt only between the end of the fade-in and the start of the fade-out.
		damageSource.SetEnabled(false);
		// The speed factor divides the durations: with factor 1.75, a 1 s fade-in takes about 0.57
		// s. The factor must not be zero.
		float duration = appearTime / appearDisappearSpeedIncrease;
		for (float time = 0f; time < duration; time += Time.deltaTime)
		{
			SetAlpha(time / duration);
			yield return null;
		}
		SetAlpha(1f);
		damageSource.SetEnabled(true);
		yield return new WaitForSeconds(openTime);
		damageSource.SetEnabled(false);
		duration = disappearTime / appearDisappearSpeedIncrease;
		// Alpha runs from 1 down toward 0 and the object is then destroyed.
		for (float time = duration; time > 0f; time -= Time.deltaTime)
		{
			SetAlpha(time / duration);
			yield return null;
		}
		Destroy(gameObject);
	}

	private void SetAlpha(float alpha)
	{
		Color color = visual.color;
		color.a = alpha;
		visual.color = color;
	}
}
