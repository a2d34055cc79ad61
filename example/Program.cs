using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// The start: does the part of Unity's player that loads a scene and runs its loop, and reads
// the player's input as commands from standard input, one a line.
public static class Program
{
    public static void Main(string[] args)
    {
        string saveFolder = Path.GetFullPath("saves");
        Directory.CreateDirectory(saveFolder);
        // Scenes must be registered before LoadScene can find them by name.
        Setup(saveFolder);
        Host.LoadScene(args.Length > 0 ? args[0] : "Menu");
        string line;
        // Stops when a quit is requested or standard input ends.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Execute(line, Console.Out);
        }
    }

    public static void Setup(string saveFolder)
    {
        Host.SetPersistentDataPath(saveFolder);
        GameAssets.RegisterLayers();
        Host.SetExecutionOrder(typeof(PlayerActor), -100);
        Host.RegisterScene("Menu", MenuScenes.Menu);
        Host.RegisterScene("Intro", MenuScenes.Intro);
        Host.RegisterScene("Level1", LevelScenes.Level1);
        Host.RegisterScene("Level2", LevelScenes.Level2);
        Host.RegisterScene("End", MenuScenes.End);
    }

    public static void Execute(string line, TextWriter output)
    {
        // At most three words: the third keeps its inner spaces, so "click Start Game Button"
        // splits into "click", "Start" and "Game Button".
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped, so input files can carry comments.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        string arg = words.Length > 1 ? words[1] : string.Empty;
        // Checked before the switch so that words[2] always exists for these two commands.
        if ((words[0] == "axis" || words[0] == "mouse") && words.Length < 3)
        {
            output.WriteLine("Missing value: " + line);
            return;
        }
        switch (words[0])
        {
            case "wait":
                Host.RunFrames(int.Parse(arg));
                break;
            case "axis":
                // Invariant culture so "0.5" parses the same whatever the machine's locale.
                Host.SetAxis(arg, float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "press":
                Host.Press(arg);
                break;
            case "down":
                Host.Down(arg);
                break;
            case "up":
                Host.Up(arg);
                break;
            case "mouse":
                Host.SetMousePosition(float.Parse(arg, CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "click":
                if (!Host.Click(Host.Find(Name(words))))
                {
                    output.WriteLine("Nothing to click: " + Name(words));
                }
                break;
            case "type":
                GameObject field = Host.Find(arg);
                // Unity's bool test, so a destroyed object also counts as not found.
                if (!field)
                {
                    output.WriteLine("Nothing to type into: " + arg);
                    break;
                }
                // The whole third word is the text, so it can contain spaces. Leaving it out
                // clears the field.
                field.GetComponent<InputField>().text = words.Length > 2 ? words[2] : string.Empty;
                break;
            case "hover":
            case "unhover":
                GameObject hovered = Host.Find(Name(words));
                if (!hovered)
                {
                    output.WriteLine("Nothing to hover: " + Name(words));
                    break;
                }
                Host.Hover(hovered, words[0] == "hover");
                break;
            case "joystick":
                // With no name, the list is set empty, which reads as no joystick connected.
                Host.SetJoystickNames(words.Length > 1 ? new[] { Name(words) } : new string[0]);
                break;
            case "screen":
                output.Write(Screen());
                break;
            default:
                output.WriteLine("Unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// Joins everything after the command with single spaces. With only the command word this gives
    /// an empty string.
    /// </summary>
    private static string Name(string[] words) => string.Join(" ", words, 1, words.Length - 1);

    // The renderer's stand-in: every active object with its position, text, slider value and image color.
    public static string Screen()
    {
        // First line is the scene name, then one line per active object.
        StringBuilder text = new StringBuilder("Scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "\n");
        foreach (GameObject go in Host.ActiveObjects())
        {
            Vector3 pos = go.transform.position;
            // Fixed two decimals and invariant culture keep the output the same across machines.
            text.Append(go.name).Append(" (").Append(pos.x.ToString("0.00", CultureInfo.InvariantCulture)).Append(", ")
                .Append(pos.y.ToString("0.00", CultureInfo.InvariantCulture)).Append(')');
            Text label = go.GetComponent<Text>();
            if (label && label.enabled && label.text.Length > 0)
            {
                // Line breaks are escaped so that each object stays on one output line.
                text.Append(" text=\"").Append(label.text.Replace("\n", "\\n")).Append('"');
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider)
            {
                text.Append(" slider=").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            }
            Image image = go.GetComponent<Image>();
            if (image && image.enabled)
            {
                text.Append(" image=").Append(image.color);
            }
            text.Append('\n');
        }
        return text.ToString();
    }
}
