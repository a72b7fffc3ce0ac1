// The Player: plays Unity's part. It builds the game's scenes (Scenes.cs), starts one, then reads
// commands, one a line, and runs them: frames, scene loads and what the devices do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Holds only the writer; every piece of game state lives in the static Engine, and Start resets
/// it, so only one run exists at a time even with several Players.
/// </summary>
public class Player
{
    readonly TextWriter output;

    public Player(TextWriter output)
    {
        this.output = output;
    }

    public static void Main(string[] args)
    {
        var player = new Player(Console.Out);
        // The optional first argument is the scene index to start from. A non-numeric argument
        // makes int.Parse throw before any scene is built, because nothing here catches it.
        player.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        // The "> " prompt appears only when a person is typing, so piped command files give output
        // without prompts.
        bool prompt = !Console.IsInputRedirected;
        string line;
        while (true)
        {
            if (prompt) Console.Write("> ");
            // The loop ends at the end of input, where ReadLine gives null, or once Run reports
            // that the game has quit.
            if ((line = Console.ReadLine()) == null || !player.Run(line)) break;
        }
    }

    /// <summary>A new run of the game: the engine forgets everything and the scene is loaded.</summary>
    public void Start(int scene)
    {
        Engine.Reset();
        // Output is set before Register and Load so that the "Scene … loaded" line and all Debug
        // output go to this writer and not to the engine's default console.
        Engine.Output = output.WriteLine;
        // Registration must come before Load, because LoadScene checks the index against
        // Engine.Scenes and calls Engine.Build, and both are empty after Reset.
        Scenes.Register();
        Load(scene);
    }

    /// <summary>Loads a scene and shows its first frame, before any input reaches it.</summary>
    static void Load(int scene)
    {
        Engine.LoadScene(scene);
        // This Step runs Start for the newly built behaviours and plays one frame. Without it, the
        // first command would reach objects that had not started yet.
        Engine.Step();
    }

    /// <summary>Runs one command; false once the game has quit.</summary>
    public bool Run(string line)
    {
        // A token is either a quoted span or a run of non-spaces, and the quotes are stripped. For
        // example, `axis "Mouse X" 0.5` gives ["axis", "Mouse X", "0.5"].
        var words = Regex.Matches(line.Trim(), "\"[^\"]*\"|\\S+").Cast<Match>().Select(m => m.Value.Trim('"')).ToArray();
        // Blank lines and lines starting with # do nothing; they only report whether the game has
        // already quit.
        if (words.Length == 0 || words[0].StartsWith("#")) return !Engine.QuitRequested;
        // The words after the command are rejoined with single spaces, so `press "left ctrl"`
        // gives rest "left ctrl".
        string rest = string.Join(" ", words.Skip(1));
        try { Command(words, rest); }
        catch (Exception e) { output.WriteLine("Error: " + (e.InnerException ?? e).Message); }
        return !Engine.QuitRequested;
    }

    void Command(string[] words, string rest)
    {
        switch (words[0])
        {
            // Seconds become frames at 60 a second, which matches Engine.DeltaTime. For example,
            // "wait 0.5" runs 30 frames.
            case "wait": Frames((int)Math.Round(Num(words[1]) * 60)); break;
            case "frames": Frames(int.Parse(words[1])); break;
            case "scene":
                int index;
                // The scene can be given by number or by name. An unknown name gives IndexOf -1,
                // which LoadScene rejects with an error line, but Load still steps one frame of
                // the current scene.
                Load(int.TryParse(rest, out index) ? index : Array.IndexOf(Engine.Scenes, rest));
                break;
            case "mouse": Engine.Pointer(Num(words[1]), Num(words[2])); break;
            case "click": Engine.Click(int.Parse(words[1])); break;
            case "press": Engine.Press(rest); break;
            case "hold": Engine.Hold(rest); break;
            case "release":
                // "release touch" ends the touch; any other name releases that key or button.
                if (rest == "touch") Engine.TouchUp();
                else Engine.Release(rest);
                break;
            // The axis name is every word between the command and the last word, and the last word
            // is the value. For example, `axis Mouse X 0.5` sets "Mouse X" to 0.5.
            case "axis": Engine.Axis(string.Join(" ", words.Skip(1).Take(words.Length - 2)), Num(words.Last())); break;
            // An empty rest is handled apart because Split on "" would give one empty name instead
            // of no joysticks.
            case "joysticks": Engine.Joysticks(rest.Length == 0 ? new string[0] : rest.Split(',').Select(s => s.Trim()).ToArray()); break;
            // "Windows" is a shorthand for WindowsPlayer. Every other name must spell a
            // RuntimePlatform member exactly, or Enum.Parse throws and Run prints the error.
            case "platform": Engine.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), rest == "Windows" ? "WindowsPlayer" : rest); break;
            case "touch": Engine.Touch(Num(words[1]), Num(words[2])); break;
            case "type": Find(words[1]).GetComponent<UnityEngine.UI.InputField>().text = string.Join(" ", words.Skip(2)); break;
            case "call": Call(Find(words[1]), words[2], words.Skip(3).ToArray()); break;
            case "show": Show(Find(rest)); break;
            // Entries print as "null" when the texture is null or destroyed, since the test uses
            // UnityEngine.Object's bool conversion.
            case "gui": output.WriteLine("gui: " + string.Join(", ", Engine.Drawn.Select(t => t ? t.name : "null"))); break;
            case "quit": Application.Quit(); break;
            default: output.WriteLine("Unknown command: " + words[0]); break;
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same whatever the machine's locale.
    /// </summary>
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    void Frames(int n)
    {
        // Stops at once if a frame requests quitting, so later frames are not played after quit.
        for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Step();
    }

    static GameObject Find(string name)
    {
        // Only active objects are found, so an object hidden with SetActive(false) cannot be typed
        // into, called or shown.
        var go = GameObject.Find(name);
        if (go == null) throw new ArgumentException("No active object named " + name);
        return go;
    }

    /// <summary>What a UI button or an animation event does: the public method on the object's components.</summary>
    static void Call(GameObject go, string method, string[] args)
    {
        // Components are searched in order, and on each one any public method with the right name
        // and number of parameters qualifies. The first match is invoked and the search ends.
        foreach (var c in go.GetComponents<Component>())
            foreach (var m in c.GetType().GetMethods().Where(m => m.Name == method && m.GetParameters().Length == args.Length))
            {
                var values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
                var r = m.Invoke(c, values);
                // A method that returns an IEnumerator is started as a coroutine of its component,
                // so its body advances over later frames instead of stopping at its first yield.
                if (r is System.Collections.IEnumerator) ((MonoBehaviour)c).StartCoroutine((System.Collections.IEnumerator)r);
                return;
            }
        throw new ArgumentException(go.name + " has no public " + method + " taking " + args.Length + " argument(s)");
    }

    static object Convert(string s, Type t)
    {
        // GameObject and Transform arguments are names of active objects. Enums are given by
        // member name, and everything else goes through ChangeType: "1.5" to float, "true" to
        // bool.
        if (t == typeof(GameObject)) return Find(s);
        if (t == typeof(Transform)) return Find(s).transform;
        if (t.IsEnum) return Enum.Parse(t, s);
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    /// <summary>Position, active flag, the public fields of the components, a renderer's colour and their classes' public static fields.</summary>
    void Show(GameObject go)
    {
        output.WriteLine(go.name + " active " + go.activeSelf + " position " + go.transform.position);
        // Transform is skipped because its position was already printed on the line above.
        foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            var t = c.GetType();
            var fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Text(f.GetValue(c)))
                .Concat(t.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => !f.IsLiteral).Select(f => "static " + f.Name + "=" + Text(f.GetValue(null))));
            var renderer = c as Renderer;
            // The colour part is added only for a live Renderer; a null or destroyed one makes the
            // bool test false.
            output.WriteLine("  " + t.Name + ": " + string.Join(" ", fields) + (renderer ? " color=" + renderer.material.color : ""));
        }
    }

    static string Text(object v)
    {
        if (v == null) return "null";
        var o = v as UnityEngine.Object;
        // ReferenceEquals separates Unity objects from other values. The second test then prints
        // "null" for a destroyed object, whose reference is still non-null.
        if (!ReferenceEquals(o, null)) return o ? o.name : "null";
        var a = v as Array;
        // Arrays show only their element type and length, for example "Sprite[26]" for RuneMaker's
        // runes.
        if (a != null) return v.GetType().GetElementType().Name + "[" + a.Length + "]";
        return System.Convert.ToString(v, CultureInfo.InvariantCulture);
    }
}
