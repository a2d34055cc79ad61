/*
 * Holds game settings read from settings.ini in the working directory, where a line such as
 * "targetFps:30" sets the target frame rate. Load must run before GetTargetFps returns a loaded
 * value; if the file is missing, Load writes one containing the default of 60.
 */
using System.IO;
using UnityEngine;

public static class Settings
{
    private const string FILENAME = "settings.ini";
    private const string TARGET_FPS_KEY = "targetFps:";

    private static int targetFps = 60;

    public static int GetTargetFps()
    {
        return targetFps;
    }

    public static void Load()
    {
        if (File.Exists(FILENAME))
        {
            string[] allLines = File.ReadAllLines(FILENAME);
            for (int i = 0; i < allLines.Length; i++)
            {
                string curLine = allLines[i];
                // Lines without the key are ignored; if the key appears more than once, the last
                // valid value wins.
                if (curLine.StartsWith(TARGET_FPS_KEY))
                {
                    LoadTargetFps(curLine);
                }
            }
        }

        else
        {
            string[] content = { TARGET_FPS_KEY + targetFps.ToString() };
            File.WriteAllLines(FILENAME, content);
        }
    }

    private static void LoadTargetFps(string line)
    {
        // Strips the 10-character key, so "targetFps:30" leaves "30".
        string valueString = line.Remove(0, TARGET_FPS_KEY.Length);
        int parsedFps;
        if (int.TryParse(valueString, out parsedFps))
        {
            targetFps = parsedFps;
        }
        else
        {
            // On a parse failure the earlier value is kept.
            Debug.LogError("Could not load targetFps from Settings.ini");
        }
    }
}
