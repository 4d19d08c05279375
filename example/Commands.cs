// Runs the typed commands of the start, one line at a time: keyboard, mouse and pointer input between
// frames, the UI events that the engine's event system would send, and what a screen would show.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Holds the state of a typed session: Run splits a line into words, Do acts on the first word,
    /// and the helpers below find objects by name, send UI events to their handlers and turn
    /// objects into text.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// The icon that the last "hover" sent OnPointerEnter to. Leave sends it OnPointerExit and
        /// clears it, so at most one icon is hovered at a time, and every command that moves the
        /// pointer elsewhere calls Leave first.
        /// </summary>
        GameObject hovered;

        public void Run(string line)
        {
            // A null separator splits on any whitespace, and RemoveEmptyEntries drops the gaps, so
            // "press   Space" gives two words and a trailing '\r' is dropped too. A blank or
            // whitespace-only line gives no words and does nothing.
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
                return;
            // The trimmed line starts with w[0], so this keeps everything after the command word
            // with its inner spaces: "show Main Camera" gives the name "Main Camera", which the
            // split words would have broken in two.
            string name = line.Trim().Substring(w[0].Length).Trim();
            // Only the command word is lower-cased, so "CLICK Play" works but names keep their
            // case. Do returns null on success or the form it expected, and a bad line is reported
            // and skipped instead of stopping the session.
            string why = Do(w[0].ToLowerInvariant(), w, name);
            if (why != null)
                Console.WriteLine("Cannot read \"" + line.Trim() + "\": " + why + "; skipped.");
        }

        /// <summary>
        /// key and seconds are declared once because several cases use them as out targets. Each
        /// case checks its word count and values first and returns the expected form before
        /// changing any input state.
        /// </summary>
        string Do(string command, string[] w, string name)
        {
            KeyCode key = KeyCode.None;
            float seconds = 0;
            switch (command)
            {
                case "press":
                case "down":
                case "up":
                    if (w.Length != 2 || !Key(w[1], out key))
                        return "expected " + command + " KEY";
                    // True for "press" and "down" and false for "up", so down and up each change
                    // one key's state without running a frame.
                    Host.SetKey(key, command != "up");
                    if (command == "press")
                    {
                        // A press holds the key for one step and releases it for the next, so both
                        // the change to down and the change to up are each followed by a frame.
                        Host.Step();
                        Host.SetKey(key, false);
                        Host.Step();
                    }
                    return null;
                case "hold":
                    if (w.Length != 3 || !Key(w[1], out key) || !Number(w[2], out seconds))
                        return "expected hold KEY SECONDS";
                    // The key stays down for the whole Host.Run. Unlike press, no step follows the
                    // release here, so the release frame is run by whatever command comes next.
                    Host.SetKey(key, true);
                    Host.Run(seconds);
                    Host.SetKey(key, false);
                    return null;
                case "mouse":
                    // Only the exact words "0" and "1" name a button. The optional third word is
                    // how long to hold it.
                    if (w.Length < 2 || w.Length > 3 || (w[1] != "0" && w[1] != "1") || (w.Length == 3 && !Number(w[2], out seconds)))
                        return "expected mouse 0|1 [SECONDS]";
                    // Ending the hover and clearing PointerOverUI makes the click count as one in
                    // the world rather than on the UI.
                    Leave();
                    Host.PointerOverUI = false;
                    Host.SetMouseButton(w[1] == "0" ? 0 : 1, true);
                    // With SECONDS the button is held through Host.Run; otherwise for a single
                    // step. Either way the release is followed by one more step.
                    if (w.Length == 3)
                        Host.Run(seconds);
                    else
                        Host.Step();
                    Host.SetMouseButton(w[1] == "0" ? 0 : 1, false);
                    Host.Step();
                    return null;
                case "point":
                    float x, y;
                    // Number rejects negative values, so X and Y are 0 or more. Pointing somewhere
                    // also ends any hover.
                    if (w.Length != 3 || !Number(w[1], out x) || !Number(w[2], out y))
                        return "expected point X Y";
                    Leave();
                    Host.PointerOverUI = false;
                    Host.SetPointer(x, y);
                    return null;
                case "wait":
                    if (w.Length != 2 || !Number(w[1], out seconds))
                        return "expected wait SECONDS";
                    Host.Run(seconds);
                    return null;
                case "click":
                    // The Button test is inside the lookup, so in "Play#2" the count skips
                    // same-named objects that have no Button. Inactive objects are never found.
                    Button button = Shown(name, go => go.GetComponent<Button>() != null)?.GetComponent<Button>();
                    if (button == null || !button.enabled)
                        return "no shown button named \"" + name + "\"";
                    // PointerOverUI is set before the listeners run, so it is true while they run.
                    // onClick is called directly and no pointer events are sent.
                    Host.PointerOverUI = true;
                    button.onClick.Invoke();
                    return null;
                case "drag":
                    return w.Length == 3 ? Drag(w[1], w[2]) : "expected drag FROM TO";
                case "hover":
                    // "hover none" only ends the current hover, without starting a new one.
                    if (name == "none")
                    {
                        Leave();
                        Host.PointerOverUI = false;
                        return null;
                    }
                    Scr_ItemUIData icon = Icon(name);
                    if (icon == null)
                        return "no shown item icon in \"" + name + "\"";
                    // Leave runs before the field is replaced, so the old icon gets its exit
                    // before the new one gets its enter.
                    Leave();
                    hovered = icon.gameObject;
                    Host.PointerOverUI = true;
                    Send<IPointerEnterHandler>(hovered, h => h.OnPointerEnter(new PointerEventData(EventSystem.current)));
                    return null;
                case "show":
                    // "Time" and "Cursor" are matched before any scene lookup, so objects with
                    // those exact names cannot be shown. Value prints timeScale with up to three
                    // decimals, e.g. 0.5 as "0.5" and 1 as "1".
                    if (name == "Time" || name == "Cursor")
                    {
                        Console.WriteLine(name == "Time" ? "Time: timeScale=" + Value(Time.timeScale, 0) : "Cursor: visible=" + Cursor.visible);
                        return null;
                    }
                    // Unlike click and hover, show also finds inactive objects, so hidden panels
                    // can be inspected. Describe's state line tells whether the object or one of
                    // its parents is inactive.
                    GameObject found = Nth(name, go => true);
                    if (found == null)
                        return "no object named \"" + name + "\"";
                    // Write rather than WriteLine, because Describe already ends each of its
                    // lines.
                    Console.Write(Describe(found));
                    return null;
                default:
                    return "unknown command \"" + w[0] + "\"";
            }
        }

        // The icon in FROM goes through the engine's drag events; TO gets OnDrop unless it is the world.
        string Drag(string from, string to)
        {
            Scr_ItemUIData icon = Icon(from);
            if (icon == null)
                return "no shown item icon in \"" + from + "\"";
            // The word "world" as TO means dropping outside the UI: no target is looked up and no
            // OnDrop is sent.
            bool world = to == "world";
            GameObject target = world ? null : Shown(to, go => true);
            if (!world && target == null)
                return "no shown UI object named \"" + to + "\"";
            Leave();
            var data = new PointerEventData(EventSystem.current) { pointerDrag = icon.gameObject };
            // For a UI target the event position is the target's transform position with z
            // dropped. For the world it is the current Input.mousePosition.
            data.position = world ? (Vector2)Input.mousePosition : (Vector2)target.transform.position;
            // One PointerEventData goes through begin-drag, drag, drop and end-drag in that order,
            // so anything a handler stores in it is there for the handlers after it.
            Host.PointerOverUI = true;
            Send<IBeginDragHandler>(icon.gameObject, h => h.OnBeginDrag(data));
            Send<IDragHandler>(icon.gameObject, h => h.OnDrag(data));
            // PointerOverUI is true for begin-drag and drag. It stays true through drop and
            // end-drag only for a UI target, and is false during OnEndDrag when dropping into the
            // world.
            Host.PointerOverUI = !world;
            if (!world)
                Send<IDropHandler>(target, h => h.OnDrop(data));
            Send<IEndDragHandler>(icon.gameObject, h => h.OnEndDrag(data));
            return null;
        }

        void Leave()
        {
            // Unity's bool conversion is false for a destroyed object, so an icon destroyed while
            // hovered gets no exit event. The field is cleared either way.
            if (hovered)
                Send<IPointerExitHandler>(hovered, h => h.OnPointerExit(new PointerEventData(EventSystem.current)));
            hovered = null;
        }

        // Each component of the object that handles the event gets it; a script's exception is printed.
        static void Send<T>(GameObject go, Action<T> call)
        {
            // With an interface type, GetComponents returns every component on the object that
            // implements it, so one object with several handlers gets the event once per handler.
            foreach (T handler in go.GetComponents<T>())
            {
                // Casting through object gives the handler Unity's Component bool test, which
                // skips destroyed components that are still listed.
                if ((Component)(object)handler)
                {
                    // The exception of each handler is caught here, so one failing script neither
                    // stops the other handlers nor ends the command or the session.
                    try
                    {
                        call(handler);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                }
            }
        }

        // The item icon in a shown UI object: the object itself or one of its children.
        static Scr_ItemUIData Icon(string name)
        {
            // Only an active object is found. If the object has its own Scr_ItemUIData, that is
            // returned without checking its state. Otherwise only direct children are searched, in
            // order, and the first active one wins, so grandchildren are never reached.
            GameObject go = Shown(name, o => true);
            if (go == null)
                return null;
            if (go.GetComponent<Scr_ItemUIData>() != null)
                return go.GetComponent<Scr_ItemUIData>();
            for (int i = 0; i < go.transform.childCount; i++)
            {
                Scr_ItemUIData icon = go.transform.GetChild(i).GetComponent<Scr_ItemUIData>();
                // The active check is needed because Shown checked only the parent, and a slot can
                // keep inactive icons under it.
                if (icon != null && icon.gameObject.activeInHierarchy)
                    return icon;
            }
            return null;
        }

        static GameObject Shown(string name, Func<GameObject, bool> fits)
        {
            return Nth(name, go => go.activeInHierarchy && fits(go));
        }

        // NAME#N is the N-th fitting object of that name in the scene's order, counting from 1; a plain NAME is the first.
        static GameObject Nth(string name, Func<GameObject, bool> fits)
        {
            // With hash > 0, a name that starts with '#' is taken as it is. If the suffix is not a
            // number, TryParse sets n to 0 and the name is kept whole, so "A#B" is looked up
            // literally. Examples: "Slot#3" gives the name "Slot" with n = 3.
            int hash = name.LastIndexOf('#'), n = 1;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n))
                name = name.Substring(0, hash);
            // The filter runs before Skip, so N counts only fitting objects: "Slot#3" skips two
            // fitting Slots. Math.Max turns n = 0, or "#0" and negative suffixes, into the first
            // match. Past the last match the result is null.
            return Host.SceneObjects.Where(go => go.name == name && fits(go)).Skip(Math.Max(n, 1) - 1).FirstOrDefault();
        }

        static bool Key(string s, out KeyCode key)
        {
            // The match ignores case, so "space" and "Space" both parse. A numeric string passes
            // only if it equals a defined value, and None is rejected so it cannot be pressed.
            return Enum.TryParse(s, true, out key) && key != KeyCode.None && Enum.IsDefined(typeof(KeyCode), key);
        }

        static bool Number(string s, out float value)
        {
            // The invariant culture means "1.5" reads the same under any locale. Negative numbers
            // and NaN fail the >= 0 test, so every SECONDS and X/Y is 0 or more.
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value >= 0;
        }

        // The object as a screen and the inspector would show it.
        public static string Describe(GameObject go)
        {
            var sb = new StringBuilder();
            // There are three states: active in the hierarchy; set active but under an inactive
            // parent; or inactive itself.
            sb.AppendLine(go.name + ": " + (go.activeInHierarchy ? "active" : go.activeSelf ? "active, under an inactive parent" : "inactive")
                + ", position " + go.transform.position + ", rotation " + go.transform.eulerAngles + ", tag " + go.tag);
            foreach (Component c in go.GetComponents<Component>())
            {
                // Transform, and RectTransform as its subclass, are skipped because position and
                // rotation are already on the first line.
                if (c is Transform)
                    continue;
                sb.Append("  " + c.GetType().Name + (Enabled(c) ? "" : " (disabled)") + ":");
                if (c is Slider slider)
                    sb.Append(" value=" + Value(slider.value, 0));
                if (c is Renderer renderer && renderer.sharedMaterial != null)
                    sb.Append(" color=" + renderer.sharedMaterial.color + " floats=" + Value(renderer.sharedMaterial.Floats(), 0));
                // Public instance fields include inherited ones. Fields declared on
                // UnityEngine.Object itself are left out. Each field value starts at depth 0.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.DeclaringType != typeof(UnityEngine.Object))
                        sb.Append(" " + f.Name + "=" + Value(f.GetValue(c), 0));
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        static bool Enabled(Component c)
        {
            PropertyInfo p = c.GetType().GetProperty("enabled");
            // Looked up by reflection, so any component type with a public "enabled" property is
            // covered. Types without one count as enabled.
            return p == null || (bool)p.GetValue(c);
        }

        static string Value(object v, int depth)
        {
            // The order of the tests matters. UnityEngine.Object comes before IEnumerable, since
            // Transform enumerates its children and would otherwise be listed rather than named.
            // String comes before IEnumerable so it is not printed as characters, and IDictionary
            // comes before IEnumerable so entries print as "key: value".
            if (v == null)
                return "null";
            if (v is UnityEngine.Object o)
                return o ? o.name : "null";
            if (v is string s)
                return "\"" + s + "\"";
            // Up to three decimals with no trailing zeros: 2.5f gives "2.5" and 1/3f gives
            // "0.333". A double falls through to Convert.ToString.
            if (v is float f)
                return f.ToString("0.###", CultureInfo.InvariantCulture);
            if (v is IDictionary d)
                return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ": " + Value(d[k], depth + 1))) + "}";
            if (v is IEnumerable e)
                return "[" + string.Join(", ", e.Cast<object>().Select(x => Value(x, depth + 1))) + "]";
            Type t = v.GetType();
            // Structs such as Vector3 and Color print with their own ToString. Once depth passes
            // 2, a class prints its ToString instead of its fields, which limits how deep nested
            // classes are opened. Collections do not add this check, but their elements do.
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || depth > 2)
                return Convert.ToString(v, CultureInfo.InvariantCulture);
            // A plain serialized class (Stat, Quest, Dialog): its serialized fields, as the inspector lists them.
            var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => x.IsPublic || x.IsDefined(typeof(SerializeField), false));
            return "{" + string.Join(", ", fields.Select(x => x.Name + "=" + Value(x.GetValue(v), depth + 1))) + "}";
        }
    }

    // The entry for the program and the tests: the scenes, the commands and the frames.
    public static class Game
    {
        /// <summary>
        /// One shared instance, so the hovered icon carries over between lines and between calls to
        /// Run.
        /// </summary>
        static readonly Commands commands = new Commands();

        // The menu loaded and one frame run; the pointer rests at the middle of the screen, so the player's
        // mesh faces the ground ahead of it (north) in the main scene.
        public static void Start()
        {
            // The layer and the scene builders are registered before scene 0 is loaded.
            Scenes.Register();
            Host.LoadSceneNow(0);
            Host.SetPointer(Host.ScreenWidth / 2f, Host.ScreenHeight / 2f);
            Host.Step();
        }

        public static void Run(string lines)
        {
            // Splitting only on '\n' leaves a '\r' on Windows line ends. Commands.Run removes it
            // as whitespace.
            foreach (string line in lines.Split('\n'))
            {
                // Checked before every line, so lines after a Quit are not run.
                if (Host.QuitRequested)
                    return;
                commands.Run(line);
            }
        }

        // From the menu's Play until the main scene is loaded and its scripts have started.
        public static void Play()
        {
            Start();
            Run("click Play");
            // At most 600 steps waiting for an object named "Player". If none appears, Play still
            // returns after those steps. One more step follows either way.
            for (int i = 0; i < 600 && Host.FindAny("Player") == null; i++)
                Host.Step();
            Host.Step();
        }
    }
}
