/*
 * Builds a rectangular grid of Nodes shifted by half its total size from the world origin, marks
 * each node blocked when a static collider on blockingMask overlaps it, and converts between world
 * positions and node indices. GetPath turns each request into a GridPath search and keeps it in a
 * list. Update advances every pending search once per frame and drops it once it reports a result.
 * Generate must run first, and Awake does this, because nodes stays null until then.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake runs in the editor too, so the grid is built and its gizmos can be drawn without entering
/// play mode.
/// </summary>
[ExecuteInEditMode]
public class Grid : MonoBehaviour
{
    public int NumNodesX
    {
        get { return numNodesX; }
    }

    public int NumNodesY
    {
        get { return numNodesY; }
    }

    [SerializeField]
    float nodeSize = .5f;
    [SerializeField]
    LayerMask blockingMask;
    [SerializeField]
    int numNodesX;
    [SerializeField]
    int numNodesY;
    [SerializeField]
    bool showGrid;

    float nodeRadius;
    Vector2 gridOffset;
    Node[,] nodes;
    bool generated;

    List<GridPath> calculatingPathes = new List<GridPath>();

    private void Awake()
    {
        Generate();

        calculatingPathes.Clear();
    }

    private void Update()
    {
        // Iterates backwards so that RemoveAt only shifts entries that have already been visited
        // this frame.
        for (int i_path = calculatingPathes.Count - 1; i_path >= 0; i_path--)
        {
            calculatingPathes[i_path].Update();
            if (calculatingPathes[i_path].HasFinished)
            {
                calculatingPathes.RemoveAt(i_path);
            }
        }
    }

    /// <summary>
    /// The callback never fires inside this call: Start only seeds the search, and the path is
    /// reported from a later Update.
    /// </summary>
    public void GetPath(Vector3 start, Vector3 end, UnityEngine.Events.UnityAction<List<Node>> pathCallback)
    {
        GridPath path = new GridPath(this);
        path.Start(start, end, pathCallback);
        calculatingPathes.Add(path);
    }

    private void OnDrawGizmos()
    {
        if (generated && showGrid && nodes != null)
        {
            for (int i_x = 0; i_x < nodes.GetLength(0); i_x++)
            {
                for (int i_y = 0; i_y < nodes.GetLength(1); i_y++)
                {
                    if (nodes[i_x, i_y].IsWalkable)
                    {
                        Gizmos.color = new Color(0, 1, 0, 0.25f);
                    }
                    else
                    {
                        Gizmos.color = new Color(1, 0, 0, 0.25f);
                    }

                    // The Vector2 size has no depth, so each node is drawn as a flat translucent
                    // square one nodeSize wide.
                    Gizmos.DrawCube(GetWorldPos(i_x, i_y), new Vector2(nodeSize, nodeSize));
                }
            }
        }
    }

    public Node GetNodeFromPos(float worldPosX, float worldPosY)
    {
        var id = GetNodeId(worldPosX, worldPosY);
        return GetNodeFromId(id.x, id.y);
    }

    public Node GetNodeFromPos(Vector2 worldPos)
    {
        return GetNodeFromPos(worldPos.x, worldPos.y);
    }

    public Node GetNodeFromPos(Vector3 worldPos)
    {
        return GetNodeFromPos(worldPos.x, worldPos.y);
    }

    /// <summary>
    /// Indices must lie in 0..NumNodes-1, because the array indexer throws otherwise; GetNodeId
    /// already clamps its results to that range.
    /// </summary>
    public Node GetNodeFromId(int idX, int idY)
    {
        return nodes[idX, idY];
    }

    public Node GetNodeFromId(Vector2i id)
    {
        return GetNodeFromId(id.x, id.y);
    }

    public void Generate()
    {
        // Example: numNodesX = 4 and nodeSize = 0.5 give nodeRadius 0.25 and offset.x -1, so node
        // centres sit at x = -1, -0.5, 0 and 0.5.
        nodes = new Node[numNodesX, numNodesY];
        nodeRadius = nodeSize * .5f;
        gridOffset = new Vector2(-numNodesX * nodeRadius, -numNodesY * nodeRadius);
        CheckNodeValidity();
        generated = true;
    }

    private void CheckNodeValidity()
    {
        for (int i_x = 0; i_x < numNodesX; i_x++)
        {
            for (int i_y = 0; i_y < numNodesY; i_y++)
            {
                // A zero direction and a zero distance make the cast a plain overlap test of a
                // circle of nodeRadius at the node centre.
                RaycastHit2D hit = Physics2D.CircleCast(GetWorldPos(i_x, i_y), nodeRadius, Vector2.zero, 0.0f, blockingMask);
                // A node counts as blocked only when the overlapping collider's GameObject is
                // marked static; non-static blockers leave it walkable.
                nodes[i_x, i_y] = new Node(GetWorldPos(i_x, i_y), i_x, i_y, !(hit && hit.collider.gameObject.isStatic));
            }
        }
    }

    public Vector2 GetWorldPos(int nodeIdX, int nodeIdY)
    {

        return new Vector2(nodeIdX * nodeSize + gridOffset.x, nodeIdY * nodeSize + gridOffset.y);
    }

    public Vector2i GetNodeId(float worldPosX, float worldPosY)
    {
        // Adding nodeRadius makes each cell span its centre plus or minus half a node. With the
        // example above, x = -0.76 gives 0.98, which is node 0, and x = -0.75 gives 1.0, which is
        // node 1.
        int idX = (int)((worldPosX - gridOffset.x + nodeRadius) / nodeSize);
        int idY = (int)((worldPosY - gridOffset.y + nodeRadius) / nodeSize);

        // Clamping maps any position outside the grid to the nearest edge node, so a lookup never
        // fails.
        return new Vector2i(Mathf.Clamp(idX, 0, numNodesX - 1), Mathf.Clamp(idY, 0, numNodesY - 1));
    }

    public Vector2i GetNodeId(Vector2 worldPos)
    {
        return GetNodeId(worldPos.x, worldPos.y);
    }

    public Vector2i GetNodeId(Vector3 worldPos)
    {
        return GetNodeId(worldPos.x, worldPos.y);
    }
}
