/*
 * Drives the game for the typed commands. Start resets the engine, installs Scenes as builder and
 * order, replaces the online settings and loads the first scene. Run splits a line into words and
 * Do carries out the command, mostly followed by one or more Engine.Frame calls. The answer is the
 * engine log lines added meanwhile, followed by the messages Say gathered. Screen reads the scene
 * back as text by walking the Dlg, Btn and Hide components and checking hide positions, nesting
 * and distance from the camera.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using RollerRally;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The engine player's part: starts the game on a scene and carries out the typed commands,
    /// each running the frames it takes. Run gives back what the command did and the log in between.
    /// </summary>
    public static class Session
    {
        /// <summary>
        /// Holds the current command's messages only. Run clears it first, so nothing carries over
        /// between commands.
        /// </summary>
        static readonly List<string> said = new List<string>();

        public static void Start(string scene, string dataDir, IDictionary<string, string> online, RuntimePlatform platform, bool tv)
        {
            // Everything is set before LoadScene at the end, which needs the builder and the scene
            // order.
            Engine.Reset(dataDir);
            Application.platform = platform;
            Scenes.Tv = tv;
            Engine.SceneBuilder = Scenes.Build;
            Engine.Scenes = Scenes.Order;
            // Replaced, not merged, with each KEY=VALUE from the start line.
            Umeng.Analytics.OnlineConfig.Clear();
            foreach (var kv in online) Umeng.Analytics.OnlineConfig[kv.Key] = kv.Value;
            // With no scene named, Order[0], Splash, is loaded.
            Engine.LoadScene(scene ?? Scenes.Order[0]);
        }

        public static string Run(string line)
        {
            // The log length before the command, so only the entries it adds are returned.
            int from = Engine.Log.Count;
            said.Clear();
            string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length > 0) Do(a[0], a.Skip(1).ToArray());
            // Log lines come first, then the Say messages. When neither part has anything, the
            // result is an empty string and Main prints nothing.
            return string.Join("\n", Engine.Log.Skip(from).Concat(said));
        }

        static void Say(string text) => said.Add(text);

        static void Frames(float seconds)
        {
            // Runs round(seconds / Step) frames and stops early on a quit. With a step of 0.02 s,
            // wait 1 runs 50 frames and wait 0.005 runs none.
            for (int i = (int)Math.Round(seconds / Engine.Step); i > 0 && !Engine.QuitRequested; i--) Engine.Frame();
        }

        static GameObject Named(string name)
        {
            // Find sees only active objects, hence the message. Every caller stops on null.
            GameObject go = GameObject.Find(name);
            if (go == null) Say("no active object " + name);
            return go;
        }

        static void Do(string command, string[] args)
        {
            // A missing argument reads as null, and the parses below then throw.
            string arg(int i) => i < args.Length ? args[i] : null;
            switch (command)
            {
                case "wait":
                    Frames(float.Parse(arg(0), CultureInfo.InvariantCulture));
                    Say("waited " + arg(0) + " s");
                    break;
                case "key":
                    // The key name is matched to KeyCode in any case, then one frame runs.
                    Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), arg(0), true));
                    Engine.Frame();
                    Say("pressed " + arg(0));
                    break;
                case "tap":
                    GameObject target = Named(arg(0));
                    if (target == null) break;
                    // A tap needs an enabled collider. The frame runs whether the tap went in or
                    // not.
                    if (!target.collider || !target.collider.enabled) Say(arg(0) + " takes no tap");
                    else { Input.Click(target); Say("tapped " + arg(0)); }
                    Engine.Frame();
                    break;
                case "touch":
                    // Arguments are x y phase dx dy. A missing number counts as 0, but the phase
                    // must be given.
                    float f(int i) => float.Parse(arg(i) ?? "0", CultureInfo.InvariantCulture);
                    Input.AddTouch(new Touch
                    {
                        position = new Vector2(f(0), f(1)), deltaPosition = new Vector2(f(3), f(4)),
                        phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), arg(2), true),
                    });
                    Engine.Frame();
                    Say("touched " + string.Join(" ", args));
                    break;
                case "send":
                    GameObject receiver = Named(arg(0));
                    if (receiver == null) break;
                    // With no third word the message goes without an argument. Otherwise Argument
                    // turns the text into the receiving method's parameter type.
                    if (arg(2) == null) receiver.SendMessage(arg(1));
                    else receiver.SendMessage(arg(1), Argument(receiver, arg(1), arg(2)));
                    Say("sent " + arg(1) + " to " + arg(0));
                    Engine.Frame();
                    break;
                case "enter":
                case "stay":
                case "exit":
                    // enter, stay and exit become OnTriggerEnter, OnTriggerStay and OnTriggerExit.
                    // The second object defaults to the one named Player.
                    Contact(arg(0), arg(1) ?? "Player", "OnTrigger" + char.ToUpper(command[0]) + command.Substring(1), false);
                    break;
                case "bump":
                    // Sends Collision objects instead of bare colliders.
                    Contact(arg(0), arg(1) ?? "Player", "OnCollisionEnter", true);
                    break;
                case "ground":
                    // Only the word on turns the ground on; the second word is the optional tag.
                    Ground(arg(0) == "on", arg(1));
                    Engine.Frame();
                    break;
                case "screen": Screen(); break;
                case "prefs": foreach (string p in PlayerPrefs.Dump()) Say(p); break;
                case "load":
                    Application.LoadLevel(arg(0));
                    Engine.Frame();
                    // Reports the level loaded after the frame, which can differ from the name
                    // given.
                    Say("loaded " + Application.loadedLevelName);
                    break;
                case "focus":
                case "pause":
                    // Sends true to every object for on, and false for any other word.
                    Engine.SendToAll(command == "focus" ? "OnApplicationFocus" : "OnApplicationPause", arg(0) == "on");
                    Engine.Frame();
                    Say(command + " " + arg(0));
                    break;
                case "quit": Application.Quit(); break;
                default: Say("unknown command " + command); break;
            }
        }

        // The host types the argument: it is read as the receiving method's parameter type.
        static object Argument(GameObject receiver, string method, string text)
        {
            // Checks the receiver's components in order. The first method of that name with a
            // parameter decides the type, except a string parameter, which lets the search go on
            // and ends in the text itself. An enum is parsed in any case; other types go through
            // ChangeType, so 2.5 becomes a float for a float parameter.
            foreach (Component c in receiver.GetComponents<Component>())
            {
                MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Type t = m?.GetParameters().FirstOrDefault()?.ParameterType;
                if (t == null) continue;
                if (t.IsEnum) return Enum.Parse(t, text, true);
                if (t != typeof(string)) return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
            }
            return text;
        }

        /// <summary>
        /// Gives each object the other's collider, or a Collision for bumps, then runs one frame.
        /// The first object needs an enabled collider; the second needs only a collider.
        /// </summary>
        static void Contact(string name, string by, string message, bool collision)
        {
            GameObject a = Named(name), b = Named(by);
            if (a == null || b == null) return;
            if (!a.collider || !a.collider.enabled || !b.collider) { Say("no contact: " + name + " has no enabled collider"); return; }
            object toA = collision ? new Collision(b.collider) : (object)b.collider;
            object toB = collision ? new Collision(a.collider) : (object)a.collider;
            Engine.Broadcast(a, message, toA);
            // The first object's handlers can destroy the second, so it is tested again before its
            // turn.
            if (b) Engine.Broadcast(b, message, toB);
            Say(message + " " + name + " by " + by);
            Engine.Frame();
        }

        /// <summary>
        /// Tags the ground (Untagged if no tag is given). Every WheelCollider directly under the
        /// player is pointed at the ground with an upward normal, or at nothing for off.
        /// </summary>
        static void Ground(bool on, string tag)
        {
            GameObject ground = GameObject.Find("Ground"), player = GameObject.FindGameObjectWithTag("Player");
            if (player == null || ground == null) { Say("no player or ground"); return; }
            ground.tag = tag ?? "Untagged";
            foreach (Transform t in Children(player.transform))
                t.gameObject.GetComponent<WheelCollider>()?.SetGround(on ? ground.collider : null, Vector3.up);
            Say("ground " + (on ? "on " + ground.tag : "off"));
        }

        static bool AtHidePosition(Component c)
        {
            // An object counts as hidden within 0.5 of any Transform field ending in idePos. For
            // hidePos the mark is taken one unit forward, so a mark at z 10 hides an object at z
            // 11.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(Transform) && f.Name.EndsWith("idePos")))
            {
                var mark = (Transform)f.GetValue(c);
                if (!mark) continue;
                Vector3 hidden = mark.position + (f.Name == "hidePos" ? Vector3.forward : Vector3.zero);
                if (Vector3.Distance(c.transform.position, hidden) < 0.5f) return true;
            }
            return false;
        }

        /// <summary>
        /// Gives the first Dlg, Btn or Hide component on the object, or null.
        /// </summary>
        static Component Dialog(GameObject go) =>
            go.GetComponents<Component>().FirstOrDefault(c => c is Dlg || c is Btn || c is global::Hide);

        /// <summary>
        /// What shows: each dialog and button on the interface layer or in the camera's view, not at its hide position (nor
        /// inside a hidden dialog), with its texts and its shown buttons; then the GUI drawn last frame.
        /// </summary>
        static void Screen()
        {
            // Camera.main first, otherwise the first enabled camera on an active object.
            Camera cam = Camera.main ?? Engine.Scene().Select(g => g.camera).FirstOrDefault(c => c && c.enabled && c.gameObject.activeInHierarchy);
            foreach (GameObject go in Engine.Scene().Where(g => g.activeInHierarchy))
            {
                Component ui = Dialog(go);
                // A button inside a dialog is listed with that dialog, not on its own line.
                if (ui == null || !Shown(ui) || (ui is Btn && Outer(go.transform) != null)) continue;
                // Objects outside the UI root must be near the camera.
                if (cam && go.transform.root.name != "UI" && !InView(cam.transform.position, go.transform.position)) continue;
                var texts = new List<string>();
                var buttons = new List<string>();
                Collect(go.transform, texts, buttons, true);
                Say("shows " + Path(go) + (texts.Count > 0 ? ": " + string.Join(" | ", texts) : "") +
                    (buttons.Count > 0 ? " [" + string.Join(", ", buttons) + "]" : ""));
            }
            foreach (string drawn in GUI.LastFrame) Say("gui " + drawn);
        }

        /// <summary>
        /// A box around the camera, 50 each way along x and 30 along y and z. With the camera at
        /// (0, 5, -20), an object at x 60 is out.
        /// </summary>
        static bool InView(Vector3 cam, Vector3 at) =>
            Math.Abs(at.x - cam.x) <= 50 && Math.Abs(at.y - cam.y) <= 30 && Math.Abs(at.z - cam.z) <= 30;

        static Component Outer(Transform t)
        {
            for (t = t.parent; t != null; t = t.parent)
                if (Dialog(t.gameObject) is Component outer) return outer;
            return null;
        }

        /// <summary>
        /// Shown only when not at its hide position and every enclosing dialog is shown too.
        /// </summary>
        static bool Shown(Component ui) => !AtHidePosition(ui) && (Outer(ui.transform) is not Component outer || Shown(outer));

        static void Collect(Transform t, List<string> texts, List<string> buttons, bool top)
        {
            // Inactive branches add nothing. A nested Dlg is skipped with its content, as Screen
            // lists it separately, and a nested shown Btn or Hide adds its name.
            if (!t.gameObject.activeInHierarchy) return;
            Component ui = Dialog(t.gameObject);
            if (!top && ui is Dlg) return;
            if (!top && ui != null && Shown(ui)) buttons.Add(t.gameObject.name);
            TextMesh mesh = t.gameObject.GetComponent<TextMesh>();
            // Texts come from each TextMesh with text, unless its renderer is disabled, with line
            // breaks turned into spaces.
            if (mesh != null && mesh.text.Length > 0 && (!mesh.renderer || mesh.renderer.enabled)) texts.Add(mesh.text.Replace("\n", " "));
            foreach (Transform c in Children(t)) Collect(c, texts, buttons, false);
        }

        /// <summary>
        /// The children are copied into a list before the caller walks them.
        /// </summary>
        static IEnumerable<Transform> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList();

        /// <summary>
        /// The names from the root down, joined by slashes.
        /// </summary>
        static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }
}
