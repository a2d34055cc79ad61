/*
 * Keeps an effect hidden at start and shows it whenever the actor raises its mana-hit event.
 */
using UnityEngine;

public class ManaHitRestore : MonoBehaviour
{
    [SerializeField] private Actor actor;
    [SerializeField] private GameObject effectRoot;

    void Start()
    {            
        actor.onManaHitChanged.AddListener(OnManaChanged);
        if(effectRoot.activeSelf)
        {
            effectRoot.SetActive(false);
        }
    }

    private void OnManaChanged()
    {
        effectRoot.SetActive(true);
    }
}
