using UnityEngine;

/// <summary>
/// Stats class containing data about how much damage will a source inflict.
/// </summary>
[System.Serializable]
public class Damage  {

	public float bonusDamage;
	/// <summary>
	/// The minimum dmg.
	/// </summary>
	public float minDmg = 5;

	/// <summary>
	/// The max dmg.
	/// </summary>
	public float maxDmg = 10;

	/// <summary>
	/// Gets the damage of this damage instance
	/// with a random factor between min and max dmg
	/// </summary>
	/// <returns>The damage.</returns>
	public float GetDamage() {
		return GetDamage(0);
	}

	public float GetDamage(float chargeTimePercent) {
		// Out-of-range charge is clamped, so the bonus never exceeds bonusDamage.
		chargeTimePercent = Mathf.Clamp(chargeTimePercent, 0, 1);
		// Example: min 5, max 10, bonus 4 and charge 0.5 give a value from 7 to 12.
		return Random.value * (this.maxDmg - this.minDmg) + this.minDmg + chargeTimePercent * bonusDamage;
	}
}
