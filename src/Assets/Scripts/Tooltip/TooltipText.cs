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
            res = res.Replace("{0}", 5f.ToString());
        }
        else if (type == Type.Resistance)
        {
            res = res.Replace("{0}", 15.000001f.ToString("G7"));
        }
        else if (type == Type.Swiftness)
        {
            res = string.Format(res, 2.5f.ToString(), 2.5f.ToString());
        }
        else if(type == Type.Willpower)
        {
            res = res.Replace("{0}", 10f.ToString());
        }
        return res;
    }
}
