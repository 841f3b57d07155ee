// Stands in for the Unity player's screen, mouse and keyboard: runs one typed command and returns what it prints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs one typed command against the scene and returns everything it prints, which Run captures by
/// redirecting the console. Execute splits the line, picks the verb with a switch whose guards
/// check the argument, so a malformed argument falls to the error line. click, drag and show locate
/// objects through Find, which matches slash paths against ancestors via Named and prefers objects
/// that react to the mouse. HasMouseScript decides both what Find prefers and what show lists as
/// clickable. Every verb that breaks out of the switch, errors included, ends with one Engine.Frame
/// so its effects settle before the next command.
/// </summary>
public static class Commands
{
    const string HELP = "show | click NAME | drag NAME TARGET | key NAME | wait SECONDS | help | quit\n"
        + "NAME: the first active object so named (spaces allowed); A/B a B under an A; NAME#2 the second one";

    /// <summary>
    /// Every Console.WriteLine in Execute, and in any game code it triggers, lands in the returned
    /// text. The finally block restores the previous writer even when Execute throws; the exception
    /// then propagates and no text is returned.
    /// </summary>
    public static string Run(string line)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Execute(line);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    static void Execute(string line)
    {
        // Empty entries are dropped, so runs of spaces collapse: "click  Big   Door" searches for
        // "Big Door". A blank line does nothing and runs no frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        string arg = string.Join(" ", words, 1, words.Length - 1);
        GameObject a, b;
        KeyCode key;
        float seconds;
        switch (words[0])
        {
            // One frame runs before the listing so it shows effects still pending, and the early
            // return skips the closing frame.
            case "show" when arg == "":
                Engine.Frame();
                Show();
                return;
            // The time is read with the invariant culture, so "0.5" parses the same under any
            // locale. It is raised to at least 1/30 s, so "wait 0" still runs 1/30 s. There is no
            // extra frame afterwards.
            case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds):
                Engine.Run(Math.Max(seconds, 1 / 30f));
                return;
            case "click" when arg != "":
                if ((a = Find(arg)) != null)
                {
                    Click(a);
                }
                else
                {
                    Console.WriteLine("error: no active object named " + arg);
                }
                break;
            case "drag" when words.Length > 2:
                if (FindPair(words, out a, out b))
                {
                    Input.Drag(a.transform.position, b.transform.position);
                }
                else
                {
                    Console.WriteLine("error: no active objects named " + arg);
                }
                break;
            // Names match without regard to case, so "key space" and "key Space" give the same
            // KeyCode. An unknown name falls to the error line.
            case "key" when Enum.TryParse(arg, true, out key):
                Input.PressKey(key);
                break;
            case "help" when arg == "":
                Console.WriteLine(HELP);
                break;
            case "quit" when arg == "":
                Application.Quit();
                break;
            // Reached by unknown verbs and by known verbs whose guard fails, such as "show now" or
            // "wait soon".
            default:
                Console.WriteLine("error: cannot run '" + line.Trim() + "' (try help)");
                break;
        }
        Engine.Frame();
    }

    /// <summary>
    /// An object with neither a Button nor a Toggle gets a simulated pointer click at its world
    /// position. UI controls are triggered directly, and a Button wins when both are present.
    /// PointerOverUI is true only while the handler runs; the finally block clears it even if the
    /// handler throws, so it never stays set for later commands.
    /// </summary>
    static void Click(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        Toggle toggle = go.GetComponent<Toggle>();
        if (button == null && toggle == null)
        {
            Input.Click(go.transform.position);
            return;
        }
        if (!(button != null ? button.interactable : toggle.interactable))
        {
            Console.WriteLine("error: " + go.name + " is not interactable");
            return;
        }
        EventSystem.PointerOverUI = true;
        try
        {
            if (button != null)
            {
                button.onClick.Invoke();
            }
            else
            {
                toggle.isOn = !toggle.isOn;
            }
        }
        finally
        {
            EventSystem.PointerOverUI = false;
        }
    }

    // NAME#k: the k-th so named; else the first that takes a click, or the first so named
    static GameObject Find(string name)
    {
        int count = 0;
        // The suffix must be digits at the very end, so "Door#2" asks for the second match, while
        // "Door#x" is searched as a literal name. The rest is split on '/' into a path.
        Match m = Regex.Match(name, "^(.+)#([0-9]+)$");
        string[] path = (m.Success ? m.Groups[1].Value : name).Split('/');
        if (m.Success)
        {
            // k counts from 1. Each active match decrements it, and the match that brings it to
            // zero is returned. "#0", or a k beyond the number of matches, therefore yields null.
            count = int.Parse(m.Groups[2].Value);
        }
        GameObject first = null;
        foreach (GameObject go in Engine.AllObjects())
        {
            if (go.activeInHierarchy && Named(go.transform, path, path.Length - 1))
            {
                // Without a suffix, the first match that has a Button, a Toggle or a mouse script
                // is returned at once. Any other match is kept only as the fallback.
                if (m.Success ? --count == 0 : go.GetComponent<Button>() != null || go.GetComponent<Toggle>() != null || HasMouseScript(go))
                {
                    return go;
                }
                first = first ?? go;
            }
        }
        return m.Success ? null : first;
    }

    /// <summary>
    /// Tries each split of the words after the verb, shortest first name first, until both halves
    /// name active objects. For "drag Red Key Lock Door" it tries "Red" / "Key Lock Door", then
    /// "Red Key" / "Lock Door", and so on. Each try overwrites both results, so only a split where
    /// both halves match counts.
    /// </summary>
    static bool FindPair(string[] words, out GameObject a, out GameObject b)
    {
        a = b = null;
        for (int i = 2; i < words.Length && (a == null || b == null); i++)
        {
            a = Find(string.Join(" ", words, 1, i - 1));
            b = Find(string.Join(" ", words, i, words.Length - i));
        }
        return a != null && b != null;
    }

    /// <summary>
    /// Requires t to carry path[i]. For i above 0, some ancestor at any depth, not only the direct
    /// parent, must match the earlier segments in order. So "A/B" matches a B anywhere below an A,
    /// and a one-segment path compares only t's own name.
    /// </summary>
    static bool Named(Transform t, string[] path, int i)
    {
        if (t.gameObject.name != path[i])
        {
            return false;
        }
        for (Transform p = t.parent; i > 0 && p != null; p = p.parent)
        {
            if (Named(p, path, i - 1))
            {
                return true;
            }
        }
        return i == 0;
    }

    /// <summary>
    /// Skips objects inactive in the hierarchy. Prints enabled non-empty texts with angle-bracket
    /// tags stripped, picture rows, and heat meters as rounded percentages (fill 0.456 gives 46%).
    /// It then prints one line of clickable names, where toggles carry their state and mouse-script
    /// objects carry their child sprites, and one line of playing clips, looping ones marked.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        List<string> clickable = new List<string>();
        List<string> sounds = new List<string>();
        foreach (GameObject go in Engine.AllObjects())
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            foreach (Text text in go.GetComponents<Text>())
            {
                if (text.enabled && !string.IsNullOrEmpty(text.text))
                {
                    Console.WriteLine(go.name + ": " + Regex.Replace(text.text, "<[^>]*>", ""));
                }
            }
            Transform row = go.transform.parent;
            // A row's pictures are printed once, when the walk reaches the row's last child that
            // is active itself, not once per child.
            List<string> pictures = row != null && LastActiveChild(row) == go.transform ? Pictures(row) : new List<string>();
            if (pictures.Count > 0)
            {
                Console.WriteLine("images: " + string.Join(", ", pictures));
            }
            HeatMeter heat = go.GetComponent<HeatMeter>();
            if (heat != null)
            {
                Console.WriteLine(go.name + ": " + Mathf.RoundToInt(100 * heat.fillBar.fillAmount) + "%");
            }
            Button button = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            if (button != null && button.enabled && button.interactable)
            {
                clickable.Add(go.name);
            }
            if (toggle != null && toggle.enabled && toggle.interactable)
            {
                clickable.Add(go.name + (toggle.isOn ? " [on]" : " [off]"));
            }
            if (button == null && toggle == null && HasMouseScript(go))
            {
                clickable.Add(go.name + Marks(go.transform));
            }
            foreach (AudioSource source in go.GetComponents<AudioSource>())
            {
                if (source.isPlaying)
                {
                    sounds.Add(source.clip.name + (source.loop ? " (loop)" : ""));
                }
            }
        }
        Console.WriteLine("click: " + string.Join(", ", clickable));
        Console.WriteLine("sounds: " + string.Join(", ", sounds));
    }

    static Transform LastActiveChild(Transform row)
    {
        for (int i = row.childCount - 1; i >= 0; i--)
        {
            if (row.GetChild(i).gameObject.activeSelf)
            {
                return row.GetChild(i);
            }
        }
        return null;
    }

    // the plain pictures of a row (a parent of texts): the children with a visible Image and no text, button or children of their own
    static List<string> Pictures(Transform row)
    {
        List<string> names = new List<string>();
        bool texts = false;
        for (int i = 0; i < row.childCount; i++)
        {
            GameObject child = row.GetChild(i).gameObject;
            Image image = child.GetComponent<Image>();
            // The row flag is set by a Text on any child, active or not. Without one, no pictures
            // are reported for the row.
            texts |= child.GetComponent<Text>() != null;
            if (child.activeSelf && image != null && image.enabled && image.color.a > 0 && child.transform.childCount == 0
                && child.GetComponent<Text>() == null && child.GetComponent<Button>() == null && child.GetComponent<Toggle>() == null)
            {
                names.Add(child.name);
            }
        }
        return texts ? names : new List<string>();
    }

    // the sprites shown on an object's active children, as the arrow or star over a house: " [star]"
    static string Marks(Transform t)
    {
        List<string> names = new List<string>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            SpriteRenderer mark = child.GetComponent<SpriteRenderer>();
            if (child.gameObject.activeSelf && mark != null && mark.enabled && mark.sprite != null)
            {
                names.Add(mark.sprite.name);
            }
        }
        return names.Count > 0 ? " [" + string.Join(", ", names) + "]" : "";
    }

    /// <summary>
    /// Returns true only when at least one Collider2D on the object is enabled and some
    /// MonoBehaviour on it either implements NeighborhoodScene.IBuilding or has an OnMouseDown,
    /// OnMouseUp or OnMouseUpAsButton instance method, public or not. The methods are looked up by
    /// reflection on the script's runtime type.
    /// </summary>
    static bool HasMouseScript(GameObject go)
    {
        bool collider = false;
        foreach (Collider2D c in go.GetComponents<Collider2D>())
        {
            collider |= c.enabled;
        }
        if (!collider)
        {
            return false;
        }
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            if (script is NeighborhoodScene.IBuilding)
            {
                return true;
            }
            foreach (string method in new[] { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" })
            {
                if (script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
