/*
 * Activates the attached Activatable when a collider carrying a PlayerActor enters this trigger,
 * but only if the save game holds every flag in neededFlags. With triggerOnce set, it then ignores
 * later entries and moves itself to the level's NoneLayer.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D), typeof(Activatable), typeof(Rigidbody2D))]
public class PlayerEnterEvent : MonoBehaviour
{
    [SerializeField]
    EProgressionFlags[] neededFlags;
    [SerializeField]
    bool triggerOnce = true;
    [SerializeField]
    Activatable activatable;

    bool triggered = false;
    Collider2D myCollider;

    private void Start()
    {
        if (!activatable)
        {
            activatable = GetComponent<Activatable>();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        //TriggerOnce -> dont trigger anymore
        if (triggered && triggerOnce)
        {
            return;
        }

        //Dont trigger if flags arent there
        for(int i_flag = 0;i_flag < neededFlags.Length; i_flag++)
        {
            if (!SaveGameManager.Instance.HasFlag(neededFlags[i_flag]))
            {
                return;
            }
        }

        PlayerActor player = other.GetComponent<PlayerActor>();

        if (player)
        {
            if (triggerOnce)
            {
                gameObject.layer = LevelManager.Instance.NoneLayer;
            }
            activatable.Activate();
            triggered = true;
        }
    }
}
