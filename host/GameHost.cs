/*
 * Drives the game without touches, from typed commands. At start it registers each scene with the
 * script types named for its root, looking each name up by reflection in two assemblies. It then
 * loads the title scene and runs one frame. Execute splits each command line and hands it to Send,
 * Open, Set or a scene, key or wait call. After every acting command it runs one frame, so the
 * next screen dump already shows what the command changed. Screen walks the active hierarchy and
 * prints names with their texts, sprites and states.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part: registers the scenes of the build with their root scripts, loads the first
/// scene and turns typed commands into the calls that touches on the prefabs' buttons would make.
/// </summary>
public static class GameHost
{
    /// <summary>The scenes of the build and the scripts on each scene's root object.</summary>
    public static readonly (string scene, string[] scripts)[] SceneTable =
    {
        ("TitleScene", new[] { "TitleSceneController" }),
        ("HomeScene", new[] { "HomeSceneController" }),
        ("LevelSelectScene", new[] { "LevelSelectSceneController" }),
        ("Match3HexScene", new[] { "Elvevan.Match3hexa.Match3HexagonalGameDataController" }),
        ("OnetScene", new[] { "Elvevan.Onet.OnetGameDataController" }),
        ("HiddenObjectScene", new string[0]),
        ("OpeningScene", new string[0]),
        ("SolitaireScene", new string[0]),
        ("Match3Scene", new[] { "Match3.LevelManager" }),
    };

    /// <summary>
    /// Script names are looked up here first, in the assembly that holds Core.
    /// </summary>
    static readonly Assembly game = typeof(Core).Assembly;

    public static void RegisterScenes()
    {
        // A name found in neither assembly is dropped by the Where, so the scene is registered
        // with fewer scripts rather than failing; the scenes with empty arrays register with none.
        foreach (var (scene, scripts) in SceneTable)
            SceneManager.RegisterScene(scene, scripts.Select(n => game.GetType(n) ?? typeof(Match3.LevelManager).Assembly.GetType(n)).Where(t => t != null).ToArray());
    }

    /// <summary>Starts the player on the title scene and runs its first frame.</summary>
    public static void Boot()
    {
        // Registration comes before the first load, so the title scene's entry and its scripts are
        // in place when it is loaded by name.
        RegisterScenes();
        SceneManager.LoadScene("TitleScene");
        PlayerLoop.Frame();
    }

    /// <summary>Runs one typed command; returns false for "quit".</summary>
    public static bool Execute(string line)
    {
        // Quoted text stays one word: `send WLevelInfo Init "a b"` gives send, WLevelInfo, Init
        // and "a b" without the quotes.
        var words = Split(line);
        // A blank line does nothing and returns true, so the command loop keeps going.
        if (words.Count == 0) return true;
        string cmd = words[0].ToLowerInvariant();
        switch (cmd)
        {
            case "send":
                // With only three words the value is null and the method gets no argument; later
                // words are joined back with single spaces.
                Send(FindObject(words[1]), words[2], words.Count > 3 ? string.Join(" ", words.Skip(3)) : null);
                PlayerLoop.Frame();
                break;
            case "open":
                // The JSON is cut from the raw line rather than rebuilt from words, so the quotes
                // and spacing inside it survive; `open WShop {"tab": 2}` gives the text `{"tab":
                // 2}`.
                string json = line.Trim().Substring(line.Trim().IndexOf(words[1]) + words[1].Length).Trim();
                Open(words[1], json.Length > 0 ? json : null);
                PlayerLoop.Frame();
                break;
            case "scene":
                // A name that parses as a SceneID goes through Core, which also clears blockInput;
                // any other name is loaded directly.
                if (Enum.TryParse(words[1], out SceneID id)) Core.Instance.LoadScene(id);
                else SceneManager.LoadScene(words[1]);
                PlayerLoop.Frame();
                break;
            case "set":
                Set(FindObject(words[1]), string.Join(" ", words.Skip(2)));
                PlayerLoop.Frame();
                break;
            case "key":
                // The key name is matched without regard to case, so "space" and "Space" both
                // parse.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                PlayerLoop.Frame();
                break;
            case "wait":
                // The number is read with the invariant culture, so "0.5" parses the same whatever
                // the machine's locale.
                PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "screen":
                // Printing the screen only reads the hierarchy, so no frame is run.
                Console.Write(Screen());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("Unknown command: " + cmd + " (send, open, scene, set, key, wait, screen, quit)");
                break;
        }
        // Besides "quit", a quit raised by the game during the frame also ends the loop.
        return !PlayerLoop.hasQuit;
    }

    static List<string> Split(string line)
    {
        var words = new List<string>();
        var current = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in line.Trim())
        {
            // A quote only toggles the mode and is never kept. Setting any makes an empty pair
            // `""` yield an empty word, and `a"b c"d` yields the single word `ab cd`.
            if (c == '"') { quoted = !quoted; any = true; }
            else if (c == ' ' && !quoted) { if (any) words.Add(current.ToString()); current.Clear(); any = false; }
            else { current.Append(c); any = true; }
        }
        // Runs of spaces never produce empty words, because a word is only added when any is set.
        if (any) words.Add(current.ToString());
        return words;
    }

    /// <summary>The active object at a path ("WShop", "WChangeName/inputText"), searched by name at any depth.</summary>
    public static GameObject FindObject(string path)
    {
        // An exact path among active objects is tried first.
        var go = GameObject.Find(path);
        if (go != null) return go;
        var parts = path.Split('/');
        // As a fallback, every active object named like the first segment is a candidate; the path
        // then descends one active child per segment, and the first candidate whose whole path
        // resolves wins.
        foreach (var candidate in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == parts[0]))
        {
            var t = candidate.transform;
            for (int i = 1; i < parts.Length && t != null; i++)
                t = t.Cast<Transform>().FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeInHierarchy);
            if (t != null) return t.gameObject;
        }
        throw new ArgumentException("No active object at " + path);
    }

    /// <summary>SendMessage with the value turned into the method's parameter type.</summary>
    public static void Send(GameObject go, string method, string value)
    {
        // A method of one value and optional ones (WLevelInfo.Init) is what a button's script calls directly.
        var call = go.GetComponents<MonoBehaviour>().SelectMany(mb => mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .Where(m => m.Name == method && value != null && m.GetParameters().Length > 1 && m.GetParameters().Skip(1).All(p => p.IsOptional)).Select(m => (mb, m))).FirstOrDefault();
        // A public method whose first parameter is followed only by optional ones is called
        // directly, because SendMessage can carry just one argument.
        if (call.m != null)
        {
            var ps = call.m.GetParameters();
            // Only the first argument comes from the typed value; every other parameter gets its
            // declared default.
            call.m.Invoke(call.mb, ps.Select((p, i) => i == 0 ? Convert(value, p.ParameterType) : p.DefaultValue).ToArray());
            return;
        }
        // Otherwise the type of any one-parameter method of that name, public or not, converts the
        // value. If there is none, the value is dropped and the message goes without an argument.
        Type parameter = value == null ? null : ParameterType(go, method);
        if (parameter == null) go.SendMessage(method);
        else go.SendMessage(method, Convert(value, parameter));
    }

    /// <summary>The parameter type of the object's one-parameter method of that name, or null.</summary>
    static Type ParameterType(GameObject go, string method) => go.GetComponents<MonoBehaviour>()
        .SelectMany(mb => mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(m => m.Name == method && m.GetParameters().Length == 1)
        .Select(m => m.GetParameters()[0].ParameterType).FirstOrDefault();

    /// <summary>
    /// The order matters: string is passed as is; enums match names case-insensitively; numbers use
    /// the invariant culture; anything else is read as JSON. For example, "3" becomes the int 3 and
    /// `{"x":1}` becomes an object.
    /// </summary>
    static object Convert(string value, Type type)
    {
        if (type == typeof(string)) return value;
        if (type.IsEnum) return Enum.Parse(type, value, true);
        if (type == typeof(bool)) return bool.Parse(value);
        if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        return JsonConvert.DeserializeObject(value, type);
    }

    /// <summary>Opens a window as a button wired to WindowManager.ShowWindow would; JSON becomes its InitWithData argument.</summary>
    public static GameObject Open(string path, string json)
    {
        object data = null;
        if (json != null)
        {
            // The type comes from the window prefab's one-parameter InitWithData; without one, the
            // data is treated as a string.
            Type type = ParameterType(Resources.Load<GameObject>("Windows/" + path), "InitWithData") ?? typeof(string);
            // For a string target, text that is not valid JSON, such as hello, is passed as typed;
            // for other types the JSON error propagates.
            try { data = JsonConvert.DeserializeObject(json, type); }
            catch (JsonException) when (type == typeof(string)) { data = json; }
        }
        return Core.Instance.windowManager.ShowWindow(path, data);
    }

    /// <summary>Types into an input field, or sets a toggle, slider or dropdown.</summary>
    public static void Set(GameObject go, string value)
    {
        // Components are tried in their order on the object, and the first supported one takes the
        // value.
        foreach (var c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case TMP_InputField f: f.text = value; return;
                case Toggle t: t.isOn = bool.Parse(value); return;
                case Slider s: s.value = float.Parse(value, CultureInfo.InvariantCulture); return;
                // The dropdown takes an option index, not the option's text.
                case TMP_Dropdown d: d.value = int.Parse(value); return;
            }
        }
        throw new ArgumentException(go.name + " has no input field, toggle, slider or dropdown");
    }

    /// <summary>The active objects with their texts, sprites and toggles, indented by hierarchy.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        // Each active root is printed with its whole subtree.
        var roots = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.root == g.transform);
        foreach (var root in roots) Print(root.transform, 0, sb);
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        // An inactive object is skipped together with all its children.
        if (!t.gameObject.activeInHierarchy) return;
        var details = new List<string>();
        foreach (var c in t.GetComponents<Component>())
        {
            switch (c)
            {
                case TMP_InputField f: details.Add("input \"" + f.text + "\""); break;
                // Newlines are escaped so that each object stays on one output line.
                case TMP_Text text when !string.IsNullOrEmpty(text.text): details.Add("\"" + text.text.Replace("\n", "\\n") + "\""); break;
                case Image img when img.sprite != null: details.Add("sprite " + img.sprite.name); break;
                case SpriteRenderer sr when sr.sprite != null: details.Add("sprite " + sr.sprite.name); break;
                case Toggle toggle: details.Add("toggle " + (toggle.isOn ? "on" : "off")); break;
                // Only buttons that cannot be clicked are marked; clickable ones add nothing.
                case Button b when !b.interactable: details.Add("disabled"); break;
            }
        }
        // Each level of depth indents by two spaces.
        sb.Append(new string(' ', depth * 2)).Append(t.name);
        if (details.Count > 0) sb.Append("  ").Append(string.Join("  ", details));
        sb.AppendLine();
        foreach (Transform child in t) Print(child, depth + 1, sb);
    }
}
