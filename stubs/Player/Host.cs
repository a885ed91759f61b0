// The host's part (the Unity player): starts the back end stand-in, points the app at it, sets up
// the scenes' objects in code, runs frames and carries out a person's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Server;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public class Host : IDisposable
    {
        /// <summary>Toggles whose value change calls a handler, as the scene wires them: toggle → (object, method).</summary>
        internal static readonly Dictionary<Toggle, (GameObject target, string method)> toggleHandlers = new Dictionary<Toggle, (GameObject, string)>();

        public StandInServer Server { get; private set; }
        public TextWriter Out { get; set; }
        public bool Quit { get; private set; }
        int logShown;

        /// <summary>Starts the player: the server stand-in in-process unless api/pay URLs are given,
        /// dataDir as persistentDataPath, then FirstScene.</summary>
        public Host(string dataDir, string api = null, string pay = null, TextWriter output = null)
        {
            Out = output ?? TextWriter.Null;
            if (api == null)
            {
                Server = StandInServer.Start(0);
                api = Server.ApiUrl;
                pay = Server.PayUrl;
            }
            ConfigXY.ApiUrl = api;
            ConfigXY.PayUrl = pay;
            Engine.Reset(dataDir);
            // The phone's SMS inbox: the code that user/getCode answers with (the SMS stand-in) is shown.
            WWW.Replied = (url, text) =>
            {
                var sms = System.Text.RegularExpressions.Regex.Match(text ?? "", "\"data\":\"(\\d+)\"");
                if (url.EndsWith("user/getCode") && sms.Success) Out.WriteLine("(SMS: 验证码 " + sms.Groups[1].Value + ")");
            };
            toggleHandlers.Clear();
            Scenes.Register();
            Engine.LoadSceneNow("FirstScene");
            Engine.Frame();
        }

        public void Dispose() { if (Server != null) Server.Dispose(); }

        /// <summary>Runs frames for the given seconds of game time (at least one frame).</summary>
        public void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / Engine.FrameTime - 1e-3));
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        /// <summary>The object at a '/' path from a root object, active or not; null when there is none.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            foreach (var root in Engine.Roots.OrderBy(r => r.activeSelf ? 0 : 1))
            {
                if (root.name != parts[0]) continue;
                Transform t = root.transform;
                // A part "NAME#N" is the N-th child named NAME: the copies a list lays out share one name.
                foreach (string part in parts.Length == 1 ? new string[0] : parts[1].Split('/'))
                {
                    int k = part.LastIndexOf('#'), n = k < 0 ? 1 : int.Parse(part.Substring(k + 1));
                    t = t?.Cast<Transform>().Where(c => c.name == (k < 0 ? part : part.Substring(0, k))).ElementAtOrDefault(n - 1);
                }
                if (t != null) return t.gameObject;
            }
            return null;
        }

        /// <summary>Carries out one command line; returns false on `quit`.</summary>
        public bool Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            string[] w = line.Split(' ', 2);
            string verb = w[0], rest = w.Length > 1 ? w[1].Trim() : "";
            switch (verb)
            {
                case "scene":
                    UnityEngine.SceneManagement.SceneManager.LoadScene(rest);
                    Engine.Frame();
                    break;
                case "tap": Tap(rest); break;
                case "type":
                {
                    string[] a = rest.Split(' ', 2);
                    var text = Need(a[0]).GetComponent<Text>();
                    if (text == null) throw new ArgumentException("no Text at " + a[0]);
                    text.text = a.Length > 1 ? a[1] : "";
                    Engine.Frame();
                    break;
                }
                case "toggle":
                {
                    string[] a = rest.Split(' ');
                    var toggle = Need(a[0]).GetComponent<Toggle>();
                    if (toggle == null) throw new ArgumentException("no Toggle at " + a[0]);
                    bool on = a.Length > 1 && a[1] == "on";
                    if (toggle.isOn != on)
                    {
                        toggle.isOn = on;
                        if (toggleHandlers.TryGetValue(toggle, out var h)) h.target.SendMessage(h.method, on);
                    }
                    Engine.Frame();
                    break;
                }
                case "open": Need(rest).SetActive(true); Engine.Frame(); break;
                case "close": Need(rest).SetActive(false); Engine.Frame(); break;
                case "mouse":
                {
                    string[] a = rest.Split(' ');
                    Input.SetMouse(a[0], float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture));
                    Engine.Frame();
                    break;
                }
                case "key":
                    if (rest != "escape") throw new ArgumentException("unknown key " + rest);
                    Input.ReleaseKey(KeyCode.Escape);
                    Engine.Frame();
                    break;
                case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "show": Engine.Frame(); Out.Write(Show(rest.Length == 0 ? null : rest)); break;
                case "prefs":
                    Engine.Frame();
                    foreach (var p in PlayerPrefs.All().OrderBy(p => p.Key)) Out.WriteLine(p.Key + " = " + p.Value);
                    break;
                case "quit": Quit = true; break;
                default: throw new ArgumentException("unknown command " + verb);
            }
            if (Engine.QuitRequested) Quit = true;
            return !Quit;
        }

        static GameObject Need(string path)
        {
            return Find(path) ?? throw new ArgumentException("nothing at " + path);
        }

        /// <summary>Presses the button at PATH: its click calls METHOD(ARG) on that object or, as a button wired to
        /// its panel's script, on the nearest parent that has METHOD.</summary>
        void Tap(string rest)
        {
            string[] a = rest.Split(' ', 3);
            GameObject go = Need(a[0]);
            var button = go.GetComponent<Button>();
            if (!go.activeInHierarchy || (button != null && (!button.enabled || !button.interactable)))
            {
                Out.WriteLine("(" + a[0] + " can't be pressed now)");
                Engine.Frame();
                return;
            }
            object arg = null;
            if (a.Length > 2) arg = int.TryParse(a[2], out int n) ? (object)n : a[2];
            // The click goes to the script with the handler: on the button, else the nearest parent (its panel).
            bool Has(GameObject g) => g.components.Any(c => c is MonoBehaviour && Engine.FindMethod(c.GetType(), a[1]) != null);
            GameObject to = go;
            while (!Has(to) && to.transform.parent != null) to = to.transform.parent.gameObject;
            (Has(to) ? to : go).SendMessage(a[1], arg);
            Engine.Frame();
        }

        /// <summary>The log lines written since the last call.</summary>
        public IEnumerable<string> NewLog()
        {
            var lines = Engine.Log.Skip(logShown).ToList();
            logShown = Engine.Log.Count;
            return lines;
        }

        /// <summary>The active tree under PATH (all roots when null): names, texts, sprites and states.</summary>
        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            if (path == null) foreach (var root in Engine.Roots.ToList()) Print(root.transform, 0, sb);
            else Print(Need(path).transform, 0, sb);
            return sb.ToString();
        }

        static void Print(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy) return;
            sb.Append(' ', depth * 2).Append(t.name);
            foreach (var c in t.gameObject.components.ToList())
            {
                switch (c)
                {
                    case Text x: sb.Append(" \"").Append(x.text.Replace("\n", "\\n")).Append('"'); break;
                    case Toggle x: sb.Append(x.isOn ? " [on]" : " [off]"); break;
                    case Button x: if (!x.enabled || !x.interactable) sb.Append(" [disabled]"); break;
                    case Slider x: sb.Append(" [").Append(x.value.ToString("0.##", CultureInfo.InvariantCulture)).Append('/').Append(x.maxValue.ToString(CultureInfo.InvariantCulture)).Append(']'); break;
                    case Image x: if (x.sprite != null) sb.Append(" <").Append(x.sprite.name).Append('>'); break;
                    case RawImage x: if (x.texture != null) sb.Append(" <").Append(x.texture.name).Append('>'); break;
                    case AudioSource x: sb.Append(" (music ").Append(x.clip == null ? "-" : x.clip.name).Append(x.isPlaying ? " playing" : " stopped")
                        .Append(x.lastOneShot == null ? "" : ", last effect " + x.lastOneShot.name).Append(')'); break;
                    case UniWebView x: if (x.shown) sb.Append(" web: ").Append(x.html); break;
                }
            }
            sb.Append('\n');
            foreach (Transform child in t) Print(child, depth + 1, sb);
        }
    }
}
