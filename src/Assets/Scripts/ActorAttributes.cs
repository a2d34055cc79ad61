/*
 * Holds four integer stats and derives gameplay multipliers from them; the level is their sum.
 * Each multiplier is linear, 1 plus stat times a fixed percent, except attack speed, which
 * subtracts so that attack phases get shorter. The class is serializable, so Unity stores it
 * inline on the owning component or asset.
 */
using UnityEngine;

[System.Serializable]
public class ActorAttributes
{
    /// <summary>
    /// Example: willpower 3 gives mana × 1.3, and power 4 gives damage × 1.2.
    /// </summary>
    public const float MANA_INCREASE_PERCENT = 0.1f;
    public const float DAMAGE_INCREASE_PERCENT  = 0.05f;
    public const float HEALTH_INCREASE_PERCENT = 0.15f;
    public const float MOVEMENT_SPEED_INCREASE_PERCENT = 0.025f;
    public const float ATTACK_SPEED_INCREASE_PERCENT = 0.025f;

    [SerializeField]
    private int power;
    [SerializeField]
    private int swiftness;
    [SerializeField]
    private int resistance;
    [SerializeField]
    private int willpower;

    public ActorAttributes() : this(0,0,0,0)
    {
        
    }

    public ActorAttributes(int power, int swiftness, int resistance, int willpower)
    {
        this.power = power;
        this.swiftness = swiftness;
        this.resistance = resistance;
        this.willpower = willpower;
    }

    /// <summary>
    /// Copies the four values into a new object, so changes to one do not affect the other.
    /// </summary>
    public ActorAttributes(ActorAttributes copy) : this(copy.power, copy.swiftness, copy.resistance, copy.willpower)
    {
        
    }

    public int GetLevel()
    {
        return GetLevel(this);
    }

    public override string ToString()
    {
        return ("Power: " + power + ", Swiftness: " + swiftness + ", Resistance: " + resistance + ", Willpower: " + willpower);
    }

    public void SetPower(int value)
    { 
        power = value;
    }
    public int GetPower()
    {
        return power;
    }

    public void SetSwiftness(int value)
    {
        swiftness = value;
    }

    public int GetSwiftness()
    {
        return swiftness;
    }

    public void SetResistance(int value)
    {
        resistance = value;
    }

    public int GetResistance()
    {
        return resistance;
    }
    public void SetWillpower(int value)
    {
        willpower = value;
    }
    
    public int GetWillpower()
    {
        return willpower;
    }

    /// <summary>
    /// The parameter order differs from the fields' order, which does not change the sum.
    /// </summary>
    public static int GetLevel(int power, int resistance, int swiftness, int willpower)
    {
        return power + resistance + swiftness + willpower;
    }

    public static int GetLevel(ActorAttributes attributes)
    {
        return GetLevel(attributes.power, attributes.resistance, attributes.swiftness, attributes.willpower);
    }

    public static float GetDamageIncrease(int power)
    {
        return 1.0f + power * ActorAttributes.DAMAGE_INCREASE_PERCENT;
    }

    public static float GetMovementSpeedIncrease(int swiftness)
    {
        // Example: swiftness 8 gives 1.2.
        return 1.0f + swiftness * MOVEMENT_SPEED_INCREASE_PERCENT;
    }
    public static float GetAttackSpeedIncrease(int swiftness)
    {
        // Example: swiftness 10 gives 0.75. The value reaches 0 at swiftness 40 and goes negative
        // above that.
        return 1.0f - swiftness * ATTACK_SPEED_INCREASE_PERCENT;
    }

    public static float GetHealthIncrease(int resistance)
    {
        // Example: resistance 2 gives 1.3.
        return 1.0f + resistance * HEALTH_INCREASE_PERCENT;
    }

    public static float GetManaIncrease(int willpower)
    {
        // Example: willpower 5 gives 1.5, so a base mana of 100 becomes 150.
        return 1.0f + willpower * ActorAttributes.MANA_INCREASE_PERCENT;
    }
    public float GetDamageIncrease()
    {
        return GetDamageIncrease(power);
    }

    public float GetHealthIncrease()
    {
        return GetHealthIncrease(resistance);
    }

    public float GetMovementIncrease()
    {
        return GetMovementSpeedIncrease(swiftness);
    }

    public float GetManaIncrease()
    {
        return GetManaIncrease(willpower);
    }

    public float GetAttackSpeedIncrease()
    {
        return GetAttackSpeedIncrease(swiftness);
    }
}
