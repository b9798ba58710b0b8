/*
 * Turns each input line into one simulated player action on the scenes that Launch starts:
 * pressing a named object's Button and PointerDown entries, calling a method or reading a field by
 * name through reflection, waiting, or printing every visible text. Run picks the command from the
 * line's first word and prints failures to standard output instead of throwing. Objects are found
 * by the names Scenes gives them, so renaming an object there changes which commands reach it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The commands that stand for the player's taps: NAME.Method [args], click NAME [N],
/// wait SECONDS and screen.
/// </summary>
public static class Host
{
    public static void Launch()
    {
        Engine.Launch(Scenes.Game, Scenes.AdsTest);
    }

    public static void Run(string line)
    {
        Engine.StartPending();
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # return here, after StartPending but before
        // DestroyPending is reached.
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        try
        {
            // Parsed with the invariant culture, so "wait 0.5" reads the same on any system
            // locale.
            if (words[0] == "wait" && words.Length == 2) Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
            else if (words[0] == "click" && words.Length >= 2) Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
            else if (words[0] == "screen") Screen();
            else if (words[0].Contains('.')) Call(words[0], words.Skip(1).ToArray());
            else System.Console.WriteLine("Unknown command: " + line);
        }
        catch (Exception e)
        {
            // Reflection wraps exceptions thrown inside the invoked method, so the inner one is
            // printed to show the game's own error.
            if (e is TargetInvocationException) e = e.InnerException;
            System.Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
        }
        Engine.DestroyPending();
    }

    /// <summary>Presses the Nth active object with that name, as the EventSystem does.</summary>
    static void Click(string name, int n)
    {
        // N counts from 1: "click Star 3" skips two active Star objects. An N of 0 or below skips
        // nothing and takes the first.
        var go = Engine.SceneObjects().Where(g => g.name == name && g.activeInHierarchy).Skip(n - 1).FirstOrDefault();
        if (go == null) { System.Console.WriteLine("No active " + name); return; }
        var button = go.GetComponent<Button>();
        if (button != null) button.onClick.Invoke();
        var trigger = go.GetComponent<EventTrigger>();
        // Only PointerDown entries fire, so a click never reaches PointerUp handlers.
        if (trigger != null)
            foreach (var entry in trigger.triggers.Where(e => e.eventID == EventTriggerType.PointerDown).ToList())
                entry.callback.Invoke(new PointerEventData());
    }

    /// <summary>As SendMessage: the method on each component that has it; else a field's value.</summary>
    static void Call(string target, string[] args)
    {
        // Splitting at the last dot lets an object name contain dots: "A.B.Play" looks for object
        // "A.B".
        int dot = target.LastIndexOf('.');
        string name = target.Substring(0, dot), member = target.Substring(dot + 1);
        var go = GameObject.Find(name);
        if (go == null) { System.Console.WriteLine("No active " + name); return; }
        if (member == "SetActive") { go.SetActive(bool.Parse(args[0])); return; }
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        bool called = false;
        foreach (var c in go.GetComponents<Component>())
        {
            // Matched by name and argument count only; the first overload with that count on each
            // component is used.
            var method = c.GetType().GetMethods(all).FirstOrDefault(m => m.Name == member && m.GetParameters().Length == args.Length);
            if (method == null) continue;
            method.Invoke(c, method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
            called = true;
        }
        if (called) return;
        foreach (var c in go.GetComponents<Component>())
        {
            var field = c.GetType().GetField(member, all);
            var property = c.GetType().GetProperty(member, all);
            if (field == null && property == null) continue;
            // A field wins over a property of the same name, and only the first component that has
            // either is reported.
            System.Console.WriteLine(target + " = " + (field != null ? field.GetValue(c) : property.GetValue(c)));
            return;
        }
        System.Console.WriteLine("No " + member + " on " + name);
    }

    static object Convert(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text);
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Each active Text and TextMesh in hierarchy order, as "path: text".</summary>
    static void Screen()
    {
        foreach (var go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
        {
            var text = go.GetComponent<Text>();
            var mesh = go.GetComponent<TextMesh>();
            if (text != null || mesh != null)
                System.Console.WriteLine(Path(go.transform) + ": " + (text != null ? text.text : mesh.text).Replace("\n", "\\n"));
        }
    }

    static string Path(Transform t)
    {
        // Builds the hierarchy path, for example "Canvas/StartMenu/Play/Text".
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
