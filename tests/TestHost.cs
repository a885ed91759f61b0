// Helpers for the tests: a fresh player (engine, stored preferences and server stand-in) per test.
using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class TestHost : IDisposable
    {
        public readonly Host Host;
        public readonly StringWriter Output = new StringWriter();
        readonly string dir = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));

        public TestHost() { Host = new Host(dir, output: Output); }

        /// <summary>Runs commands, one a line.</summary>
        public TestHost Run(params string[] lines)
        {
            foreach (string line in lines) Host.Run(line);
            return this;
        }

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
