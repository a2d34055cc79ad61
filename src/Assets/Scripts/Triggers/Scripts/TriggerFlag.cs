/*
 * When the base trigger fires after its delay, sets the configured progression flag to true
 * through SaveGameManager.
 */
using UnityEngine;

public class TriggerFlag : ATrigger
{
    public EProgressionFlags flag;
    protected override void OnStart()
    {
        
    }

    protected override void OnTrigger()
    {
        SaveGameManager.Instance.SetFlag(flag, true);
    }

    protected override void OnUpdate()
    {
        
    }
}
