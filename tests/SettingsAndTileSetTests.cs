/*
 * Checks settings persistence and tile set lookup through the shared GameTest host. The settings
 * tests load the Menu scene, which writes settings.ini on first start and applies targetFps to
 * Application.targetFrameRate; Host.Reset comes between loads so the second Load is expected to
 * read the edited file. The tile set tests build sets through the TileSet helper and check which
 * element a neighbour bit mask returns. The last test checks the transform changes that RandomMode
 * applies.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsAndTileSetTests : GameTest
{
    [Fact]
    public void FirstStartWritesSettingsAndAnEditedValueSetsTheFrameRate()
    {
        Load("Menu");
        // Trim makes the check ignore any surrounding whitespace or line break in the written
        // file.
        Assert.Equal("targetFps:60", File.ReadAllText("settings.ini").Trim());
        Assert.Equal(60, Application.targetFrameRate);

        File.WriteAllText("settings.ini", "targetFps:30\n");
        Host.Reset();
        Load("Menu");
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void UnreadableFrameRateLogsAnErrorAndKeepsTheValue()
    {
        // A valid 60 is loaded first, so the frame rate is already 60 before the unparsable "fast"
        // is written; the final assertion then shows the bad value is reported and the earlier 60
        // kept.
        File.WriteAllText("settings.ini", "targetFps:60\n");
        Load("Menu");
        File.WriteAllText("settings.ini", "targetFps:fast\n");
        Host.Reset();
        string log = Log(() => Load("Menu"));
        Assert.Contains("Error: Could not load targetFps", log);
        Assert.Equal(60, Application.targetFrameRate);
    }

    /// <summary>
    /// Builds count new GameObjects, each with an ObjectSetElement, stores them in index order so
    /// tiles[i] is named "Tile i", and hands them to a new ObjectSetInfo; the out array lets tests
    /// compare returned elements by reference.
    /// </summary>
    private static ObjectSetInfo TileSet(int count, out ObjectSetElement[] tiles)
    {
        tiles = new ObjectSetElement[count];
        for (int i = 0; i < count; i++)
        {
            tiles[i] = new GameObject("Tile " + i).AddComponent<ObjectSetElement>();
        }
        ObjectSetInfo info = ScriptableObject.CreateInstance<ObjectSetInfo>();
        info.tiles = tiles;
        // The tests show the count deciding the type: 16 gives Tile_Bit4, 47 gives Tile_Bit8 and 5
        // gives Object.
        info.SetType(count);
        return info;
    }

    [Fact]
    public void TileSetsReturnTheTileForANeighbourMask()
    {
        ObjectSetInfo bit4 = TileSet(16, out ObjectSetElement[] tiles4);
        Assert.Equal(ObjectSetInfo.ObjectSetType.Tile_Bit4, bit4.type);
        // Mask 16 + 64 = 80 selects tiles4[1], and mask 0, with no bits set, selects tiles4[12].
        Assert.Same(tiles4[1], bit4.GetObjectFromBitMask(16 + 64));
        Assert.Same(tiles4[12], bit4.GetObjectFromBitMask(0));

        ObjectSetInfo bit8 = TileSet(47, out ObjectSetElement[] tiles8);
        Assert.Equal(ObjectSetInfo.ObjectSetType.Tile_Bit8, bit8.type);
        // In the 47-element set, mask 0 maps to index 15, mask 1 to index 20 and all eight bits
        // (255) to index 12.
        Assert.Same(tiles8[15], bit8.GetObjectFromBitMask(0));
        Assert.Same(tiles8[20], bit8.GetObjectFromBitMask(1));
        Assert.Same(tiles8[12], bit8.GetObjectFromBitMask(1 + 2 + 4 + 8 + 16 + 32 + 64 + 128));
    }

    [Fact]
    public void TileSetsWithoutATileForTheMaskOrWithObjectsAndAlternatives()
    {
        ObjectSetInfo bit4 = TileSet(16, out _);
        // Mask 2 has no tile in the 16-element set, so null comes back instead of an element.
        Assert.Null(bit4.GetObjectFromBitMask(2));

        ObjectSetInfo objects = TileSet(5, out ObjectSetElement[] elements);
        Assert.Equal(ObjectSetInfo.ObjectSetType.Object, objects.type);
        // An Object set is only required to return one of its own elements, not a particular one.
        Assert.Contains(objects.GetObjectFromBitMask(0), elements);

        ObjectSetElement alternative = new GameObject("Alternative").AddComponent<ObjectSetElement>();
        ObjectSetInfo withAlternatives = TileSet(16, out ObjectSetElement[] tiles);
        // With a single alternative on tiles[1] and useAlternatives on, mask 80, which otherwise
        // gives tiles[1], returns that alternative.
        tiles[1].alternatives = new[] { alternative };
        withAlternatives.useAlternatives = true;
        Assert.Same(alternative, withAlternatives.GetObjectFromBitMask(16 + 64));
    }

    [Fact]
    public void RandomModeMirrorsRotatesAndScales()
    {
        // chanceMirrorX of 1 forces the mirror and equal min and max scales fix the size, so x
        // must end at -2 and y at 3.
        ObjectSetInfo.RandomMode mode = new ObjectSetInfo.RandomMode
        {
            chanceMirrorX = 1f, minRotation = 10f, maxRotation = 20f, minScaleX = 2f, maxScaleX = 2f, minScaleY = 3f, maxScaleY = 3f
        };
        GameObject obj = new GameObject("Tile");
        mode.Randomize(obj);
        Assert.Equal(-2f, obj.transform.localScale.x, 3);
        Assert.Equal(3f, obj.transform.localScale.y, 3);
        Vector3 up = obj.transform.up;
        // Recovers the z rotation in degrees from the up vector as atan2(-up.x, up.y), which must
        // land between 10 and 20.
        float angle = Mathf.Atan2(-up.x, up.y) * 180f / Mathf.PI;
        Assert.InRange(angle, 10f, 20f);
    }
}
