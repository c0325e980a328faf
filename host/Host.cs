// The host: starts the engine stand-in, registers the scene builder and the prefabs, and runs the typed
// commands. The tests drive the game through it as a player does.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    public static void Setup()
    {
        Engine.SceneBuilder = Scenes.Build;
        Prefabs.Register();
    }

    /// <summary>Loads the first scene, as the player does at start.</summary>
    public static void Run(string scene) => Engine.LoadNow(scene);

    /// <summary>Runs one command line; false once the program should stop.</summary>
    public static bool Command(string line)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops the empty words
        // that runs of spaces would leave, so a blank line does nothing and returns true.
        var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        // A missing word raises IndexOutOfRangeException and a bad number raises FormatException.
        // Both are reported as one error line and the loop goes on; any other exception is not
        // caught here.
        try
        {
            switch (words[0])
            {
                case "tick": Tick(words.Length > 1 ? int.Parse(words[1]) : 1); break;
                // InvariantCulture makes "0.5" read the same whatever the machine's locale.
                case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "click": Click(words[1]); break;
                case "drag": Drag(words[1], words[2]); break;
                case "hold": Hold(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); break;
                case "show": Console.Write(Show(words.Length > 1 ? words[1] : null)); break;
                case "scene": Engine.LoadNow(words[1]); break;
                case "quit": return false;
                default: Console.WriteLine("error: unknown command " + words[0]); break;
            }
        }
        catch (IndexOutOfRangeException) { Console.WriteLine("error: " + words[0] + " needs more words"); }
        catch (FormatException) { Console.WriteLine("error: " + words[0] + " needs a number"); }
        catch (HostError e) { Console.WriteLine("error: " + e.Message); }
        // Every command but quit keeps the program running, even after an error.
        return true;
    }

    /// <summary>
    /// An error in a command, such as a missing or unreachable object; it is printed as a line
    /// rather than ending the run.
    /// </summary>
    public class HostError : Exception { public HostError(string m) : base(m) { } }

    public static void Tick(int frames = 1)
    {
        // A count of zero or less runs no frames.
        for (int i = 0; i < frames; i++) Engine.Tick();
    }

    /// <summary>Frames for that many seconds of game time.</summary>
    public static void Wait(float seconds)
    {
        // Stops once within 0.0001 s of the end, so float rounding in the summed time does not
        // cost an extra frame. The guard caps the loop at a million frames in case game time does
        // not advance.
        float end = Time.time + seconds;
        for (int guard = 0; Time.time < end - 1e-4f && guard < 1000000; guard++) Engine.Tick();
    }

    /// <summary>The object at PATH as GameObject.Find reads it, but nothing is made: a missing one is an error.
    /// A segment "Name[N]" is the N-th (from 0) child of that name, for lists of clones.</summary>
    public static GameObject Find(string path)
    {
        // The first segment is matched against the scene roots by name; with duplicate root names
        // the first one wins.
        var parts = path.Split('/');
        var go = Engine.Roots().FirstOrDefault(r => r.name == parts[0]);
        foreach (var part in parts.Skip(1))
        {
            // Once a segment is missing the rest are skipped, and the error below names the whole
            // path.
            if (go == null) break;
            // The greedy name group takes the last bracket only, so "a[1][2]" means the child at
            // index 2 named "a[1]". A segment without a bracket takes index 0, the first child of
            // that name.
            var m = System.Text.RegularExpressions.Regex.Match(part, @"^(.*)\[(\d+)\]$");
            string name = m.Success ? m.Groups[1].Value : part;
            // ElementAtOrDefault gives null when fewer than N+1 children have the name; for
            // example "Item[2]" is the third child called Item.
            go = go.transform.Cast<Transform>().Select(t => t.gameObject).Where(c => c.name == name)
                .ElementAtOrDefault(m.Success ? int.Parse(m.Groups[2].Value) : 0);
        }
        if (go == null) throw new HostError(path + " is not there");
        return go;
    }

    /// <summary>The object at PATH if the pointer can reach it, as Unity's raycast: active, under no
    /// CanvasGroup that blocks raycasts, and not covered by an active raycast filter (the guide mask) that catches its point.</summary>
    static GameObject Reachable(string path)
    {
        // Find has already thrown if the object is not there.
        var go = Find(path);
        if (!go.activeInHierarchy) throw new HostError(path + " is not active");
        var line = new System.Collections.Generic.List<Transform>();
        // The list holds the object itself and every ancestor up to its root.
        for (var t = go.transform; t != null; t = t.parent) line.Add(t);
        // Any CanvasGroup with blocksRaycasts off on the object or an ancestor refuses the click.
        // ignoreParentGroups is not consulted.
        foreach (var t in line)
            if (t.gameObject.GetComponents<CanvasGroup>().Any(g => !g.blocksRaycasts)) throw new HostError(path + " takes no clicks (" + t.name + " blocks them)");
        // The world position is used as the screen point, because the canvas sits at the screen's
        // centre and screen equals world.
        Vector2 point = go.transform.position;
        // The object's own ancestors are excluded, so a mask never hides its own children. A
        // filter counts only when its Behaviour is enabled and it accepts the point; the camera
        // passed is null.
        foreach (var mask in Engine.AllInScene())
            if (mask.activeInHierarchy && !line.Contains(mask.transform)
                && RectTransformUtility.RectangleContainsScreenPoint((RectTransform)mask.transform, point)
                && mask.GetComponents<ICanvasRaycastFilter>().Any(f => ((Behaviour)f).enabled && f.IsRaycastLocationValid(point, null)))
                throw new HostError(path + " is under " + mask.name);
        return go;
    }

    /// <summary>
    /// Returns the nearest component of type T on the object or an ancestor, skipping disabled
    /// Behaviours. Components that are not Behaviours always count, and null comes back when there
    /// is none.
    /// </summary>
    static T Handler<T>(GameObject go) where T : class
    {
        for (var t = go.transform; t != null; t = t.parent)
        {
            var h = t.gameObject.GetComponents<T>().FirstOrDefault(c => !(c is Behaviour b) || b.enabled);
            if (h != null) return h;
        }
        return null;
    }

    /// <summary>One click: mouse down and up there, then the click handlers of the object (or the nearest ancestor that has one).</summary>
    public static void Click(string path)
    {
        var go = Reachable(path);
        Input.mousePosition = go.transform.position;
        // One frame runs with the button down. The release then comes before the click handlers,
        // so the next frame already sees the button up and the click done.
        Input.Press(true);
        Engine.Tick();
        Input.Press(false);
        var data = new PointerEventData(EventSystem.current) { position = go.transform.position };
        // Only the nearest object that has enabled click handlers gets the click. All of its
        // handlers run, and the ancestors above it get nothing.
        for (var t = go.transform; t != null; t = t.parent)
        {
            var handlers = t.gameObject.GetComponents<IPointerClickHandler>().Where(c => !(c is Behaviour b) || b.enabled).ToArray();
            if (handlers.Length == 0) continue;
            // A handler that throws is logged, and the remaining handlers still run.
            foreach (var h in handlers) Safe(() => h.OnPointerClick(data));
            break;
        }
        Engine.Tick();
    }

    /// <summary>Holds the mouse down on PATH for that many seconds of game time, then lets go (no click).</summary>
    public static void Hold(string path, float seconds)
    {
        var go = Reachable(path);
        Input.mousePosition = go.transform.position;
        Input.Press(true);
        Engine.Tick();
        // The button stays down for the press frame plus the given seconds. No click handler is
        // called.
        Wait(seconds);
        Input.Press(false);
        Engine.Tick();
    }

    /// <summary>Drags PATH onto TO: begin, a few drag steps, end, with the pointer and Input.mousePosition at TO.</summary>
    public static void Drag(string path, string to)
    {
        var go = Reachable(path);
        // The drop target only has to exist; it may be inactive or covered.
        var target = Find(to);
        Vector3 from = go.transform.position, end = target.transform.position;
        var data = new PointerEventData(EventSystem.current) { position = from };
        Input.mousePosition = from;
        Input.Press(true);
        Engine.Tick();
        // Handlers are looked up once, before the drag begins, so any added during the drag are
        // not used.
        var begin = Handler<IBeginDragHandler>(go);
        var drag = Handler<IDragHandler>(go);
        var stop = Handler<IEndDragHandler>(go);
        if (begin != null) Safe(() => begin.OnBeginDrag(data));
        for (int i = 1; i <= 5; i++)
        {
            // Five equal steps, the last landing exactly on TO. For example, from (0,0) to
            // (100,50) gives (20,10), (40,20), … (100,50).
            data.position = Input.mousePosition = from + (end - from) * (i / 5f);
            if (drag != null) Safe(() => drag.OnDrag(data));
            Engine.Tick();
        }
        // End-drag gets the data at TO, and only after that is the button released.
        if (stop != null) Safe(() => stop.OnEndDrag(data));
        Input.Press(false);
        Engine.Tick();
    }

    /// <summary>
    /// Logs an exception instead of letting it end the command, so one faulty handler does not stop
    /// the rest of the input.
    /// </summary>
    static void Safe(Action a)
    {
        try { a(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>The hierarchy under PATH (else the scene): names, active flags, positions, texts, sprites, slider values, clips, the game's components.</summary>
    public static string Show(string path = null)
    {
        var sb = new StringBuilder();
        // With no path, this prints the scene name and every root. With a path it prints only that
        // subtree, without a scene line.
        if (path == null)
        {
            sb.AppendLine("scene " + Engine.ActiveScene);
            foreach (var r in Engine.Roots()) Describe(r.transform, 0, sb);
        }
        else Describe(Find(path).transform, 0, sb);
        return sb.ToString();
    }

    static void Describe(Transform t, int depth, StringBuilder sb)
    {
        var go = t.gameObject;
        sb.Append(' ', depth * 2).Append(go.name);
        // This tests activeSelf, so only objects switched off themselves are marked, not those
        // inside an inactive parent.
        if (!go.activeSelf) sb.Append(" (inactive)");
        // The test uses localPosition but prints the world position rounded to whole units. An
        // object at its parent's origin prints no position even when that position is not zero in
        // the world.
        if (t.localPosition != Vector3.zero) sb.Append(" at=(").Append(t.position.x.ToString("0", CultureInfo.InvariantCulture)).Append(',').Append(t.position.y.ToString("0", CultureInfo.InvariantCulture)).Append(')');
        // Components from Engine's own assembly are left out, so only the game's types are listed.
        var own = go.GetComponents<Component>().Where(c => c.GetType().Assembly != typeof(Engine).Assembly).Select(c => c.GetType().Name).ToList();
        if (own.Count > 0) sb.Append(" [").Append(string.Join(", ", own)).Append(']');
        foreach (var c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case Text x: sb.Append(" text=\"").Append(x.text).Append('"'); break;
                // The sprite is shown only when one is set, a slider value with two decimals, and
                // a clip only once one has played.
                case Image x when x.sprite != null: sb.Append(" sprite=").Append(x.sprite.name); break;
                case Slider x: sb.Append(" value=").Append(x.value.ToString("0.00", CultureInfo.InvariantCulture)); break;
                case AudioSource x when x.lastPlayed != null: sb.Append(" played=").Append(x.lastPlayed.name); break;
            }
        }
        sb.AppendLine();
        foreach (Transform c in t) Describe(c, depth + 1, sb);
    }
}
