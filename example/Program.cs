// The example host: builds the scenes (Scenes.cs), loads MainMenu, runs the frame loop and takes
// typed commands (stdin, one a line) as the player's input. Saves go to --prefs DIR or ./saves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Stands in for the editor's EventTrigger (pointer down/up) on a UI object
public class PointerHandler : MonoBehaviour
{
    /// <summary>
    /// Invoked by Host's down command when its NAME is not a key name and names this object; the
    /// scene builder adds the listeners.
    /// </summary>
    public UnityEvent onDown = new UnityEvent();
    /// <summary>
    /// Invoked by Host's up command in the same way as onDown.
    /// </summary>
    public UnityEvent onUp = new UnityEvent();
}

/// <summary>
/// Drives the game from text. Start resets the engine, registers the scenes and loads MainMenu, and
/// Do then runs one command at a time. Replies go to Engine.Output, which Start sets, so Start must
/// run before any Do.
/// </summary>
public static class Host
{
    /// <summary>
    /// Printed when Run rejects a command, either for an unknown verb or for a bad or missing
    /// argument. A well-formed command whose object is absent prints a "No active" line instead.
    /// </summary>
    private const string Usage = "Commands: click NAME [N] | down KEY|NAME | up KEY|NAME | slide NAME VALUE | "
        + "wait SECONDS | goto NAME | fire [head] | weapon N | show | quit";

    public static void Main(string[] args)
    {
        string dir = Path.Combine(Environment.CurrentDirectory, "saves");
        // The loop only reads --prefs when a value follows it, so a trailing --prefs is ignored.
        // If the flag appears more than once, the last pair wins.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--prefs")
                dir = args[i + 1];
        }
        // Creates any missing parent folders too, and does nothing if the folder already exists.
        Directory.CreateDirectory(dir);

        Start(dir, Console.Out);
        string line;
        // Ends at end of input, when ReadLine gives null, or when Do reports that the game should
        // stop.
        while ((line = Console.ReadLine()) != null)
        {
            // An exception from the command or from one of its frames is reported, and the loop
            // reads the next line. The frames still left for that command are not run.
            try
            {
                if (!Do(line))
                    break;
            }
            catch (Exception e)
            {
                Engine.Output.WriteLine("Error: " + e.Message);
            }
        }
    }

    public static void Start(string prefsDir, TextWriter output)
    {
        Engine.Reset(prefsDir);
        Engine.Output = output;
        Scenes.Register();
        // The scenes must be registered before this load. One frame then runs before the first
        // command is read.
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
    }

    // Runs one command and then a frame (wait: its frames); false once the game should end
    public static bool Do(string line)
    {
        // A null separator splits on any whitespace, and empty entries are dropped. So "  click
        // PlayBtn " becomes ["click", "PlayBtn"].
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // A blank line runs no frame and only reports whether a quit was already requested.
        if (a.Length == 0)
            return !Engine.QuitRequested;
        // quit ends at once, without running a frame.
        if (a[0] == "quit")
            return false;

        // Each command costs one frame unless wait replaces this count. A wait that rounds to 0 or
        // below runs no frame.
        int frames = 1;
        // A rejected command still falls through to its frame.
        if (!Run(a, ref frames))
            Engine.Output.WriteLine(Usage);
        // Stops early once a frame requests a quit. For example, "wait 2" runs up to 120 frames.
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
            Engine.Frame();

        return !Engine.QuitRequested;
    }

    /// <summary>
    /// Returns false only for a malformed command. A well-formed one whose target is absent prints
    /// a message and still returns true.
    /// </summary>
    private static bool Run(string[] a, ref int frames)
    {
        string name = a.Length > 1 ? a[1] : null;
        var inv = CultureInfo.InvariantCulture;
        float f;
        int n;
        switch (a[0])
        {
            case "click":
                n = 1;
                // n stays 1 without a third word, and "click PlayBtn 2" takes the second active
                // match. An n of 0 or below never counts down to 0 in Find, so it reports a
                // missing button.
                if (name == null || (a.Length > 2 && !int.TryParse(a[2], out n)))
                    return false;
                var btn = Find<Button>(name, n);
                if (btn != null)
                    btn.onClick.Invoke();
                else
                    Missing("button", name);
                return true;
            case "down":
            case "up":
                if (name == null)
                    return false;
                bool down = a[0] == "down";
                // Key names win over object names. An object named like a KeyCode, such as
                // "Space", cannot be reached as a pointer target.
                if (IsKey(name, out KeyCode key))
                {
                    if (down)
                        Engine.Press(key);
                    else
                        Engine.Release(key);
                }
                else
                {
                    var ptr = Find<PointerHandler>(name);
                    if (ptr != null)
                        (down ? ptr.onDown : ptr.onUp).Invoke();
                    else
                        Missing("key or pointer target", name);
                }
                return true;
            case "slide":
                // The value is parsed with the invariant culture, so "0.5" is read the same under
                // any system locale.
                if (a.Length < 3 || !float.TryParse(a[2], NumberStyles.Float, inv, out f))
                    return false;
                var slider = Find<Slider>(name);
                if (slider != null)
                    slider.value = f;
                else
                    Missing("slider", name);
                return true;
            case "wait":
                if (name == null || !float.TryParse(name, NumberStyles.Float, inv, out f))
                    return false;
                // Counts 60 frames per second, rounded. "wait 1.5" gives 90 frames and "wait
                // 0.005" gives 0.
                frames = Mathf.RoundToInt(f * 60);
                return true;
            case "goto":
                if (name == null)
                    return false;
                // The player is checked first. With no player, that message is printed even if the
                // target is also absent.
                var player = UnityEngine.Object.FindObjectOfType<FPSPlayer>();
                var target = Find<Transform>(name);
                if (player == null)
                    Missing("player", "");
                else if (target == null)
                    Missing("object", name);
                else
                    player.transform.position = target.position;
                return true;
            case "fire":
                // "fire" is a body shot and "fire head" a headshot. Any other second word rejects
                // the command.
                if (name != null && name != "head")
                    return false;
                var weapons = UnityEngine.Object.FindObjectOfType<PlayerWeapons>();
                if (weapons != null)
                    weapons.weaponOrder[weapons.currentWeapon].GetComponent<WeaponBehavior>().Fire(name == "head");
                else
                    Missing("player", "");
                return true;
            case "weapon":
                if (name == null || !int.TryParse(name, out n))
                    return false;
                var pw = UnityEngine.Object.FindObjectOfType<PlayerWeapons>();
                if (pw != null)
                    pw.StartCoroutine(pw.SelectWeapon(n, false, false));
                else
                    Missing("player", "");
                return true;
            case "show":
                Show();
                return true;
        }
        // Unknown verbs end here, which makes Do print Usage.
        return false;
    }

    private static void Missing(string what, string name)
    {
        // With an empty name the line ends in a space, as in "No active player ".
        Engine.Output.WriteLine("No active " + what + " " + name);
    }

    // A KeyCode name (not a number, which Enum.TryParse would also take)
    private static bool IsKey(string s, out KeyCode key)
    {
        // Enum.TryParse with ignoreCase takes "space", but it also takes numbers such as "32" and
        // comma lists. The digit test rejects input that starts with a digit, and IsDefined
        // rejects values that are not single members, such as "-5". s[0] exists because Do drops
        // empty tokens.
        return Enum.TryParse(s, true, out key) && !char.IsDigit(s[0]) && Enum.IsDefined(typeof(KeyCode), key);
    }

    // The nth (1-based) active object named name or name(Clone) that has a T
    private static T Find<T>(string name, int n = 1) where T : Component
    {
        // Walks a copy of Engine.Objects, so "nth" counts in that list's order.
        foreach (var go in Engine.Objects.ToList())
        {
            // Destroyed and inactive objects are skipped. Both "Enemy" and "Enemy(Clone)" match
            // "Enemy", so instantiated prefabs can be named by their prefab name.
            if (go == null || !go.activeInHierarchy || (go.name != name && go.name != name + "(Clone)"))
                continue;
            var c = go.GetComponent<T>();
            // n only counts down on objects that have a T, so a same-named object without one does
            // not use up a match.
            if (c != null && --n == 0)
                return c;
        }
        return null;
    }

    private static void Show()
    {
        var w = Engine.Output;
        w.WriteLine("Scene: " + Engine.SceneName);
        foreach (var go in Engine.Objects.ToList())
        {
            if (go == null || !go.activeInHierarchy)
                continue;
            // One object can print several lines: a button line or a text line, plus a fill line
            // and a slider line.
            var btn = go.GetComponent<Button>();
            var txt = go.GetComponent<Text>();
            var img = go.GetComponent<Image>();
            var slider = go.GetComponent<Slider>();
            if (btn != null)
            {
                // The button with its own sprite and its children's texts and sprites
                var parts = new List<string> { "[" + go.name + "]" };
                if (img != null && img.sprite != null)
                    parts.Add(img.sprite.name);
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    var child = go.transform.GetChild(i).gameObject;
                    // Only direct, active children are read for the button's line.
                    if (!child.activeInHierarchy)
                        continue;
                    var ct = child.GetComponent<Text>();
                    var ci = child.GetComponent<Image>();
                    if (ct != null && !string.IsNullOrEmpty(ct.text))
                        parts.Add(ct.text);
                    if (ci != null && ci.sprite != null)
                        parts.Add(ci.sprite.name);
                }
                w.WriteLine(string.Join(" ", parts));
            }
            else if (txt != null && !InButton(go))
                w.WriteLine(go.name + ": " + txt.text);
            // Any image, a button's own included, shows a fill below 1 as a rounded percent: 0.456
            // prints "46%".
            if (img != null && img.fillAmount < 1)
                w.WriteLine(go.name + ": " + Mathf.RoundToInt(img.fillAmount * 100) + "%");
            if (slider != null)
                w.WriteLine(go.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
        }
        foreach (var label in Engine.Labels)
            w.WriteLine("Label: " + label);
        var map = UnityEngine.Object.FindObjectOfType<bl_MiniMap>();
        if (map != null)
        {
            foreach (var item in map.Items)
            {
                var p = item.Position;
                // Each coordinate gets at most one decimal, so (12.34, 0, -3) prints "(12.3, 0,
                // -3)". An item with no icon prints "none".
                w.WriteLine(string.Format(CultureInfo.InvariantCulture, "Minimap: {0} ({1:0.#}, {2:0.#}, {3:0.#})",
                    item.Icon != null ? item.Icon.name : "none", p.x, p.y, p.z));
            }
        }
    }

    private static bool InButton(GameObject go)
    {
        // Checks every ancestor, not just the direct parent.
        for (var p = go.transform.parent; p != null; p = p.parent)
        {
            if (p.GetComponent<Button>() != null)
                return true;
        }
        return false;
    }
}
