using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the sorting order of its SpriteRenderers in step with the y of a pivot: lower y draws in front.
/// </summary>
public class ZOrderDynamic : MonoBehaviour
{
    private const float ORDERS_PER_UNIT = 100f;

    [SerializeField]
    private GameObject pivot;

    private List<SpriteRenderer> sprites;
    private List<int> baseOrders = new List<int>();

    public void SetPivot(GameObject pivot)
    {
        this.pivot = pivot;
    }

    private void Start()
    {
        if (!pivot)
        {
            pivot = gameObject;
        }
        sprites = HelpUtil.GetAllComponents<SpriteRenderer>(gameObject);
        for (int i = 0; i < sprites.Count; i++)
        {
            baseOrders.Add(sprites[i].sortingOrder);
        }
    }

    private void Update()
    {
        int order = -(int)(pivot.transform.position.y * ORDERS_PER_UNIT);
        for (int i = 0; i < sprites.Count; i++)
        {
            sprites[i].sortingOrder = baseOrders[i] + order;
        }
    }
}
