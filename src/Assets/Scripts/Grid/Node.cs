/*
 * One grid cell: its world position, its (x, y) index in the grid array and whether it is
 * walkable, all fixed once in the constructor.
 */
using UnityEngine;

public class Node
{
    Vector3 worldPos;
    Vector2i nodeId;
    bool isWalkable;

    public bool IsWalkable
    {
        get { return isWalkable; }
    }

    public Vector2i Id
    {
        get { return nodeId; }
    }

    public Vector3 WorldPos
    {
        get { return worldPos; }
    }

    public int IdX
    {
        get { return nodeId.x; }
    }

    public int IdY
    {
        get { return nodeId.y; }
    }

    public Node(Vector3 worldPos, int idX, int idY, bool isWalkable)
    {
        nodeId = new Vector2i(idX, idY);
        this.isWalkable = isWalkable;
        this.worldPos = worldPos;
    }
}
