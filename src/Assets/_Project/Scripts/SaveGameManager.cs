/*
 * Keeps one save game loaded for the whole session and stores saves as binary files named
 * slot_NN.sav in the persistent data folder. Awake makes the first instance the persistent
 * singleton and loads a slot, writing a fresh slot 0 if nothing loads. Flag and save calls act on
 * the loaded SaveGame, and SaveCurrentSlot fires the before-save listeners before SaveSaveGame
 * serializes it. Slot numbers come from file names, and slot 0 is the debug slot.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class SaveGameManager : MonoBehaviour
{
    /// <summary>
    /// Experience threshold for a level: level 1 gives 0 - 100 = -100, level 4 gives 4*3*15 - 100 =
    /// 80, level 10 gives 1350 - 100 = 1250.
    /// </summary>
    public static int GetExpHurdle(int level)
    {
        return level * (level - 1) * 15 - 100;
    }

    /// <summary>
    /// Maps a difficulty to its damage multiplier, 1 on Hard down to 0.3 on Easy; Count or any
    /// other value logs an error and falls back to the Hard factor.
    /// </summary>
    public static float GetDamageReduceFactor(SaveGame.Difficulty difficulty)
    {
        if (difficulty == SaveGame.Difficulty.Easy)
            return EASY_DMG_PERCENT;
        if (difficulty == SaveGame.Difficulty.Normal)
            return NORMAL_DMG_PERCENT;
        if (difficulty == SaveGame.Difficulty.Hard)
            return HARD_DMG_PERCENT;
        Debug.LogError("unknown difficulty: " + difficulty);
        return HARD_DMG_PERCENT;
    }

    /// <summary>
    /// Invoked by SaveCurrentSlot with the loaded save just before it is written, so listeners can
    /// copy live state into it.
    /// </summary>
    private SaveGameEvent beforeSlotSave = new SaveGameEvent();

    public static SaveGameManager Instance { get; private set; }

    // Singleton
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            Settings.Load();//read player preferences
            Application.targetFrameRate = Settings.GetTargetFps();

            // Fallback chain: the inspector-set slot, then slot 0, and if neither loads, a new
            // SaveGame (its slot field defaults to 0) is written as slot_00.sav with the default
            // scene and then loaded.
            if (loadedSaveGame == null)
            {
                if (!LoadSlot(loadedDefaultSlot))
                {
                    Debug.LogWarning("Could not load " + loadedDefaultSlot + " slot as Debug slot! Is the file avaible?");
                    if (!LoadSlot(0))
                    {
                        SaveSaveGame(new SaveGame());
                        LoadSlot(0);
                    }
                }
            }
        }
        else if (Instance != this)
        {
            // Any later instance destroys its whole GameObject, so the first manager and its
            // loaded save stay the only ones.
            Destroy(gameObject);
        }
    }


    public bool IsDebugSlot
    {
        get
        {
            return loadedSaveGame.slot == 0;
        }
    }

    public bool DebugLoad
    {
        get
        {
            return debugLoad;
        }
    }

    public SaveGame GetCurrentLoadedSaveGame()
    {
        return loadedSaveGame;
    }

    public void ResetFlags()
    {
        if (loadedSaveGame != null)
        {
            loadedSaveGame.ResetFlags();
            // Persists the cleared flags at once without changing the stored scene or level name.
            SaveCurrentSlot(false);
        }
    }

    public static string CreateProgressString(string name)
    {
        return name + SceneManager.GetActiveScene().name;
    }

    public static string CreateProgressString(string name, Vector3 pos)
    {
        // Scales x and y by 20 and truncates: name "Chest" at (1.26, -0.5) gives "Chest25_-10"
        // followed by the active scene name, so nearby objects can share a key.
        return name + (int)(pos.x * 20) + "_" + (int)(pos.y * 20) + SceneManager.GetActiveScene().name;
    }

    public static string CreateProgressString(string name, GameObject gameObject)
    {
        if (gameObject)
        {
            return CreateProgressString(name, gameObject.transform.position);
        }
        return CreateProgressString(name);
    }

    public const float HARD_DMG_PERCENT = 1f;
    public const float NORMAL_DMG_PERCENT = 0.65f;
    public const float EASY_DMG_PERCENT = 0.3f;
    public const float EXP_LOST_PER_DEATH_PERCENT = 0.5f;
    private const string FILE_ENDING = ".sav";
    private const string FILE_NAMING = "slot_";
    [SerializeField]
    private SceneReference defaultScene;//this is the start scene
    [SerializeField]
    private bool debugLoad;
    private bool debugMode;//bool for debug inputs only 
    private bool noClip;
    [SerializeField]
    private int loadedDefaultSlot;
    private int debugKeyId;//debug key
    /// <summary>
    /// The save all flag and save calls work on; while null, flag reads return false and writes and
    /// saves do nothing.
    /// </summary>
    private SaveGame loadedSaveGame;

    public bool HasFlag(EProgressionFlags flag)
    {
        return HasFlag(flag.ToString());
    }

    public bool HasFlag(string flag)
    {
        if (loadedSaveGame == null)
        {
            return false;
        }
        return loadedSaveGame.HasFlag(flag);
    }

    public void SetFlag(EProgressionFlags flag, bool save = true)
    {
        SetFlag(flag.ToString(), save);
    }

    public void SetFlag(string flag, bool save = true)
    {
        if (loadedSaveGame == null)
        {
            return;
        }
        loadedSaveGame.SetFlag(flag);
        Debug.Log("ProgressionFlag " + flag + " has been set.");
        // With save false the flag exists only in memory until the next save of this slot.
        if (save)
        {
            SaveCurrentSlot(false);
        }
    }

    //call to save the current save game slot
    public bool SaveCurrentSlot(bool setLevel)
    {
        if (loadedSaveGame == null)
        {
            return false;
        }
        // setLevel records the active scene and, when a LevelManager exists, its level name, so
        // loading this save returns there.
        if (setLevel)
        {
            loadedSaveGame.sceneName = SceneManager.GetActiveScene().name;//activeScene is scene.name 
            if (LevelManager.Instance)
            {
                loadedSaveGame.levelName = LevelManager.Instance.GetLevelName();
            }
        }
        // Listeners run before serialization, so whatever they write into the save lands in this
        // file.
        beforeSlotSave.Invoke(loadedSaveGame);
        if (SaveSaveGame(loadedSaveGame))
        {
            return true;
        }
        return false;
    }


    // writes a saveGame which is populated with all necessary data including a different slot
    private bool SaveSaveGame(SaveGame saveGame)
    {
        // The file name comes only from saveGame.slot, because slot itself is not serialized.
        string fullFilePath = GetFullFilePath(saveGame.slot);
        try
        {
            saveGame.timeStamp = GetTimeStamp();

            // A save that has never recorded a scene starts in the default scene.
            if (saveGame.sceneName == null)
                saveGame.sceneName = defaultScene.GetSceneName();

            // File.Create replaces an existing file of that name; any IO or serialization error is
            // caught, logged and reported as false.
            BinaryFormatter bf = new BinaryFormatter();
            using FileStream file = File.Create(fullFilePath);
            bf.Serialize(file, saveGame);
            file.Close();
            Debug.Log("File " + fullFilePath + " saved!");
            return true;
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            return false;
        }
    }

    public bool LoadSlot(int slot)
    {
        //get a fullFilePath based on the slot 
        string fullFilePath = GetFullFilePath(slot);
        // A missing or unreadable file returns false and keeps the previously loaded save.
        SaveGame save = this.GetSaveGameFromFullPath(fullFilePath);
        return LoadSlot(save);
    }

    public bool LoadSlot(SaveGame saveGame)
    {
        if (saveGame != null)
        {
            loadedSaveGame = saveGame;
            return true;
        }
        return false;
    }

    // get all slot_.sav files then return them as list of SaveGames
    public List<SaveGame> GetAllSaveGames(bool showDebugSlot = false)
    {
        List<SaveGame> saveGames = new List<SaveGame>();
        DirectoryInfo di = new DirectoryInfo(GetFolderPath());
        // Matches names such as slot_00.sav and slot_07.sav in the persistent data folder.
        FileInfo[] files = di.GetFiles(FILE_NAMING + "" + "*" + FILE_ENDING);//all slotxx.sav files
        for (int i = 0; i < files.Length; i++)
        {
            //SaveGame instance is created here for every slot_.sav file found
            SaveGame saveGame = GetSaveGameFromFullPath(files[i].FullName);
            if (saveGame != null)
            {
                // Slot 0 is the debug slot and is left out unless showDebugSlot is set.
                if (saveGame.slot != 0 || showDebugSlot)
                {
                    saveGame.filePath = files[i].FullName;
                    saveGames.Add(saveGame);
                }
            }
        }
        saveGames.Sort(delegate (SaveGame x, SaveGame y) { return x.slot - y.slot; });
        return saveGames;
    }

    // create new .sav file based on empty SaveGame + there settings 
    public void CreateNewSlot(SaveGame saveGame)
    {
        // The debug slot is included in the scan, so with slots 0, 1 and 3 present the new save
        // gets 4; with no readable files, -1 + 1 gives slot 0.
        List<SaveGame> saveGames = GetAllSaveGames(true);
        int highestSlot = -1;
        for (int i = 0; i < saveGames.Count; i++)
        {
            highestSlot = Mathf.Max(highestSlot, saveGames[i].slot);
        }
        saveGame.slot = highestSlot + 1;
        SaveSaveGame(saveGame);
    }

    // delete .sav file
    public bool DeleteSaveGame(int slot)
    {
        string fullFilePath = GetFullFilePath(slot);
        // Deletes through the filePath the loader stored; false when no readable save exists for
        // the slot.
        SaveGame save = GetSaveGameFromFullPath(fullFilePath);
        if (save != null)
        {
            File.Delete(save.filePath);
            return true;
        }
        return false;
    }

    // get file from filepath and return it in a SaveGame format
    private SaveGame GetSaveGameFromFullPath(string fullPath)
    {
        if (!File.Exists(fullPath))
        {
            Debug.Log("File " + fullPath + " does not exist!");
            return null;
        }

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(fullPath, FileMode.Open);
        try
        {
            SaveGame save = (SaveGame)bf.Deserialize(file);//Serialized SaveGame asigned to save
            file.Close();
            // slot is not serialized, so it is rebuilt from the file name after reading, together
            // with filePath.
            save.slot = GetSlotFromFullFilePath(fullPath);
            save.filePath = fullPath;
            return save;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
            return null;
        }
        finally
        {
            file.Close();
        }
    }

    //create timeStamp for saveGame
    private static string GetTimeStamp()
    {
        DateTime now = DateTime.Now;
        // Each part is zero-padded to two digits, so 9 becomes "09"; the year is written in full.
        string day = now.Day < 10 ? "0" + now.Day.ToString() : now.Day.ToString();
        string month = now.Month < 10 ? "0" + now.Month.ToString() : now.Month.ToString();
        string hour = now.Hour < 10 ? "0" + now.Hour.ToString() : now.Hour.ToString();
        string min = now.Minute < 10 ? "0" + now.Minute.ToString() : now.Minute.ToString();
        return day + "." + month + "." + now.Year + " - " + hour + ":" + min;
    }

    // get the folder of the slot_.sav files
    private string GetFolderPath()
    {
        return Application.persistentDataPath + "/";
    }

    // get the full file path of a slot_.sav file
    private string GetFullFilePath(int slotId)
    {
        string slot = slotId.ToString();
        // Pads single digits so slot 7 maps to slot_07.sav and slot 12 to slot_12.sav;
        // GetSlotFromFullFilePath relies on this two-digit form.
        if (slotId < 10)
        {
            slot = "0" + slotId;
        }
        return GetFolderPath() + FILE_NAMING + slot + FILE_ENDING;
    }

    // get slotId from the full path of a slot_.sav file
    private int GetSlotFromFullFilePath(string fullFilePath)
    {
        // Strips the folder and the slot_ prefix, then keeps the first two characters:
        // .../slot_07.sav leaves "07", which parses to 7; non-numeric text is logged.
        string sub = fullFilePath.Remove(0, GetFolderPath().Length).Remove(0, FILE_NAMING.Length).Remove(2);
        //folder and "slot_" are removed, the first two digits left represent the slotId
        int slot = -1;
        if (!int.TryParse(sub, out slot))
        {
            Debug.Log("Could not get slot from file: " + fullFilePath);
        }
        return slot;
    }

    public void SetSlotAndScene(SaveGame saveGame)
    {
        // Makes the save current, then loads its stored scene through LevelManager when one
        // exists, otherwise directly through SceneManager; a null save does nothing.
        if (SaveGameManager.Instance.LoadSlot(saveGame))
        {
            if (LevelManager.Instance)
            {
                LevelManager.Instance.ChangeLevel(saveGame.sceneName, -1);
            }
            else
            {
                SceneManager.LoadScene(saveGame.sceneName);
            }
        }
    }

    public void AddBeforeSaveSlotListener(UnityAction<SaveGame> listener)
    {
        beforeSlotSave.AddListener(listener);
    }

    public void RemoveBeforeSaveSlotListener(UnityAction<SaveGame> listener)
    {
        beforeSlotSave.RemoveListener(listener);
    }

    // update is for debug inputs only
    private void Update()
    {
        // Needs debugMode on and Left Control held; the else-chain lets one key act per frame: F5
        // saves, F9 re-enters the loaded save's scene, F10 removes and F12 adds all items, F11
        // toggles noclip, Delete clears and saves flags.
        if (debugMode && Input.GetKey(KeyCode.LeftControl)
        )
        {
            if (Input.GetKeyDown(KeyCode.F5))
            {
                if (!SaveCurrentSlot(false))
                {
                    Debug.Log("Failed to save current slot!");
                }
                else
                {
                    UIManager.Instance.SendDebugString("DebugSave");
                }
            }
            else
            {
                if (Input.GetKeyDown(KeyCode.F9))
                {
                    LevelManager.Instance.EnableDebugLoad();
                    SetSlotAndScene(GetCurrentLoadedSaveGame());
                }
                else
                {
                    if (Input.GetKeyDown(KeyCode.F10))
                    {
                        //auto remove all items on key press
                        LevelManager.Instance.GetPlayer().RemoveAllItems();
                        UIManager.Instance.SendDebugString("Remove All Items");
                    }
                    else
                    {
                        if (Input.GetKeyDown(KeyCode.F11))
                        {
                            noClip = !noClip;
                            LevelManager.Instance.GetPlayer().EnableNoclip(noClip);
                            UIManager.Instance.SendDebugString("Noclip " + (noClip ? "on" : "off"));
                        }
                        else
                        {
                            if (Input.GetKeyDown(KeyCode.F12))
                            {
                                LevelManager.Instance.GetPlayer().AddAllItems();
                                UIManager.Instance.SendDebugString("Add All Items");
                            }
                            else
                            {
                                if (Input.GetKeyDown(KeyCode.Delete))
                                {
                                    Instance.ResetFlags();
                                    UIManager.Instance.SendDebugString("Delete All Flags");
                                }
                            }
                        }
                    }
                }
            }
        }
        // Typing F, U, R, Y in order toggles debugMode; debugKeyId counts matched keys and any
        // other key press resets it, so a wrong key restarts the sequence.
        if (Input.anyKeyDown)
        {
            if (Input.GetKeyDown(KeyCode.F) && debugKeyId == 0)//first key of the sequence
            {
                debugKeyId++;
            }
            else if (Input.GetKeyDown(KeyCode.U) && debugKeyId == 1)//only if F was pressed before
            {
                debugKeyId++;
            }
            else if (Input.GetKeyDown(KeyCode.R) && debugKeyId == 2)//only if FU was pressed before
            {
                debugKeyId++;
            }
            else if (Input.GetKeyDown(KeyCode.Y) && debugKeyId == 3)//only if FUR was pressed before
            {
                debugKeyId = 0;//reset
                debugMode = !debugMode;
                UIManager.Instance.SendDebugString("Debug " + (this.debugMode ? "on" : "off"));
            }
            else
            {
                debugKeyId = 0;//reset on every other key
            }
        }
    }
}
