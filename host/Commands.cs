// The typed commands: what a player's taps and keys, and a scene's wired buttons, would do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

static class Commands
{
    static readonly Assembly game = typeof(ApplicationController).Assembly;

    /// <summary>
    /// Splits the line at its first space into the verb and the trimmed rest. For example, "slide
    /// Canvas/x 0.5" gives verb "slide" and rest "Canvas/x 0.5". HostError messages are logged as
    /// "error: …". Every other exception goes through LogException, so a failing command is logged
    /// and the next line still runs.
    /// </summary>
    public static void Run(string line)
    {
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        try
        {
            switch (verb)
            {
                case "load": SceneManager.LoadScene(rest); break;
                // Parsing with the invariant culture reads "0.5" the same way under any system
                // locale.
                case "wait": Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
                case "call": Call(rest); break;
                case "click": Click(rest); break;
                case "toggle": Toggle(rest); break;
                case "slide": Slide(rest); break;
                case "key": Key(rest); break;
                case "text": Text(rest); break;
                case "show": Show(); break;
                case "where": Where(rest); break;
                case "pause": Engine.Background(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
                default: Engine.Log("error: unknown command " + verb); break;
            }
        }
        catch (HostError e) { Engine.Log("error: " + e.Message); }
        catch (Exception e) { Engine.LogException(e); }
    }

    /// <summary>
    /// Marks the host's own usage and lookup errors, which Run reports as one line instead of a
    /// stack trace.
    /// </summary>
    class HostError : Exception { public HostError(string message) : base(message) { } }

    static void Wait(float seconds)
    {
        // Turns seconds into whole frames. For example, with a frameStep of 0.02, "wait 1" runs 50
        // frames and "wait 0.03" rounds 1.5 to 2. The loop stops early once a quit is requested.
        int frames = (int)Math.Round(seconds / Time.frameStep);
        for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.RunFrame();
    }

    static void Call(string rest)
    {
        var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length < 2) throw new HostError("call TYPE METHOD [ARG...]");
        // Takes the first type in the game's assembly whose simple name matches, whatever its
        // namespace.
        var type = game.GetTypes().FirstOrDefault(t => t.Name == words[0]) ?? throw new HostError("unknown type " + words[0]);
        var args = words.Skip(2).ToArray();
        var candidates = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(m => m.Name == words[1]).ToList();
        if (candidates.Count == 0) throw new HostError("unknown method " + words[0] + "." + words[1]);
        // A single-string overload wins whenever there are arguments. It then receives the whole
        // remainder of the line, spaces included.
        var method = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string) && args.Length > 0);
        if (method != null)
        {
            // Cuts the line after "METHOD ". For "call Store Buy Big Bike", args becomes the one
            // string "Big Bike" instead of two words.
            int at = rest.IndexOf(words[1] + " ", StringComparison.Ordinal) + words[1].Length + 1;
            args = new[] { rest.Substring(at).Trim() };
        }
        object[] values = null;
        // Among overloads, the first whose parameters the arguments convert to.
        foreach (var m in method != null ? new List<MethodInfo> { method } : candidates)
        {
            var ps = m.GetParameters();
            // An overload fits only if the count of arguments lies between its number of required
            // parameters and its total number of parameters.
            if (args.Length > ps.Length || args.Length < ps.Count(p => !p.IsOptional)) continue;
            // Parameters beyond the given arguments take their declared defaults. A conversion
            // failure moves on to the next overload instead of failing the command.
            try { values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray(); }
            catch (Exception e) when (e is HostError || e is InvalidCastException || e is FormatException || e is ArgumentException) { continue; }
            method = m;
            break;
        }
        // values is still null only when no overload accepted the arguments.
        if (values == null) throw new HostError(words[0] + "." + words[1] + " takes other arguments");
        object target = null;
        if (!method.IsStatic)
        {
            // For instance methods, the first search is FindObjectOfType. If that finds nothing,
            // the search walks every root's children, inactive ones included, and takes the first
            // component of the type.
            target = UnityEngine.Object.FindObjectOfType(type)
                ?? Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Component>(true)).FirstOrDefault(c => type.IsInstanceOfType(c))
                ?? throw new HostError("no " + words[0] + " in the scene");
        }
        try
        {
            var result = method.Invoke(target, values);
            // Methods returning an IEnumerator are not logged. Any other non-void result is logged
            // as "= value", or "= null".
            if (method.ReturnType != typeof(void) && !(result is System.Collections.IEnumerator)) Engine.Log("= " + (result ?? "null"));
        }
        catch (TargetInvocationException e) { Engine.LogException(e.InnerException); }
    }

    static object Convert(string arg, Type type)
    {
        // Checks run in this order: string, enum (case-insensitive), GameObject by path, CarData
        // by id, any Component at a path, then ChangeType with the invariant culture.
        if (type == typeof(string)) return arg;
        if (type.IsEnum) return Enum.Parse(type, arg, true);
        if (type == typeof(GameObject)) return Find(arg);
        if (type == typeof(CarData)) return AllCarsController.GetMyCarWithId(arg) ?? throw new HostError("no car " + arg);
        if (typeof(Component).IsAssignableFrom(type)) return Find(arg).GetComponent(type) ?? throw new HostError("no " + type.Name + " at " + arg);
        return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The objects at a path of names from the scene root, joined by "/"; "name#2" is the second of the
    /// same-named objects there.
    /// </summary>
    static List<Transform> FindAll(string path)
    {
        // The first segment is matched against the roots, and each later segment against the
        // children of the previous matches. For example, "Canvas/InGame/hud" keeps the "hud"
        // children of every "InGame" under every root named "Canvas".
        var found = Engine.Roots().Select(r => r.transform).ToList();
        bool first = true;
        foreach (var part in path.Split('/'))
        {
            var name = part.Split('#')[0];
            var candidates = first ? found : found.SelectMany(t => t.Cast<Transform>());
            first = false;
            found = candidates.Where(t => t.name == name).ToList();
            // "result#2" skips one match and keeps the next, so it gives the second same-named
            // object or nothing if there is only one.
            if (part.Contains('#')) found = found.Skip(int.Parse(part.Split('#')[1]) - 1).Take(1).ToList();
        }
        return found;
    }

    static GameObject Find(string path)
    {
        return FindAll(path).FirstOrDefault()?.gameObject ?? throw new HostError("nothing at " + path);
    }

    static GameObject FindActive(string path)
    {
        var go = Find(path);
        // Rejects objects that are hidden in the hierarchy, so a command cannot press what a
        // player could not see.
        if (!go.activeInHierarchy) throw new HostError(path + " is not active");
        return go;
    }

    static void Click(string path)
    {
        var go = FindActive(path);
        var button = go.GetComponent<Button>();
        // A Button takes precedence and is fired only when interactable. Without one, every
        // IPointerClickHandler on the object receives a new PointerEventData.
        if (button != null)
        {
            if (!button.interactable) throw new HostError(path + " is not interactable");
            button.onClick.Invoke();
            return;
        }
        var handlers = go.GetComponents<IPointerClickHandler>();
        if (handlers.Length == 0) throw new HostError("nothing to click at " + path);
        foreach (var h in handlers) h.OnPointerClick(new PointerEventData());
    }

    static void Toggle(string rest)
    {
        // Splitting at the last space lets the path contain spaces. Any word other than "on" turns
        // the toggle off.
        int space = rest.LastIndexOf(' ');
        if (space < 0) throw new HostError("toggle PATH on|off");
        var toggle = FindActive(rest.Substring(0, space)).GetComponent<Toggle>() ?? throw new HostError("no Toggle at " + rest.Substring(0, space));
        toggle.isOn = rest.Substring(space + 1) == "on";
    }

    static void Key(string rest)
    {
        var words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length != 2 || (words[1] != "down" && words[1] != "up")) throw new HostError("key KEYCODE down|up");
        // Key names are parsed case-insensitively into KeyCode, and "down" presses while "up"
        // releases.
        Keyboard.Set((KeyCode)Enum.Parse(typeof(KeyCode), words[0], true), words[1] == "down");
    }

    static void Text(string rest)
    {
        // The path ends at the first space and the text may contain spaces. "text PATH" with
        // nothing after it empties the field.
        int space = rest.IndexOf(' ');
        string path = space < 0 ? rest : rest.Substring(0, space);
        var field = FindActive(path).GetComponent<InputField>() ?? throw new HostError("no InputField at " + path);
        field.text = space < 0 ? "" : rest.Substring(space + 1);
    }

    static void Slide(string rest)
    {
        // The value after the last space is parsed with the invariant culture and assigned
        // directly, with no range check here.
        int space = rest.LastIndexOf(' ');
        if (space < 0) throw new HostError("slide PATH VALUE");
        var slider = FindActive(rest.Substring(0, space)).GetComponent<Slider>() ?? throw new HostError("no Slider at " + rest.Substring(0, space));
        slider.value = float.Parse(rest.Substring(space + 1), System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Where each object at PATH (same-named objects all) stands in the world, and what it shows.</summary>
    static void Where(string path)
    {
        var found = FindAll(path);
        if (found.Count == 0) throw new HostError("nothing at " + path);
        // Logs one line per match. Each line carries its position and Euler angles, plus
        // "inactive", "playing" or the RawImage's texture when these apply.
        foreach (var t in found)
            Engine.Log(path + ": position " + t.position + " rotation " + t.eulerAngles + (t.gameObject.activeInHierarchy ? "" : " inactive")
                + (t.GetComponent<ParticleSystem>()?.isPlaying == true ? " playing" : "") + (t.GetComponent<RawImage>()?.texture is Texture picture ? " texture " + picture : ""));
    }

    /// <summary>Each active Text that shows something, as PATH: text, in hierarchy order; a blank line ends it.</summary>
    static void Show()
    {
        foreach (var root in Engine.Roots()) ShowTree(root.transform, root.name);
        Engine.Log("");
    }

    static void ShowTree(Transform t, string path)
    {
        // An inactive object hides its whole subtree, so none of its descendants are listed.
        if (!t.gameObject.activeInHierarchy) return;
        foreach (var text in t.GetComponents<Text>())
            if (text.enabled && text.text.Length > 0) Engine.Log(path + ": " + text.text.Replace("\n", "\\n"));
        // Child paths grow by "/name", which gives the same form that FindAll accepts, without "#"
        // indices.
        foreach (Transform child in t) ShowTree(child, path + "/" + child.name);
    }
}
