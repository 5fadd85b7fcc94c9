// Stand-in for Unity's platform services (Application, RuntimePlatform, PlayerPrefs,
// Cursor, Gizmos): not Unity's code, a stand-in written from the game's calls. What the device would
// answer (platform, folders) comes from StandIn.HostSettings; Quit and OpenURL are recorded there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using StandIn;
using UnityEngine;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
        MetroPlayerX86 = 18, WSAPlayerX86 = 18, MetroPlayerX64 = 19, WSAPlayerX64 = 19, MetroPlayerARM = 20, WSAPlayerARM = 20,
        PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32,
    }

    public static class Application
    {
        public static RuntimePlatform platform => HostSettings.Platform;
        public static string persistentDataPath { get { Directory.CreateDirectory(HostSettings.PersistentDataPath); return HostSettings.PersistentDataPath; } }
        public static string streamingAssetsPath => HostSettings.StreamingAssetsPath;
        public static string dataPath => HostSettings.DataPath;
        public static bool runInBackground { get; set; }

        // A player quits at the end of the frame: OnApplicationQuit is sent and PlayerPrefs written; the host sees QuitRequested.
        public static void Quit()
        {
            if (HostSettings.QuitRequested) return;
            HostSettings.QuitRequested = true;
            foreach (MonoBehaviour mb in Engine.Find(typeof(MonoBehaviour), false).ToList()) Engine.Send(mb, "OnApplicationQuit", null);
            PlayerPrefs.Save();
        }
        public static void OpenURL(string url) => HostSettings.OpenedUrls.Add(url);

        internal static void Reset() => runInBackground = false;
    }

    /// <summary>Key/value store kept in PlayerPrefs.json under Application.persistentDataPath (read on first use, written by Save).</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true, WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };
        static Store store;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store Data
        {
            get
            {
                var file = FilePath;
                if (store != null && loadedFrom == file) return store;
                loadedFrom = file;
                store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), options) ?? new Store() : new Store();
                return store;
            }
        }
        // A key holds one value of one type: setting it removes the value of any other type.
        static Store Remove(string key) { var d = Data; d.ints.Remove(key); d.floats.Remove(key); d.strings.Remove(key); return d; }

        public static void SetInt(string key, int value) => Remove(key).ints[key] = value;
        public static void SetFloat(string key, float value) => Remove(key).floats[key] = value;
        public static void SetString(string key, string value) => Remove(key).strings[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void DeleteKey(string key) => Remove(key);
        public static void Save()
        {
            if (store == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(store, options));
        }

        // Unsaved changes are dropped; the file is read again on next use.
        internal static void Unload() { store = null; loadedFrom = null; }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        internal static void Reset() { visible = true; lockState = CursorLockMode.None; }
    }

    /// <summary>Editor-only debug drawing: the color is kept, nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace StandIn
{
    /// <summary>Host side (not Unity API): what the device answers to Application, and what the game asked of it.</summary>
    public static class HostSettings
    {
        public static RuntimePlatform Platform;
        /// <summary>Application.persistentDataPath (created on use); by default a folder of this process under the temp dir.</summary>
        public static string PersistentDataPath;
        /// <summary>The build output's StreamingAssets folder.</summary>
        public static string StreamingAssetsPath;
        /// <summary>Application.dataPath: the build output, so dataPath + "/Resources/..." is the resources folder.</summary>
        public static string DataPath;
        /// <summary>The folder Resources.Load reads (the build output's Resources folder).</summary>
        public static string ResourcesPath;
        /// <summary>Scene names in build order (index = build index); a scene loaded by a new name is appended.</summary>
        public static readonly List<string> BuildScenes = new List<string>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;
        /// <summary>Every URL passed to Application.OpenURL, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        static HostSettings() => Reset();

        /// <summary>Defaults: WindowsPlayer, folders of the build output; nothing recorded.</summary>
        public static void Reset()
        {
            Platform = RuntimePlatform.WindowsPlayer;
            var output = AppContext.BaseDirectory.TrimEnd('/', '\\');
            PersistentDataPath = Path.Combine(Path.GetTempPath(), "StandIn", "persistent-" + Environment.ProcessId);
            StreamingAssetsPath = Path.Combine(output, "StreamingAssets");
            DataPath = output;
            ResourcesPath = Path.Combine(output, "Resources");
            BuildScenes.Clear();
            BuildScenes.Add("Main");
            QuitRequested = false;
            OpenedUrls.Clear();
        }

        /// <summary>The app goes to the background (true) or comes back (false): OnApplicationFocus/OnApplicationPause are sent to active scripts.</summary>
        public static void SetPaused(bool paused)
        {
            foreach (MonoBehaviour mb in Engine.Find(typeof(MonoBehaviour), false).ToList())
            {
                if (paused) { Engine.Send(mb, "OnApplicationFocus", false); Engine.Send(mb, "OnApplicationPause", true); }
                else { Engine.Send(mb, "OnApplicationPause", false); Engine.Send(mb, "OnApplicationFocus", true); }
            }
        }
    }

    static class PlatformInit
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.ResetHooks += () =>
            {
                HostSettings.Reset();
                Application.Reset();
                PlayerPrefs.Unload();
                Cursor.Reset();
                Gizmos.color = Color.white;
            };
        }
    }
}
