using UnityEngine;

/**
 * An abstract class, which triggers if the activatable is activated 
 */
[RequireComponent(typeof(Activatable))]
public abstract class ATrigger : MonoBehaviour
{
    [SerializeField] protected Activatable activatable;
    /// <summary>
    /// A negative value means no trigger is pending; zero or more is the time left before
    /// OnTrigger.
    /// </summary>
    protected float curTime = -1;
    [SerializeField] protected float delay = 0.25f;
    // Start is called before the first frame update
    void Start()
    {
        if (!activatable)
        {
            activatable = GetComponent<Activatable>();
        }
        activatable.onActivation.AddListener(Trigger);
        OnStart();
    }

    // Update is called once per frame
    void Update()
    {
        // OnTrigger fires once, on the frame the countdown goes below zero. E.g. a delay of 0.25
        // with 0.1 s frames fires on the third frame.
        if(curTime >= 0)
        {
            curTime -= Time.deltaTime;
            if(curTime < 0)
            {
                OnTrigger();
            }
        }
        OnUpdate();
    }

    private void Trigger()
    {
        // Activating again during the delay restarts the countdown, so OnTrigger still fires only
        // once.
        curTime = delay;    
    }

    protected abstract void OnStart();
    protected abstract void OnUpdate();
    protected abstract void OnTrigger();
}
