/*
 * Shows step-by-step tutorial hints by placing a pointing-hand prefab and a target-dot prefab over
 * UI buttons or scene interaction points, chosen by the active teachContent step and by whether
 * the game runs on Android/iPhone or Windows. TutorialsStart is the single entry point and is
 * called again many times during a step. Button listeners it attaches call it back with the stored
 * TeachContent, and each call reads the current UI state (backpack open, tool panel shown) to
 * decide where the hint goes next. TutorialsEnd clears everything through DelInit, records the
 * step as finished, and after a short delay may chain into the next step. Update runs alongside to
 * pause the useItem drag animation while the player moves, and to handle the mask key.
 */
using System.Collections;
using DG.Tweening;
using Game.Enums;
using Game.Env;
using Game.Skyobscure;
using Game.Util;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Exposed as a singleton through instance(); the shared fields below carry state between repeated
/// TutorialsStart calls and the listeners it leaves on buttons.
/// </summary>
public class TutorialsManager : MonoBehaviour
{
    /// <summary>
    /// Prefab templates; the live copies are kept in the private fields below and reused across
    /// steps instead of being instantiated again.
    /// </summary>
    public GameObject Dot;
    public GameObject Hand;
    public GameObject Shield;
    private GameObject dot, hand, shield;

    /// <summary>
    /// Stops the BackPack re-entry listener from being added more than once per tutorial; DelInit
    /// sets it back to true when it rebuilds the BackPack listeners.
    /// </summary>
    private bool isAddListener = true;
    /// <summary>
    /// True while a step is active. Every re-entry lambda checks it, so listeners still attached to
    /// buttons do nothing once DelInit has cleared it.
    /// </summary>
    public bool isTutorials;
    /// <summary>
    /// Set while the hand is tweening from a tool slot toward an interaction point; Update only
    /// watches player movement while it is true.
    /// </summary>
    private bool istool;

    /// <summary>
    /// The looping DOMove that drags the hand during useItem; it is killed before any new one is
    /// started.
    /// </summary>
    private DG.Tweening.Tween tween;

    /// <summary>
    /// Assigned in Awake, so the most recently awoken instance wins.
    /// </summary>
    private static TutorialsManager _instance;

    /// <summary>
    /// Public and written from outside; while it and istool are both true, Update halts the drag
    /// animation.
    /// </summary>
    public bool isPlayerMove;

    /// <summary>
    /// World-space end point of the useItem drag tween.
    /// </summary>
    private Vector3 InteractPos;

    /// <summary>
    /// Current step; TutorialsEnd stores its enum name in finishedTeach, and later TutorialsStart
    /// calls with that name do nothing.
    /// </summary>
    public ConstPara.teachContent TeachContent;

    /// <summary>
    /// Selects the second phase of the notebook step; the BookPanel listener added in that phase
    /// sets it back to false.
    /// </summary>
    public bool isDragBook;
    /// <summary>
    /// Makes firstPersonInterract point at the explain panel instead of the scene point; DelInit
    /// clears it.
    /// </summary>
    public bool isfirst;
    /// <summary>
    /// Set once the item-detail panel has been opened in itemDetail, so the next re-entry points
    /// back at the backpack button and ends on its click.
    /// </summary>
    private bool isOpen;
    /// <summary>
    /// Remembers that Update stopped the drag tween, so the useItem hint is rebuilt exactly once
    /// when movement stops.
    /// </summary>
    private bool isplay;

    /// <summary>
    /// Returns null until some instance has run Awake.
    /// </summary>
    public static TutorialsManager instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (istool)
        {
            // The tween is killed and nulled so that the later useItem rebuild starts a new one.
            // The hand is snapped back onto the dot in the tool slot.
            if (isPlayerMove)
            {
                tween.Kill();
                tween = null;
                hand.transform.position = dot.transform.position;
                isplay = true;
            }

            // Once movement stops, TutorialsStart rebuilds the hint and restarts the tween;
            // clearing isplay keeps this to one rebuild per stop.
            if (!isPlayerMove && isplay)
            {
                TutorialsStart(ConstPara.teachContent.useItem);
                isplay = false;
            }
        }

        // During the mask step, pressing X only acts if "25" is in gainedTools. Only
        // Android/iPhone and the Windows editor/player are handled; other platforms do nothing
        // here.
        if (isTutorials && TeachContent == ConstPara.teachContent.mask && Input.GetKeyDown(KeyCode.X))
            if (DataManager.Instance.player.gainedTools.Contains("25"))
            {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                    Canvas_Main.instance().MaskBut.gameObject.SetActive(true);

                if (Application.platform == RuntimePlatform.WindowsEditor ||
                    Application.platform == RuntimePlatform.WindowsPlayer)
                    PlayerManager.Instance.MaskChange();
            }
    }

    /// <summary>
    /// Attaches hand and dot under a UI transform. A fresh copy is scaled by 100, so a prefab scale
    /// of 1 becomes 100. That scaling only happens at creation, so a hand first made by
    /// SceneInsProfab or horMove keeps its prefab scale when reused here.
    /// </summary>
    public void InsProfab(Transform ProfabParent)
    {
        if (hand == null)
        {
            hand = Instantiate(Hand, ProfabParent);
            hand.transform.localScale = hand.transform.localScale * 100;
        }
        else
        {
            // Setting transform.parent keeps the world position, so the local position and
            // rotation are reset to put the hand on the new parent's pivot.
            hand.transform.parent = ProfabParent;
            hand.transform.localPosition = new Vector3(0, 0, 0);
            hand.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }

        if (dot == null)
        {
            dot = Instantiate(Dot, ProfabParent);
            dot.transform.localScale = dot.transform.localScale * 100;
        }
        else
        {
            dot.transform.parent = ProfabParent;
            dot.transform.localPosition = new Vector3(0, 0, 0);
        }

        // The animators are re-enabled because useItem turns the hand's animator off so the tween
        // can move it.
        dot.GetComponentInChildren<Animator>().enabled = true;
        hand.GetComponentInChildren<Animator>().enabled = true;
        hand.GetComponentInChildren<Animator>().SetTrigger("click");
    }

    /// <summary>
    /// Same reuse-or-create pattern as InsProfab, but with no ×100 scaling and no rotation reset;
    /// used for world-space interaction points.
    /// </summary>
    public void SceneInsProfab(Transform ProfabParent)
    {
        if (hand == null)
        {
            hand = Instantiate(Hand, ProfabParent);
        }
        else
        {
            hand.transform.parent = ProfabParent;
            hand.transform.localPosition = new Vector3(0, 0, 0);
        }

        if (dot == null)
        {
            dot = Instantiate(Dot, ProfabParent);
        }
        else
        {
            dot.transform.parent = ProfabParent;
            dot.transform.localPosition = new Vector3(0, 0, 0);
        }

        dot.GetComponentInChildren<Animator>().enabled = true;
        hand.GetComponentInChildren<Animator>().enabled = true;
        hand.GetComponentInChildren<Animator>().SetTrigger("click");
    }

    /// <summary>
    /// Does nothing when the step's enum name is already in finishedTeach. TeachContent and
    /// isTutorials are set before the switch, so listeners that call back in reach the same step.
    /// </summary>
    public void TutorialsStart(ConstPara.teachContent teachContent)
    {
        if (!Singleton<DataManager>.Instance.player.finishedTeach.Contains(teachContent.ToString()))
        {
            TeachContent = teachContent;
            isTutorials = true;
            switch (teachContent)
            {
                // Mobile: the hand sits at the camera's local position minus (3,4,-10); a camera
                // at (0,0,-10) gives (-3,-4,0). Windows: the offset (-5,0,-10) gives (5,0,0) for
                // the same camera, and the dot is placed at the same spot.
                case ConstPara.teachContent.horMove:
                    if (Application.platform == RuntimePlatform.Android ||
                        Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        if (hand == null) hand = Instantiate(Hand);
                        hand.transform.localPosition = Camera.main.transform.localPosition - new Vector3(3, 4, -10);
                        hand.GetComponentInChildren<Animator>().SetTrigger("move");
                    }

                    if (Application.platform == RuntimePlatform.WindowsEditor ||
                        Application.platform == RuntimePlatform.WindowsPlayer)
                    {
                        if (hand == null) hand = Instantiate(Hand);
                        hand.transform.localPosition = Camera.main.transform.localPosition -
                                                       new Vector3(-5, 0, -10);
                        hand.GetComponentInChildren<Animator>().SetTrigger("click");

                        if (dot == null) dot = Instantiate(Dot);
                        dot.transform.localPosition = Camera.main.transform.localPosition -
                                                      new Vector3(-5, 0, -10);
                    }

                    break;
                // Handled only on Android/iPhone; on Windows this step sets the flags and shows
                // nothing.
                case ConstPara.teachContent.horInterract:
                    if (Application.platform == RuntimePlatform.Android ||
                        Application.platform == RuntimePlatform.IPhonePlayer)
                        InsProfab(Canvas_Main.instance().PlayerInteractive.transform);
                    break;
                // Acts only in first-person mode and when interaction point "5" exists.
                case ConstPara.teachContent.firstPersonInterract:
                    string InPath = "5";
                    if (DataManager.Instance.save.sceneType == ConstPara.GameMode.firstPerson &&
                        MainManager.instance().interactPoints.ContainsKey(InPath))
                    {
                        if (isfirst)
                        {
                            InsProfab(Canvas_Main.instance().ExplainPanle);
                            hand.transform.localPosition = Canvas_Main.instance().ExplainPanle.localPosition;
                            dot.transform.localPosition = Canvas_Main.instance().ExplainPanle.localPosition;
                        }
                        else
                        {
                            // A new hand is created under the point. A reused one is detached to
                            // the scene root, where it keeps its world position.
                            if (hand == null)
                                hand = Instantiate(Hand,
                                    MainManager.instance().interactPoints[InPath].transform);
                            else
                                hand.transform.parent = null;
                            hand.GetComponentInChildren<Animator>().SetTrigger("click");

                            if (dot == null)
                                dot = Instantiate(Dot,
                                    MainManager.instance().interactPoints[InPath].transform);
                            else
                                dot.transform.parent = null;
                        }
                    }

                    break;
                // Three stages, chosen by UI state. With the backpack closed, the hint points at
                // the BackPack button. With it open but the tool panel hidden, it points at the
                // CanUse tab. With the tool panel shown, it points at tool "2" and drags the hand
                // toward point "6". If the tool is not held, both prefabs are destroyed.
                case ConstPara.teachContent.useItem:
                    string toolpath = "6";
                    string toolid = "2";
                    if (DataManager.Instance.player.hasTools.Contains(toolid))
                    {
                        // Killing the old tween here keeps re-entry from stacking two tweens;
                        // after this, tween is always null when the check further down runs.
                        if (tween != null)
                        {
                            tween.Kill();
                            tween = null;
                        }

                        if (!Canvas_Main.instance().BackPackPanle.activeSelf)
                        {
                            InsProfab(Canvas_Main.instance().BackPack.transform);
                            if (isAddListener)
                                Canvas_Main.instance().BackPack.onClick.AddListener(() =>
                                {
                                    if (isTutorials) TutorialsStart(TeachContent);
                                });

                            isAddListener = false;
                        }
                        else
                        {
                            if (!BackPackManager.Instance.ToolCanUse.activeSelf)
                            {
                                istool = false;
                                InsProfab(BackPackManager.Instance.CanUse.transform);
                            }
                            else
                            {
                                InteractPos = MainManager.instance().interactPoints[toolpath].transform.position;
                                foreach (Transform child in BackPackManager.Instance.ToolcanUse)
                                {
                                    if (child.GetComponent<Tool>().tool.id == toolid)
                                    {
                                        InsProfab(child);
                                        // The animator is disabled so it does not override the
                                        // position the tween sets.
                                        hand.GetComponentInChildren<Animator>().enabled = false;
                                        istool = true;
                                    }
                                }

                                if (tween == null)
                                {
                                    // A 2-second move to InteractPos; SetLoops(-1) repeats it
                                    // without end, each loop starting again from the tool slot.
                                    tween = hand.transform.DOMove(InteractPos, 2).SetLoops(-1);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (hand != null) Destroy(hand);
                        if (dot != null) Destroy(dot);
                        Debug.Log("道具不存在或已被使用");
                    }

                    break;
                // Stages are like useItem, for tool "1". Clicking that tool's slot moves the hint
                // to AcquirePanle and sets isOpen. A click on AcquirePanle re-enters, and the hint
                // then returns to the BackPack button, whose click ends the tutorial.
                case ConstPara.teachContent.itemDetail:
                    string Detailid = "1";
                    if (DataManager.Instance.player.hasTools.Contains(Detailid))
                    {
                        if (!Canvas_Main.instance().BackPackPanle.activeSelf)
                        {
                            InsProfab(Canvas_Main.instance().BackPack.transform);
                            if (isAddListener)
                                Canvas_Main.instance().BackPack.onClick.AddListener(() =>
                                {
                                    if (isTutorials) TutorialsStart(TeachContent);
                                });

                            isAddListener = false;
                        }
                        else
                        {
                            if (isOpen)
                            {
                                InsProfab(Canvas_Main.instance().BackPack.transform);
                                Canvas_Main.instance().BackPack.onClick.AddListener(TutorialsEnd);
                                // This break leaves the switch, skipping the tool-panel checks
                                // below.
                                break;
                            }

                            if (!BackPackManager.Instance.ToolCanUse.activeSelf)
                                InsProfab(BackPackManager.Instance.CanUse.transform);
                            else
                                foreach (Transform child in BackPackManager.Instance.ToolcanUse)
                                    if (child.GetComponent<Tool>().tool.id == Detailid)
                                    {
                                        InsProfab(child);
                                        child.GetComponent<Button>().onClick.AddListener(() =>
                                        {
                                            if (!isTutorials) return;
                                            InsProfab(Canvas_Main.instance().AcquirePanle);
                                            isOpen = true;
                                            Canvas_Main.instance().AcquirePanle.GetComponent<Button>().onClick
                                                .AddListener(() =>
                                                {
                                                    if (isTutorials) TutorialsStart(TeachContent);
                                                });

                                            hand.transform.localPosition =
                                                Canvas_Main.instance().AcquirePanle.localPosition;
                                            dot.transform.localPosition =
                                                Canvas_Main.instance().AcquirePanle.localPosition;
                                        });
                                    }
                        }
                    }
                    else
                    {
                        if (hand != null) Destroy(hand);
                        if (dot != null) Destroy(dot);
                        Debug.Log("道具不存在或已被使用");
                    }

                    break;

                // Same flow for id "0" in the file panel. After the slot click, the hint moves to
                // the Details button. An AcquirePanle click re-enters fileDetail by name, and a
                // Details click ends the tutorial.
                case ConstPara.teachContent.fileDetail:
                    string fileDetailid = "0";
                    if (DataManager.Instance.player.hasTools.Contains(fileDetailid))
                    {
                        if (!Canvas_Main.instance().BackPackPanle.activeSelf)
                        {
                            InsProfab(Canvas_Main.instance().BackPack.transform);
                            if (isAddListener)
                                Canvas_Main.instance().BackPack.onClick.AddListener(() =>
                                {
                                    if (isTutorials) TutorialsStart(TeachContent);
                                });

                            isAddListener = false;
                        }
                        else
                        {
                            if (!BackPackManager.Instance.ToolFile.activeSelf)
                                InsProfab(BackPackManager.Instance.File.transform);
                            else
                                foreach (Transform child in BackPackManager.Instance.Toolfile)
                                    if (child.GetComponent<Tool>().tool.id == fileDetailid)
                                    {
                                        InsProfab(child);
                                        child.GetComponent<Button>().onClick.AddListener(() =>
                                        {
                                            if (!isTutorials) return;
                                            InsProfab(Canvas_Main.instance().AcquirePanle.GetComponent<Acquire>().Details
                                                .transform);
                                            Canvas_Main.instance().AcquirePanle.GetComponent<Button>().onClick
                                                .AddListener(() =>
                                                {
                                                    if (isTutorials)
                                                        TutorialsStart(ConstPara.teachContent.fileDetail);
                                                });
                                            Canvas_Main.instance().AcquirePanle.GetComponent<Acquire>().Details
                                                .onClick
                                                .AddListener(() => { if (isTutorials) TutorialsEnd(); });
                                        });
                                    }
                        }
                    }
                    else
                    {
                        if (hand != null) Destroy(hand);
                        if (dot != null) Destroy(dot);
                        Debug.Log("道具不存在或已被使用");
                    }

                    break;
                // Phase one points at NoteBookBut. Its click moves the hand to the book's
                // RightHotSpot, plays "book", destroys the dot, and makes a BookPanel click
                // re-enter. Phase two runs only after isDragBook is set from outside.
                case ConstPara.teachContent.notebook:
                    if (!isDragBook)
                    {
                        InsProfab(Canvas_Main.instance().NoteBookBut.transform);
                        Canvas_Main.instance().NoteBookBut.onClick.AddListener(() =>
                        {
                            if (isTutorials)
                            {
                                Canvas_Main.instance().BookPanel.GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    if (isTutorials) TutorialsStart(TeachContent);
                                });

                                InsProfab(Canvas_Main.instance().BookPanel);
                                if (dot != null) Destroy(dot);
                                hand.transform.localPosition = Canvas_Main.instance().BookPanel
                                    .GetComponentInChildren<Book>().transform.Find("RightHotSpot").localPosition;
                                hand.GetComponentInChildren<Animator>().SetTrigger("book");
                            }
                        });
                    }
                    else
                    {
                        if (isTutorials)
                        {
                            // InsProfab recreates the dot destroyed in phase one, because a
                            // destroyed Unity object compares equal to null.
                            InsProfab(Canvas_Main.instance().BookPanel);
                            Canvas_Main.instance().BookPanel.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                if (isTutorials) TutorialsEnd();
                                isDragBook = false;
                            });
                            // Hand and dot are placed 1000 units to the right of the BookPanel's
                            // local position.
                            hand.transform.localPosition =
                                Canvas_Main.instance().BookPanel.localPosition + new Vector3(1000, 0, 0);
                            dot.transform.localPosition =
                                Canvas_Main.instance().BookPanel.localPosition + new Vector3(1000, 0, 0);
                        }
                    }

                    break;

                // Mobile shows PlayerStatus and points at it. Windows fills the Tutorials panel
                // with localized texts and the key name "Left Shift", shows the panel, and enables
                // its layout a moment later.
                case ConstPara.teachContent.run:
                    if (Application.platform == RuntimePlatform.Android ||
                        Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        Canvas_Main.instance().PlayerStatus.gameObject.SetActive(true);
                        InsProfab(Canvas_Main.instance().PlayerStatus.transform);
                    }

                    if (Application.platform == RuntimePlatform.WindowsEditor ||
                        Application.platform == RuntimePlatform.WindowsPlayer)
                    {
                        Canvas_Main.instance().Tutorials.transform.Find("Text").GetComponent<Text>().text =
                            DataManager.Instance.languageModles["649"]
                                .getContent(DataManager.Instance.language);
                        Canvas_Main.instance().Tutorials.transform.Find("Key").GetComponent<Text>().text =
                            "Left Shift";
                        Canvas_Main.instance().Tutorials.transform.Find("Key/bk/KeyCode").GetComponent<Text>()
                            .text = "Left Shift";
                        Canvas_Main.instance().Tutorials.transform.Find("Function").GetComponent<Text>().text =
                            DataManager.Instance.languageModles["648"]
                                .getContent(DataManager.Instance.language);
                        Canvas_Main.instance().Tutorials.SetActive(true);
                        StartCoroutine(InvokeActive());
                    }

                    break;
                // Same layout as run, with "X" as the key; Update reacts to the key press itself.
                case ConstPara.teachContent.mask:
                    if (Application.platform == RuntimePlatform.Android ||
                        Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        Canvas_Main.instance().MaskBut.gameObject.SetActive(true);
                        InsProfab(Canvas_Main.instance().MaskBut.transform);
                    }

                    if (Application.platform == RuntimePlatform.WindowsEditor ||
                        Application.platform == RuntimePlatform.WindowsPlayer)
                    {
                        Canvas_Main.instance().Tutorials.transform.Find("Text").GetComponent<Text>().text =
                            DataManager.Instance.languageModles["649"]
                                .getContent(DataManager.Instance.language);
                        Canvas_Main.instance().Tutorials.transform.Find("Key").GetComponent<Text>().text =
                            "X";
                        Canvas_Main.instance().Tutorials.transform.Find("Key/bk/KeyCode").GetComponent<Text>()
                            .text = "X";
                        Canvas_Main.instance().Tutorials.transform.Find("Function").GetComponent<Text>().text =
                            DataManager.Instance.languageModles["647"]
                                .getContent(DataManager.Instance.language);

                        Canvas_Main.instance().Tutorials.SetActive(true);
                        StartCoroutine(InvokeActive());
                    }

                    break;
                // Acts only when interaction point "217" exists.
                case ConstPara.teachContent.accessCabinet:
                    string AccessCabinetPath = "217";
                    if (MainManager.instance().interactPoints.ContainsKey(AccessCabinetPath))
                    {
                        if (Application.platform == RuntimePlatform.Android ||
                            Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            if (hand == null)
                                hand = Instantiate(Hand, Canvas_Main.instance().PlayerInteractive.transform);
                            else
                                hand.transform.parent = Canvas_Main.instance().PlayerInteractive.transform;
                            hand.GetComponentInChildren<Animator>().SetTrigger("click");
                            // This sets the world position, not the local one, so the hand goes to
                            // the world origin.
                            hand.transform.position = new Vector3(0, 0, 0);
                            if (dot == null)
                                dot = Instantiate(Dot);
                            else
                                dot.transform.parent = null;
                            // The dot has no parent here (either new or just detached), so writing
                            // localPosition puts it at the point's world position.
                            dot.transform.localPosition = MainManager.instance().interactPoints[AccessCabinetPath]
                                .transform.position;
                        }

                        if (Application.platform == RuntimePlatform.WindowsEditor ||
                            Application.platform == RuntimePlatform.WindowsPlayer)
                        {
                            SceneInsProfab(MainManager.instance().interactPoints[AccessCabinetPath].transform);
                        }
                    }

                    break;
                // The scene name is compared with "(Clone)" removed, so "Scene_1_1(Clone)" matches
                // "Scene_1_1".
                case ConstPara.teachContent.stele:
                    string StelePath = "Scene_1_1";
                    var Stele = MainManager.instance().Scene.GetComponentInChildren<LightingTower>();

                    if(MainManager.instance().Scene.name.Replace("(Clone)","") == StelePath)
                    {
                        if (Application.platform == RuntimePlatform.Android ||
                            Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            if (hand == null)
                                hand = Instantiate(Hand, Canvas_Main.instance().PlayerInteractive.transform);
                            else
                                hand.transform.parent = Canvas_Main.instance().PlayerInteractive.transform;
                            // This is an absolute scale, unlike InsProfab's ×100, so a reused hand
                            // is not scaled again.
                            hand.transform.localScale = new Vector3(100, 100, 100);
                            hand.GetComponentInChildren<Animator>().SetTrigger("click");
                            hand.transform.position = Canvas_Main.instance().PlayerInteractive.transform.position;
                            if (dot == null)
                                dot = Instantiate(Dot);
                            else
                                dot.transform.parent = null;
                            dot.transform.localPosition = Stele.transform.position;
                        }

                        if (Application.platform == RuntimePlatform.WindowsEditor ||
                            Application.platform == RuntimePlatform.WindowsPlayer)
                        {
                            if (dot == null)
                                dot = Instantiate(Dot);
                            else
                                dot.transform.parent = null;
                            dot.transform.localPosition = Stele.transform.position;
                            if (hand == null)
                                hand = Instantiate(Hand, Stele.hangUpBtn.transform);
                            else
                                hand.transform.parent = Stele.hangUpBtn.transform;
                            hand.transform.localScale = new Vector3(100, 100, 100);
                            hand.GetComponentInChildren<Animator>().SetTrigger("click");
                            hand.transform.position = Stele.hangUpBtn.transform.position;
                        }
                    }
                    break;
            }
        }
    }


    /// <summary>
    /// DelInit runs first, so isTutorials is false before anything else and the listeners still on
    /// buttons become inert. The step name is then recorded as finished.
    /// </summary>
    public void TutorialsEnd()
    {
        DelInit();
        DataManager.Instance.player.finishedTeach.Add(TeachContent.ToString());
        StartCoroutine(InvokeTeachContent());
    }

    /// <summary>
    /// Clears every tutorial flag and destroys the live prefabs. It does not record completion and
    /// leaves TeachContent, isDragBook and tween unchanged. Only BackPack's listeners are removed
    /// and replaced with the backpack open/close toggle; lambdas on other buttons remain, guarded
    /// by isTutorials.
    /// </summary>
    public void DelInit()
    {
        isTutorials = false;
        if (shield != null) Destroy(shield);
        if (hand != null) Destroy(hand);
        if (dot != null) Destroy(dot);
        istool = false;
        isAddListener = true;
        isfirst = false;
        isOpen = false;
        if (Canvas_Main.instance().Tutorials.activeSelf) Canvas_Main.instance().Tutorials.SetActive(false);
        Canvas_Main.instance().BackPack.onClick.RemoveAllListeners();
        Canvas_Main.instance().BackPack.onClick.AddListener(() =>
        {
            Canvas_Main.instance().isDown = !Canvas_Main.instance().isDown;
            Canvas_Main.instance().BackPackDown(Canvas_Main.instance().isDown);
        });
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so with Time.timeScale at 0 the layout group is never
    /// enabled.
    /// </summary>
    public IEnumerator InvokeActive()
    {
        yield return new WaitForSeconds(0.03f);
        Canvas_Main.instance().Tutorials.GetComponent<HorizontalLayoutGroup>().enabled = true;
    }

    /// <summary>
    /// TeachContent still holds the finished step, because DelInit does not change it; only
    /// firstPersonInterract chains into itemDetail.
    /// </summary>
    public IEnumerator InvokeTeachContent()
    {
        yield return new WaitForSeconds(0.1f);
        if (TeachContent == ConstPara.teachContent.firstPersonInterract)
            TutorialsStart(ConstPara.teachContent.itemDetail);
    }
}
