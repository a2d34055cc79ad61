/*
 * ScriptableObject holding tooltip text whose placeholders are filled from ActorAttributes
 * constants according to its Type. GetText turns each fraction into a percentage, so 0.05 shows as
 * 5; a Type of None returns the text unchanged.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "TooltipText", menuName = "Custom/TooltipText", order = 1)]
public class TooltipText : ScriptableObject
{
    public enum Type {None, Power, Swiftness, Resistance, Willpower}

    [TextArea]
    [SerializeField] private string text;
    [SerializeField] private Type type;

    public string GetText()
    {
        string res = text;
        if (type == Type.Power)
        {
            // Only the literal "{0}" is replaced, so any other braces in the text are kept as
            // written.
            res = res.Replace("{0}", (ActorAttributes.DAMAGE_INCREASE_PERCENT * 100f).ToString());
        }
        else if (type == Type.Resistance)
        {
            // The G7 format caps the number at seven significant digits.
            res = res.Replace("{0}", (ActorAttributes.HEALTH_INCREASE_PERCENT * 100f).ToString("G7"));
        }
        else if (type == Type.Swiftness)
        {
            // Swiftness fills two values, movement speed as {0} and attack speed as {1}.
            // string.Format parses every brace, so literal braces in this text must be doubled.
            res = string.Format(res, (ActorAttributes.MOVEMENT_SPEED_INCREASE_PERCENT * 100f).ToString(), (ActorAttributes.ATTACK_SPEED_INCREASE_PERCENT * 100f).ToString());
        }
        else if(type == Type.Willpower)
        {
            res = res.Replace("{0}", (ActorAttributes.MANA_INCREASE_PERCENT * 100f).ToString());
        }
        return res;
    }
}
