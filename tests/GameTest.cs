using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh in its own working and save folder, as the start (example/) does.
public abstract class GameTest : IDisposable
{
    protected readonly string folder;
    private readonly string oldDirectory;

    /// <summary>
    /// Clears state left by the previous test before anything else runs. The fixed seed keeps
    /// wandering enemies and other random choices the same on every run.
    /// </summary>
    protected GameTest()
    {
        Host.Reset();
        UnityEngine.Random.InitState(7);
        // The "N" format gives 32 hex digits with no hyphens, so every test gets its own save
        // folder and no save file leaks between tests.
        folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        oldDirectory = Directory.GetCurrentDirectory();
        // Program.Setup runs after the switch, so anything it writes with a relative path lands in
        // the test folder.
        Directory.SetCurrentDirectory(folder);
        Program.Setup(folder);
    }

    public void Dispose()
    {
        // Exceptions logged by the game fail the test even when every assertion passed. The
        // finally block still cleans up when that check fails.
        try
        {
            Assert.Empty(Host.Exceptions);
        }
        finally
        {
            Host.Reset();
            // The old working directory is restored before the folder is deleted, so the process
            // no longer sits inside the folder it removes.
            Directory.SetCurrentDirectory(oldDirectory);
            Directory.Delete(folder, true);
        }
    }

    protected static GameAssets Assets => GameAssets.Current;
    protected static PlayerActor Player => LevelManager.Instance.GetPlayer();
    protected static Actor PlayerActor => Player.GetPlayerActor();
    protected static SaveGame Save => SaveGameManager.Instance.GetCurrentLoadedSaveGame();
    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static void Load(string scene)
    {
        Host.LoadScene(scene);
        // Two frames let the new scene start up before a test reads it.
        Host.RunFrames(2);
    }

    /// <summary>
    /// Assumes 60 frames a second, rounded up: 0.25 s gives 15 frames, 6.3 s gives 378. Any
    /// positive time runs at least one frame.
    /// </summary>
    protected static void Seconds(float seconds) => Host.RunFrames((int)Math.Ceiling(seconds * 60f));

    // Typed input, as the start reads it.
    protected static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            // Output of the typed commands is discarded.
            Program.Execute(line, TextWriter.Null);
        }
    }

    protected static T Find<T>(string name) => Host.Find(name).GetComponent<T>();

    protected static string TextOf(string name) => Find<UnityEngine.UI.Text>(name).text;

    protected static string Log(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return log.ToString();
    }

    // Puts the player there and the camera on it, so that mouse positions aim from there.
    protected static void MovePlayerTo(float x, float y)
    {
        PlayerActor.SetPosition(x, y);
        // One frame passes between the move and the camera snap. The snap then uses the moved
        // player.
        Host.RunFrames(1);
        LevelManager.Instance.GetGameCamera().SetDirectlyToTarget();
    }

    protected static void EquipFromInventory(Item item, int set) => ClickInInventory(item, "EquipSet" + set);

    // Opens the inventory, selects the item, clicks that button and closes the inventory.
    protected static void ClickInInventory(Item item, string button)
    {
        Play("press Pause", "wait 1");
        // The item must be in the inventory, or this loop never ends.
        while (!TextOf("ItemList").Contains("> " + item.GetItemName()))
        {
            Play("click NextItem");
        }
        Play("click " + button, "press Pause", "wait 1");
    }
}
