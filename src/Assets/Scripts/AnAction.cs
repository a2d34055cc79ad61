/*
 * Base for anything that offers a parameterless TriggerAction for subclasses to implement.
 */
using UnityEngine;

public abstract class AnAction : MonoBehaviour {
    
    public abstract void TriggerAction();
}
