// Stand-in for the engine's player loop: the scene's objects, the frame (time, starts, fixed steps,
// updates, coroutines, GUI, deferred destroys, level loads), messages found by name and coroutines.
// The host program drives it; it does what DESIGN.md lists and no more.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 1f / 30;
        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> toAwake = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static bool loading;
        static float fixedAccumulator;
        internal static bool inFixedStep;
        internal static string pendingLevel;

        /// <summary>The host's scene builders: builds the named scene and says whether it knows it.</summary>
        public static Func<string, bool> SceneBuilder;
        /// <summary>The build order: a level's index is its place here.</summary>
        public static string[] Scenes = new string[0];
        public static string DataPath = ".";
        public static Action<string> Output;
        public static readonly List<string> Log = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested { get; internal set; }

        /// <summary>A fresh world: no objects, time at zero, no input, saved data read from the data folder.</summary>
        public static void Reset(string dataPath)
        {
            objects.Clear(); toAwake.Clear(); coroutines.Clear(); destroys.Clear(); nextFrame.Clear();
            Log.Clear(); Exceptions.Clear();
            DataPath = dataPath;
            System.IO.Directory.CreateDirectory(dataPath);
            pendingLevel = null; QuitRequested = false; fixedAccumulator = 0;
            Time.Reset(); Input.ResetInputAxes(); GUI.Reset();
            // The platform is reported as Android and the screen as 1024 by 768 until changed,
            // whereas Unity reports the device the player runs on.
            Application.platform = RuntimePlatform.Android;
            Application.loadedLevelName = null;
            Screen.width = 1024; Screen.height = 768;
            PlayerPrefs.Load();
        }

        public static void Write(string line)
        {
            Log.Add(line);
            Output?.Invoke(line);
        }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? "";
            Write("EXCEPTION " + e.GetType().Name + ": " + e.Message + " " + where);
        }

        internal static void Later(Action a) => nextFrame.Add(a);

        #region objects
        internal static void Register(GameObject go) => objects.Add(go);
        /// <summary>The objects of the scene (and those kept on load), in the order they were made.</summary>
        public static IEnumerable<GameObject> Scene() => objects.Where(o => !o.destroyed).ToList();

        /// <summary>Takes an object and its children out of the scene: it becomes an asset (a prefab).</summary>
        public static void MakePrefab(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Transform c in go.transform.children) MakePrefab(c.gameObject);
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour)) { c.awoken = true; return; }
            if (loading) toAwake.Add(c);
            else if (!c.gameObject.isAsset && c.gameObject.activeInHierarchy) Awaken(c);
        }

        static void Awaken(Component c)
        {
            c.awoken = true;
            Call(c, "Awake");
            if (!c.destroyed && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (go.isAsset) return;
            foreach (Component c in go.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                if (active)
                {
                    if (!c.awoken) Awaken(c);
                    else if (mb.enabled) Call(c, "OnEnable");
                }
                else
                {
                    if (c.awoken && mb.enabled) Call(c, "OnDisable");
                    StopCoroutines(mb, null);
                }
            }
            foreach (Transform t in go.transform.children.ToList())
                if (t.gameObject.activeSelf) ActiveChanged(t.gameObject, active);
        }

        internal static void ScheduleDestroy(Object obj, float delay) =>
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.children.ToList()) DestroyNow(t.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToList()) Retire(c, active);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                Retire(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
        }

        static void Retire(Component c, bool active)
        {
            if (c is MonoBehaviour mb && c.awoken)
            {
                if (active && mb.enabled) Call(c, "OnDisable");
                Call(c, "OnDestroy");
                StopCoroutines(mb, null);
            }
            c.destroyed = true;
        }
        #endregion

        #region instantiate
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            // Unity can also clone a component (with its whole object) or an asset such as a
            // material; here only a GameObject can be instantiated, and anything else, or null,
            // throws NotSupportedException.
            if (!(original is GameObject source)) throw new NotSupportedException("Instantiate of " + original?.GetType().Name);
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneObject(source, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            foreach (Component c in map.Values.OfType<Component>().ToList())
                if (c is MonoBehaviour && !c.awoken && c.gameObject.activeInHierarchy) Awaken(c);
            return copy;
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                if (!(n is MonoBehaviour)) n.awoken = true;
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CloneObject(child.gameObject, map);
                cc.transform.parent = copy.transform;
                cc.transform.localPosition = child.localPosition;
                cc.transform.localRotation = child.localRotation;
                cc.transform.localScale = child.localScale;
            }
            return copy;
        }

        // Engine components copy all their state; scripts copy their serialized fields, as the engine does.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool script = from is MonoBehaviour;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    if (script && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    // Values go over as they are, apart from engine objects inside the clone. A
                    // list, an array of non-engine values or a class instance ends up shared by
                    // the original and the clone. A public field of a type Unity cannot serialize,
                    // such as a Dictionary or a delegate, is copied too. Unity gives the clone its
                    // own copies of serialized lists and arrays and leaves fields it cannot
                    // serialize at their initial values.
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            return value;
        }
        #endregion

        #region messages
        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            found = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo[] ms = t.GetMethods(AllInstance).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                if (ms.Length > 0) { found = ms; break; }
            }
            return methodCache[(type, name)] = found;
        }

        /// <summary>The method a message of that name and argument reaches; null when none fits.</summary>
        public static MethodInfo FindMessage(Type type, string name, object arg, bool hasArg)
        {
            MethodInfo[] ms = Methods(type, name);
            if (hasArg)
                foreach (MethodInfo m in ms)
                {
                    ParameterInfo[] p = m.GetParameters();
                    if (p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg)))
                        return m;
                }
            return ms.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        static void Invoke(Component c, MethodInfo m, object arg)
        {
            object result;
            try { result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (Exception e) { LogException(e); return; }
            if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)c, routine, null);
        }

        /// <summary>An engine message (Awake, Update, OnTriggerEnter…) to one script; none there is no error.</summary>
        public static bool Call(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMessage(c.GetType(), name, arg, arg != null);
            if (m == null) return false;
            Invoke(c, m, arg);
            return true;
        }

        /// <summary>An engine message to every script of an object.</summary>
        public static void Broadcast(GameObject go, string name, object arg = null)
        {
            foreach (Component c in go.components.OfType<MonoBehaviour>().ToList())
                if (!c.destroyed) Call(c, name, arg);
        }

        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg)
        {
            if (!go.activeInHierarchy) return;
            bool received = false, named = false;
            foreach (Component c in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (c.destroyed) continue;
                named |= Methods(c.GetType(), name).Length > 0;
                MethodInfo m = FindMessage(c.GetType(), name, arg, hasArg);
                if (m == null) continue;
                received = true;
                Invoke(c, m, arg);
            }
            if (!received && named)
                Debug.LogError("SendMessage " + name + ": no method fits the argument " + arg + " (" + arg?.GetType().Name + ") on " + go.name);
            else if (!received)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
        #endregion

        #region coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            if (routine == null) { co.done = true; return co; }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; LogException(e); return; }
            object y = co.routine.Current;
            co.yieldFrame = Time.frameCount;
            co.waitFor = y as Coroutine;
            // Only WaitForSeconds and a Coroutine are told apart. Any other yielded value resumes
            // on the next frame, after Update. Unity resumes WaitForEndOfFrame at the end of the
            // same frame and WaitForFixedUpdate after the next fixed step.
            co.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : float.NegativeInfinity;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner && (method == null || co.method == method)) co.done = true;
        }

        static void ResumeCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.yieldFrame >= Time.frameCount || (co.waitFor != null && !co.waitFor.done)) continue;
                if (Time.time + 1e-4f < co.resumeAt) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
        #endregion

        #region frame
        static IEnumerable<MonoBehaviour> Scripts()
        {
            foreach (GameObject go in objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && mb.awoken && go.activeInHierarchy) yield return mb;
            }
        }

        static void ForScripts(string message)
        {
            foreach (MonoBehaviour mb in Scripts())
                if (mb.started) Call(mb, message);
        }

        /// <summary>Runs one frame of the fixed length.</summary>
        public static void Frame()
        {
            Time.Advance(Step);
            foreach (Action a in nextFrame.ToList()) { nextFrame.Remove(a); a(); }
            foreach (MonoBehaviour mb in Scripts())
                if (!mb.started) { mb.started = true; Call(mb, "Start"); }
            Input.DeliverPointer();

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f && Time.timeScale > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedStep = true;
                ForScripts("FixedUpdate");
                foreach (Rigidbody rb in objects.Where(o => o.activeInHierarchy).Select(o => o.rigidbody).Where(r => r).ToList())
                    rb.Integrate(Time.fixedDeltaTime);
                inFixedStep = false;
            }

            ForScripts("Update");
            ResumeCoroutines();
            GUI.BeginFrame();
            // OnGUI runs once per frame here, after the coroutines have resumed; Unity calls it at
            // least twice per frame, for layout and repaint, and again for each input event.
            ForScripts("OnGUI");
            GUI.EndFrame();

            foreach (var d in destroys.ToList())
                if (d.Value <= Time.time + 1e-4f) { destroys.Remove(d); DestroyNow(d.Key); }
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
            Input.EndFrame();
        }

        /// <summary>Unloads the scene (but what is kept on load) and builds the named one.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            destroys.RemoveAll(d => d.Key.destroyed);
            Application.loadedLevelName = name;
            Application.loadedLevel = Array.IndexOf(Scenes, name);
            Time.levelLoadTime = Time.time;
            loading = true;
            bool built;
            try { built = SceneBuilder != null && SceneBuilder(name); }
            finally { loading = false; }
            if (!built) Write("scene " + name + ": the host has no builder for it, loaded empty");
            List<Component> awake = toAwake.ToList();
            toAwake.Clear();
            foreach (Component c in awake)
                if (!c.destroyed && !c.awoken && !c.gameObject.isAsset && c.gameObject.activeInHierarchy) Awaken(c);
        }

        /// <summary>Application.Quit: the scripts hear OnApplicationQuit and the host ends.</summary>
        internal static void Quit()
        {
            foreach (MonoBehaviour mb in Scripts().ToList()) Call(mb, "OnApplicationQuit");
            QuitRequested = true;
        }

        /// <summary>An application message (focus, pause) to every running script.</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in Scripts().ToList()) Call(mb, message, arg);
        }

        /// <summary>Every active object with a script that takes this message and argument.</summary>
        public static IEnumerable<GameObject> Receivers(string message, object arg) =>
            Scene().Where(go => go.activeInHierarchy &&
                go.components.OfType<MonoBehaviour>().Any(c => FindMessage(c.GetType(), message, arg, true) != null));
        #endregion
    }
}
