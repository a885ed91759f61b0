// Helpers for the tests: a fresh player (engine, stored preferences and server stand-in) per test.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class TestHost : IDisposable
    {
        public Host Host { get; private set; }
        public readonly StringWriter Output = new StringWriter();
        readonly string dir = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));

        public TestHost() { Host = new Host(dir, output: Output); }

        /// <summary>Quits and starts the player again on the same data folder, as the app restarts.</summary>
        public TestHost Restart() { Host.Dispose(); Host = new Host(dir, output: Output); return this; }

        /// <summary>Runs commands, one a line.</summary>
        public TestHost Run(params string[] lines)
        {
            foreach (string line in lines) Host.Run(line);
            return this;
        }

        /// <summary>Posts a JSON body to the server stand-in's api, as Request does; the reply's text.</summary>
        public string Post(string path, string json)
        {
            using var http = new HttpClient();
            return http.PostAsync(Host.Server.ApiUrl + path, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Signs in as RecordNumber stores it: the user/login reply, USER_LVS, ConfigXY.UserID.</summary>
        public TestHost SignIn(string mobile = "13800000000")
        {
            var login = JsonUtility.FromJson<LoginResult>(Post("user/login", "{\"mobile\":\"" + mobile + "\",\"password\":\"12345678\",\"userType\":0}"));
            ConfigXY.UserID = login.data.id.ToString();
            PlayerPrefs.SetString(ConfigXY.USER_LVS, "[" + string.Join(",", login.lvs) + "]");
            UserInfoManager.Instance.saveUserData(login.data);
            return this;
        }

        public static void NoExceptions() { Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception")); }

        public static GameObject Find(string path) { return Host.Find(path); }
        public static T Get<T>(string path) { return Host.Find(path).GetComponent<T>(); }
        public static string Text(string path) { return Get<UnityEngine.UI.Text>(path).text; }
        public static bool Active(string path) { var go = Host.Find(path); return go != null && go.activeInHierarchy; }

        public void Dispose()
        {
            Host.Dispose();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
