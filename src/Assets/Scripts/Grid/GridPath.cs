/*
 * Runs an incremental A* search over a Grid, ten node expansions per Update call, so a long search
 * can spread over several frames. Start clears all state and seeds the open list. Calculate
 * repeatedly takes the open node with the lowest total cost, closes it and relaxes its walkable
 * neighbours. When the target node is closed, OnPathFound follows the parent links into finalPath
 * and invokes the callback. calculatedNeighbours gives each Node a single NodeInfo, so open and
 * closed checks always see the same object for a node.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class GridPath
{

    /// <summary>
    /// gCost is the path cost from the search origin, hCost is the straight-line estimate to the
    /// target, and parent links back along the cheapest route found so far.
    /// </summary>
    private class NodeInfo
    {
        public NodeInfo parent;

        public Node node;
        public float gCost;
        public float hCost;

        public float fCost
        {
            get { return gCost + hCost; }
        }

        public NodeInfo(Node node)
        {
            this.node = node;
        }

        public NodeInfo(Node node, float gCost, float hCost)
        {
            this.node = node;
            this.gCost = gCost;
            this.hCost = hCost;
        }
    }

    Node endNode;
    Node startNode;

    Grid grid;

    //Nodes
    List<NodeInfo> openSet;
    HashSet<NodeInfo> closedSet;
    Dictionary<Node, NodeInfo> calculatedNeighbours;
    UnityAction<List<Node>> onPathFound;

    List<Node> finalPath = new List<Node>();

    public GridPath(Grid grid)
    {
        this.grid = grid;
        openSet = new List<NodeInfo>();
        closedSet = new HashSet<NodeInfo>();
        finalPath = new List<Node>();
        calculatedNeighbours = new Dictionary<Node, NodeInfo>();
    }

    /// <summary>
    /// finalPath fills only in OnPathFound, which adds at least the target node, so a request whose
    /// start and end share a node finishes after the first expansion.
    /// </summary>
    public bool HasFinished
    {
        get { return finalPath.Count > 0; }
    }

    public void Start(Vector3 start, Vector3 end, UnityAction<List<Node>> onPathFound)
    {
        this.onPathFound = onPathFound;
        openSet.Clear();
        closedSet.Clear();
        calculatedNeighbours.Clear();
        finalPath.Clear();

        // The search runs from the end position towards the start position, so walking parents
        // from the reached node lists nodes in order from start to end.
        endNode = grid.GetNodeFromPos(start);
        startNode = grid.GetNodeFromPos(end);

        NodeInfo startNodeInfo = new NodeInfo(startNode, 0, GetDistance(startNode, endNode));
        calculatedNeighbours.Add(startNode, startNodeInfo);
        openSet.Add(startNodeInfo);
    }

    public void Update()
    {
        Calculate(10);
    }

    private void Calculate(int steps)
    {
        for (int step = 0; step < steps; step++)
        {
            if (openSet.Count == 0)
            {
                return;
            }

            NodeInfo bestNode = PopBestNode();
            closedSet.Add(bestNode);

            // This happens once per search: the target is now in the closed set, so it is never
            // relaxed or popped again.
            if (bestNode.node == endNode)
            {
                OnPathFound(bestNode);
            }

            List<NodeInfo> neighbours = GetNeighbours(bestNode);

            for (int i_n = 0; i_n < neighbours.Count; i_n++)
            {
                NodeInfo neighbour = neighbours[i_n];
                if (closedSet.Contains(neighbour))
                {
                    continue;
                }

                bool neighbourInOpenList = OpenContains(neighbour);
                float costToNeighbour = bestNode.gCost + GetDistance(bestNode.node, neighbour.node);
                // A neighbour's costs and parent are rewritten when it is first reached, or when
                // the route through bestNode is cheaper than the one it had.
                if (!neighbourInOpenList || costToNeighbour < neighbour.gCost)
                {
                    neighbour.gCost = costToNeighbour;
                    neighbour.hCost = GetDistance(neighbour.node, endNode);
                    neighbour.parent = bestNode;
                    if (!neighbourInOpenList)
                    {
                        openSet.Add(neighbour);
                    }
                        
                }
            }
        }
    }

    private void OnPathFound(NodeInfo targetNodeInfo)
    {
        NodeInfo cur = targetNodeInfo;
        while (cur != null)
        {
            finalPath.Add(cur.node);
            cur = cur.parent;
        }
        onPathFound(finalPath);
    }

    /// <summary>
    /// Euclidean distance in node units. Example: from (0,0) to (3,4) gives 5, and one diagonal
    /// step costs about 1.414 against 1 for a straight step.
    /// </summary>
    private float GetDistance(Node from, Node to)
    {
        Vector2i distanceNodes = from.Id - to.Id;
        distanceNodes.x = Mathf.Abs(distanceNodes.x);
        distanceNodes.y = Mathf.Abs(distanceNodes.y);
        return Mathf.Sqrt(distanceNodes.x * distanceNodes.x + distanceNodes.y * distanceNodes.y);
    }

    private NodeInfo PopBestNode()
    {
        float minFCost = float.PositiveInfinity;
        int bestNodeIndex = -1;
        for (int i = 0; i < openSet.Count; i++)
        {
            // The strict comparison means that among equal fCosts the node earliest in the list
            // wins.
            if (openSet[i].fCost < minFCost)
            {
                minFCost = openSet[i].fCost;
                bestNodeIndex = i;
            }
        }

        if (bestNodeIndex == -1)
        {
            return null;
        }

        NodeInfo bestNode = openSet[bestNodeIndex];
        openSet.RemoveAt(bestNodeIndex);

        return bestNode;
    }

    private List<NodeInfo> GetNeighbours(NodeInfo parent)
    {
        List<NodeInfo> neighbours = new List<NodeInfo>();

        // The ranges are clamped to the grid, so a node at (0,5) scans only x 0..1, and a corner
        // node yields at most three neighbours.
        int minIdX = Mathf.Clamp(parent.node.IdX - 1, 0, grid.NumNodesX - 1);
        int maxIdX = Mathf.Clamp(parent.node.IdX + 1, 0, grid.NumNodesX - 1);
        int minIdY = Mathf.Clamp(parent.node.IdY - 1, 0, grid.NumNodesY - 1);
        int maxIdY = Mathf.Clamp(parent.node.IdY + 1, 0, grid.NumNodesY - 1);

        for (int x = minIdX; x <= maxIdX; x++)
        {
            for (int y = minIdY; y <= maxIdY; y++)
            {
                if (x == parent.node.IdX && y == parent.node.IdY)
                {
                    continue;
                }

                Node calcNode = grid.GetNodeFromId(x, y);
                if (!calcNode.IsWalkable)
                {
                    continue;
                }

                // An existing NodeInfo is returned instead of a new one, which keeps the costs,
                // the parent and the closed-set identity of that node.
                if (calculatedNeighbours.ContainsKey(calcNode))
                {
                    neighbours.Add(calculatedNeighbours[calcNode]);
                }
                else
                {
                    NodeInfo newInfo = new NodeInfo(calcNode);
                    calculatedNeighbours.Add(calcNode, newInfo);
                    neighbours.Add(newInfo);
                }
            }
        }

        return neighbours;
    }

    /// <summary>
    /// A linear scan comparing Node references, so its cost grows with the size of the open list.
    /// </summary>
    private bool OpenContains(NodeInfo info)
    {
        for (int i = 0; i < openSet.Count; i++)
        {
            if (openSet[i].node == info.node)
            {
                return true;
            }
        }

        return false;
    }
}
