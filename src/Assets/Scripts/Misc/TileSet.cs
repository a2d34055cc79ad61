/*
 * Describes tile sets for a grid tool. ObjectSetInfo maps an 8-bit neighbour mask to one of its
 * tiles, using a 16-entry table for four-neighbour sets, a 47-entry table for eight-neighbour
 * sets, or a random pick for plain object sets. An ObjectSetElement can carry alternatives that
 * replace it at random when useAlternatives is on. RandomMode can rotate, scale and mirror a
 * placed object at random.
 */
using UnityEngine;

public class ObjectSetElement : MonoBehaviour
{
    [System.Flags]
    public enum TileNeighbour
    {
        None = 0,
        Up = 1,         //00000001
        UpLeft = 2,     //00000010
        Left = 4,       //00000100
        Leftdown = 8,   //00001000
        Down = 16,      //00010000
        DownRight = 32, //00100000
        Right = 64,     //01000000
        RightUp = 128   //10000000
    }

    public ObjectSetInfo tileset;
    public Vector2i objectId;
    public bool locked;
    public ObjectSetElement[] alternatives;
}


[CreateAssetMenu(fileName = "TileSetInfo", menuName = "Custom/TileSetInfo", order = 1)]
public class ObjectSetInfo : ScriptableObject
{
    /// <summary>
    /// Each tile type's value equals the number of tiles the set must hold, and OnValidate compares
    /// it with tiles.Length.
    /// </summary>
    public enum ObjectSetType { Object = 0, Tile_Bit4 = 16, Tile_Bit8 = 47 }

    public ObjectSetType type;

    [HideInInspector]
    public bool useAlternatives = false;
    public bool useRandomMode = false;
    public RandomMode randomMode;

    [System.Serializable]
    public class RandomMode
    {
        [Range(0f, 1f)]
        public float chanceMirrorX;
        [Range(0f, 1f)]
        public float chanceMirrorY;

        public float minRotation;
        public float maxRotation;

        public float minScaleX = 1f;
        public float maxScaleX = 1f;

        public float minScaleY = 1f;
        public float maxScaleY = 1f;

        public void Randomize(GameObject obj)
        {
            // Each value is uniform within its range; for example, minScaleX 0.8, maxScaleX 1.2
            // and a random value of 0.5 give 1.0.
            float randomScaleX = Random.value * (maxScaleX - minScaleX) + minScaleX;
            float randomScaleY = Random.value * (maxScaleY - minScaleY) + minScaleY;
            float randomRotation = Random.value * (maxRotation - minRotation) + minRotation;

            // Mirroring negates the scale, so chanceMirrorX 0.25 flips about one object in four on
            // X.
            float scaleX = Random.value < chanceMirrorX ? -randomScaleX : randomScaleX;
            float scaleY = Random.value < chanceMirrorY ? -randomScaleY : randomScaleY;
            obj.transform.localRotation = Quaternion.Euler(0f, 0f, randomRotation);
            obj.transform.localScale = new Vector3(scaleX, scaleY, obj.transform.localScale.z);
        }
    }

    public ObjectSetElement[] tiles;

    //For bitmasking (GRID TOOL)
    private const int B0 = 0;
    private const int B1 = 1;
    private const int B2 = 2;
    private const int B3 = 4;
    private const int B4 = 8;
    private const int B5 = 16;
    private const int B6 = 32;
    private const int B7 = 64;
    private const int B8 = 128;

    //(from up)
    private static int[] TILE_ID_TO_BITS_4 = new int[]
    {
        B5,         B5 + B7,        B3 + B5 + B7,       B3 + B5,
        B1 + B5,    B1 + B5 + B7,   B1 + B3 + B5 + B7,  B1 + B3 + B5,
        B1,         B1 + B7,        B1 + B3 + B7,       B1 + B3,
        B0,         B7,             B3 + B7,            B3,
    };

    //0  1  2  3  4  5  6  
    // 7  8  9 10 11 12 13 
    //14 15 16 17 18 19 20 21
    //   22 23 24 25 26 27
    //28 29 30 31 32 33 34 35
    //   36 37 38 39 40 41
    //42 43 44 45 46

    //(from up)
    private static int[] TILE_ID_TO_BITS_8 = new int[]
    {
        B5,                 B5+B6+B7,               B3+B4+B5+B6+B7,         B3+B4+B5,               B5+B7,                  B3+B5+B7,               B3+B5,                  B1+B2+B3+B4+B5+B7+B8,
        B1+B2+B3+B5+B7+B8,  B1+B2+B3+B5+B6+B7+B8,   B1+B5,                  B1+B5+B6+B7+B8,         B1+B2+B3+B4+B5+B6+B7+B8, B1+B2+B3+B4+B5,        B1+B5+B7,               B0,
        B1+B3+B5,           B1+B2+B3+B4+B5+B7,      B1+B3+B5+B7,            B1+B3+B5+B6+B7+B8,      B1,                     B1+B7+B8,               B1+B2+B3+B7+B8,         B1+B2+B3,
        B1+B7,              B1+B3+B7,               B1+B3,                  B1+B2+B3+B4+B5+B6+B7,   B1+B3+B4+B5+B6+B7,      B1+B3+B4+B5+B6+B7+B8,   B3+B4+B5+B7,            B1+B2+B3+B5,
        B1+B5+B7+B8,        B3+B5+B6+B7,            B1+B2+B3+B5+B7,         B1+B3+B5+B7+B8,         B1+B2+B3+B5+B6+B7,      B7,                     B3+B7,                  B3,
        B1+B5+B6+B7,        B1+B3+B7+B8,            B1+B2+B3+B7,            B1+B3+B4+B5,            B1+B3+B4+B5+B7,         B1+B3+B5+B6+B7,         B1+B3+B4+B5+B7+B8
    };

    private void OnValidate()
    {
        if (type == ObjectSetType.Object)
        {
            return;
        }

        // This only logs an error; a set with the wrong count is still kept.
        if (tiles.Length != (int)type)
        {
            Debug.LogError("TileSet Type doesnt fit the supplied tiles! Expected: " + (int)type + " tiles!");
        }
    }

    public void SetType(int numObjects)
    {
        // B5 equals 16, the Tile_Bit4 tile count, so this compares the count just as the 47 below
        // does.
        if (numObjects == ObjectSetInfo.B5)
        {
            type = ObjectSetType.Tile_Bit4;
        }
        else if (numObjects == 47)
        {
            type = ObjectSetType.Tile_Bit8;
        }
        else
        {
            type = ObjectSetType.Object;
        }
    }

    public ObjectSetElement GetObjectFromBitMask(int bitMask)
    {
        int tileId = GetObjectId(bitMask);

        if (tileId == -1)
        {
            if (type == ObjectSetType.Tile_Bit8 || type == ObjectSetType.Tile_Bit4)
            {
                // Casting to the flags enum logs the neighbours by name; for example, 65 logs as
                // "Up, Right".
                Debug.Log("Bitmask: " + (ObjectSetElement.TileNeighbour)bitMask + " has no valid Tile in TileSet " + name);
            }
            return null;
        }

        // An alternative replaces the base tile uniformly at random; the integer Random.Range
        // excludes its upper bound, so each index from 0 to Length - 1 can be chosen.
        if (useAlternatives && tiles[tileId].alternatives.Length > 0)
        {
            return tiles[tileId].alternatives[Random.Range(0, tiles[tileId].alternatives.Length)];
        }

        return tiles[tileId];
    }

    private int GetObjectId(int bitmask)
    {
        if (type == ObjectSetType.Tile_Bit8)
        {
            // The tile id is the index of the first entry equal to the mask. In this table a
            // diagonal bit is set only when both side bits next to it are set, so a mask such as
            // Up | UpLeft (3) matches nothing and returns -1.
            for (int i = 0; i < ObjectSetInfo.TILE_ID_TO_BITS_8.Length; ++i)
            {
                if (ObjectSetInfo.TILE_ID_TO_BITS_8[i] == bitmask)
                {
                    return i;
                }
            }
        }
        else if (type == ObjectSetType.Tile_Bit4)
        {
            // This table uses only Up, Left, Down and Right (1, 4, 16, 64); for example, entry 0
            // is Down alone, 6 is all four and 12 is none.
            for (int i = 0; i < ObjectSetInfo.TILE_ID_TO_BITS_4.Length; ++i)
            {
                if (ObjectSetInfo.TILE_ID_TO_BITS_4[i] == bitmask)
                {
                    return i;
                }
            }
        }
        else if (type == ObjectSetType.Object)
        {
            // Plain object sets ignore the mask and pick any tile uniformly.
            return Random.Range(0, tiles.Length);
        }
        else
        {
            Debug.LogError("SetType " + type +" is unknown!");
        }

        // Reached when no table entry equals the mask, which makes GetObjectFromBitMask return
        // null.
        return -1;
    }
}
