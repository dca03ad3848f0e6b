/*
 * Runs the game from a text script. Start installs Scenes.Build as the scene builder, seeds
 * Unity's random generator and loads a scene, so it must come before Run. Run reads lines in order
 * and steps the engine frame by frame until the unscaled clock reaches each line's time. It then
 * hands the command to Do, which drives Input, button click listeners and MyButton pointer
 * handlers, finding objects through Target. Show renders a text snapshot of the live screen, and
 * all output goes to Engine.LogHandler when one is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's part: loads the first scene, steps frames and applies an input script's lines at their
/// times. A line is "seconds command [args]"; seconds count on the unscaled clock from the start.
/// </summary>
public static class Host
{
    public static void Start(int scene, int seed)
    {
        // Set before the load so that scene indexes are built by Scenes.Build.
        Engine.SceneBuilder = Scenes.Build;
        // Seeding before the load makes random draws taken while the scene builds and runs repeat
        // for the same seed.
        UnityEngine.Random.InitState(seed);
        Engine.LoadSceneNow(scene);
    }

    public static void Run(IEnumerable<string> lines)
    {
        foreach (string raw in lines)
        {
            // At most three parts, so the argument keeps its inner spaces: "1.5 axis Horizontal 1"
            // gives "1.5", "axis" and "Horizontal 1".
            string[] parts = raw.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines, lines with only a time and lines whose first word starts with # are
            // skipped.
            if (parts.Length < 2 || parts[0].StartsWith("#"))
            {
                continue;
            }
            // Invariant culture makes "1.5" parse the same on every locale; a malformed time
            // throws and ends the run.
            float at = float.Parse(parts[0], CultureInfo.InvariantCulture);
            // Steps until the clock is within a millisecond of the time, so a line at 2 runs on
            // the first frame past 1.999 s. A time already passed runs at once, and a quit request
            // stops the wait.
            while (Time.unscaledTime < at - 0.001f && !Engine.QuitRequested)
            {
                Engine.Step();
            }
            if (Engine.QuitRequested)
            {
                break;
            }
            // A false from Do (the quit command) ends the run without the closing line.
            if (!Do(parts[1], parts.Length > 2 ? parts[2] : ""))
            {
                Write("quit at " + parts[0] + " s");
                return;
            }
        }
        Write(Engine.QuitRequested ? "Application.Quit" : "end of script");
    }

    /// <summary>
    /// Applies one command now; false for quit.
    /// </summary>
    public static bool Do(string command, string arg)
    {
        // The trimmed whole argument names a key or a target path, and the split words feed the
        // axis command.
        arg = arg.Trim();
        string[] args = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (command)
        {
            case "down":
            case "up":
                // Enum.Parse throws on a name that is not a KeyCode.
                Input.SetKey(Enum.Parse<KeyCode>(arg), command == "down");
                break;
            case "axis":
                // Needs an axis name and a value, as in "axis Vertical -1".
                Input.SetAxis(args[0], float.Parse(args[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                // Target logs and returns null for a missing or inactive object, and the command
                // is then skipped.
                Target(arg)?.GetComponent<Button>().onClick.Invoke();
                break;
            // Press and release go straight to MyButton's pointer handlers with a fresh event, so
            // a button can be held across lines.
            case "press":
                ((IPointerDownHandler)Target(arg)?.GetComponent<MyButton>())?.OnPointerDown(new PointerEventData());
                break;
            case "release":
                ((IPointerUpHandler)Target(arg)?.GetComponent<MyButton>())?.OnPointerUp(new PointerEventData());
                break;
            case "show":
                // Unlike Write, this adds no "[Host]" prefix.
                Engine.LogHandler?.Invoke(Show());
                break;
            case "quit":
                return false;
            default:
                // An unknown command is logged and the run goes on.
                Write("unknown command " + command);
                break;
        }
        return true;
    }

    /// <summary>
    /// A text view of the screen: active texts, bar fills, element icons, canvas group alphas and the characters.
    /// </summary>
    public static string Show()
    {
        var s = new StringBuilder($"[Show] {Time.unscaledTime:0.00} s, game time {Time.time:0.00} s, time scale {Time.timeScale:0.##}");
        // Only non-empty screen texts are listed.
        foreach (TextMeshProUGUI t in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.text != ""))
        {
            s.Append($"\n  text  {Path(t.transform)}: {t.text}");
        }
        // World-space TextMeshPro objects are the popups, given with their x and y.
        foreach (TextMeshPro t in UnityEngine.Object.FindObjectsOfType<TextMeshPro>())
        {
            s.Append($"\n  popup {t.text} at {Format(t.transform.position)}");
        }
        foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.name.Contains("Bar") || i.name.Contains("Cooldown")))
        {
            s.Append($"\n  fill  {Path(i.transform)}: {i.fillAmount:0.###}");
        }
        // Lists visible images that are not opaque white. Channels summing below 4 means one
        // channel is under 1: the grey level image sums to about 0.50 × 3 + 1 ≈ 2.5.
        foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.color.a > 0 && i.color.r + i.color.g + i.color.b + i.color.a < 4))
        {
            s.Append($"\n  color {Path(i.transform)}: {i.color.r:0.##} {i.color.g:0.##} {i.color.b:0.##} {i.color.a:0.##}");
        }
        foreach (SlicedFilledImage i in UnityEngine.Object.FindObjectsOfType<SlicedFilledImage>())
        {
            s.Append($"\n  fill  {Path(i.transform)}: {i.fillAmount:0.###}");
        }
        // FindObjectsOfType skips inactive objects, so only the element icons now shown appear.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent?.GetComponent<UIElementContainerController>() != null))
        {
            s.Append($"\n  elem  {Path(t)}");
        }
        foreach (CanvasGroup g in UnityEngine.Object.FindObjectsOfType<CanvasGroup>())
        {
            s.Append($"\n  alpha {Path(g.transform)}: {g.alpha:0.###}");
        }
        foreach (Character c in UnityEngine.Object.FindObjectsOfType<Character>())
        {
            CharacterInfo info = c.CharacterInfo;
            s.Append($"\n  char  {c.CharacterDataSO.characterName}{(c.enabled ? "" : " (off)")} at {Format(c.transform.position)}"
                + $" HP {info.HP:0}/{info.maxHP:0} {c.State}");
        }
        return s.ToString();
    }

    // A path as Engine.Find takes it; a segment "#i" names the parent's i-th active child (e.g. the slots).
    static GameObject Target(string path)
    {
        string[] names = path.Split('/');
        // The first segment goes through Engine.Find, and later ones walk down from it.
        Transform t = Engine.Find(names[0])?.transform;
        for (int i = 1; i < names.Length && t != null; i++)
        {
            // "#2" gives index 2, and int.Parse throws if the rest is not a number.
            int index = names[i].StartsWith("#") ? int.Parse(names[i].Substring(1)) : -1;
            Transform parent = t;
            // Indexed children come from FindObjectsOfType, so #i counts only active children, in
            // the order that call returns them. ElementAtOrDefault gives null past the end.
            t = index < 0 ? t.Find(names[i]) : UnityEngine.Object.FindObjectsOfType<Transform>().Where(c => c.parent == parent).ElementAtOrDefault(index);
        }
        // Inactive targets are refused as well as missing ones, with a log line saying which.
        if (t == null || !t.gameObject.activeInHierarchy)
        {
            Write((t == null ? "no object " : "inactive ") + path);
            return null;
        }
        return t.gameObject;
    }

    static string Path(Transform t)
    {
        // Builds the full name from the scene root down, such as "Canvas/Timer/Text".
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    static string Format(Vector3 v)
    {
        // Only x and y, with a point as the decimal mark on every locale.
        return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", v.x, v.y);
    }

    static void Write(string message)
    {
        Engine.LogHandler?.Invoke("[Host] " + message);
    }
}
