// Stand-in for Unity's services that the app's scripts call: PlayerPrefs (a JSON file),
// JsonUtility (on Newtonsoft.Json), WWW/WWWForm (real HTTP), Resources (files beside the build)
// and the input devices (set by the host each frame).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> values;
        static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Reload()
        {
            values = File.Exists(File_)
                ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(File_))
                : new Dictionary<string, JToken>();
        }
        static Dictionary<string, JToken> Values { get { if (values == null) Reload(); return values; } }
        static void Save() { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(File_, JsonConvert.SerializeObject(values, Formatting.Indented)); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? v.Value<int>() : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v.Type == JTokenType.String ? v.Value<string>() : defaultValue;
        }
        /// <summary>
        /// Every SetInt, SetString and DeleteAll rewrites the whole file at once, where Unity keeps
        /// changes in memory until PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        /// <summary>The stored keys and values, for the host's `prefs` command.</summary>
        public static IEnumerable<KeyValuePair<string, string>> All() { return Values.Select(p => new KeyValuePair<string, string>(p.Key, p.Value.ToString())); }
    }

    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Cloner.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                if (p.PropertyType == typeof(string)) p.ValueProvider = new EmptyForNull(p.ValueProvider);
                return p;
            }
        }
        class EmptyForNull : IValueProvider
        {
            readonly IValueProvider inner;
            public EmptyForNull(IValueProvider inner) { this.inner = inner; }
            public object GetValue(object target) { return inner.GetValue(target) ?? ""; }
            public void SetValue(object target, object value) { inner.SetValue(target, value); }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore,
        };

        public static string ToJson(object obj)
        {
            if (obj is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static T FromJson<T>(string json)
        {
            // Newtonsoft here also reads a top-level array or dictionary, which Unity's
            // JsonUtility does not support.
            T result = JsonConvert.DeserializeObject<T>(json, settings);
            if (result is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            return result;
        }
    }

    public class WWWForm
    {
        internal readonly List<(string name, string value)> fields = new List<(string, string)>();
        internal readonly List<(string name, byte[] data, string fileName, string mime)> files = new List<(string, byte[], string, string)>();
        public void AddField(string fieldName, string value) { fields.Add((fieldName, value)); }
        public void AddField(string fieldName, int i) { fields.Add((fieldName, i.ToString())); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            files.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)));
            var multi = new MultipartFormDataContent();
            foreach (var f in fields) multi.Add(new StringContent(f.value), f.name);
            foreach (var f in files)
            {
                var part = new ByteArrayContent(f.data);
                part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime);
                multi.Add(part, f.name, f.fileName);
            }
            return multi;
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        byte[] body;
        string failure;
        public string url { get; private set; }

        public WWW(string url) : this(url, () => new HttpRequestMessage(HttpMethod.Get, url)) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
            : this(url, () =>
            {
                var req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
                foreach (var h in headers)
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                return req;
            }) { }
        public WWW(string url, WWWForm form) : this(url, () => new HttpRequestMessage(HttpMethod.Post, url) { Content = form.Content() }) { }

        WWW(string url, Func<HttpRequestMessage> request)
        {
            this.url = url;
            task = Send(request);
        }

        async Task Send(Func<HttpRequestMessage> request)
        {
            try
            {
                using var response = await client.SendAsync(request());
                body = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { failure = e.Message; }
        }

        /// <summary>The frame waits for the response, at most 10 s, so runs are repeatable.</summary>
        internal void WaitForResponse()
        {
            if (!task.Wait(TimeSpan.FromSeconds(10)) && failure == null) failure = "timed out";
            if (!replied) { replied = true; if (Replied != null) Replied(url, body == null ? null : System.Text.Encoding.UTF8.GetString(body)); }
        }
        bool replied;
        /// <summary>For the host (the phone): each reply's URL and body, once, on the frame that reads it.</summary>
        internal static Action<string, string> Replied;

        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>
        /// Reading error, text, bytes or texture blocks until the reply comes or 10 s pass, and the
        /// first such read fires Replied; in Unity these are meant to be read once isDone is true
        /// and do not wait.
        /// </summary>
        public string error { get { WaitForResponse(); return failure; } }
        public string text { get { WaitForResponse(); return body == null ? null : System.Text.Encoding.UTF8.GetString(body); } }
        public byte[] bytes { get { WaitForResponse(); return body; } }
        public Texture2D texture
        {
            get
            {
                WaitForResponse();
                var tex = new Texture2D(2, 2);
                // Only a PNG body changes the size, and the pixels stay black either way; Unity
                // decodes a PNG or JPG body into the texture.
                if (body != null) tex.LoadImage(body);
                return tex;
            }
        }
        public void Dispose() { }

        public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.Name;
            if (cache.TryGetValue(key, out var hit)) return hit;
            Object asset = null;
            // Tries the extensions in this order and takes the first file found, so with both
            // a.png and a.txt, Load<TextAsset>("a") finds a.png, builds a Sprite, fails the type
            // check and caches null, where Unity would return the text asset.
            string file = new[] { ".prefab", ".png", ".jpg", ".wav", ".json", ".txt" }
                .Select(ext => Path.Combine(Root, path + ext)).FirstOrDefault(File.Exists);
            if (file != null)
            {
                string ext = Path.GetExtension(file);
                string name = Path.GetFileNameWithoutExtension(file);
                if (ext == ".prefab") asset = Prefabs.Build(JObject.Parse(File.ReadAllText(file)));
                else if (ext == ".wav") asset = new AudioClip { name = name };
                else if (ext == ".json" || ext == ".txt") asset = new TextAsset { name = name, text = File.ReadAllText(file) };
                else
                {
                    var tex = new Texture2D(2, 2) { name = name };
                    // JPG files fail the PNG check inside LoadImage, so they load as 2 by 2 black;
                    // Unity imports JPG pictures fully.
                    tex.LoadImage(File.ReadAllBytes(file));
                    asset = type == typeof(Texture2D) || type == typeof(Texture) ? tex
                        : Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                    asset.name = name;
                }
                if (!type.IsInstanceOfType(asset)) asset = null;
            }
            cache[key] = asset;
            return asset;
        }
    }

    /// <summary>Builds a prefab from its JSON form (see DESIGN, "Resources and the prefab format").</summary>
    internal static class Prefabs
    {
        public static GameObject Build(JObject json)
        {
            bool was = Engine.loadingPrefab;
            Engine.loadingPrefab = true;
            var pending = new List<(Component c, JObject spec)>();
            GameObject root;
            try { root = Node(json, null, pending); }
            finally { Engine.loadingPrefab = was; }
            foreach (var (c, spec) in pending)
                foreach (var prop in spec.Properties())
                {
                    if (prop.Name == "type" || prop.Name == "enabled") continue;
                    Assign(root, c, prop.Name, prop.Value);
                }
            return root;
        }

        static GameObject Node(JObject json, Transform parent, List<(Component, JObject)> pending)
        {
            var go = new GameObject((string)json["name"] ?? "GameObject");
            go.activeSelfValue = (bool?)json["active"] ?? true;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (JObject spec in (JArray)json["components"] ?? new JArray())
            {
                string typeName = (string)spec["type"];
                Component c = typeName == "RectTransform" ? go.transform : go.AddComponent(FindType(typeName));
                if (c is Behaviour b && spec["enabled"] != null) b._enabled = (bool)spec["enabled"];
                pending.Add((c, spec));
            }
            foreach (JObject child in (JArray)json["children"] ?? new JArray()) Node(child, go.transform, pending);
            return go;
        }

        internal static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetTypes().FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
                if (t != null) return t;
            }
            throw new TypeLoadException("No component type " + name);
        }

        static void Assign(GameObject root, Component c, string fieldName, JToken value)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo f = null;
            for (Type t = c.GetType(); t != null && f == null; t = t.BaseType) f = t.GetField(fieldName, all | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(c, Convert(root, f.FieldType, value)); return; }
            PropertyInfo p = c.GetType().GetProperty(fieldName, all);
            if (p == null) throw new MissingFieldException(c.GetType().Name, fieldName);
            p.SetValue(c, Convert(root, p.PropertyType, value));
        }

        static object Convert(GameObject root, Type type, JToken value)
        {
            if (typeof(Object).IsAssignableFrom(type) && value.Type == JTokenType.String) return Resolve(root, type, (string)value);
            if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
            {
                var items = ((JArray)value).Select(v => Convert(root, type.GetElementType(), v)).ToArray();
                var arr = Array.CreateInstance(type.GetElementType(), items.Length);
                Array.Copy(items, arr, items.Length);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var v in (JArray)value) list.Add(Convert(root, type.GetGenericArguments()[0], v));
                return list;
            }
            return value.ToObject(type);
        }

        static object Resolve(GameObject root, Type type, string path)
        {
            if (typeof(Sprite).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type))
                return Resources.Load(path, type);
            Transform t = path == "" ? root.transform : root.transform.Find(path);
            if (t == null) throw new ArgumentException("Prefab " + root.name + " has no object at " + path);
            if (type == typeof(GameObject)) return t.gameObject;
            return t.gameObject.GetComponent(type) ?? throw new ArgumentException("Prefab " + root.name + ": no " + type.Name + " at " + path);
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Pointer and keys as the host sets them for one frame.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Nothing in this class adds to touches, so touchCount is always 0 here, whereas on a
        /// phone Unity reports each finger on the screen.
        /// </summary>
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        /// <summary>Host: the pointer for the next frame ("down", "move" or "up").</summary>
        public static void SetMouse(string action, float x, float y, int button = 0)
        {
            mousePosition = new Vector3(x, y, 0);
            if (action == "down") { held[button] = true; down[button] = true; }
            else if (action == "up") { held[button] = false; up[button] = true; }
        }
        /// <summary>Host: a key released in the next frame.</summary>
        public static void ReleaseKey(KeyCode key) { keysUp.Add(key); }

        internal static void EndFrame()
        {
            Array.Clear(down, 0, 3); Array.Clear(up, 0, 3); keysUp.Clear(); touches.Clear();
        }
        internal static void Clear() { EndFrame(); Array.Clear(held, 0, 3); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, where Unity reports the actual screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public class Camera : Behaviour
    {
        static Camera main_;
        /// <summary>
        /// Makes a camera named Main Camera on first use if none is set, where Unity returns null
        /// when no camera is tagged MainCamera.
        /// </summary>
        public static Camera main { get { if (main_ == null) main_ = new GameObject("Main Camera").AddComponent<Camera>(); return main_; } }
        /// <summary>
        /// Returns the point unchanged, so screen and world coordinates are the same here; Unity
        /// projects through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }
}
