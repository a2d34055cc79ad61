using UnityEngine;


[RequireComponent(typeof(TrailRenderer))]
public class TrailRendererLayer : MonoBehaviour
{
    [SerializeField] private string layerName;
    // Start is called before the first frame update
    void Start()
    {
        TrailRenderer tr = GetComponent<TrailRenderer>();
        // Applied once in Start; changing layerName later has no effect.
        tr.sortingLayerName = layerName;
    }
}
