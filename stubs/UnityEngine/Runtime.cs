// Stand-in for the engine's runtime services: Time, Input (fed by the host), Screen, Application,
// PlayerPrefs (kept in a file in the data folder), Resources (the Resources folders beside the game),
// Debug and the immediate-mode GUI (which records what was drawn).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Simulates the engine's runtime services for a host loop: Time and Input move on through
    /// Advance, DeliverPointer and EndFrame. The host feeds input through Press, AddTouch and
    /// Click. PlayerPrefs keeps a typed tab-separated file, Resources loads and caches png, wav and
    /// txt files, and GUI records each call as a line of text.
    /// </summary>
    public static class Time
    {
        static float frameDelta;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static float levelLoadTime;
        public static float deltaTime => Engine.inFixedStep ? fixedDeltaTime : frameDelta;
        public static float timeSinceLevelLoad => time - levelLoadTime;

        internal static void Reset()
        {
            frameDelta = time = realtimeSinceStartup = levelLoadTime = 0;
            frameCount = 0;
            timeScale = 1;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            // This grows by the host's step, unlike Unity, where it follows the wall clock.
            realtimeSinceStartup += step;
            frameDelta = step * timeScale;
            time += frameDelta;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<Touch> touchList = new List<Touch>();
        static bool mouseDown, mouseUp, mouseHeld;
        static GameObject pointerTarget;
        public static Vector3 mousePosition;
        public static string inputString = "";

        // The host's side: what the player does in the next frame.
        public static void Press(KeyCode key) { down.Add(key); held.Add(key); inputString += KeyText(key); }
        public static void AddTouch(Touch t)
        {
            touchList.Add(t);
            mousePosition = t.position;
            if (t.phase == TouchPhase.Began) mouseDown = true;
            if (t.phase == TouchPhase.Ended) mouseUp = true;
            mouseHeld |= t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
        }
        /// <summary>A click on an object's collider: the engine sends it OnMouseDown and OnMouseUp.</summary>
        public static void Click(GameObject target)
        {
            pointerTarget = target;
            mouseDown = mouseUp = true;
        }

        internal static void DeliverPointer()
        {
            GameObject target = pointerTarget;
            pointerTarget = null;
            if (!target || !target.activeInHierarchy || !target.collider || !target.collider.enabled) return;
            Engine.Broadcast(target, "OnMouseDown");
            if (target) Engine.Broadcast(target, "OnMouseUp");
        }

        internal static void EndFrame()
        {
            up.Clear();
            // Every key held this frame reads as released in the next frame, because held is
            // emptied each frame, while Unity reports a key up only on the frame it is really
            // released.
            up.UnionWith(held);
            down.Clear(); held.Clear(); touchList.Clear();
            mouseDown = mouseUp = mouseHeld = false;
            inputString = "";
        }

        static string KeyText(KeyCode k) => k >= KeyCode.A && k <= KeyCode.Z ? k.ToString().ToLowerInvariant() : k == KeyCode.Space ? " " : "";
        /// <summary>
        /// An unknown key name gives None and so false, unlike Unity, which throws.
        /// </summary>
        static KeyCode Parse(string name) => Enum.TryParse(name.Replace(" ", ""), true, out KeyCode k) ? k : KeyCode.None;

        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetKey(string name) => GetKey(Parse(name));
        public static bool anyKeyDown => down.Count > 0 || mouseDown;
        public static bool anyKey => held.Count > 0 || mouseHeld || mouseDown;
        /// <summary>
        /// Only "Jump" on Space is mapped, and any other name gives false, where Unity throws for a
        /// button not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string button) => button == "Jump" && GetKeyDown(KeyCode.Space);
        public static bool GetButton(string button) => button == "Jump" && GetKey(KeyCode.Space);
        public static bool GetButtonUp(string button) => button == "Jump" && GetKeyUp(KeyCode.Space);
        // The keyboard's horizontal axis; no joystick or tilt feeds an axis here.
        public static float GetAxis(string name) => name != "Horizontal" ? 0
            : (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static Touch[] touches => touchList.ToArray();
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int i) => touchList[i];

        public static void ResetInputAxes()
        {
            down.Clear(); held.Clear(); up.Clear();
            mouseDown = mouseUp = mouseHeld = false;
            inputString = "";
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15,
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor;
        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; }
        public static string persistentDataPath => Engine.DataPath;

        public static void LoadLevel(string name) => Engine.pendingLevel = name;
        public static void LoadLevel(int index)
        {
            if (index >= 0 && index < Engine.Scenes.Length) LoadLevel(Engine.Scenes[index]);
            else Debug.LogError("Level " + index + " is not in the build order");
        }
        /// <summary>
        /// This only logs the address, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Engine.Write("Application.OpenURL " + url);
        public static void Quit()
        {
            Engine.Write("Application.Quit");
            Engine.Quit();
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string FilePath => Path.Combine(Engine.DataPath, "playerprefs.txt");

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                values[p[1]] = p[0] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                    : p[0] == "float" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)Unescape(p[2]);
            }
        }

        public static void Save() => File.WriteAllLines(FilePath, values.Select(kv => Line(kv.Key, kv.Value)));
        static string Line(string key, object v) => (v is int ? "int" : v is float ? "float" : "string") + "\t" + key + "\t" +
            (v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : v is string s ? s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t") : v.ToString());
        static string Unescape(string s) => s.Replace("\\t", "\t").Replace("\\n", "\n").Replace("\\\\", "\\");

        /// <summary>Every saved value as "key = value", sorted by key.</summary>
        public static IEnumerable<string> Dump() => values.OrderBy(kv => kv.Key, StringComparer.Ordinal)
            .Select(kv => kv.Key + " = " + (kv.Value is float f ? f.ToString(CultureInfo.InvariantCulture) : kv.Value));

        /// <summary>
        /// Each change is written to disk at once, while Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string key, object value) { values[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            string file = new[] { ".png", ".wav", ".txt" }.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            return file == null ? null : Asset(file);
        }

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(Asset).Where(a => a != null && type.IsInstanceOfType(a)).ToArray();
        }

        /// <summary>
        /// This does nothing here, while Unity frees assets that nothing references.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static Object Asset(string file)
        {
            if (loaded.TryGetValue(file, out Object a)) return a;
            byte[] bytes = File.ReadAllBytes(file);
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".png": a = Texture2D.FromPng(bytes); break;
                case ".wav": a = AudioClip.FromWav(bytes); break;
                case ".txt": a = new TextAsset(System.Text.Encoding.UTF8.GetString(bytes)); break;
                default: return null;
            }
            a.name = name;
            return loaded[file] = a;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Write(message?.ToString() ?? "Null");
        public static void LogError(object message) => Engine.Write("ERROR " + message);
        /// <summary>
        /// Both do nothing here, while Unity draws the line in the Scene view and pauses the
        /// Editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void Break() { }
    }

    public static class GUI
    {
        static List<string> drawing = new List<string>();
        public static GUISkin skin = new GUISkin();
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;
        /// <summary>What the scripts drew in the last frame's OnGUI, a line a call.</summary>
        public static IReadOnlyList<string> LastFrame { get; private set; } = new List<string>();

        internal static void Reset()
        {
            skin = new GUISkin();
            matrix = Matrix4x4.identity;
            color = Color.white;
            LastFrame = new List<string>();
        }
        internal static void BeginFrame() => drawing = new List<string>();
        internal static void EndFrame() => LastFrame = drawing;

        static void Record(string kind, string text, GUIStyle style) =>
            drawing.Add(kind + " [" + style?.name + "] " + text + (color.a < 1 ? " (alpha " + color.a.ToString("F2", CultureInfo.InvariantCulture) + ")" : ""));
        public static void Label(Rect position, string text, GUIStyle style) => Record("label", text, style);
        public static void Box(Rect position, string text, GUIStyle style) => Record("box", text, style);
        /// <summary>
        /// This is always false here, while in Unity it is true on the frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style) { Record("button", text, style); return false; }
    }

    public class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
        public GUIStyle GetStyle(string styleName)
        {
            if (!styles.TryGetValue(styleName, out GUIStyle s)) styles[styleName] = s = new GUIStyle { name = styleName };
            return s;
        }
    }

    public class GUIStyle
    {
        public string name;
        public int fontSize;
        public static implicit operator GUIStyle(string styleName) => GUI.skin.GetStyle(styleName);
    }
}
