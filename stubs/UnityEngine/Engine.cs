// Stand-in for the Unity player loop: lifecycle messages, coroutines, Invoke, simulated frames,
// scene loading through set-up code registered by the host, and the native-library resolver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;

namespace UnityEngine
{
    /// <summary>The host's handle on the engine: the player registers scenes and runs frames.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(string name, Action setup)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building, loadingPrefab;
        static string pendingScene;
        internal static float time;
        internal static int frameCount;

        internal class Invocation { public MonoBehaviour target; public string method; public float at; }

        /// <summary>Set when the app asks to quit (the Android back button).</summary>
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; }
        /// <summary>Everything the app logged, in order.</summary>
        public static readonly List<string> Log = new List<string>();
        public static IEnumerable<GameObject> Roots { get { return roots.Where(r => !r.destroyed); } }

        [ModuleInitializer]
        internal static void InstallResolver()
        {
            AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) =>
            {
                if (name != "__Internal") return IntPtr.Zero;
                string path = Path.Combine(AppContext.BaseDirectory, "libStoreKit.so");
                return NativeLibrary.Load(path);
            };
        }

        /// <summary>Registers a scene's set-up code; the order of registration is the build order.</summary>
        public static void RegisterScene(string name, Action setup) { scenes.RemoveAll(s => s.name == name); scenes.Add((name, setup)); }

        /// <summary>Clears every object, timer and stored preference source: a fresh start of the player.</summary>
        public static void Reset(string dataPath)
        {
            // The last run's objects read as destroyed, as after a restart, so a static holding one is null.
            void Gone(GameObject go) { foreach (var t in go.transform.children) Gone(t.gameObject); foreach (var c in go.components) c.destroyed = true; go.destroyed = true; }
            foreach (var r in roots) Gone(r);
            roots.Clear(); pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear(); Log.Clear();
            pendingScene = null; ActiveScene = null; time = 0; frameCount = 0; QuitRequested = false;
            building = loadingPrefab = false;
            Application.persistentDataPath = Path.GetFullPath(dataPath);
            Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.Reload();
            Resources.cache.Clear();
            Input.Clear();
            AndroidJavaObject.PayAnswer = "-1";
        }

        internal static void RequestScene(string name) { pendingScene = name; }
        internal static string SceneName(int index) { return scenes[index].name; }

        /// <summary>Loads a scene now: every root not kept by DontDestroyOnLoad goes, the scene's set-up
        /// code builds its objects, then they wake.</summary>
        public static void LoadSceneNow(string name)
        {
            var scene = scenes.FirstOrDefault(s => s.name == name);
            if (scene.setup == null) throw new ArgumentException("Scene '" + name + "' couldn't be loaded: not registered");
            foreach (var root in roots.ToArray())
                if (!root.keep) DestroyNow(root);
            ActiveScene = name;
            building = true;
            try { scene.setup(); }
            finally { building = false; }
            foreach (var root in roots.ToArray())
                if (!root.live) { Cloner.MarkLive(root, true); if (root.activeInHierarchy) Activate(root); }
        }

        /// <summary>Runs one frame of simulated time.</summary>
        public static void Frame()
        {
            // Each frame adds exactly one FrameTime (1/30 s) to time, however long the frame
            // really takes, unlike Unity, where time follows the clock.
            time += FrameTime;
            frameCount++;
            foreach (var mb in Behaviours().ToArray())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    object r = Send(mb, "Start");
                    if (r is IEnumerator e) StartCoroutine(mb, e);
                }
            foreach (var mb in Behaviours().ToArray())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Send(mb, "Update");
            foreach (var inv in invokes.ToArray())
                if (inv.at <= time + 1e-4f)
                {
                    invokes.Remove(inv);
                    if (!inv.target.destroyed) Call(inv.target, FindMethod(inv.target.GetType(), inv.method), new object[0]);
                }
            StepCoroutines(false);
            foreach (var mb in Behaviours().ToArray())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Send(mb, "LateUpdate");
            foreach (var text in Behaviours<UI.Text>()) text.Rebuild();
            StepCoroutines(true);
            foreach (var o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            Input.EndFrame();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours() { return Behaviours<MonoBehaviour>(); }
        internal static IEnumerable<T> Behaviours<T>()
        {
            var list = new List<T>();
            foreach (var root in roots.ToArray())
                if (!root.destroyed) list.AddRange(root.GetComponentsInChildren<T>());
            return list;
        }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (Type b = t; b != null && m == null; b = b.BaseType)
                m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(t, name)] = m;
        }

        internal static object Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            return m == null || m.GetParameters().Length != 0 ? null : Call(mb, m, new object[0]);
        }

        internal static object Call(Component target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && !mb.destroyed) Send(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (!go.live || !go.activeSelfValue) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                if (!mb.awoken) Awaken(mb);
                else if (mb.enabled) Send(mb, "OnEnable");
            }
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            if (!go.activeSelfValue) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    if (mb.enabled) Send(mb, "OnDisable");
                    StopCoroutines(mb);
                }
            foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components) { c.destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb); }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                go.destroyed = true;
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) { if (mb.isActiveAndEnabled && mb.awoken) Send(mb, "OnDisable"); StopCoroutines(mb); }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
            invokes.RemoveAll(i => i.target.destroyed);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner).ToArray()) { co.done = true; coroutines.Remove(co); }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) continue;
                object w = co.waitingOn;
                if (endOfFrame != (w is WaitForEndOfFrame)) continue;
                if (w is WaitForSeconds && co.resumeAt > time + 1e-4f) continue;
                if (w is Coroutine nested && !nested.done) continue;
                // Blocks the frame until the response arrives or 10 s pass, whereas Unity keeps
                // running frames and resumes the coroutine once the download is done.
                if (w is WWW www) www.WaitForResponse();
                Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); break; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
                co.waitingOn = y;
                if (y is WaitForSeconds ws) co.resumeAt = time + ws.seconds;
                // Yielding an AsyncOperation resumes the coroutine at once, within this same call,
                // where Unity waits until the operation reports done.
                if (y is AsyncOperation) continue;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always 1/30 here; in Unity deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float time { get { return Engine.time; } }
        /// <summary>
        /// Returns the simulated time, so it does not move between frames, unlike Unity, where it
        /// reads real time since start.
        /// </summary>
        public static float realtimeSinceStartup { get { return Engine.time; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            Engine.Log.Add(line);
        }
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogException(Exception e) { Log("Exception: " + e); }
    }

    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.GetFullPath(".player");
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// Always reports permission granted, where Unity reports what the user allowed.
        /// </summary>
        public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation(); }
    }

    public static class SystemInfo
    {
        /// <summary>A GUID kept in the data folder, as a device keeps its id.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                // A GUID made on first read and kept in the data folder, so a Reset with another
                // data path gives another id; Unity reads the device's own identifier.
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    /// <summary>Stand-in for the Android Java bridge: only the current activity's calls the scripts make.</summary>
    public class AndroidJavaObject
    {
        /// <summary>What the WeChat Pay stand-in answers: "-1" (unpaid) unless a test sets it.</summary>
        internal static string PayAnswer = "-1";
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName) where T : class
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return new AndroidJavaObject("currentActivity") as T;
            // Any other class or field throws here, where Unity reaches the real Java field
            // through JNI.
            throw new InvalidOperationException(className + "." + fieldName + " is not available");
        }

        public void Call(string methodName, params object[] args)
        {
            // Only onBackPressed and payWechart are handled and any other name throws, while on a
            // device Unity forwards any method name to the Java object.
            if (methodName == "onBackPressed") Engine.QuitRequested = true;
            else if (methodName == "payWechart")
            {
                GameObject target = GameObject.Find("VIPImg");
                if (target != null) target.SendMessage("WXPayCallback", PayAnswer);
            }
            else throw new InvalidOperationException(className + "." + methodName + " is not available");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(Engine.SceneName(sceneBuildIndex)); }
    }
}
