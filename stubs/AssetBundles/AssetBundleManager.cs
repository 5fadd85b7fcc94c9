// Stand-in for Unity's "AssetBundle Manager" sample scripts (namespace AssetBundles: AssetBundleManager,
// AssetBundleLoadOperation, AssetBundleLoadAssetOperation): not Unity's code, a stand-in written from the game's calls.
// There are no bundle files: a bundle is a folder of placeholders. Initialize loads the manifest on the next
// frame (loads asked before that fail, as in the sample); LoadAssetAsync gives, on the next frame, the asset
// named in the bundle as Resources.Load makes a placeholder (a blank prefab GameObject kept out of the scene
// for a GameObject or component, a blank asset of the type asked otherwise); LoadLevelAsync loads the level
// as a blank scene through SceneManager.LoadSceneAsync once the bundle is loaded. Bundles are reference
// counted; the last UnloadAssetBundle unloads one (destroying its loaded assets when asked), and loading it
// again gives new asset objects, as reloading a bundle does.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace AssetBundles
{
    /// <summary>An operation a coroutine can wait on (yield return StartCoroutine(op)): it runs until IsDone().</summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current => null;
        public bool MoveNext() => !IsDone();
        public void Reset() { }
        public abstract bool IsDone();
    }

    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        /// <summary>The loaded asset as T once done; null before, or when it is not a T.</summary>
        public abstract T GetAsset<T>() where T : Object;
    }

    sealed class AssetOperation : AssetBundleLoadAssetOperation
    {
        bool done;
        Object asset;
        internal void Finish(Object loaded) { asset = loaded; done = true; }
        public override bool IsDone() => done;
        public override T GetAsset<T>() => done ? asset as T : null;
    }

    sealed class LevelOperation : AssetBundleLoadOperation
    {
        internal AsyncOperation request;
        internal bool failed;
        public override bool IsDone() => failed || request != null && request.isDone;
    }

    public class AssetBundleManager : MonoBehaviour
    {
        sealed class LoadedBundle
        {
            public int references, generation;
            public readonly List<Object> assets = new List<Object>();
        }

        static readonly Dictionary<string, LoadedBundle> bundles = new Dictionary<string, LoadedBundle>();
        static int generations;
        static bool manifestLoaded;

        public static string BaseDownloadingURL { get; set; } = "";

        // The sample's Utility.GetPlatformName: the folder of this platform's bundles.
        static string PlatformName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android: return "Android";
                case RuntimePlatform.IPhonePlayer: return "iOS";
                case RuntimePlatform.WebGLPlayer: return "WebGL";
                case RuntimePlatform.WindowsPlayer: case RuntimePlatform.WindowsEditor: return "Windows";
                case RuntimePlatform.OSXPlayer: case RuntimePlatform.OSXEditor: return "OSX";
                default: return null;
            }
        }

        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            if (!absolutePath.EndsWith("/")) absolutePath += "/";
            BaseDownloadingURL = absolutePath + PlatformName() + "/";
        }

        /// <summary>Loads the manifest (done on the next frame); the other loads need it.</summary>
        public static AssetBundleLoadOperation Initialize()
        {
            var op = new AssetOperation();
            PlatformLoop.NextFrame(() => { manifestLoaded = true; op.Finish(null); });
            return op;
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            var op = new AssetOperation();
            var bundle = LoadAssetBundle(assetBundleName);
            if (bundle != null)
                PlatformLoop.NextFrame(() => op.Finish(bundles.TryGetValue(assetBundleName, out var b) && b == bundle ? LoadAsset(assetBundleName, bundle, assetName, type) : null));
            return op;
        }

        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            var op = new LevelOperation();
            if (LoadAssetBundle(assetBundleName) != null)
                PlatformLoop.NextFrame(() =>
                {
                    op.request = SceneManager.LoadSceneAsync(levelName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
                    op.failed = op.request == null;
                });
            return op;
        }

        public static void UnloadAssetBundle(string assetBundleName, bool unloadAllLoadedObjects)
        {
            if (assetBundleName == null || !bundles.TryGetValue(assetBundleName, out var bundle)) return;
            if (--bundle.references > 0) return;
            bundles.Remove(assetBundleName);
            if (!unloadAllLoadedObjects) return;
            foreach (var asset in bundle.assets)
            {
                var target = asset is Component c ? c.gameObject : asset;
                if (target) DestroyImmediate(target, true);
            }
        }

        // One more reference to the bundle (loaded if it is not); null, with the sample's error, before the manifest.
        static LoadedBundle LoadAssetBundle(string assetBundleName)
        {
            if (!manifestLoaded)
            {
                Debug.LogError("Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
                return null;
            }
            if (!bundles.TryGetValue(assetBundleName, out var bundle))
                bundles[assetBundleName] = bundle = new LoadedBundle { generation = ++generations };
            bundle.references++;
            return bundle;
        }

        // The bundle's placeholder for the asset, made as Resources makes one (a path of its own per bundle load).
        static Object LoadAsset(string bundleName, LoadedBundle bundle, string assetName, Type type)
        {
            var asset = Resources.Load("AssetBundles/" + bundleName + "@" + bundle.generation + "/" + assetName, type ?? typeof(Object));
            if (asset != null && !bundle.assets.Contains(asset)) bundle.assets.Add(asset);
            return asset;
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.ResetHooks += () =>
        {
            bundles.Clear();
            generations = 0;
            manifestLoaded = false;
            BaseDownloadingURL = "";
        };
    }
}
