/*
 * Turns typed lines into simulated input and readouts for a running scene. Run splits a line into
 * a verb and arguments and checks them with the Number, Seconds and Key parsers. It then either
 * changes Engine's shared input state (KeysHeld, MouseDelta, Scroll) and hands a frame count to
 * Engine.Run, or reads the scene through Engine.SceneObjects without advancing any frames. Aim,
 * click, show and inspect find objects by name, and Show also empties Engine.Events, so each event
 * line is printed once. Numbers are parsed and printed with the invariant culture.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Reads the player's commands, one a line, runs the frames they take and prints the screen.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Using the invariant culture means "0.5" parses and prints the same whatever the
        /// machine's locale.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// Named keys accepted besides single letters and digits; Key matches these ignoring case
        /// and returns the spelling stored here.
        /// </summary>
        static readonly string[] Keys = { "Space", "Escape", "LeftShift", "LeftControl", "Mouse0", "Mouse2" };
        /// <summary>
        /// Replies and readouts go to this writer, while the static Help writes to whatever writer
        /// it is given.
        /// </summary>
        readonly TextWriter output;

        public Commands(TextWriter output) { this.output = output; }

        public static void Help(TextWriter output) => output.WriteLine(string.Join(Environment.NewLine,
            "wait S          runs S seconds of frames",
            "press K         K down for one frame, then up for one frame",
            "hold K [K..] S  K (and the other keys) held for S seconds of frames, then released",
            "mouse DX DY     one frame of mouse movement",
            "scroll up|down  one frame of the wheel",
            "aim NAME        turns to face the nearest active object whose name begins with NAME",
            "click NAME      clicks the active, interactable button named NAME",
            "show            prints the screen",
            "inspect NAME    prints the nearest object whose name begins with NAME",
            "help            lists these",
            "K is a letter or digit, Space, Escape, LeftShift, LeftControl, Mouse0 or Mouse2."));

        /// <summary>Runs one command line; false when it isn't a command.</summary>
        public bool Run(string line)
        {
            // Splitting with empty entries removed lets repeated spaces between words pass;
            // parts[0] is the verb.
            string[] parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A blank line counts as handled and runs nothing.
            if (parts.Length == 0) return true;
            // Everything after the verb is rejoined with single spaces, so "aim Big  Rock" looks
            // for "Big Rock". It is null when only the verb was typed, which is how show tells
            // that it has no argument.
            string arg = parts.Length > 1 ? string.Join(" ", parts.Skip(1)) : null;
            switch (parts[0])
            {
                // Each when clause both validates and parses; when a guard fails, control reaches
                // the end and returns false, so "wait x" is reported as not a command instead of
                // being run.
                case "wait" when parts.Length == 2 && Seconds(parts[1], out int frames):
                    Engine.Run(frames);
                    return true;
                // The key is down for one frame and up for the next, so the game sees the press
                // and the release on separate frames.
                case "press" when parts.Length == 2 && Key(parts[1], out string key):
                    Engine.KeysHeld.Add(key);
                    Engine.Run(1);
                    Engine.KeysHeld.Remove(key);
                    Engine.Run(1);
                    return true;
                // Every key is checked before any is held, so one bad name rejects the whole line;
                // the last part is the duration, so "hold W LeftShift 2" holds both keys for 120
                // frames.
                case "hold" when parts.Length >= 3 && Seconds(parts[^1], out int heldFrames) && parts[1..^1].All(k => Key(k, out _)):
                    // Resolves the names again to their stored spelling; the All check in the
                    // guard means none of these is null.
                    string[] held = parts[1..^1].Select(k => Key(k, out string key) ? key : null).ToArray();
                    Engine.KeysHeld.UnionWith(held);
                    Engine.Run(heldFrames);
                    // One more frame after the release lets the game see the keys come up.
                    Engine.KeysHeld.ExceptWith(held);
                    Engine.Run(1);
                    return true;
                case "mouse" when parts.Length == 3 && Number(parts[1], out float dx) && Number(parts[2], out float dy):
                    Engine.MouseDelta = new Vector2(dx, dy);
                    Engine.Run(1);
                    return true;
                case "scroll" when arg == "up" || arg == "down":
                    Engine.Scroll = arg == "up" ? 1 : -1;
                    Engine.Run(1);
                    return true;
                case "aim" when arg != null:
                    Aim(arg);
                    return true;
                case "click" when arg != null:
                    Click(arg);
                    return true;
                case "show" when arg == null:
                    Show();
                    return true;
                case "inspect" when arg != null:
                    Inspect(arg);
                    return true;
                // There is no guard, so "help" followed by extra words still lists the commands.
                case "help":
                    Help(output);
                    return true;
            }
            return false;
        }

        static bool Number(string s, out float value) => float.TryParse(s, NumberStyles.Float, Inv, out value);

        static bool Seconds(string s, out int frames)
        {
            // Seconds become frames at 60 per second, rounded: "1.5" gives 90, and "0.004" rounds
            // to 0 and still succeeds. Negative or unparsable input, and NaN because NaN >= 0 is
            // false, become -1 and fail.
            frames = Number(s, out float seconds) && seconds >= 0 ? (int)Math.Round(seconds * 60) : -1;
            return frames >= 0;
        }

        static bool Key(string s, out string key)
        {
            // Named keys win; otherwise a single letter or digit is upper-cased, so "w" becomes
            // "W", and anything else, such as "ab", gives null.
            key = Keys.FirstOrDefault(k => k.Equals(s, StringComparison.OrdinalIgnoreCase))
                ?? (s.Length == 1 && char.IsLetterOrDigit(s[0]) ? s.ToUpperInvariant() : null);
            return key != null;
        }

        /// <summary>
        /// Values smaller than 0.005 in size print as "0", so tiny noise and negative zero read as
        /// 0; others keep up to two decimals, so 1.234 prints "1.23" and 2 prints "2".
        /// </summary>
        static string F(float f) => (Math.Abs(f) < 0.005f ? 0 : f).ToString("0.##", Inv);
        static string V(Vector3 v) => $"({F(v.x)}, {F(v.y)}, {F(v.z)})";

        /// <summary>
        /// Names joined with slashes from the root down, such as "HUD/Gameplay/Alive".
        /// </summary>
        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        /// <summary>The nearest active object whose name begins with the given name.</summary>
        static GameObject Nearest(string name, bool activeOnly = true)
        {
            // Distances are measured from the main camera, or from the world origin when there is
            // none.
            Vector3 from = Camera.main != null ? Camera.main.transform.position : Vector3.zero;
            // The prefix match is ordinal and case-sensitive; the candidate whose Centre is
            // closest wins, and because OrderBy is stable, ties keep the SceneObjects order.
            return Engine.SceneObjects
                .Where(go => go.name.StartsWith(name, StringComparison.Ordinal) && (!activeOnly || go.activeInHierarchy))
                .OrderBy(go => (Centre(go) - from).magnitude).FirstOrDefault();
        }

        static Vector3 Centre(GameObject go)
        {
            // Uses the midpoint of the collider's world box, or the transform position when there
            // is no collider: a box from (0,0,0) to (2,4,2) gives (1,2,1).
            Collider collider = go.GetComponent<Collider>();
            if (collider == null) return go.transform.position;
            var (min, max) = collider.WorldBox;
            return (min + max) * 0.5f;
        }

        void Aim(string name)
        {
            Camera camera = Camera.main;
            GameObject target = Nearest(name);
            if (camera == null || target == null)
            {
                output.WriteLine(camera == null ? "aim: no camera" : "aim: nothing named " + name);
                return;
            }
            // Turns the first object with a Rigidbody, starting at the camera and going up through
            // its parents, so the body carrying the camera faces the target; with none, the camera
            // itself turns.
            Transform body = camera.transform;
            while (body != null && body.GetComponent<Rigidbody>() == null) body = body.parent;
            if (body == null) body = camera.transform;
            Vector3 direction = Centre(target) - camera.transform.position;
            // The camera's rotation relative to the body; multiplying the look rotation by its
            // inverse makes body.rotation * relative equal the look rotation, so the camera's
            // forward ends on the target while the body's current up serves as the up hint.
            Quaternion relative = Quaternion.Inverse(body.rotation) * camera.transform.rotation;
            body.rotation = Quaternion.LookRotation(direction, body.up) * Quaternion.Inverse(relative);
        }

        void Click(string name)
        {
            // Unlike aim, the name must match exactly. The first active match in SceneObjects
            // order with an enabled, interactable Button that no CanvasGroup blocks wins, so a
            // name used twice clicks whichever comes first. The handler runs at once, with no
            // frame advanced.
            Button button = Engine.SceneObjects
                .Where(go => go.name == name && go.activeInHierarchy)
                .Select(go => go.GetComponent<Button>())
                .FirstOrDefault(b => b != null && b.enabled && b.interactable && Interactable(b.transform));
            if (button == null) output.WriteLine("click: no active, interactable button named " + name);
            else button.onClick.Invoke();
        }

        static bool Interactable(Transform t)
        {
            // Any CanvasGroup on the object or an ancestor with interactable off blocks the click,
            // whether or not that group is enabled.
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable) return false;
            }
            return true;
        }

        static bool Visible(Behaviour b)
        {
            if (!b.enabled || !b.gameObject.activeInHierarchy) return false;
            // Besides a disabled behaviour or an inactive object, an enabled CanvasGroup with
            // alpha at or below zero on the object or any ancestor hides it.
            for (Transform t = b.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && group.alpha <= 0) return false;
            }
            return true;
        }

        public void Show()
        {
            // Header line with the active scene's build index and the game time to one decimal.
            output.WriteLine($"screen: scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex} at {Time.time.ToString("0.0", Inv)} s");
            // Visible, non-empty text, bars and images that have a sprite each give a line; line
            // breaks in text show as " / ", and a bar's value is its rect's x scale.
            foreach (GameObject go in Engine.SceneObjects.ToArray())
                foreach (Component c in go.GetComponents<Component>())
                {
                    if (c is TMP_Text text && Visible(text) && !string.IsNullOrEmpty(text.text))
                        output.WriteLine($"text {PathOf(go.transform)}: {text.text.Replace("\n", " / ")}");
                    else if (c is S_UI_Bar bar && Visible(bar) && bar.rectTransform != null)
                        output.WriteLine($"bar {PathOf(go.transform)}: {F(bar.rectTransform.localScale.x)}");
                    else if (c is Image image && Visible(image) && image.sprite != null)
                        output.WriteLine($"image {PathOf(go.transform)}: {image.sprite.name}");
                }
            Camera camera = Camera.main;
            if (camera != null)
            {
                Transform t = camera.transform;
                // Mask of every layer except CollideWithPlayer, so the centre ray passes through
                // that layer.
                int solid = ~(1 << LayerMask.NameToLayer("CollideWithPlayer"));
                // Casts up to 1000 units along the camera's forward and reports the first collider
                // hit and its distance.
                string centre = Physics.Raycast(new Ray(t.position, t.forward), out RaycastHit hit, 1000f, solid)
                    ? $"{hit.collider.name} at {F(hit.distance)}" : "nothing";
                output.WriteLine($"view: camera at {V(t.position)} facing {V(t.forward)}, centre on {centre}");
            }
            // Pending events are printed and then cleared, so each appears in only one show.
            foreach (string e in Engine.Events) output.WriteLine(e);
            Engine.Events.Clear();
        }

        public void Inspect(string name)
        {
            // Passes activeOnly as false, so inactive objects can be inspected too.
            GameObject go = Nearest(name, false);
            if (go == null)
            {
                output.WriteLine("inspect: nothing named " + name);
                return;
            }
            output.WriteLine($"{PathOf(go.transform)}: active {go.activeInHierarchy.ToString().ToLowerInvariant()}, position {V(go.transform.position)}");
            foreach (Component c in go.GetComponents<Component>())
            {
                output.WriteLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
                Type type = c.GetType();
                // Lists the fields Unity would serialize: public or marked SerializeField, and
                // neither HideInInspector nor NonSerialized.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(HideInInspector)) && !f.IsNotSerialized)
                        output.WriteLine($"    {f.Name}: {Value(f.GetValue(c))}");
                // Public settable properties are added only for component types from Engine's own
                // assembly, skipping Transform and properties declared on Component or
                // UnityEngine.Object.
                if (type.Assembly == typeof(Engine).Assembly && !(c is Transform))
                    foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
                        if (p.SetMethod != null && p.SetMethod.IsPublic && p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object))
                            output.WriteLine($"    {p.Name}: {Value(p.GetValue(c))}");
            }
        }

        static string Value(object value)
        {
            // Order matters: string and IDictionary come before IEnumerable, since both are
            // enumerable and would otherwise print as lists of characters or entries.
            switch (value)
            {
                case null: return "None";
                // An AudioMixer prints through ToString instead of its name; like other Unity
                // objects, a destroyed or missing one tests false and prints "None".
                case UnityEngine.Audio.AudioMixer mixer: return mixer ? mixer.ToString() : "None";
                case UnityEngine.Object o: return o ? o.name : "None";
                case float f: return F(f);
                case bool b: return b ? "true" : "false";
                case Vector3 v: return V(v);
                case LayerMask mask: return mask.value.ToString(Inv);
                case string s: return "\"" + s.Replace("\n", " / ") + "\"";
                case IDictionary dictionary: return "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(k => k + ": " + Value(dictionary[k]))) + "}";
                // Elements are formatted recursively, so a list of 1f and 0.001f prints "[1, 0]".
                case IEnumerable list: return "[" + string.Join(", ", list.Cast<object>().Select(Value)) + "]";
                // Anything else, ints and enums included, goes through Convert.ToString with the
                // invariant culture.
                default: return Convert.ToString(value, Inv);
            }
        }
    }
}
