// Stand-in for Unity's Resources, TextAsset and SceneManagement.SceneManager: not Unity's code, a stand-in
// written from the game's calls. A TextAsset is read from a file under the resources folder (any extension);
// any other asset is a blank placeholder named after the path. A scene is blank: loading one destroys every
// object not marked DontDestroyOnLoad, makes it the active scene and raises sceneLoaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using StandIn;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes = Array.Empty<byte>();
        public TextAsset() { }
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }

        // Decoded as UTF-8 unless a byte order mark says otherwise; the mark itself is not part of the text.
        public string text => new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true).ReadToEnd();
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            var key = (path ?? "").Replace('\\', '/').Trim('/');
            var name = key.Substring(key.LastIndexOf('/') + 1);
            var file = FindFile(key);
            // The asset's own type: text from a file, a prefab for a plain Object or a component, else the type asked for.
            Type assetType = file != null && type.IsAssignableFrom(typeof(TextAsset)) ? typeof(TextAsset)
                : type == typeof(Object) || typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type;
            if (assetType == typeof(TextAsset) && file == null || assetType.IsAbstract || !typeof(Object).IsAssignableFrom(assetType)) return null;
            if (!cache.TryGetValue((key.ToLowerInvariant(), assetType), out var asset) || !asset)
            {
                asset = assetType == typeof(TextAsset) ? new TextAsset(name, File.ReadAllBytes(file))
                      : assetType == typeof(GameObject) ? Prefab(name)
                      : (Object)Activator.CreateInstance(assetType, true);
                asset.name = name;
                cache[(key.ToLowerInvariant(), assetType)] = asset;
            }
            if (typeof(Component).IsAssignableFrom(type)) return PrefabComponent((GameObject)asset, type);
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            PlatformLoop.NextFrame(op.Complete);
            return op;
        }

        // The file whose name without extension is the path's last part, in the path's folder under the resources folder.
        static string FindFile(string key)
        {
            var dir = Path.Combine(HostSettings.ResourcesPath, Path.GetDirectoryName(key) ?? "");
            var name = Path.GetFileName(key);
            if (name.Length == 0 || !Directory.Exists(dir)) return null;
            return Directory.EnumerateFiles(dir).Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        // A prefab is an asset, not a scene object: a blank placeholder kept out of the scene's object lists.
        static GameObject Prefab(string name)
        {
            var go = new GameObject(name, typeof(Transform), true);
            Engine.Unregister(go);
            return go;
        }
        // The component on the prefab's root (added blank if missing), without Awake: assets get no messages.
        static Component PrefabComponent(GameObject prefab, Type type)
        {
            if (type.IsAbstract && prefab.GetComponent(type) == null) return null;
            prefab.m_ActiveSelf = false;
            var c = prefab.GetComponent(type);
            prefab.m_ActiveSelf = true;
            foreach (var t in prefab.GetComponentsInChildren<Transform>(true)) Engine.Unregister(t.gameObject);
            return c;
        }

        internal static void Reset() => cache.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        sealed class Pending { public string name; public int index; public LoadSceneMode mode; public AsyncOperation op; public int due; }
        static readonly List<Pending> pending = new List<Pending>();

        /// <summary>Raised after a scene has loaded (Unity's signature is UnityAction&lt;Scene, LoadSceneMode&gt;).</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Unity loads at the end of the current frame; here at the next AfterUpdate (after this frame's Update and coroutines).
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(IndexOf(sceneName), mode, null);
        // The async load happens on the next frame (once allowSceneActivation is true); then the operation completes.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(IndexOf(sceneName), mode, new AsyncOperation());

        // Every scene name is a blank scene: a name not yet in the build list is added to it.
        static int IndexOf(string name)
        {
            var scenes = HostSettings.BuildScenes;
            int i = scenes.FindIndex(s => string.Equals(s, name, StringComparison.OrdinalIgnoreCase));
            if (i >= 0) return i;
            scenes.Add(name);
            return scenes.Count - 1;
        }

        static AsyncOperation Queue(int index, LoadSceneMode mode, AsyncOperation op)
        {
            if (index < 0 || index >= HostSettings.BuildScenes.Count)
            {
                Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            int due = op == null ? PlatformLoop.Afters + 1 : PlatformLoop.NextFrameDue;
            pending.Add(new Pending { name = HostSettings.BuildScenes[index], index = index, mode = mode, op = op, due = due });
            return op;
        }

        // Loads in request order; an async load waiting for allowSceneActivation holds back the ones after it.
        internal static void Step()
        {
            while (pending.Count > 0)
            {
                var p = pending[0];
                if (p.due > PlatformLoop.Afters || p.op != null && !p.op.allowSceneActivation) return;
                pending.RemoveAt(0);
                var scene = new Scene(p.name, p.index);
                if (p.mode == LoadSceneMode.Single)
                {
                    Engine.UnloadScene();
                    Engine.ActiveScene = scene;
                }
                try { sceneLoaded?.Invoke(scene, p.mode); }
                catch (Exception ex) { Engine.Report(ex); }
                p.op?.Complete();
            }
        }

        internal static void Reset() { pending.Clear(); Engine.ActiveScene = new Scene("Main", 0); }
    }
}

namespace StandIn
{
    /// <summary>The per-frame work of the platform stand-ins: scene loads and operations finished on the next frame.</summary>
    static class PlatformLoop
    {
        static readonly List<(int due, Action action)> queue = new List<(int, Action)>();
        static int afters;
        static float lastAfterRealtime;

        /// <summary>How many frames have reached AfterUpdate.</summary>
        internal static int Afters => afters;
        // The count at which the next frame's AfterUpdate runs: a frame whose Update is under way (the clock
        // has moved since the last AfterUpdate) is the current frame, not the next one.
        internal static int NextFrameDue => afters + (UnityEngine.Time.realtimeSinceStartup != lastAfterRealtime ? 2 : 1);

        // Runs the action in the next frame's AfterUpdate.
        internal static void NextFrame(Action action) => queue.Add((NextFrameDue, action));

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.AfterUpdate += dt =>
            {
                afters++;
                lastAfterRealtime = UnityEngine.Time.realtimeSinceStartup;
                foreach (var item in queue.Where(n => n.due <= afters).ToList())
                {
                    queue.Remove(item);
                    try { item.action(); } catch (Exception ex) { Engine.Report(ex); }
                }
                SceneManager.Step();
            };
            Engine.ResetHooks += () => { queue.Clear(); afters = 0; lastAfterRealtime = 0; UnityEngine.Resources.Reset(); SceneManager.Reset(); };
        }
    }
}
