/*
 * Acts as the central game controller: a singleton MonoBehaviour that advances a TimerManager
 * every frame, turns clicks or touches into interaction calls, and handles shortcut keys. A
 * chapter is entered through trueLoadAB, which loads a BranchManager prefab from an asset bundle,
 * merges its scene prefabs, dub clips and sprites into the lists here, and then calls Init. Init
 * either starts a new game or runs InitScene, which rebuilds the saved main scene, extended
 * scenes, weather, camera effect and music. LoadScene swaps the main scene or stacks an extended
 * first-person scene, places the player and boss, and rolls random boss and trap spawns. A
 * one-second play timer advances save counters, delInit tears the session down, and UseItem maps
 * tool ids onto interaction point ids.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Game.Util;
using DG.Tweening;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using System.Linq;

/// <summary>
/// Only one instance is expected; instance() returns whichever object ran Awake last, and it
/// returns null before any Awake has run.
/// </summary>
public class MainManager : MonoBehaviour
{
    /// <summary>
    /// Starts true and is flipped by F4; it is passed to Screen.SetResolution with the current
    /// width and height, so only the window mode changes.
    /// </summary>
    bool fullScreenMode = true;
    /// <summary>
    /// Flipped by Tab and passed to SetCursor without the lock flag, so Tab changes visibility but
    /// leaves Cursor.lockState as it was.
    /// </summary>
    bool cursorState = true;

    public GameObject PlayerPrefab;
    /// <summary>
    /// Created lazily by LoadScene from PlayerPrefab and reused across main-scene swaps.
    /// First-person scenes hide it instead of destroying it, and delInit destroys it.
    /// </summary>
    [HideInInspector]public GameObject Player;
    public GameObject BossPrefab;
    /// <summary>
    /// Created either by LoadScene on the first third-person load or by UpdateBoss. Hiding the boss
    /// deactivates it rather than destroying it, so its state survives until delInit.
    /// </summary>
    [HideInInspector]public GameObject Boss;
    public GameObject TrapPrefab;

    /// <summary>
    /// Searched by exact name ("Scene_" + id) in getSceneByName. loadChacpterABData appends bundle
    /// scenes that are not already in the list, and unLoadChacpterABData clears the whole list,
    /// including any entries assigned in the inspector.
    /// </summary>
    public List<GameObject> Scenes;
    
    /// <summary>
    /// Current main scene instance. Its name with "(Clone)" removed is compared against the
    /// ConstPara map lists for boss spawns, trap spawns and mask rules, so renaming a scene prefab
    /// changes which of those rules apply.
    /// </summary>
    [HideInInspector]public GameObject Scene;

    /// <summary>
    /// Keyed by interaction point id. LoadScene clears it before a main-scene swap and delInit
    /// clears it on teardown. UseItem, additiveTriggerInteractivePoint and UpdateBoss read it, and
    /// trap placement keeps away from every entry's x position.
    /// </summary>
    public Dictionary<string, InteractPoint> interactPoints;

    /// <summary>
    /// Keyed by scene item id; UpdateSceneItemsState refreshes every entry, and ExchangeItem needs
    /// the id to be present here.
    /// </summary>
    public Dictionary<string, SceneItem> sceneItems;
    /// <summary>
    /// Stack of extended first-person scene instances. LoadScene deactivates the current top before
    /// pushing a new one, so only the last entry stays visible.
    /// </summary>
    [HideInInspector]public List<GameObject> extendScenes;

    /// <summary>
    /// These sprite lists are searched linearly by Sprite.name, and the first match wins.
    /// noteIntroduction and npcBk also receive chapter sprites merged from the asset bundle.
    /// </summary>
    public List<Sprite> persoonImage;
    public List<Sprite> toolsIcon;
    public List<Sprite> noteImage;
    public List<Sprite> noteIntroduction;
    public List<Sprite> npcBk;
    public List<Sprite> playerHudUI;
    public List<GameObject> smallGameScenePrefab;
    /// <summary>
    /// Name of the bundle loaded by trueLoadAB, remembered so unLoadChacpterABData can unload the
    /// same bundle later.
    /// </summary>
    [HideInInspector] public string lastLoadedAbName = "";

    /// <summary>
    /// Created in Awake and advanced every frame by Update with scaled delta time; it hands out
    /// timers such as playTimer.
    /// </summary>
    public TimerManager gameTimeManager;
    /// <summary>
    /// Timer that calls autoCalPlayTime at one-second intervals. delInit returns it to
    /// gameTimeManager and sets this field to null, and Init with isNeedInitData creates a new one.
    /// </summary>
    public MazeTimer playTimer;

    public GameObject weatherManager;

    /// <summary>
    /// Trap instances spawned by cheackSpawnTrap_SpMap. Traps are parented to Scene, so an entry
    /// can turn null after a scene swap; the destroy loop therefore checks for null.
    /// </summary>
    private List<Transform> traps = new List<Transform>();

    /// <summary>
    /// Set in Awake and read through instance().
    /// </summary>
    static MainManager _instance;
    /// <summary>
    /// Cached in Awake and used only by the two-argument UITest overload; the other overloads use
    /// EventSystem.current.
    /// </summary>
    private EventSystem eventSystem;
    
    /// <summary>
    /// UseItemEffect calls useItemDelegate with a list holding [tool id, hit object]. UseItem calls
    /// useItemFaultDelegate with null when a tool does not work on the target.
    /// </summary>
    public delegate void VoidFanction(List<object> p);
    public VoidFanction useItemDelegate;
    public VoidFanction useItemFaultDelegate;

    public UnityEngine.Video.VideoClip[] clips;

    public GameObject Joystick;

    /// <summary>
    /// Number of virtual minutes added each time the cvTime counter in autoCalPlayTime reaches its
    /// threshold.
    /// </summary>
    [HideInInspector] public int cvTimeSpeed = 1;
    /// <summary>
    /// Counts play-timer ticks since the virtual clock last advanced; it is reset to 0 on each
    /// advance.
    /// </summary>
    private int cvTime;
    public RuntimeAnimatorController sheHunLight;
    /// <summary>
    /// While true, autoCalPlayTime drains one unit of light power per tick, unless
    /// donotDiscardSHLight returns true or the game is not at normal time scale.
    /// sheHunLightTimeChange sets it back to false when the power runs out.
    /// </summary>
    [HideInInspector] public bool sheHunLightIsOn;
    /// <summary>
    /// Wraps the saved light power and is created in Init only when a save exists. It stays null
    /// otherwise, and autoCalPlayTime checks for that before draining.
    /// </summary>
    [HideInInspector] public BaseAttribute<int> sheHunLightTime;
    /// <summary>
    /// Its Animator receives the "Warning" and "Off" triggers from sheHunLightTimeChange, and it is
    /// the sound source for the off sound. It must be assigned before the light power reaches the
    /// warning value or zero.
    /// </summary>
    [HideInInspector] public Transform ControlObject;

    public static MainManager instance()
    {
        return _instance;
    }

    /// <summary>
    /// Builds the timer manager and the containers here, so they exist before Init or LoadScene
    /// run. interactPoints and sceneItems replace whatever the inspector held.
    /// </summary>
    void Awake()
    {
        _instance = this;
        
        gameTimeManager = new TimerManager();
        interactPoints = new Dictionary<string, InteractPoint>();
        sceneItems = new Dictionary<string, SceneItem>();
        extendScenes = new List<GameObject>();

        // A scene with no EventSystem leaves this null, and it is passed into PointerEventData by
        // UITest(Vector3, Vector3).
        eventSystem = FindObjectOfType<EventSystem>();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Time.deltaTime is scaled by Time.timeScale, so a timeScale of 0 passes zero elapsed time
        // to the timers and pauses the play timer with the game.
        float TestTime = Time.deltaTime;
        gameTimeManager.passTime(TestTime);

        // Clicks are handled before shortcut keys in the same frame. Neither step depends on the
        // other.
        ClickEventCheack();
        
        TestEvent();

        // Stamina, mask use and mask cooldown run every frame, but only once a player exists.
        // Before the first scene load, and after delInit destroys the player, they are skipped.
        if(Player != null)
        {
            PlayerManager.Instance.PhysicalPowerAdd();
            PlayerManager.Instance.PhysicalPowerReduce();
            PlayerManager.Instance.UseMask();
            PlayerManager.Instance.WearMaskCD();
        }
    }
    
    /// <summary>
    /// Handles at most one key per frame because of the else-if chain. T and S are limited to the
    /// Windows editor, while Y, Tab, F4 and Escape work on every platform.
    /// </summary>
    private void TestEvent()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                // Grants tool "135", opens its gain panel and shows the ad wait panel for 5
                // seconds. GainTool does nothing if the tool was already gained, but the panels
                // still open.
                instance().GainTool("135");
                Canvas_Main.instance().OpenGainToolPanle("135");
                ADWaitPanel.instance().OpenADWaitPanle(5.0f);
            }
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                // Saves immediately. autoSaveData reads Player.transform, so pressing S before the
                // player exists throws.
                autoSaveData();
            }
        }
        else if (Input.GetKeyDown(KeyCode.Y))
        {
            // Starts a ghost flash with the argument 5 on any platform, without checking the game
            // state.
            GhostFlashManager.instance().FlashStart(5);
        }
        else if(Input.GetKeyDown(KeyCode.Tab))
        {
            cursorState = !cursorState;
            SetCursor(cursorState);
        }
        else if (Input.GetKeyDown(KeyCode.F4))
        {
            fullScreenMode = !fullScreenMode;
            Screen.SetResolution(Screen.width, Screen.height, fullScreenMode);
        }
        else if (Input.GetKeyDown(KeyCode.Escape)) //a、返回键操作
        {
            // Escape does nothing while the login panel is visible. Otherwise it closes an open
            // settings panel and plays a click sound, or, if the settings panel is closed, calls
            // setDown on the main canvas.
            if (!Canvas_Main.instance().loginPanle.gameObject.activeInHierarchy)
            {
                if (Canvas_Main.instance().SetPanle.gameObject.activeInHierarchy)
                {
                    Canvas_Main.instance().SetPanle.gameObject.SetActive(false);
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, "click_passive");
                }
                else
                {
                    Canvas_Main.instance().setDown();
                }
            }
        }
    }

    /// <summary>
    /// Visibility is always applied. The lock state changes only when _isLocked is true: a visible
    /// cursor is confined to the window and a hidden cursor is locked to its centre.
    /// </summary>
    public void SetCursor(bool _cursorState, bool _isLocked = false)
    {
        Cursor.visible = _cursorState;

        if (_isLocked)
        {
            Cursor.lockState = _cursorState ? CursorLockMode.Confined : CursorLockMode.Locked;
        }
    }

    /// <summary>
    /// Takes one screen position per frame: the first touch in its Began phase on Android and
    /// iPhone, or a left mouse press on Windows player and editor. Other platforms never produce a
    /// click. A pointer over UI cancels the check, so world interactions under UI elements are not
    /// triggered.
    /// </summary>
    void ClickEventCheack()
    {
        Vector3 clickPos = Vector3.zero;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                // The UI test runs on touch 0 every frame while a finger is down, not only when
                // the touch begins.
                if (UITest(Input.GetTouch(0).position))
                {
                    return;
                }

                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    clickPos = Input.GetTouch(0).position;
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (UITest((Vector2)Input.mousePosition))
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                clickPos = Input.mousePosition;
            }
        }

        // Vector3.zero doubles as "no click", so a press exactly on the bottom-left pixel counts
        // as no click.
        if (clickPos != Vector3.zero)
        {
            // ScreenToWorldPoint needs the distance in front of the camera. Using the camera's |z|
            // puts the point on the z = 0 plane; for example, a camera at z = -10 gives a distance
            // of 10.
            clickPos.z = Mathf.Abs(Camera.main.transform.position.z);

            // A zero direction and zero distance make the 2D raycast act as a point test that
            // returns a collider lying under the clicked world point.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(clickPos), Vector2.zero, 0);

            if (hit.transform != null)
            {
                // In third-person mode only a hit tagged InteractUI counts, and it starts the
                // player's current interaction, not the hit object's. In first-person mode the
                // InteractPoint on the hit object itself is started.
                if (DataManager.Instance.save.sceneType == ConstPara.GameMode.thirdPerson)
                {
                    if (hit.collider.tag == "InteractUI")
                    {
                        if (PlayerManager.Instance.curInteractModle != null)
                        {
                            PlayerManager.Instance.curInteractModle.StartInteract();
                        }
                    }
                }
                else if (DataManager.Instance.save.sceneType == ConstPara.GameMode.firstPerson)
                {
                    if (hit.collider.tag == "InteractPoint")
                    {
                        InteractPoint ip = hit.collider.GetComponent<InteractPoint>();
                        if (ip != null)
                        {
                            ip.StartInteract();
                        }
                    }
                }
            }

            clickPos = Vector3.zero;
        }
    }

    /// <summary>
    /// With isNeedInitData, starts the play timer, refreshes the game UI and binds the light power
    /// attribute before any scene loads. isNewGame then chooses between a new-game flow and
    /// rebuilding the saved scene.
    /// </summary>
    public void Init(bool isNewGame, bool isNeedInitData)
    {
        if (isNeedInitData)
        {
            playTimer = gameTimeManager.getTimer();
            // Registers autoCalPlayTime with a 1.0 second interval; the per-second save counters
            // in this class advance only through that callback.
            playTimer.initTimer(1.0f, autoCalPlayTime, null, null, true, null);
            playTimer.startTimer();

            Canvas_Main.instance().GameUIUpdate(false);

            if (DataManager.Instance.save != null)
            {
                // The attribute is seeded from the saved power, and its update event is routed to
                // sheHunLightTimeChange, so the warning and power-off handling follow every
                // setValue call.
                sheHunLightTime = new BaseAttribute<int>(DataManager.Instance.save.shehunLightCurentPower);
                sheHunLightTime.update += sheHunLightTimeChange;
            }
        }
        
        if (isNewGame)
        {
            // A new game on Windows goes to the difficulty choice, and other platforms play the
            // "GameStart" animation. Neither branch loads a scene here, while a continued game
            // loads one through InitScene.
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                DifficultyManager.instance().ChangeType();
            }
            else
            {
                Canvas_Main.instance().PlayAnim("GameStart");
            }
        }
        else
        {
            InitScene(isNeedInitData);
        }
    }

    /// <summary>
    /// Coroutine that shows the loading panel and waits one fixed update and the end of a frame so
    /// the panel is drawn before the load starts. It then loads bundle "chacpter_&lt;n&gt;" with
    /// asset "manager_&lt;n&gt;", merges its data, hides the panel and runs Init.
    /// </summary>
    public IEnumerator trueLoadAB(bool isNewGame, bool isNeedInitData, bool isNeedNextCmd)
    {
        Canvas_Main.instance().loadingPanle.gameObject.SetActive(true);

        yield return new WaitForFixedUpdate();
        yield return new WaitForEndOfFrame();

        string chacType = DataManager.Instance.save.chacpter;
        // Chapter "4" reuses the chapter "3" bundle; for example, chacpter "4" loads bundle
        // "chacpter_3" and asset "manager_3".
        if (chacType == "4")
        {
            chacType = "3";
        }

        var loadassetBundleName = "chacpter_" + chacType;
        var request = Loading.instance().LoadGameObjectAnsy(loadassetBundleName, "manager_" + chacType);
        if (request == null)
            yield break;

        // Waits for the load request to finish before reading its asset; reading earlier would
        // give no prefab.
        yield return StartCoroutine(request);

        GameObject loadedAB = request.GetAsset<GameObject>();

        // Must run before Init, because InitScene finds scene prefabs by name in the Scenes list
        // that this call fills.
        loadChacpterABData(loadedAB);

        Canvas_Main.instance().loadingPanle.gameObject.SetActive(false);
        
        // Recorded only after a load succeeds; a null request leaves the previous name in place.
        lastLoadedAbName = loadassetBundleName;
        
        Init(isNewGame, isNeedInitData);

        // The next stage command runs only after Init, so it sees the loaded scene.
        if (isNeedNextCmd)
        {
            StageManager.instance().PlayNextCmd();
        }
    }

    /// <summary>
    /// Merges the bundle's scenes, dub clips, note introductions and NPC backgrounds into the
    /// existing lists, skipping references already present, then sets isLoadedAbRes. Merging a
    /// second chapter appends to the first, so unLoadChacpterABData is what removes the previous
    /// chapter's entries.
    /// </summary>
    void loadChacpterABData(GameObject loadedAB)
    {
        BranchManager bm = loadedAB.GetComponent<BranchManager>();

        foreach(GameObject obj in bm.Scenes)
        {
            if (!Scenes.Contains(obj))
            {
                Scenes.Add(obj);
            }
        }
        foreach (AudioClip obj in bm.dubClips)
        {
            if (!AudioManager.instance().Dubbings.Contains(obj))
            {
                AudioManager.instance().Dubbings.Add(obj);
            }
        }
        foreach (Sprite obj in bm.noteIntroduction)
        {
            if (!noteIntroduction.Contains(obj))
            {
                noteIntroduction.Add(obj);
            }
        }
        foreach (Sprite obj in bm.npcBk)
        {
            if (!npcBk.Contains(obj))
            {
                npcBk.Add(obj);
            }
        }
        DataManager.Instance.isLoadedAbRes = true;
    }

    /// <summary>
    /// Clears the four merged lists before unloading, so this manager and AudioManager keep no
    /// references to assets from the bundle named in lastLoadedAbName. It passes true to the bundle
    /// manager's unload.
    /// </summary>
    public void unLoadChacpterABData()
    {
        Scenes.Clear();
        AudioManager.instance().Dubbings.Clear();
        noteIntroduction.Clear();
        npcBk.Clear();
        AssetBundles.AssetBundleManager.UnloadAssetBundle(lastLoadedAbName, true);
        DataManager.Instance.isLoadedAbRes = false;
        Debug.Log("卸载ab包：" + lastLoadedAbName);
    }

    /// <summary>
    /// Loads the saved main scene first, because extended scenes hide the main scene and the
    /// player. It then stacks each saved extended scene and restores weather, camera effect and
    /// music from the save.
    /// </summary>
    public void InitScene(bool isNeedInitData)
    {
        LoadScene(DataManager.Instance.save.sceneID, DataManager.Instance.save.sceneType);
        
        // LoadScene adds an extended id only when it is not already listed, and every id here
        // comes from that list, so this loop does not modify the collection it enumerates.
        foreach (string extendSceneId in DataManager.Instance.save.extendSceneIDs)
        {
            // Each extended load sets save.sceneType to firstPerson, so after a save with extended
            // scenes the current mode ends up first-person.
            LoadScene(extendSceneId, ConstPara.GameMode.firstPerson, true);
        }

        // weatherData is expected as "<type>*<intensity>"; for example, "2*0.5" gives weather type
        // 2 at 0.5. A missing '*' causes an index error and a malformed part makes Parse throw.
        string[] weather = DataManager.Instance.save.weatherData.Split('*');
        weatherManager.gameObject.SetActive(true);
        WeatherManager.instance().changeWeather((WeatherManager.weatherType)int.Parse(weather[0]), float.Parse(weather[1]));
        // camEffect is stored as the integer of a ConstPara.cameraEffects value in string form.
        CameraEffectsManager.instance().changeEffect((ConstPara.cameraEffects)int.Parse(DataManager.Instance.save.camEffect));
        AudioManager.instance().PlayBGM(DataManager.Instance.save.BGM);

        if (isNeedInitData)
        {
            // These currency hint handlers are removed again in delInit. Adding them only when
            // data is initialised keeps a reload without re-initialisation from adding a second
            // set and doubling the hints.
            DataManager.Instance.save.daoCurrency.updateWithLast += Canvas_Main.instance().OpenMoneyHint_dao;
            DataManager.Instance.save.tongCurrency.updateWithLast += Canvas_Main.instance().OpenMoneyHint_tong;
            DataManager.Instance.save.oldDianCurrency.updateWithLast += Canvas_Main.instance().OpenMoneyHint_oldDian;
            DataManager.Instance.save.newDianCurrency.updateWithLast += Canvas_Main.instance().OpenMoneyHint_newDian;
        }
    }

    /// <summary>
    /// Tears down the session. It returns the timer, destroys extended scenes, the main scene, the
    /// player and the boss, clears lookup tables, weather and camera rooms, restores the camera
    /// listener, unhooks currency hints, and releases game data last because earlier steps still
    /// read the save.
    /// </summary>
    public void delInit()
    {
        gameTimeManager.returnTimer(playTimer);
        playTimer = null;

        // Without an includeInactive argument, FindObjectsOfType returns only active objects, so
        // extended scenes that LoadScene deactivated beneath a newer one are not matched by this
        // search.
        FirstPersonScene[] objs = FindObjectsOfType<FirstPersonScene>();
        foreach(FirstPersonScene scene in objs)
        {
            if (scene.isExtend)
            {
                Destroy(scene.gameObject);
            }
        }

        if (TutorialsManager.instance().isTutorials)
        {
            TutorialsManager.instance().DelInit();
        }
        
        // Destroy takes effect at the end of the frame, so Scene, Player and Boss still reference
        // live objects for the rest of this call.
        if (Scene != null)
        {
            Destroy(Scene.gameObject);
        }
        if (Player != null)
        {
            Destroy(Player.gameObject);
        }
        if (Boss != null)
        {
            Destroy(Boss.gameObject);
        }

        interactPoints.Clear();
        sceneItems.Clear();
        extendScenes.Clear();
        StageManager.instance().stage = null;
        WeatherManager.instance().changeWeather(WeatherManager.weatherType.none);
        weatherManager.gameObject.SetActive(false);

        // Destroy is deferred, so childCount stays the same during the loop and each index still
        // points at the same child. Every camera child whose name contains "chacpter3_Room" is
        // removed.
        for (int i = 0; i < Camera.main.transform.childCount; i++)
        {
            if (Camera.main.transform.GetChild(i).name.Contains("chacpter3_Room"))
            {
                Destroy(Camera.main.transform.GetChild(i).gameObject);
            }
        }

        // The player's listener goes away with the player, so the camera listener is enabled to
        // keep one listener in the scene.
        Camera.main.GetComponent<AudioListener>().enabled = true;

        // Guarded because a session may end before any save exists; removing a handler that was
        // never added is harmless for C# events.
        if (DataManager.Instance.save != null)
        {
            DataManager.Instance.save.daoCurrency.updateWithLast -= Canvas_Main.instance().OpenMoneyHint_dao;
            DataManager.Instance.save.tongCurrency.updateWithLast -= Canvas_Main.instance().OpenMoneyHint_tong;
            DataManager.Instance.save.oldDianCurrency.updateWithLast -= Canvas_Main.instance().OpenMoneyHint_oldDian;
            DataManager.Instance.save.newDianCurrency.updateWithLast -= Canvas_Main.instance().OpenMoneyHint_newDian;
        }

        // Runs last, because the unhooking above still goes through DataManager.Instance.save.
        DataManager.Instance.DesInitGameData();
    }

    /// <summary>
    /// Looks up prefab "Scene_" + sid; if it is not found, only a log is written and nothing
    /// changes. With isExtend it stacks a first-person scene over the hidden main scene. Otherwise
    /// it replaces the main scene, places the player according to the prefab's SceneObj mode,
    /// records the position being left and updates save.sceneID.
    /// </summary>
    public void LoadScene(string sid, ConstPara.GameMode gameMode, bool isExtend = false)
    {
        string sceneName = "Scene_" + sid;

        GameObject scenePrefab = getSceneByName(sceneName);

        if (scenePrefab != null)
        {
            // Set before either branch, so an extended load also switches the saved mode to the
            // gameMode argument.
            DataManager.Instance.save.sceneType = gameMode;

            // Hides the main scene and player, places the extended scene at the camera's x and y
            // on z = 0, moves audio to the camera listener, and records sid in the save once.
            if (isExtend)
            {
                Scene.SetActive(false);
                Player.SetActive(false);

                Vector3 pos = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);

                GameObject extendScene = Instantiate(scenePrefab, pos, Quaternion.identity);
                Player.GetComponent<AudioListener>().enabled = false;
                Camera.main.GetComponent<AudioListener>().enabled = true;

                if(!DataManager.Instance.save.extendSceneIDs.Contains(sid))
                {
                    DataManager.Instance.save.extendSceneIDs.Add(sid);
                }
                
                // Instantiate always returns a new object, so this check passes; the previous top
                // is hidden and the new scene is pushed each time.
                if (!extendScenes.Contains(extendScene))
                {
                    if (extendScenes.Count > 0)
                    {
                        extendScenes.Last().SetActive(false);
                    }

                    extendScenes.Add(extendScene);
                }
            }
            else
            {
                // Points of the old scene are dropped before it is destroyed; the new scene's
                // points are initialised by the tag search below.
                interactPoints.Clear();

                // Captured only when a player exists and the scene id changes. Reloading the same
                // id leaves it null, so pPos later falls back to the position the player was just
                // placed at from the save.
                Vector3? prevPlayerPos = Player != null && DataManager.Instance.save.sceneID != sid ? Player.transform.position : (Vector3?)null;

                if (Scene != null)
                {
                    // DestroyImmediate removes the old scene at once, so its objects tagged
                    // InteractPoint do not show up in FindGameObjectsWithTag later in this call.
                    // Destroy would keep them until the end of the frame.
                    DestroyImmediate(Scene.gameObject);
                }

                Scene = Instantiate(scenePrefab);
                SceneObj so = Scene.GetComponent<SceneObj>();

                // The branch follows the prefab's SceneObj.mode, not the gameMode argument, so
                // every scene prefab needs a SceneObj component.
                if (so.mode == ConstPara.GameMode.thirdPerson)
                {
                    //只有在第三位置的情况下才会刷新玩家
                    if (Player == null)
                    {
                        Player = Instantiate(PlayerPrefab);
                    }
                    else
                    {
                        Player.SetActive(true);
                    }

                    // Only one AudioListener is enabled at a time: the player's in third-person
                    // mode and the camera's in first-person mode.
                    Player.GetComponent<AudioListener>().enabled = true;
                    Camera.main.GetComponent<AudioListener>().enabled = false;

                    PlayerManager.Instance.ConfineTransform(Scene);

                    // The player spawn comes from the save's stored position for this scene id,
                    // read before save.sceneID changes.
                    Player.transform.position = DataManager.Instance.save.GetPlayerPos(sid);
                    

                    Player.GetComponent<PlayerManager>().FW();

                    // Sets the skeleton's horizontal flip each time a third-person scene loads,
                    // giving the player the same facing on every entry.
                    PlayerManager.Instance.m_Animator.GetComponent<SkeletonMecanim>().skeleton.FlipX = true;

                    PlayerManager.Instance.playerStopCtl();
                }
                else
                {
                    // First-person scenes are centred on the camera. The player is created if
                    // needed but kept inactive, so the third-person routines in Update still run
                    // on the hidden player.
                    if (so.mode == ConstPara.GameMode.firstPerson)
                    {
                        Vector3 pos = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
                        Scene.transform.position = pos;

                        if (Player == null)
                        {
                            Player = Instantiate(PlayerPrefab);
                        }
                        Player.GetComponent<AudioListener>().enabled = false;

                        Player.SetActive(false);

                        Camera.main.GetComponent<AudioListener>().enabled = true;
                    }
                }

                //加载前场景要存储的数据

                Vector3 pPos = prevPlayerPos ?? Player.transform.position;

                //记录上一场景到达位置

                if (!DataManager.Instance.save.allSceneLastPos.ContainsKey(DataManager.Instance.save.sceneID))
                {
                    // save.sceneID still holds the scene being left at this point. For example,
                    // moving from "1_2" to "1_3" with the player at x = 5 stores the x = 5
                    // position under "1_2".
                    DataManager.Instance.save.allSceneLastPos.Add(DataManager.Instance.save.sceneID, pPos);
                }
                else
                {
                    DataManager.Instance.save.allSceneLastPos[DataManager.Instance.save.sceneID] = pPos;
                }

               
                // Updated last, so the position bookkeeping above stores data under the id of the
                // scene being left.
                DataManager.Instance.save.sceneID = sid;
            }

            // FindGameObjectsWithTag returns only active objects. Points already initialised and
            // tagged objects without an InteractPoint both go to the log branch and are left
            // unchanged.
            GameObject[] gameObjectArray = GameObject.FindGameObjectsWithTag("InteractPoint");
            foreach (GameObject obj in gameObjectArray)
            {
                InteractPoint ip = obj.GetComponent<InteractPoint>();
                if (ip != null && !ip.isInited)
                {
                    ip.Init();
                }
                else
                {
                    Debug.Log("交互点缺少赋值");
                }
            }

            // Boss handling and random spawns run only for main-scene loads whose gameMode
            // argument is thirdPerson.
            if (!isExtend)
            {
                if (gameMode == ConstPara.GameMode.thirdPerson)
                {
                    // On first creation the boss is restored from the save, or hidden if the save
                    // has no boss showing. The saved still time is passed through, so 0 leads
                    // UpdateBoss to pick a random time.
                    if (Boss == null)
                    {
                        Boss = Instantiate(BossPrefab);
                        if (DataManager.Instance.save.isShowBoss)
                        {
                            UpdateBoss(DataManager.Instance.save.bossPos, true, DataManager.Instance.save.isBossStillActive, DataManager.Instance.save.bossStillTime);
                        }
                        else
                        {
                            Boss.SetActive(false);
                        }
                    }
                    else
                    {
                        // An existing active boss is shown again. An inactive one goes through
                        // UpdateBoss with isActive false, which also clears the boss fields in the
                        // save and unseals interaction points.
                        if (BossManager.instance().gameObject.activeInHierarchy)
                        {
                            BossManager.instance().setBossShowUpState(true);
                        }
                        else
                        {
                            UpdateBoss(Vector3.zero, false, false);
                        }
                    }

                    // The countdown starts at 2 plus any pending ad bonus, and the bonus is then
                    // consumed; for example, a bonus of 3 gives 5, which autoCalPlayTime lowers by
                    // 1 per tick.
                    PlayerManager.Instance.eofTime = 2 + AdvertisingManager.instance().adPlayerEofTime;
                    AdvertisingManager.instance().adPlayerEofTime = 0;

                    // Random boss and trap spawns are rolled only when no extended scenes are
                    // saved.
                    if (DataManager.Instance.save.extendSceneIDs.Count == 0)
                    {
                        cheacksSpawnBoss_SpMap();

                        cheackSpawnTrap_SpMap();
                    }

                    // Chapters 3 and 4 refresh every NPC point after each third-person main load.
                    if (DataManager.Instance.save.chacpter == "3" || DataManager.Instance.save.chacpter == "4")
                    {
                        checkSpawnNpc();
                    }
                }
            }

            // Runs on both the extended and the main-scene path, once a scene prefab has been
            // found.
            Canvas_Main.instance().CmdPlayerHUD_image(false);
        }
        else
        {
            Debug.Log("查无此场景");
        }
    }

    /// <summary>
    /// Shuts down the game-over, stage, camera effect and music systems before delInit destroys the
    /// scene objects, then returns the UI to the home layout and clears dialogue.
    /// </summary>
    public void BackToMainMeau()
    {
        GameOverManager.instance().OverdelInit();
        // The bag UI is torn down only when the home screen is not already showing.
        if (!Canvas_Main.instance().isHome)
        {
            ToolUIManager.instance().SetCtrState(true);
            ToolUIManager.instance().desBagUI();
        }

        StageManager.instance().desInit();
        CameraEffectsManager.instance().changeEffect(ConstPara.cameraEffects.none);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "click_passive");
        AudioManager.instance().RecycleBGM();
        Camera.main.GetComponent<AudioListener>().enabled = true;

        delInit();
        Canvas_Main.instance().GameUIUpdate(true);
        Canvas_Main.instance().Tutorials.SetActive(false);
        Canvas_Main.instance().Tutorials.GetComponent<HorizontalLayoutGroup>().enabled = false;
        Canvas_Main.instance().MuYuPanle.gameObject.SetActive(false);
        Canvas_Main.instance().IconBar.SetActive(true);
        DialogueManager.instance().clear();
    }

    /// <summary>
    /// Same teardown as BackToMainMeau, except that the bag UI is always torn down, delInit runs
    /// last, and the home UI, tutorial and layout resets are not done.
    /// </summary>
    public void GameOver()
    {
        GameOverManager.instance().OverdelInit();
        ToolUIManager.instance().SetCtrState(true);
        ToolUIManager.instance().desBagUI();

        StageManager.instance().desInit();
        CameraEffectsManager.instance().changeEffect(ConstPara.cameraEffects.none);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "click_passive");
        AudioManager.instance().RecycleBGM();
        Camera.main.GetComponent<AudioListener>().enabled = true;
        Canvas_Main.instance().MuYuPanle.gameObject.SetActive(false);
        Canvas_Main.instance().IconBar.SetActive(true);
        DialogueManager.instance().clear();
        delInit();
    }

    //重新开始游戏
    public void ReStartGame()
    {
        // Reloads the save named in LastLoadSaveName, passing false as the second argument.
        DataManager.Instance.LoadPlayerData(DataManager.Instance.LastLoadSaveName, false);
    }

    /// <summary>
    /// Spawns a boss only when none is showing, the map is listed in spawnBossSpMapName, the map
    /// has no light tower with time left, and the map-specific progress gates pass. In chapter 4
    /// the spawn is certain and the boss is still-active; other chapters spawn on a 1-in-7 roll.
    /// </summary>
    public void cheacksSpawnBoss_SpMap()
    {
        //7次一波
        if (!DataManager.Instance.save.isShowBoss)
        {
            string mapName = Scene.name.Replace("(Clone)", "");
            if (ConstPara.spawnBossSpMapName.Contains(mapName))
            {
                // A light tower with a positive value protects its map; autoCalPlayTime counts
                // that value down once per tick.
                if (DataManager.Instance.save.activeLightTower.ContainsKey(mapName) && DataManager.Instance.save.activeLightTower[mapName] > 0)
                {
                    return;
                }
                else
                {
                    switch (mapName)
                    {
                        // Scene_1_2 spawns only after point "151" has a finished record containing
                        // "0"; a missing record or one without "0" blocks the spawn.
                        case "Scene_1_2":
                            {
                                if (DataManager.Instance.player.finishedInteractPoint.ContainsKey("151"))
                                {
                                    if (!DataManager.Instance.player.finishedInteractPoint["151"].Contains("0"))
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    return;
                                }
                                break;
                            }
                        // Scene_3_16 is gated by point "569" in the same way, but only in chapter
                        // 4; other chapters pass straight through.
                        case "Scene_3_16":
                            {
                                if (DataManager.Instance.save.chacpter == "4")
                                {
                                    if (DataManager.Instance.player.finishedInteractPoint.ContainsKey("569"))
                                    {
                                        if (!DataManager.Instance.player.finishedInteractPoint["569"].Contains("0"))
                                        {
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                break;
                            }
                        default: break;
                    }
                }

                if(DataManager.Instance.save.chacpter == "4")
                {
                    // Starts at the scene midpoint and resamples within ±20 of the player until
                    // the result is at least 10 away. About half of that 40-wide range qualifies,
                    // so each resample has roughly an even chance; for example, a player at x = 0
                    // rejects -7 and accepts -13.
                    float randomMapPosX = PlayerManager.Instance.calSceneMidPosX();
                    while (Mathf.Abs(randomMapPosX - PlayerManager.Instance.transform.position.x) < 10)
                    {
                        randomMapPosX = UnityEngine.Random.Range(PlayerManager.Instance.transform.position.x - 20.0f,
                                                                PlayerManager.Instance.transform.position.x + 20.0f);
                    }

                    // y is fixed at 1.6, and a still time of 0 makes UpdateBoss pick a random 45
                    // to 69 seconds.
                    UpdateBoss(new Vector3(randomMapPosX, 1.6f, 0), true, true, 0f);
                    // The save is written at once, so the spawned boss survives a reload.
                    autoSaveData();
                }
                else
                {
                    // The integer Range(0, 7) returns 0 to 6, so the value 3 gives a 1-in-7 chance
                    // per qualifying load.
                    if (UnityEngine.Random.Range(0, 7) == 3)
                    {
                        float randomMapPosX = PlayerManager.Instance.calSceneMidPosX();
                        while (Mathf.Abs(randomMapPosX - PlayerManager.Instance.transform.position.x) < 10)
                        {
                            randomMapPosX = UnityEngine.Random.Range(PlayerManager.Instance.transform.position.x - 20.0f,
                                                                    PlayerManager.Instance.transform.position.x + 20.0f);
                        }

                        UpdateBoss(new Vector3(randomMapPosX, 1.6f, 0), true, false, 0f);
                        autoSaveData();
                    }
                }
            }
        }
    }

    /// <summary>
    /// For maps listed in spawnTrapSpMapName, it removes the previous traps and makes one to three
    /// placement attempts. Each attempt is dropped if it lands near an interaction point or an
    /// existing trap, so fewer traps may appear.
    /// </summary>
    public void cheackSpawnTrap_SpMap()
    {
        string mapName = Scene.name.Replace("(Clone)", "");
        if (ConstPara.spawnTrapSpMapName.Contains(mapName))
        {
            switch (mapName)
            {
                // Same chapter 4 gate on point "569" as the boss spawn; when it fails, the old
                // traps stay in place.
                case "Scene_3_16":
                    {
                        if (DataManager.Instance.save.chacpter == "4")
                        {
                            if (DataManager.Instance.player.finishedInteractPoint.ContainsKey("569"))
                            {
                                if (!DataManager.Instance.player.finishedInteractPoint["569"].Contains("0"))
                                {
                                    return;
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        break;
                    }
                default: break;
            }

            // Old traps are destroyed before new ones are rolled, so traps do not build up across
            // reloads of the same map.
            if (traps.Count > 0)
            {
                for(int i = 0; i < traps.Count; i++)
                {
                    if(traps[i] != null)
                    {
                        Destroy(traps[i].gameObject);
                    }
                }

                traps.Clear();
            }

            // The integer Range(1, 4) returns 1, 2 or 3 placement attempts.
            int randomTrapNum = UnityEngine.Random.Range(1, 4);
            if (randomTrapNum > 0)
            {
                for (int i = 0; i < randomTrapNum; i++)
                {
                    // x is drawn between the left and right confines, with 4 units cut from each
                    // side; for example, confines at 0 and 30 give 4 to 26.
                    float randomTrapPosX = UnityEngine.Random.Range(
                    PlayerManager.Instance.LeftConfine.position.x + 4,
                    PlayerManager.Instance.RightConfine.position.x - 4);
                    bool cheack = true;

                    foreach (KeyValuePair<string, InteractPoint> item in interactPoints)
                    {
                        // Rejects any x strictly within 2 units of an interaction point; a point
                        // at 10 blocks 8 < x < 12.
                        if (randomTrapPosX > item.Value.transform.position.x - 2 && randomTrapPosX < item.Value.transform.position.x + 2)
                        {
                            cheack = false;
                            break;
                        }
                    }

                    foreach (Transform item in traps)
                    {
                        // The window is asymmetric, from 5 units left to 3 units right of an
                        // existing trap; a trap at 10 blocks 5 < x < 13.
                        if (randomTrapPosX > item.position.x - 5 && randomTrapPosX < item.position.x + 3)
                        {
                            cheack = false;
                            break;
                        }
                    }

                    // A rejected attempt is not retried. Accepted traps are parented to Scene at y
                    // = 0, so they are destroyed along with the scene.
                    if (cheack)
                    {
                        GameObject trap = Instantiate(TrapPrefab, Scene.transform);
                        trap.transform.position = new Vector3(randomTrapPosX, 0, 0);
                        traps.Add(trap.transform);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns false only for maps listed in cannotTakeMaskMapName; the name is compared with
    /// "(Clone)" removed.
    /// </summary>
    public bool isCanTakeMask()
    {
        string mapName = Scene.name.Replace("(Clone)", "");
        if (ConstPara.cannotTakeMaskMapName.Contains(mapName))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void checkSpawnNpc()
    {
        // The true argument includes inactive NpcPoints, so hidden NPCs can also switch to shown.
        NpcPoint[] npcPoints = FindObjectsOfType<NpcPoint>(true);
        foreach (NpcPoint point in npcPoints)
        {
            point.updateShow();
        }
    }

    /// <summary>
    /// Keys are collected first and removed afterwards, because removing entries from a Dictionary
    /// while enumerating it throws InvalidOperationException.
    /// </summary>
    public void UpdateInteractPointsState()
    {
        List<string> list = new List<string>();

        foreach (KeyValuePair<string, InteractPoint> item in interactPoints)
        {
            if (item.Value.isDesPoint())
            {
                list.Add(item.Key);
            }
        }

        for (int i = 0; i < list.Count; i++)
        {
            // Destroy is deferred, but the entry leaves the dictionary at once, so later lookups
            // in the same frame no longer find it.
            Destroy(interactPoints[list[i]].gameObject);
            interactPoints.Remove(list[i]);
        }
    }

    /// <summary>
    /// 更新场景可交互物品的状态
    /// </summary>
    public void UpdateSceneItemsState()
    {
        // Each ElementAt call walks the dictionary's enumeration order up to index i and starts a
        // fresh enumeration every time.
        for (int i = 0; i < sceneItems.Count; i++)
        {
            sceneItems.ElementAt(i).Value.updateSelfState();
        }
    }

    /// <summary>
    /// Runs once per play-timer tick. It counts play time and, only at a timeScale of exactly 1,
    /// lowers light towers, light power and the woodfish cooldown. The incense countdown and, in
    /// chapters 3 and 4, the virtual clock advance at any scale.
    /// </summary>
    private void autoCalPlayTime()
    {
        if (DataManager.Instance.save != null)
        {
            // timeInt counts ticks, so it grows with scaled time rather than real time.
            DataManager.Instance.save.timeInt += 1;

            //每秒减台灯的CD
            for (int i = 0; i < DataManager.Instance.save.activeLightTower.Count; i++)
            {
                // The timeScale check happens inside the loop, so a paused or slowed game skips
                // every tower. Towers listed in activeStrengthenLightingPower are not lowered at
                // all.
                if (Time.timeScale == 1)
                {
                    // ElementAt starts a fresh enumeration each time, so writing a value back
                    // between calls does not invalidate a live enumerator; a tower at 3 reads 2
                    // after one tick and stays at 0 once it gets there.
                    KeyValuePair<string, int> dd = DataManager.Instance.save.activeLightTower.ElementAt(i);
                    if (dd.Value > 0 && !DataManager.Instance.save.activeStrengthenLightingPower.Contains(dd.Key))
                    {
                        DataManager.Instance.save.activeLightTower[dd.Key] = dd.Value - 1;
                    }
                }
            }

            // Power is taken from the save and then pushed into the attribute that Init bound to
            // sheHunLightTimeChange, which reacts at the warning value and at zero.
            if (sheHunLightIsOn && sheHunLightTime != null && !donotDiscardSHLight() && Time.timeScale == 1)
            {
                DataManager.Instance.save.shehunLightCurentPower -= 1;
                sheHunLightTime.setValue(DataManager.Instance.save.shehunLightCurentPower);
            }

            //每秒减安神香
            if (PlayerManager.Instance != null && PlayerManager.Instance.eofTime > 0)
            {
                // Lowered by 1 per tick with no timeScale check, and never below 0.
                PlayerManager.Instance.eofTime -= 1;
            }

            //每秒减木鱼CD
            if (DataManager.Instance.save.MuYuCD.getValue() > 0 && Time.timeScale == 1)
            {
                // The woodfish cooldown drops by 1 per tick only at normal time scale and stops at
                // 0.
                DataManager.Instance.save.MuYuCD.setValue(DataManager.Instance.save.MuYuCD.getValue() - 1);
            }

            //每秒虚拟游戏时间增加
            if (DataManager.Instance.save.chacpter == "3" || DataManager.Instance.save.chacpter == "4")
            {
                // With a threshold of 2, the minutes advance on tick 3 and then every second tick,
                // because cvTime restarts at 1 after a reset. A total of 1440 or more wraps to 0
                // and drops any excess; for example, 1439 plus 2 gives 0.
                if (cvTime >= ConstPara.timeAddtiveHour / 60)
                {
                    cvTime = 0;
                    DataManager.Instance.save.virtuallyGameTimeMinite.setValue(DataManager.Instance.save.virtuallyGameTimeMinite.getValue() + cvTimeSpeed);

                    if (DataManager.Instance.save.virtuallyGameTimeMinite.getValue() >= 1440)
                    {
                        DataManager.Instance.save.virtuallyGameTimeMinite.setValue(0);
                    }
                }

                cvTime++;
            }
        }
    }

    /// <summary>
    /// Power is kept while a stage is running or while the current scene is Scene_2_27.
    /// </summary>
    private bool donotDiscardSHLight()
    {
        if(StageManager.instance().stage != null)
        {
            return true;
        }

        if(Scene.name.Replace("(Clone)", "") == "Scene_2_27")
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Writes the player's position into the save before saving under the save's own name, so
    /// Player must exist.
    /// </summary>
    public void autoSaveData()
    {
        DataManager.Instance.save.SetPlayerPos(Player.transform.position);
        DataManager.Instance.SavePlayerData(DataManager.Instance.save.saveName);

        Canvas_Main.instance().OpenSaveTips();
    }

    /// <summary>
    /// 根据名字获取 场景的prefab
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject getSceneByName(string name)
    {
        // Returns the first prefab whose name matches exactly. Prefab assets have no "(Clone)"
        // suffix, so callers pass names such as "Scene_1_2".
        foreach(GameObject scene in Scenes)
        {
            if(scene.name == name)
            {
                return scene;
            }
        }

        return null;
    }

    public Sprite getPersonImageByName(string name)
    {
        // Returns the first sprite with an exact name match, or null when none matches.
        foreach (Sprite per in persoonImage)
        {
            if (per.name == name)
            {
                return per;
            }
        }

        return null;
    }

    public Sprite getToolsImageByName(string name)
    {
        // Returns the first sprite with an exact name match, or null when none matches.
        foreach (Sprite per in toolsIcon)
        {
            if (per.name == name)
            {
                return per;
            }
        }

        return null;
    }

    public Sprite getPlayerHudUIByName(string name)
    {
        // Returns the first sprite with an exact name match, or null when none matches.
        foreach (Sprite per in playerHudUI)
        {
            if (per.name == name)
            {
                return per;
            }
        }

        return null;
    }

    /// <summary>
    /// 获取一个道具
    /// </summary>
    /// <param name="tid"></param>
    public void GainTool(string tid)
    {
        // Runs only on the first gain. gainedTools keeps the history and hasTools holds the
        // current bag, so a tool that was used up cannot be gained again through this call.
        if (!DataManager.Instance.player.gainedTools.Contains(tid))
        {
            DataManager.Instance.player.gainedTools.Add(tid);
            DataManager.Instance.player.hasTools.Add(tid);
            BackPackManager.Instance.InsProfab();
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "GainTool");

            PlayerManager.Instance.updateSkillState();
        }
        else
        {
            Debug.Log("已经获得过此道具");
        }
    }

    /// <summary>
    /// Applies a tool to interaction point iid if the tool's model accepts it. A one-use tool
    /// leaves the bag. In third-person mode the player first walks to the point and the effect runs
    /// in trueUseItem; in first-person mode the effect runs at once.
    /// </summary>
    public void UseItem(string tid, string iid, GameObject hitObj)
    {
        if (DataManager.Instance.tools.ContainsKey(tid))
        {
            ToolModle tool = DataManager.Instance.tools[tid];
            if (tool.isUseItemEffect(iid))
            {
                // Recorded before the effect runs, so the use is logged even if the third-person
                // walk is interrupted.
                DataManager.Instance.player.usedTools.Add(tid);
                if (tool.onceUse)
                {
                    DataManager.Instance.player.hasTools.Remove(tid);
                }
                else
                {
                    tool.checkToolIsStillCanUse();
                }

                if (DataManager.Instance.save.sceneType == ConstPara.GameMode.thirdPerson)
                {
                    Canvas_Main.instance().isDown = false;
                    Canvas_Main.instance().BackPackDown(false);
                    ToolUIManager.instance().SetCtrState(false); //使用道具锁定控制器

                    // The walk target is one unit left of the point. iid must be a key in
                    // interactPoints, or the indexer throws.
                    Vector3 newPos = interactPoints[iid].transform.position + new Vector3(-1, 0, 0);

                    List<object> listObj = new List<object>();
                    listObj.Add(tid);
                    listObj.Add(hitObj);
                    // trueUseItem receives listObj as [tool id, hit object] when the walk
                    // finishes.
                    PlayerManager.Instance.PlayerAnimatorMove(newPos, "role0_walk", "role0_stand", PlayerManager.Instance.PlayerSpeed, trueUseItem, listObj);
                }
                else if (DataManager.Instance.save.sceneType == ConstPara.GameMode.firstPerson)
                {
                    UseItemEffect(tool, hitObj);
                }
                
                if(TutorialsManager.instance().isTutorials)
                {
                    TutorialsManager.instance().TutorialsEnd();
                }
            }
            else
            {
                // Language entry "10" gives the failure hint, and the fault delegate receives
                // null.
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["10"].getContent(DataManager.Instance.language));

                if(useItemFaultDelegate != null)
                {
                    useItemFaultDelegate(null);
                }
            }
        }
        else
        {
            Debug.Log("查无此道具");
        }
    }

    public void trueUseItem(List<object> p)
    {
        // Unpacks the list in the order UseItem built it: index 0 is the tool id and index 1 is
        // the hit object.
        ToolModle tool = DataManager.Instance.tools[(string)p[0]];
        GameObject hitObj = (GameObject)p[1];

        UseItemEffect(tool, hitObj);
    }

    /// <summary>
    /// Rebuilds the backpack and notifies listeners before the effect, then maps the tool id to the
    /// interaction points it triggers. Several tools share a target, for example "3", "5" and "11"
    /// all trigger "72". Ids not listed only get the notification.
    /// </summary>
    void UseItemEffect(ToolModle t, GameObject hitObj)
    {
        BackPackManager.Instance.InsProfab();
        List<object> li = new List<object>();
        li.Add(t.id);
        li.Add(hitObj);
        if(useItemDelegate != null)
        {
            useItemDelegate(li);
        }
        switch (t.id)
        {
            case "1"://打火机
                // Tool "1" acts according to the hit point's id, so hitObj must carry an
                // InteractPoint; ids other than "6", "29" and "72" have no effect.
                string KZZ1 = hitObj.GetComponent<InteractPoint>().iid;
                if (KZZ1 == "6")
                {
                    additiveTriggerInteractivePoint("6");
                }
                else if(KZZ1 == "29") 
                {
                    LightCandleManager.instance().LightCandle(hitObj);
                }
                else if(KZZ1 == "72")
                {
                    additiveTriggerInteractivePoint("72");
                }
                break;
            case "2"://被吸收蜡烛
                additiveTriggerInteractivePoint("6");
                break;
            case "4": //手电筒
                additiveTriggerInteractivePoint("95");
                break;            
            case "9": //宁水丸
                additiveTriggerInteractivePoint("45");
                break;
            case "10": //乱神香
                additiveTriggerInteractivePoint("46");
                break;
            case "7": //红塔山
            case "12": //草纸
            case "8": //女士烟
            case "6": //高卢雅
                additiveTriggerInteractivePoint("36");
                break;
            case "17": //水蒺藜
                additiveTriggerInteractivePoint("87");
                break;
            case "15": //蒲公英
                additiveTriggerInteractivePoint("86");
                break;
            case "16": //黄连
                additiveTriggerInteractivePoint("88");
                break;
            case "3": //钥匙
            case "5": //拆迁办钥匙
            case "11": //搜查令
                additiveTriggerInteractivePoint("72");
                break;
            case "26"://陆离尘
                additiveTriggerInteractivePoint("108");
                break;
            case "27"://密教漏碎片2 
                additiveTriggerInteractivePoint("111");
                break;
            case "28"://筷子 
                // Tool "28" records each point id it is used on in usedToolFromIID["28"], creating
                // the list on first use, and then triggers that point. Id "160" starts the stir
                // game without being recorded.
                string KZZ28 = hitObj.GetComponent<InteractPoint>().iid;
                if (KZZ28 == "130")
                {
                    if (DataManager.Instance.player.usedToolFromIID.ContainsKey("28"))
                    {
                        DataManager.Instance.player.usedToolFromIID["28"].Add("130");
                    }
                    else
                    {
                        List<string> list = new List<string>();
                        list.Add("130");
                        DataManager.Instance.player.usedToolFromIID.Add("28", list);
                    }

                    additiveTriggerInteractivePoint("130");
                }
                else if(KZZ28 == "131")
                {
                    if (DataManager.Instance.player.usedToolFromIID.ContainsKey("28"))
                    {
                        DataManager.Instance.player.usedToolFromIID["28"].Add("131");
                    }
                    else
                    {
                        List<string> list = new List<string>();
                        list.Add("131");
                        DataManager.Instance.player.usedToolFromIID.Add("28", list);
                    }

                    additiveTriggerInteractivePoint("131");
                }
                else if (KZZ28 == "132")
                {
                    if (DataManager.Instance.player.usedToolFromIID.ContainsKey("28"))
                    {
                        DataManager.Instance.player.usedToolFromIID["28"].Add("132");
                    }
                    else
                    {
                        List<string> list = new List<string>();
                        list.Add("132");
                        DataManager.Instance.player.usedToolFromIID.Add("28", list);
                    }

                    additiveTriggerInteractivePoint("132");
                }
                else if (KZZ28 == "133")
                {
                    if (DataManager.Instance.player.usedToolFromIID.ContainsKey("28"))
                    {
                        DataManager.Instance.player.usedToolFromIID["28"].Add("133");
                    }
                    else
                    {
                        List<string> list = new List<string>();
                        list.Add("133");
                        DataManager.Instance.player.usedToolFromIID.Add("28", list);
                    }

                    additiveTriggerInteractivePoint("133");
                }
                else if(KZZ28 == "160")
                {
                    StirManager.instance().StirPlay();
                }
                break;
            case "29"://符菜系1
                additiveTriggerInteractivePoint("121");
                break;
            case "30"://符菜系2
                additiveTriggerInteractivePoint("122");
                break;
            case "31"://符菜系3
                additiveTriggerInteractivePoint("123");
                break;
            case "32"://符菜系4
                additiveTriggerInteractivePoint("124");
                break;
            case "38"://棺材钉子
                additiveTriggerInteractivePoint("165");
                break;
            case "39"://苍蝇贴
                if (StageManager.instance() != null)
                {
                    // Ids "39", "40" and "41" pass their own id to StampPlay.
                    StampManager.instance().StampPlay("39");
                }
                else
                {
                    Debug.Log("单例无法获取");
                }
                break;
            case "40"://管道泥
                if (StageManager.instance() != null)
                {
                    StampManager.instance().StampPlay("40");
                }
                else
                {
                    Debug.Log("单例无法获取");
                }
                break;
            case "41"://树叶
                if (StageManager.instance() != null)
                {
                    StampManager.instance().StampPlay("41");
                }
                else
                {
                    Debug.Log("单例无法获取");
                }
                break;
            case "42"://棺材纸人
                additiveTriggerInteractivePoint("171");
                break;
            case "43"://奶奶纸人
                additiveTriggerInteractivePoint("172");
                break;
            case "44"://棺材女孩
                additiveTriggerInteractivePoint("173");
                break;
            case "45"://滴管
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, "dropFen");
                break;
            case "46"://武侯破解的感染源
                additiveTriggerInteractivePoint("180");
                break;
            case "47"://停电熔炉
                additiveTriggerInteractivePoint("158");
                break;
            case "48":
                // Tool "48" records its target ids the same way as tool "28" and triggers the same
                // id.
                string KZZ48 = hitObj.GetComponent<InteractPoint>().iid;
                if (KZZ48 == "171")
                {
                    if (DataManager.Instance.player.usedToolFromIID.ContainsKey("48"))
                    {
                        DataManager.Instance.player.usedToolFromIID["48"].Add("171");
                    }
                    else
                    {
                        List<string> list = new List<string>();
                        list.Add("171");
                        DataManager.Instance.player.usedToolFromIID.Add("48", list);
                    }
                    additiveTriggerInteractivePoint("171");
                }
                else if (KZZ48 == "172")
                {
                    if (DataManager.Instance.player.usedToolFromIID.ContainsKey("48"))
                    {
                        DataManager.Instance.player.usedToolFromIID["48"].Add("172");
                    }
                    else
                    {
                        List<string> list = new List<string>();
                        list.Add("172");
                        DataManager.Instance.player.usedToolFromIID.Add("48", list);
                    }
                    additiveTriggerInteractivePoint("172");
                }
                else if (KZZ48 == "173")
                {
                    if (DataManager.Instance.player.usedToolFromIID.ContainsKey("48"))
                    {
                        DataManager.Instance.player.usedToolFromIID["48"].Add("173");
                    }
                    else
                    {
                        List<string> list = new List<string>();
                        list.Add("173");
                        DataManager.Instance.player.usedToolFromIID.Add("48", list);
                    }
                    additiveTriggerInteractivePoint("173");
                }

                // Once "171", "172" and "173" have all been recorded, the tool leaves the bag; for
                // example, after uses on 171 and 173 it stays, and a use on 172 removes it.
                if (DataManager.Instance.player.usedToolFromIID.ContainsKey("48"))
                {
                    List<string> list = DataManager.Instance.player.usedToolFromIID["48"];
                    if (list.Contains("171") && list.Contains("172") && list.Contains("173"))
                    {
                        DataManager.Instance.player.hasTools.Remove("48");
                    }
                }
                break;
            case "52"://密钥与签名
                additiveTriggerInteractivePoint("211");
                break;
            case "53"://假签1
                additiveTriggerInteractivePoint("211");
                break;
            case "54"://假签2
                additiveTriggerInteractivePoint("211");
                break;
            case "55"://投水自尽水
                additiveTriggerInteractivePoint("195");
                break;
            case "58"://小泥塑
                additiveTriggerInteractivePoint("208");
                break;
            case "59"://监控信息与22路线
                additiveTriggerInteractivePoint("212");
                break;
            case "60"://南控制室钥匙
                additiveTriggerInteractivePoint("166");
                break;
            case "61"://北控制室钥匙
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, "DropWater");
                break;          
            case "73":
                additiveTriggerInteractivePoint("312");
                break;
            case "77":
                additiveTriggerInteractivePoint("363");
                break;
            case "78":
                additiveTriggerInteractivePoint("363");
                break;
            case "89":
                additiveTriggerInteractivePoint("377");
                break;
            case "97":
                additiveTriggerInteractivePoint("366");
                break;
            case "100":
                additiveTriggerInteractivePoint("351");
                break;
            case "135":
                additiveTriggerInteractivePoint("557");
                break;
            default: break;
        }
    }
    public void ExchangeItem(string tid0, string siid)
    {
        //以后可以添加兑换任务成功播报
        if (DataManager.Instance.player.hasTools.Contains(tid0) && sceneItems.ContainsKey(siid))
        {
            sceneItems[siid].updateSelfState();
            GainTool(siid);
            BackPackManager.Instance.InsProfab();
        }
        else
        {
            Debug.Log("查无此道具");
        }
    }

    /// <summary>
    /// Both ids must exist, and each tool's relatedToolID must name the other. If either link does
    /// not match, the failure hint from language entry "10" is shown.
    /// </summary>
    public void ComposeItem(string tid0, string tid1)
    {
        if (DataManager.Instance.tools.ContainsKey(tid0) && DataManager.Instance.tools.ContainsKey(tid1))
        {
            ToolModle tool_1 = DataManager.Instance.tools[tid0];
            ToolModle tool_2 = DataManager.Instance.tools[tid1];

            if (tool_1.relatedToolID != tid1 || tool_2.relatedToolID != tid0)
            {
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["10"].getContent(DataManager.Instance.language));
                Debug.Log("组合失败");
            }
        }
        else
        {
            Debug.Log("查无此道具");
        }
    }

    /// <summary>
    /// Looks up the sprite with the current language suffix but records the name without the
    /// suffix, so switching language does not grant the same page again.
    /// </summary>
    public void GainNote(string nid, bool isRslPlatform)
    {
        string noteName = getNoteName(nid, isRslPlatform);
        Sprite sp = getNoteImageByName(noteName);

        if (sp != null)
        {
            if (!DataManager.Instance.player.gainedNotePages.Contains(noteName))
            {
                DataManager.Instance.player.gainedNotePages.Add(noteName);
                Canvas_Main.instance().AddNote(sp);
                Canvas_Main.instance().OpenGainNoteTips();
            }
            else
            {
                Debug.Log("已获得过此笔记" + noteName);
            }
        }
        else
        {
            Debug.Log("查无此笔记" + noteName);
        }
    }

    public string getNoteName(string nid, bool isRslPlatform)
    {
        // For example, nid "3" with isRslPlatform on Windows gives "UINote_3_win", and on Android
        // or iPhone gives "UINote_3_mob". Without the flag, or on other platforms, there is no
        // platform suffix.
        string nName = "UINote_" + nid;

        if (isRslPlatform)
        {
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                nName = nName + "_win";
            }
            else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                nName = nName + "_mob";
            }
        }

        return nName;
    }

    public Sprite getNoteImageByName(string name)
    {
        // "UINote_default" is looked up without a suffix. Otherwise Simplified Chinese,
        // Traditional Chinese and English add "_ch", "_tch" or "_en", for example
        // "UINote_3_win_en"; other languages add nothing.
        if (name != "UINote_default")
        {
            switch (DataManager.Instance.language)
            {
                case ConstPara.Language.SimplifiedChinese:
                    {
                        name = name + "_ch";
                        break;
                    }
                case ConstPara.Language.TraditionalChinese:
                    {
                        name = name + "_tch";
                        break;
                    }
                case ConstPara.Language.English:
                    {
                        name = name + "_en";
                        break;
                    }
                default: break;
            }
        }

        foreach (Sprite image in noteImage)
        {
            if (image.name == name)
            {
                return image;
            }
        }

        return null;
    }
    
    /// <summary>
    /// 获取满足解锁条件的笔记图片 解锁条件 为true 只加解锁的
    /// </summary>
    /// <returns></returns>
    public List<Sprite> getNoteIntroductionByName()
    {
        // Adds entries whose ad unlock is recorded, skipping entries with no model or whose model
        // reports isDesSelf. At the first locked entry it adds one placeholder and stops, so the
        // result is the unlocked entries up to that point plus one placeholder.
        List<Sprite> lsp = new List<Sprite>();

        for (int i = 0; i < noteIntroduction.Count; i++)
        {
            IntroductionSpriteModle modle = getItdSpriteModleByName(noteIntroduction[i].name);
            if (modle != null && !modle.isDesSelf())
            {
                if (DataManager.Instance.save.watchedADs.ContainsKey(ConstPara.adAwardType.noteDetail))
                {
                    if (DataManager.Instance.save.watchedADs[ConstPara.adAwardType.noteDetail].Contains(noteIntroduction[i].name))
                    {
                        lsp.Add(noteIntroduction[i]);
                    }
                    else
                    {
                        if (i < noteIntroduction.Count)
                        {
                            Sprite sprite = noteIntroduction[0];
                            // The placeholder is the sprite at index 0 itself, renamed
                            // "UINote_default*" followed by the locked entry's name, so the name
                            // after '*' tells which entry is locked.
                            sprite.name = "UINote_default*" + noteIntroduction[i].name;
                            lsp.Add(sprite);
                            break;
                        }
                    }
                }
                else
                {
                    if (i < noteIntroduction.Count)
                    {
                        Sprite sprite = noteIntroduction[0];
                        sprite.name = "UINote_default*" + noteIntroduction[i].name;
                        lsp.Add(sprite);
                        break;
                    }
                }
            }
        }

        return lsp;
    }

    public List<Sprite> getNoteIntroductionByName(string noteName)
    {
        List<Sprite> lsp = new List<Sprite>();

        // Strips the language suffixes, so "UINote_3_win_tch" becomes "UINote_3_win". The match
        // below uses Contains, so "UINote_1" also matches names beginning "UINote_10".
        noteName = noteName.Replace("_ch", "");
        noteName = noteName.Replace("_tch", "");
        noteName = noteName.Replace("_en", "");

        foreach (Sprite image in noteIntroduction)
        {
            if (image.name.Contains(noteName))
            {
                lsp.Add(image);
            }
        }

        return lsp;
    }

    public IntroductionSpriteModle getItdSpriteModleByName(string sName)
    {
        // Compares against each model's name field rather than the dictionary key, and returns the
        // first match or null.
        foreach (KeyValuePair<string,IntroductionSpriteModle> kvp in DataManager.Instance.itdSpriteItems)
        {
            if(sName == kvp.Value.name)
            {
                return kvp.Value;
            }
        }

        return null;
    }

    public Sprite getNpcBkByID(string nid)
    {
        string imageName = "";

        // NPC "7" uses image "_1" once point "426" has a finished record containing "0"; every
        // other case, and every other NPC, uses "_0".
        if (nid == "7")
        {
            if (DataManager.Instance.player.finishedInteractPoint.ContainsKey("426"))
            {
                if (DataManager.Instance.player.finishedInteractPoint["426"].Contains("0"))
                {
                    imageName = "Npc_" + nid + "_1";
                }
                else
                {
                    imageName = "Npc_" + nid + "_0";
                }
            }
            else
            {
                imageName = "Npc_" + nid + "_0";
            }
        }
        else
        {
            imageName = "Npc_" + nid + "_0";
        }

        foreach (Sprite image in npcBk)
        {
            if (image.name == imageName)
            {
                return image;
            }
        }

        return null;
    }

    public void additiveTriggerInteractivePoint(string iid)
    {
        // A missing id still fires through a new GameObject with its own InteractPoint. That
        // object is not added to interactPoints and is not destroyed here, so each call for a
        // missing id creates another one.
        if (interactPoints.ContainsKey(iid))
        {
            interactPoints[iid].StartInteract();
        }
        else
        {
            Debug.Log("无目标交互点,临时创建,将不会保存");
            GameObject obj = new GameObject("InteractPoint00");
            InteractPoint ip = obj.AddComponent<InteractPoint>();
            ip.iid = iid;

            if (!ip.isInited)
            {
                ip.Init();
            }

            ip.StartInteract();
        }
    }

    public void UpdateBoss(Vector3 spawnPos, bool isActive, bool isStillActive, float stillTime = 90.0f)
    {
        // Each active interaction point is sealed when the boss appears and unsealed when it
        // leaves.
        for (int i = 0; i < interactPoints.Count; i++)
        {
            if (interactPoints.ElementAt(i).Value.gameObject.activeInHierarchy)
            {
                interactPoints.ElementAt(i).Value.sealPoint(isActive);
            }
        }

        if (isActive)
        {
            if (Boss == null)
            {
                Boss = Instantiate(BossPrefab);
            }
            else
            {
                Boss.gameObject.SetActive(true);
            }

            Boss.transform.position = spawnPos;

            // The save receives the still time as passed, before the zero case is replaced, so a
            // spawn with 0 stores 0 and reloads pick a new random time.
            DataManager.Instance.save.isShowBoss = true;
            DataManager.Instance.save.isBossStillActive = isStillActive;
            DataManager.Instance.save.bossStillTime = stillTime;
            DataManager.Instance.save.bossPos = spawnPos;

            if (stillTime == 0)
            {
                // The integer overload gives 45 to 69 whole seconds.
                stillTime = UnityEngine.Random.Range(45, 70);
            }

            BossManager.instance().stillTime = stillTime;
            BossManager.instance().changeState(BossManager.BossState.idle);
            BossManager.instance().setBossShowUpState(true);
            BossManager.instance().playEffect("ShowUp");
        }
        else
        {
            DataManager.Instance.save.isShowBoss = false;
            DataManager.Instance.save.isBossStillActive = false;
            DataManager.Instance.save.bossPos = Vector3.zero;
            Boss.gameObject.SetActive(false);

            // On mobile, the interact button is disabled when there is nothing to interact with
            // and is rewired to the player's interact handler.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (PlayerManager.Instance.curInteractModle == null)
                {
                    Canvas_Main.instance().PlayerInteractive.interactable = false;
                }
                Canvas_Main.instance().PlayerInteractive.onClick.RemoveAllListeners();
                Canvas_Main.instance().PlayerInteractive.onClick.AddListener(PlayerManager.Instance.ButInteractive);
            }

            CameraEffectsManager.instance().changeEffect(ConstPara.cameraEffects.none);
        }
    }


    public void sheHunLightTimeChange(int value)
    {
        // The warning fires only when the value equals the warning time exactly, so a change that
        // skips over it produces no warning.
        if(value == ConstPara.instance().sheHunLightWarningTime)
        {
            Debug.Log("油不多了");
            ControlObject.GetComponent<Animator>().SetTrigger("Warning");
        }

        if (value <= 0)
        {
            sheHunLightIsOn = false;
            ControlObject.GetComponent<Animator>().SetTrigger("Off");
            // transform.Find searches only this manager's direct children; the off sound plays
            // when no child named "shLightOff" exists.
            if (transform.Find("shLightOff") == null)
            {
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, ControlObject, "shLightOff");
            }
            updateSheHunDengSceneShow(true);
            Debug.Log("没油了");
        }
    }

    /// <summary>
    /// 场景中的特殊物品摄魂灯下的状态
    /// </summary>
    public void updateSheHunDengSceneShow(bool isPowerEmpty)
    {
        // This local array shadows the interactPoints field. It includes inactive points, so
        // lighting the lamp can reveal hidden ones.
        InteractPoint[] interactPoints = FindObjectsOfType<InteractPoint>(true);

        // When power runs out, it removes extended scenes and hides every point. Point "287" then
        // fires unless its record already contains "0", in which case a ghost flash plays instead.
        // Firing it also subscribes shehunStageOver, which flashes once the stage ends.
        if (isPowerEmpty)
        {
            if (extendScenes.Count > 0)
            {
                for (int i = 0; i < extendScenes.Count; i++)
                {
                    extendScenes[i].GetComponent<FirstPersonScene>().desSelf();
                }
            }

            for (int i = 0; i < interactPoints.Length; i++)
            {
                interactPoints[i].gameObject.SetActive(false);
            }

            if (DataManager.Instance.player.finishedInteractPoint.ContainsKey("287"))
            {
                if (!DataManager.Instance.player.finishedInteractPoint["287"].Contains("0"))
                {
                    additiveTriggerInteractivePoint("287");
                    StageManager.instance().endStage += shehunStageOver;
                }
                else
                {
                    GhostFlashManager.instance().FlashStart(5);
                }
            }
            else
            {
                additiveTriggerInteractivePoint("287");
                StageManager.instance().endStage += shehunStageOver;
            }
        }
        else//摄魂灯点亮 补全 这章节 交互物状态显示
        {
            for (int i = 0; i < interactPoints.Length; i++)
            {
                interactPoints[i].gameObject.SetActive(true);
            }

            // When the light comes back on, "287" fires again only if it has a record and that
            // record lacks "1".
            if (DataManager.Instance.player.finishedInteractPoint.ContainsKey("287"))
            {
                if (!DataManager.Instance.player.finishedInteractPoint["287"].Contains("1"))
                {
                    additiveTriggerInteractivePoint("287");
                }
            }
        }

        // The main scene is reactivated in both cases; its "HUD/EntryButton" child must exist, and
        // it is shown only while there is power.
        Scene.SetActive(true);
        Scene.transform.Find("HUD/EntryButton").gameObject.SetActive(!isPowerEmpty);
    }

    /// <summary>
    /// Removes itself from endStage after one call, so each subscription above produces one flash.
    /// </summary>
    private void shehunStageOver(List<object> p)
    {
        GhostFlashManager.instance().FlashStart(5);

        StageManager.instance().endStage -= shehunStageOver;
    }

    /// <summary>
    /// Fades in, then after FadeTime opens the NPC dialogue, fades out and advances the stage
    /// command in that order.
    /// </summary>
    public void fadeInOut_NpcPanle(string nid)
    {
        Canvas_Main.instance().fadeCanvasAtr.SetTrigger("In");
        StartCoroutine(waitFadeeOut(nid));
    }

    IEnumerator waitFadeeOut(string nid)
    {
        yield return new WaitForSeconds(ConstPara.instance().FadeTime);
        DialogueManager.instance().NPCDialogue(nid);
        Canvas_Main.instance().fadeCanvasAtr.SetTrigger("Out");
        StageManager.instance().PlayNextCmd();
    }

    public bool UITest(Vector3 pressPosition, Vector3 position)
    {
        // Results are collected across every GraphicRaycaster in the scene. It returns true on the
        // first hit on layer 5, Unity's built-in UI layer.
        PointerEventData pointerData = new PointerEventData(eventSystem);
        pointerData.pressPosition = pressPosition;
        pointerData.position = position;
        List<RaycastResult> results = new List<RaycastResult>();

        GraphicRaycaster[] gr = FindObjectsOfType<GraphicRaycaster>();
        foreach (GraphicRaycaster item in gr)
        {
            item.Raycast(pointerData, results);
            foreach (RaycastResult result in results)
            {
                if (result.gameObject.layer == 5)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool UITest()
    {
        // Checks each active touch by finger id and returns true if any finger is over an
        // EventSystem object.
        foreach (Touch touch in Input.touches)
        {
            int fingerID = touch.fingerId;
            if (EventSystem.current.IsPointerOverGameObject(fingerID))
            {
                Debug.Log("触摸到UI");
                return true;
            }
        }

        return false;
    }

    public bool UITest(Vector2 screenPosition)
    {
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = new Vector2(screenPosition.x, screenPosition.y);

        List<RaycastResult> results = new List<RaycastResult>();
        // RaycastAll goes through every raycaster registered with the EventSystem, and any hit
        // counts, whatever its layer.
        EventSystem.current.RaycastAll(pointerEventData, results);

        return results.Count > 0;
    }

    //判断数字是否为偶数
    public bool isEven(int number)
    {
        // The low-bit test also holds for negative numbers in two's complement; for example, -3 &
        // 1 is 1, so -3 is odd.
        return ((number & 1) == 0);
    }

    //判断数字是否为奇数
    public bool isOdd(int number)
    {
        return !isEven(number);
    }

    public bool FloatEquality(float value1, float value2)
    {
        // This is an absolute tolerance of 1e-6. Near 100, adjacent floats are about 7.6e-6 apart,
        // so values of that size must be bitwise equal to pass.
        float Margin = 0.000001f;
        if (Math.Abs(value1 - value2) < Margin)
        {
            return true;
        }
        return false;
    }

    public float FloatOfIndex(float value, int index = 1)
    {
        string format = "f" + index;
        // Rounds by formatting and parsing; for example, 3.14159 with index 2 becomes "3.14" and
        // then 3.14. Both steps use the current culture, so the decimal separator matches.
        return float.Parse(value.ToString(format));
    }

    public float EqualityZero(float value)
    {
        // Any value strictly within 1e-6 of zero returns as exactly 0; other values pass through
        // unchanged.
        float Margin = 0.000001f;
        if (Math.Abs(value) < Margin)
        {
            return 0;
        }
        return value;
    }

    public void GameSkip(ConstPara.smallGame smallGame)
    {
        // Sends a skip to the manager of the given mini game. Most are reached through their
        // singletons. paiWeiOrder, ranzhiQuMiMa, mishiHuojia and pictureEx are found among active
        // objects instead and only log when none exists. Both candle variants go to
        // LightCandleManager, and values not listed do nothing.
        switch (smallGame)
        {
            case ConstPara.smallGame.electricWire:
                ElectricityBoxManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.huarongRoad:
                HuarongRoadManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.gunTongMaze:
                RollerManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.musicBox:
                MusicPuppet.instance().GameSkip();
                break;
            case ConstPara.smallGame.dianLaZhu_2F:
                LightCandleManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.dianLaZhu_3F:
                LightCandleManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.phoneCall:
                TelephoneManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.changeTV:
                TVManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.woodenfishMusic:
                OfferingsManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.riverCrossing:
                RiverCrossingManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.stamp:
                StampManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.ballance:
                BallanceManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.interchange:
                InterchangeManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.Weigh:
                WeighGameManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.RotatDisc:
                RotatingDiscManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.Stir:
                StirManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.Unlocking:
                UnlockingManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.sheHunDeng:
                ElevatorManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.sliderIceLake:
                SkatingManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.kongMingQi:
                CrossChessManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.lianlianKan:
                LinkGameManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.hanhunShu:
                GetInstantResultsManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.pickZhongYao:
                PickZhongYaoManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.splitWater_zaRanQTE:
                DivideWaterManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.shadowLightModle:
                ShadowLightManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.paiWeiOrder:
                PaiWeiOrderManager playingManager = FindObjectOfType<PaiWeiOrderManager>(false);
                if (playingManager != null)
                {
                    playingManager.GameSkip();
                }
                else
                {
                    Debug.Log("查无排位管理器存在！");
                }
                break;
            case ConstPara.smallGame.ranzhiQuMiMa:
                RanQuMiMaManager qumi = FindObjectOfType<RanQuMiMaManager>(false);
                if (qumi != null)
                {
                    qumi.GameSkip();
                }
                else
                {
                    Debug.Log("查无染区密码管理器存在！");
                }
                break;
            case ConstPara.smallGame.mishiHuojia:
                ShuJiaOrderManager shujia = FindObjectOfType<ShuJiaOrderManager>(false);
                if (shujia != null)
                {
                    shujia.GameSkip();
                }
                else
                {
                    Debug.Log("查无密室货架管理器存在！");
                }
                break;
            case ConstPara.smallGame.lianXian:
                LianXianManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.pushBox:
                SokobanManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.duChang:
                TextStitchingManager.instance().GameSkip();
                break;
            case ConstPara.smallGame.pictureEx:
                StonePictureExManager stone = FindObjectOfType<StonePictureExManager>(false);
                if (stone != null)
                {
                    stone.GameSkip();
                }
                else
                {
                    Debug.Log("查无密室货架管理器存在！");
                }
                break;
            case ConstPara.smallGame.storyWrite:
                TaleRetoldManager.instance().GameSkip();
                break;            
            case ConstPara.smallGame.huoChaiGame:
                MatchstickManager.instance().GameSkip();
                break;
            default: break;
        }
    }
}
