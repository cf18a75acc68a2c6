// Stand-in for the Unity engine (UnityEngine): the player loop, coroutines, Invoke, time, scenes and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // What the host (the example, the tests) drives the engine with.
    public static class Host
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> mouseUps = new HashSet<int>(), nextMouseUps = new HashSet<int>();
        internal static bool building;
        internal static string level;

        internal sealed class Invocation { public MonoBehaviour owner; public string method; public double at; public float rate; public bool off; }

        // One frame: Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, destroys, a queued scene load.
        public static void Frame()
        {
            Time.frameCount++;
            // Each Frame advances game time by exactly 0.02 seconds, so time depends only on how
            // many frames ran; in Unity it follows the real clock.
            Time.now = Time.frameCount * 0.02;
            Swap(keys, nextKeys);
            Swap(mouseUps, nextMouseUps);
            foreach (var b in scripts.ToArray())
                if (Live(b) && !b.started) { b.started = true; Send(b, "Start"); }
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
            // times per frame depending on the time that has passed.
            Each("FixedUpdate");
            Each("Update");
            foreach (var r in routines.ToArray()) Step(r);
            routines.RemoveAll(r => r.done);
            foreach (var i in invokes.ToArray())
            {
                if (i.off || i.owner.dead) { i.off = true; continue; }
                if (Time.now < i.at - 1e-6) continue;
                if (i.rate > 0) i.at += i.rate; else i.off = true;
                if (!Send(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
            invokes.RemoveAll(i => i.off);
            Each("LateUpdate");
            keys.Clear();
            mouseUps.Clear();
            while (doomed.Count > 0)
            {
                var l = doomed.ToArray();
                doomed.Clear();
                foreach (var o in l) Kill(o);
            }
            if (level != null) { var n = level; level = null; Load(n); }
            scripts.RemoveAll(b => b.dead);
        }

        public static void Wait(float seconds)
        {
            for (int i = 0, n = (int)Math.Ceiling(seconds / Time.deltaTime - 1e-4); i < n; i++) Frame();
        }

        public static void Key(KeyCode key) => nextKeys.Add(key);
        public static void MouseUp(int button) => nextMouseUps.Add(button);

        // Takes a freshly built hierarchy out of the scene: it never wakes, updates, is found or unloaded.
        public static void Prefab(GameObject go)
        {
            go.prefab = true;
            scene.Remove(go);
            foreach (var c in go.comps) if (c is MonoBehaviour b) scripts.Remove(b);
            foreach (var k in go.transform.kids) Prefab(k.gameObject);
        }

        public static List<GameObject> Objects() => scene.Where(g => !g.dead).ToList();

        static void Swap<T>(HashSet<T> now, HashSet<T> next) { now.Clear(); now.UnionWith(next); next.Clear(); }
        static bool Live(MonoBehaviour b) => !b.dead && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        static void Each(string message) { foreach (var b in scripts.ToArray()) if (b.started && Live(b)) Send(b, message); }

        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        // Calls a script's message method (any visibility, declared anywhere up to MonoBehaviour).
        internal static bool Send(MonoBehaviour b, string name, object value = null)
        {
            var t = b.GetType();
            if (!methods.TryGetValue((t, name), out var found))
            {
                var l = new List<MethodInfo>();
                for (var x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                    l.AddRange(x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
                methods[(t, name)] = found = l.ToArray();
            }
            // A method taking what is sent (a value or nothing) comes first.
            foreach (var m in found.OrderBy(m => m.GetParameters().Length == 1 == (value == null)))
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && value != null && !ps[0].ParameterType.IsInstanceOfType(value)) continue;
                var args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                try
                {
                    if (m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator e) b.StartCoroutine(e);
                }
                catch (Exception e) { Debug.LogException(e); }
                return true;
            }
            return false;
        }

        // Awake (once) and OnEnable for the scripts of an object that is active in the hierarchy, and its children.
        internal static void Wake(GameObject g)
        {
            if (building || !g.activeInHierarchy) return;
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour b) Wake(b);
            foreach (var k in g.transform.kids.ToArray())
                if (k.gameObject.selfActive) Wake(k.gameObject);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (building || b.dead || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.dead && b.gameObject.activeInHierarchy) Toggle(b, true);
        }

        internal static void Toggle(MonoBehaviour b, bool on)
        {
            if (b.onEnabled == on) return;
            b.onEnabled = on;
            Send(b, on ? "OnEnable" : "OnDisable");
        }

        // OnDisable for an object leaving the active hierarchy; its coroutines stop.
        static void Sleep(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour b)
                {
                    Toggle(b, false);
                    b.StopAllCoroutines();
                }
            foreach (var k in g.transform.kids.ToArray())
                if (k.gameObject.selfActive) Sleep(k.gameObject);
        }

        internal static void Switch(GameObject g, bool on) { if (on) Wake(g); else Sleep(g); }

        static void Kill(Object o)
        {
            if (o.dead) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Sleep(g);
                Bury(g);
                g.transform.parentRef?.kids.Remove(g.transform);
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    Toggle(b, false);
                    if (b.awoken) Send(b, "OnDestroy");
                }
                c.dead = true;
                c.gameObject.comps.Remove(c);
            }
            else o.dead = true;
        }

        static void Bury(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                c.dead = true;
            }
            foreach (var k in g.transform.kids.ToArray()) Bury(k.gameObject);
            g.dead = true;
            scene.Remove(g);
        }

        static void Load(string name)
        {
            if (!SceneManager.builders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            Console.WriteLine("== scene " + name + " ==");
            foreach (var g in scene.ToArray())
                if (!g.dead && g.transform.parentRef is null && !g.keep) Kill(g);
            Application.loadedLevelName = name;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var g in scene.ToArray())
                if (!g.dead && g.transform.parentRef is null) Wake(g);
            int index = SceneManager.names.IndexOf(name);
            foreach (var b in scripts.ToArray()) if (Live(b)) Send(b, "OnLevelWasLoaded", index);
        }

        internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator e)
        {
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b };
            c.stack.Push(e);
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (c.done) return;
            if (c.owner.dead || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
            if (c.frame == Time.frameCount) return;
            if (c.wait is WaitForSeconds && Time.now < c.until - 1e-6) return;
            if (c.wait is Coroutine w && !w.done) return;
            Advance(c);
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested.
        static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            while (true)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                c.wait = top.Current;
                if (c.wait is IEnumerator n) { c.stack.Push(n); continue; }
                if (c.wait is WaitForSeconds s) c.until = Time.now + s.seconds;
                return;
            }
        }
    }

    public static class Time
    {
        internal static double now;
        internal static int frameCount;
        public static float time => (float)now;
        /// <summary>
        /// A fixed 0.02 in this stub; Unity's deltaTime is the measured duration of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always true in this stub, so any operation counts as finished at once; in Unity it turns
        /// true only when the operation completes.
        /// </summary>
        public bool isDone => true;
    }

    public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }
    [Flags] public enum UserAuthorization { WebCam = 1 }

    // Settings the host sets; defaults are a desktop with its data under $GAME_DATA (or the temp folder).
    public static class Application
    {
        static readonly string data = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Path.GetTempPath(), "game");
        /// <summary>
        /// Platform, language and the data paths are plain writable fields with fixed defaults
        /// here; in Unity they are read-only and reflect the device and the installed application.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.ChineseSimplified;
        public static string streamingAssetsPath = Path.GetFullPath("StreamingAssets");
        public static string persistentDataPath = Path.Combine(data, "files");
        public static int targetFrameRate = -1;
        public static UserAuthorization authorized = UserAuthorization.WebCam;
        public static string loadedLevelName { get; internal set; } = "";

        // Queued: the load happens at the end of the frame.
        public static void LoadLevel(string name) => Host.level = name;
        /// <summary>
        /// Ignores the mode and shows no prompt: it returns an already finished operation, and
        /// HasUserAuthorization answers only from the authorized field the host sets, whereas Unity
        /// may ask the user.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) => new AsyncOperation();
        public static bool HasUserAuthorization(UserAuthorization mode) => (authorized & mode) == mode;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> names = new List<string>();

        // The host's scene builders, by scene name; a builder makes the scene's objects.
        public static void Register(string name, Action build)
        {
            if (!builders.ContainsKey(name)) names.Add(name);
            builders[name] = build;
        }
    }
}
