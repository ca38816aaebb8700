// The start: builds the scene, runs it, and reads commands from standard input, one a line, doing
// what the engine would do with taps, keys, focus and time, and printing the screen on `show`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DragonBones;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Set by Launch; Execute, Components and Show all read it, so Launch must run before the first
    /// Execute.
    /// </summary>
    private static GameObject scene;

    public static void Main()
    {
        Launch();
        string line;
        // The loop stops at the end of input or once Application.Quit has set QuitCalled; prefs
        // are saved after the loop either way.
        while (!PlayerLoop.QuitCalled && (line = Console.ReadLine()) != null)
        {
            Console.Write(Execute(line));
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A new scene, as the engine loads it: built, activated, and its first frame run.
    /// </summary>
    public static void Launch()
    {
        PlayerLoop.Clear();
        scene = GameScene.Build();
        PlayerLoop.Frame();
    }

    /// <summary>
    /// Runs one command; what it prints comes back.
    /// </summary>
    public static string Execute(string line)
    {
        // The line splits into at most two parts, the command and the rest, so "tap Play" gives
        // "tap" and "Play", and any spaces inside the argument survive.
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "tap":
                // The search takes active objects depth-first in child order and picks the first
                // interactable button. With the menu and its tournament screen both active, "tap
                // Back" finds the menu's own Back, which was added earlier.
                Button button = Components<Button>(argument).FirstOrDefault(b => b.interactable);
                if (button == null)
                {
                    return "no active button " + argument + "\n";
                }
                PlayerLoop.Call(button.onClick.Invoke);
                PlayerLoop.Frame();
                return "";
            case "press":
                // Every pointer-down handler on every active object of that name is reached, so a
                // hold button's HoldButton and PlayerButtons both get it; finding no match is not
                // an error.
                Components<IPointerDownHandler>(argument).ForEach(h => PlayerLoop.Call(() => h.OnPointerDown(new PointerEventData())));
                PlayerLoop.Frame();
                return "";
            case "release":
                Components<IPointerUpHandler>(argument).ForEach(h => PlayerLoop.Call(() => h.OnPointerUp(new PointerEventData())));
                PlayerLoop.Frame();
                return "";
            case "key":
                // Unlike the other commands, this runs no frame. A name outside KeyCode makes
                // Enum.Parse throw, and the exception is not caught here.
                PlayerLoop.PressKey(Enum.Parse<KeyCode>(argument));
                return "";
            case "focus":
                PlayerLoop.SendFocus(bool.Parse(argument));
                PlayerLoop.Frame();
                return "";
            case "wait":
                // The invariant culture makes "0.5" parse the same way in every locale.
                PlayerLoop.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                return "";
            case "show":
                // The -- line marks the end of each listing.
                return string.Join("", Show(scene.transform, 0)) + "--\n";
            case "":
                return "";
            default:
                return "unknown command: " + line + "\n";
        }
    }

    private static List<T> Components<T>(string name)
    {
        return Active(scene.transform).Where(go => go.name == name).SelectMany(go => go.GetComponents<T>()).ToList();
    }

    /// <summary>
    /// A pre-order walk that drops an inactive object together with its whole subtree, since only
    /// activeSelf is tested at each level.
    /// </summary>
    private static IEnumerable<GameObject> Active(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject child = parent.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                yield return child;
                foreach (GameObject descendant in Active(child.transform))
                {
                    yield return descendant;
                }
            }
        }
    }

    /// <summary>
    /// The lines of the active objects below parent that show something, with the objects that
    /// hold them, indented by depth.
    /// </summary>
    private static List<string> Show(Transform parent, int depth)
    {
        List<string> lines = new List<string>();
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject child = parent.GetChild(i).gameObject;
            if (!child.activeSelf)
            {
                continue;
            }
            // Children are gathered first, so an object with nothing of its own to show is still
            // listed when something under it is.
            List<string> below = Show(child.transform, depth + 1);
            string what = Describe(child);
            if (what.Length > 0 || below.Count > 0)
            {
                lines.Add(new string(' ', 2 * depth) + child.name + what + "\n");
                lines.AddRange(below);
            }
        }
        return lines;
    }

    private static string Describe(GameObject go)
    {
        string what = "";
        TMP_Text text = go.GetComponent<TMP_Text>();
        Button button = go.GetComponent<Button>();
        Image image = go.GetComponent<Image>();
        SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
        UnityArmatureComponent armature = go.GetComponent<UnityArmatureComponent>();
        AudioSource audio = go.GetComponent<AudioSource>();
        if (text != null)
        {
            // Newlines become " | " so that each object stays on one line.
            what += ": \"" + text.text.Replace("\n", " | ") + "\"";
        }
        if (button != null)
        {
            what += button.interactable ? " [button]" : " [button, off]";
        }
        // Bars print their fill amount with two decimals, so 0.5 shows as 0.50; other images print
        // their sprite name, if they have one.
        if (image != null && go.name.EndsWith("Bar"))
        {
            what += " " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        }
        else if (image != null && image.sprite != null)
        {
            what += " <" + image.sprite.name + ">";
        }
        if (sprite != null)
        {
            what += " <" + sprite.sprite.name + ">";
        }
        if (armature != null)
        {
            // x is rounded to a whole number, and - stands for no animation name yet.
            what += " x=" + go.transform.position.x.ToString("0", CultureInfo.InvariantCulture) + " " + (armature.animationName.Length > 0 ? armature.animationName : "-");
        }
        if (audio != null)
        {
            what += ": " + (audio.clip == null ? "-" : audio.clip.name) + (audio.isPlaying ? " playing" : " stopped") + (audio.mute ? " muted" : "");
        }
        return what;
    }
}
