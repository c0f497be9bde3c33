// Stand-in for the engine's player loop: the scene's objects, the lifecycle callbacks and one frame
// after another (FixedUpdate, physics, Update, Invokes and coroutines, LateUpdate, animators,
// visibility, destroys, scene switch). The host and the tests drive it through Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        public static TextWriter Out = Console.Out;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool building;
        internal static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Invocation
        {
            public MonoBehaviour target; public string method; public float due, repeat;
            public Invocation(MonoBehaviour target, string method, float due, float repeat) { this.target = target; this.method = method; this.due = due; this.repeat = repeat; }
        }

        /// <summary>Root objects of the running scene.</summary>
        public static IReadOnlyList<GameObject> Roots => roots;

        public static IEnumerable<GameObject> AllObjects(bool activeOnly)
        {
            var stack = new Stack<Transform>(roots.Select(r => r.transform).Reverse());
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.destroyed || (activeOnly && !t.gameObject.activeSelf)) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        /// <summary>The scene object with this name, or at this path of names (active ones only, or shown or hidden).</summary>
        public static GameObject Find(string path, bool activeOnly)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in AllObjects(activeOnly))
            {
                if (go.name != parts[0]) continue;
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && (!activeOnly || t.gameObject.activeInHierarchy)) return t.gameObject;
            }
            return null;
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects(true))
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) list.Add(mb);
            return list;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        static readonly Dictionary<MethodInfo, Type> parameterTypes = new Dictionary<MethodInfo, Type>();

        /// <summary>The type of the method's first parameter, or null when it takes none.</summary>
        internal static Type ParameterType(MethodInfo m)
        {
            if (!parameterTypes.TryGetValue(m, out Type t)) parameterTypes[m] = t = m.GetParameters().FirstOrDefault()?.ParameterType;
            return t;
        }

        /// <summary>Runs a callback; an exception is printed like Debug.LogError and the frame goes on.</summary>
        public static void Call(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? "";
                Debug.LogError($"{e.GetType().Name}: {e.Message} {at}");
            }
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null && m.GetParameters().Length == 0) Call(() => m.Invoke(mb, null));
        }

        static Action Delegate(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            return m == null || m.GetParameters().Length > 0 ? null : (Action)m.CreateDelegate(typeof(Action), mb);
        }

        public static object Convert(object value, Type type)
        {
            if (value is null || type.IsInstanceOfType(value)) return value;
            string s = value.ToString();
            if (type == typeof(bool)) return bool.Parse(s);
            if (type.IsEnum) return Enum.Parse(type, s);
            return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }

        internal static void Awaken(Component c)
        {
            if (c is not MonoBehaviour mb || mb.awoken) return;
            mb.awoken = true;
            mb.update = Delegate(mb, "Update");
            mb.fixedUpdate = Delegate(mb, "FixedUpdate");
            mb.lateUpdate = Delegate(mb, "LateUpdate");
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        /// <summary>The object has just become active in the hierarchy: Awake and OnEnable, children after.</summary>
        internal static void Activate(GameObject go)
        {
            if (building) return;
            foreach (Component c in go.components.ToList())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.awoken) Awaken(mb);
                else if (c is MonoBehaviour e && e.enabled && !e.destroyed) Call(e, "OnEnable");
                else if (c is AudioSource a && a.playOnAwake && a.enabled) a.Play();
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.enabled && mb.awoken && !mb.destroyed) Call(mb, "OnDisable");
            foreach (Coroutine co in coroutines)
                if (co.owner.go == go) co.stopped = true;
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            bool more = false;
            Call(() => more = co.routine.MoveNext());
            if (!more) { co.stopped = true; return; }
            co.wait = co.routine.Current;
            co.since = Time.time;
            co.sinceFrame = Time.frameCount;
        }

        static bool Ready(Coroutine co) => co.wait switch
        {
            WaitForSeconds w => Time.frameCount > co.sinceFrame && Time.time >= co.since + w.seconds - 1e-4f,
            AsyncOperation op => op.isDone,
            _ => Time.frameCount > co.sinceFrame,
        };

        /// <summary>Runs one frame of 0.02 s.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Input.BeginFrame();
            RunStarts();
            // FixedUpdate runs exactly once per Step here, always before Update. Unity may run it
            // zero or several times in a frame, depending on the fixed timestep.
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started && mb.fixedUpdate != null && Live(mb)) Call(mb.fixedUpdate);
            Physics.Step();
            RunStarts();
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started && mb.update != null && Live(mb)) Call(mb.update);
            RunInvokes();
            foreach (Coroutine co in coroutines.ToList())
                if (!co.stopped && !co.owner.destroyed && Ready(co)) Resume(co);
            coroutines.RemoveAll(c => c.stopped || c.owner.destroyed);
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started && mb.lateUpdate != null && Live(mb)) Call(mb.lateUpdate);
            // Animators are stepped after LateUpdate here. In Unity the animation update falls
            // between Update and LateUpdate, so a LateUpdate here runs before this frame's
            // animator step.
            Animator.StepAll();
            Renderer.UpdateVisibility();
            RunDestroys();
            SceneManager.EndOfFrame();
            Input.EndFrame();
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.go.activeInHierarchy;

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started || !Live(mb)) continue;
                mb.started = true;
                // Call ignores the return value, so a Start written as an IEnumerator only creates
                // its iterator and its body never runs. Unity runs such a Start as a coroutine.
                Call(mb, "Start");
            }
        }

        static void RunInvokes()
        {
            while (true)
            {
                Invocation next = invokes.Where(i => i.due <= Time.time + 1e-4f).OrderBy(i => i.due).FirstOrDefault();
                if (next == null) break;
                if (next.target.destroyed) { invokes.Remove(next); continue; }
                if (next.repeat > 0) next.due += next.repeat; else invokes.Remove(next);
                Call(next.target, next.method);
            }
        }

        static void RunDestroys()
        {
            List<(Object obj, float due)> due = pendingDestroys.Where(d => d.due <= Time.time + 1e-4f).ToList();
            pendingDestroys.RemoveAll(d => d.due <= Time.time + 1e-4f);
            foreach (var d in due) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList())
                {
                    if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                    c.destroyed = true;
                }
                go.transform.Attach(null);
                roots.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component c && c is not Transform)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && mb.go.activeInHierarchy) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        /// <summary>Clears the running scene: every object is destroyed.</summary>
        internal static void ClearScene()
        {
            foreach (GameObject go in roots.ToList()) DestroyNow(go);
            roots.Clear();
            invokes.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
        }

        /// <summary>Builds a scene with its objects' callbacks held back, then wakes every active root.</summary>
        public static void Build(Action builder)
        {
            building = true;
            try { builder(); }
            finally { building = false; }
            foreach (GameObject go in roots.ToList())
                if (go.activeInHierarchy) Activate(go);
        }

        /// <summary>Forgets everything: scene, registered scenes and assets, time and input (for a fresh start).</summary>
        public static void Reset()
        {
            ClearScene();
            SceneManager.Reset();
            Resources.assets.Clear();
            Time.frameCount = 0;
            Input.Reset();
            PlayerPrefs.Reload();
            Physics.Reset();
            Application.quitRequested = false;
        }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        public static float deltaTime => Engine.FrameTime;
        public static float time => frameCount * Engine.FrameTime;
        /// <summary>
        /// This is frame-count time, not wall-clock time as in Unity: after 50 Steps both it and
        /// time read 1.0.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Out.WriteLine(message);
        public static void LogError(object message) => Engine.Out.WriteLine("[error] " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Random
    {
        /// <summary>
        /// The generator starts from seed 1, so every run gives the same sequence until InitState
        /// is called. Unity seeds its generator differently at each start.
        /// </summary>
        static System.Random rng = new System.Random(1);
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Application
    {
        internal static bool quitRequested;
        /// <summary>
        /// This is a fixed relative folder, resolved from the process's working directory, in place
        /// of Unity's per-platform persistent data folder.
        /// </summary>
        public static string persistentDataPath = "data";
        public static bool isQuitting => quitRequested;
        /// <summary>
        /// Quit here only logs and raises the flag, and nothing in it stops Step from running
        /// further frames, unlike a Unity player build, which exits.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("[app] quit");
            quitRequested = true;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers an asset under a path; a GameObject leaves the scene and becomes a prefab.</summary>
        public static T Add<T>(string path, T asset) where T : Object
        {
            if (asset is GameObject go)
            {
                go.transform.Attach(null);
                Engine.roots.Remove(go);
                go.isAsset = true;
            }
            assets[path] = asset;
            return asset;
        }

        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;

        public static T Load<T>(string path) where T : Object
        {
            Object o = Load(path);
            return o as T ?? (o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(Object)go.GetComponent(typeof(T)) : null);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Reload() => values = null;

        static Dictionary<string, string> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, string>();
            if (System.IO.File.Exists(File))
                foreach (string line in System.IO.File.ReadAllLines(File))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
            return values;
        }

        static void Set(string key, string value)
        {
            if (Values().TryGetValue(key, out string old) && old == value) return;
            values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Every change rewrites the whole file at once here, while Unity keeps changes in
            // memory until PlayerPrefs.Save or quitting.
            System.IO.File.WriteAllLines(File, values.Select(kv => kv.Key + "\t" + kv.Value));
        }

        public static bool HasKey(string key) => Values().ContainsKey(key);
        public static int GetInt(string key) => Values().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;
        public static string GetString(string key) => Values().TryGetValue(key, out string v) ? v : "";
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);
    }
}
