/*
 * After the base trigger's delay, sets the target GameObject's active state to the configured
 * value, and returns early if it already matches.
 */
using UnityEngine;

public class TriggerActive : ATrigger
{
    [SerializeField] bool active;
    [SerializeField] GameObject target;

    protected override void OnStart()
    {
       
    }

    protected override void OnTrigger()
    {
        if (target.activeSelf == active)
        {
            return;
        }
        target.SetActive(active);
    }

    protected override void OnUpdate()
    {
       
    }
}
