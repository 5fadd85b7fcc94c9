/*
 * Keeps one persistent loader that points AssetBundleManager at the StreamingAssets folder, loads
 * the bundle manifest, and then serves scene and prefab loads from bundles. The first instance
 * survives scene changes and starts the hot-update preload; any later copy destroys itself. Start,
 * or init for hidden loading, runs Initialize and sets isInited only after the manifest request
 * has finished, so callers wait for that flag before loading. The coroutine methods wait and log,
 * while LoadSceneAnsy and LoadGameObjectAnsy hand back the raw operation for the caller to wait
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Util;
using Math = System.Math;
using Random = System.Random;
using DG.Tweening;
using System;
using AssetBundles;

public class Loading : MonoBehaviour
{


    private static Loading s_Instance;
    public static Loading instance()
    {
        return s_Instance;
    }
    void Awake()
    {

        if (s_Instance == null)
        {
            s_Instance = this;
            DontDestroyOnLoad(transform.gameObject);
            Singleton<HotPatchManager>.Instance.HotUpdateFilePreLoad();
        }
        else if (s_Instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// This flag stays false until an Initialize run started by Start or init has finished.
    /// </summary>
    public bool isInited = false;
    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return StartCoroutine(Initialize());
        isInited = true;
    }

    // Update is called once per frame
    void Update()
    {
            
    }

    /// <summary>
    /// 给隐藏加载使用
    /// </summary>
    /// <returns></returns>
    public IEnumerator init()
    {
        yield return StartCoroutine(Initialize());
        isInited = true;
    }



    protected IEnumerator Initialize()
    {
        // Don't destroy this gameObject as we depend on it to run the loading script.
        DontDestroyOnLoad(gameObject);

        // Initialize AssetBundleManager
        AssetBundleManager.SetSourceAssetBundleURL(Application.streamingAssetsPath + "/");

        // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
        var request = AssetBundleManager.Initialize();
        // A null request means there is nothing to wait for, and the coroutine ends at once.
        if (request != null)
            yield return StartCoroutine(request);
    }

    public IEnumerator InitializeLevelAsync(string sceneBundle, string levelName, bool isAdditive)
    {
        // realtimeSinceStartup ignores Time.timeScale, so the logged time is wall-clock time even
        // while the game is paused.
        float startTime = Time.realtimeSinceStartup;

        AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(sceneBundle, levelName, isAdditive);
        // A null operation ends the coroutine quietly: nothing is logged, and in the overload
        // below the callback is not called.
        if (request == null)
            yield break;
        yield return StartCoroutine(request);

        // Calculate and display the elapsed time.
        float elapsedTime = Time.realtimeSinceStartup - startTime;
        Debug.Log("Finished loading scene " + levelName + " in " + elapsedTime + " seconds");
    }

    public delegate void loadSceneCb();
    public IEnumerator InitializeLevelAsync(string sceneBundle, string levelName, bool isAdditive,loadSceneCb c)
    {
        float startTime = Time.realtimeSinceStartup;

        AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(sceneBundle, levelName, isAdditive);
        if (request == null)
            yield break;
        yield return StartCoroutine(request);

        // The callback runs once the scene operation has finished, before the timing log.
        c();
        // Calculate and display the elapsed time.
        float elapsedTime = Time.realtimeSinceStartup - startTime;
        Debug.Log("Finished loading scene " + levelName + " in " + elapsedTime + " seconds");
    }

    /// <summary>
    /// Returns the operation without waiting. The caller must yield on it and handle a null result.
    /// </summary>
    public AssetBundleLoadOperation LoadSceneAnsy(string sceneBundle, string levelName, bool isAdditive)
    {
        return AssetBundleManager.LoadLevelAsync(sceneBundle, levelName, isAdditive);
    }

    public delegate void loadAssetCb(GameObject o1);
    protected IEnumerator InstantiateGameObjectAsync(string assetBundleName, string assetName,loadAssetCb c)
    {
        // Load asset from assetBundle.
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
        if (request == null)
            yield break;
        yield return StartCoroutine(request);

        // Get the asset.
        GameObject prefab = request.GetAsset<GameObject>();
        // A missing asset is dropped silently, and c is never called.
        if (prefab != null)
            c(prefab);
    }

    public AssetBundleLoadAssetOperation LoadGameObjectAnsy(string assetBundleName, string assetName)
    {
        return AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
    }

    public AssetBundleLoadAssetOperation LoadGameObjectAnsy(string assetBundleName, string assetName,Type type)
    {
        return AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, type);
    }
}
