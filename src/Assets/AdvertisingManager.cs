/*
 * Runs rewarded-video and banner ads through an Android ad SDK reached over JNI, and applies the
 * rewards they grant, mostly hint pages for notebook entries and tool-use prompts. A caller puts
 * the reward type and its argument in a list and passes it to OnClickRewardVideoAD.
 * ShowRewardVideo then either spends a free-ad credit or shows the video. The SDK callbacks,
 * through onRewardVidedClosed, reach awardRewardVideoAD, which applies the reward and saves.
 * Unlocked note pages and tool ids are stored in the save's watchedADs map, and isAdvertising
 * reads that map so a page already paid for opens at once. BookWarning, after a short delay, picks
 * which of the two open notebook pages get a warning button, and those buttons start the unlock
 * through leftWarningDown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AdUnion;
using Game.Util;

/// <summary>
/// Reached through the static instance(), which Awake sets; it returns null before Awake has run,
/// and if several objects exist it returns the last one to wake.
/// </summary>
public class AdvertisingManager : MonoBehaviour
{
    /// <summary>
    /// Within this class it is only ever set to false, when BookWarningChange recomputes the
    /// buttons.
    /// </summary>
    [HideInInspector]
    public bool isDragBook;
    /// <summary>
    /// Hint sprites for the note page on display; InitHint replaces it with the list that
    /// MainManager.getNoteIntroductionByName returns.
    /// </summary>
    public List<Sprite> CurrentWarningbookPages;
    public Button LeftWarningBut;
    public Button RightWarningBut;
    public Button offHint;
    public Button leftWarning;
    public Button rightWarning;

    public Image HintImage;
    string WarningPageName;
    int Index = 0;
    bool FlushWarning = false;
    /// <summary>
    /// Page names captured by BookWarningChange when a button is enabled, and read when that button
    /// is clicked, so a click unlocks the page that was open at the last refresh.
    /// </summary>
    string LeftBookpageName;
    string RightBookpageName;

    /// <summary>
    /// Only created on Android. While it is null, isValidPositionId returns false, so both load
    /// methods reject every id.
    /// </summary>
    private AndroidJavaClass adUnionClass;
    private AdUnionContext adContext;
    private AdUnionBanner banner;
    private AdUnionRewardVideo rewardVideo;
    private static AdvertisingManager _instance;
    /// <summary>
    /// Last visibility asked for through SetBannerVisable on Android, stored even when no banner
    /// exists yet.
    /// </summary>
    [HideInInspector]
    public bool isBannerDefaultShow;

    /// <summary>
    /// Starts true so that the first rewarded video to finish loading is shown at once. The first
    /// load clears it, and later loads no longer show the video by themselves.
    /// </summary>
    bool loadedPlayTrigger = true;
    /// <summary>
    /// Pending reward request. Element 0 is the adAwardType. Element 1 is its argument: a
    /// ToolModle, a page name or a smallGame. bossStop, nextChacpter, muyuCD and coin read only
    /// element 0.
    /// </summary>
    private List<object> adParm;
    /// <summary>
    /// Set to 10 when a bossStop reward is granted.
    /// </summary>
    [HideInInspector]
    public int adPlayerEofTime = 0;

    public static AdvertisingManager instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The lambdas read the page-name fields when clicked, not when added, so they follow every
        // BookWarningChange refresh. Both buttons go to leftWarningDown.
        LeftWarningBut.onClick.AddListener(delegate
        {
            leftWarningDown(LeftBookpageName);
        });
        RightWarningBut.onClick.AddListener(delegate
        {
            leftWarningDown(RightBookpageName);
        });
        // Hidden until BookWarningChange decides which open pages carry hints.
        LeftWarningBut.gameObject.SetActive(false);
        RightWarningBut.gameObject.SetActive(false);
        InitSDK();

    }
    public void InitSDK()
    {
        // On any other platform the Java class stays null, which turns off ad loading.
        RuntimePlatform platform = Application.platform;
        if (platform == RuntimePlatform.Android)
        {
            adUnionClass = new AndroidJavaClass("com.mob4399.adunion.AdUnionSDK");
        }
    }
    public void InitSuccess_4399()
    {

    }
    public bool isValidPositionId(string posId)
    {
        // Returns false before making the JNI call when the SDK class was never created.
        return adUnionClass != null && adUnionClass.CallStatic<bool>("isValidPositionID", posId);
    }
    /// <summary>
    /// 加载banner广告
    /// </summary>
    public bool LoadBanner(string aid)
    {
        LogUtils.print("加载banner广告");
        // With an invalid id nothing changes, and any earlier banner object is kept.
        if (!isValidPositionId(aid))
        {
            Debug.Log("无效广告位ID");
            return false;
        }
        banner = new AdUnionBanner(aid);
        banner.loadBanner();
        return true;
    }

    /// <summary>
    /// Loads the fixed banner position id whatever argument is passed; visibility itself is set in
    /// SetBannerVisable.
    /// </summary>
    public void UpdateBanner(bool isShow)
    {
        LoadBanner("27201");
    }

    IEnumerator waitLoadOtherBanner()
    {
        yield return new WaitForSeconds(5);
        LoadBanner("27201");
    }
    public void SetBannerVisable(bool isShow)
    {
        // If a banner exists, its view is toggled. A show request with no banner starts a load
        // instead. A hide request with no banner only records the flag.
        if (Application.platform == RuntimePlatform.Android)
        {
            this.isBannerDefaultShow = isShow;
            if (banner != null)
            {
                banner.listener.setViewVisable(isShow);
            }
            else
            {
                if (isShow)
                {
                    UpdateBanner(true);
                    Debug.Log("banner还未初始化,开始初始化...");
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
        }

    }
    /// <summary>
    /// 加载激励视频广告
    /// </summary>
    public void UpdateReWardVideo(bool needReward = false)
    {
        LoadRewardVideo("27200");
    }

    IEnumerator waitLoadOtherAD()
    {
        yield return new WaitForSeconds(5);
        LoadRewardVideo("27200");
    }

    /// <summary>
    /// Only builds the video object and makes no show call on it. The video is shown later by
    /// ShowRewardVideo, or by onRewardVidedLoaded while loadedPlayTrigger is set.
    /// </summary>
    public bool LoadRewardVideo(string aid)
    {
        if (!isValidPositionId(aid))
        {
            Debug.Log("无效广告位ID");
            return false;
        }
        rewardVideo = new AdUnionRewardVideo(aid);
        return true;
    }

    /// <summary>
    /// The request is stored before any video plays so the close callback can apply it. In the
    /// Windows editor nothing else happens, so no reward is granted there.
    /// </summary>
    public void OnClickRewardVideoAD(List<object> p)
    {
        adParm = p;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ShowRewardVideo();
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
        }
    }

    public void ShowRewardVideo()
    {
        // A free-ad credit skips the video: one credit is spent and the reward is applied as if a
        // video had been watched to the end. For example, freeAdTimes 2 becomes 1 and
        // awardRewardVideoAD runs with the stored adParm.
        if (DataManager.Instance.save != null && DataManager.Instance.save.freeAdTimes > 0)
        {
            DataManager.Instance.save.freeAdTimes -= 1;
            Canvas_Main.instance().HintIndexChange();
            onRewardVidedClosed(true);
            return;
        }
        // The wait panel opens before the video. It is closed by onRewardVidedShow or by the first
        // onRewardVidedLoaded.
        ADWaitPanel.instance().OpenADWaitPanle(15, true);
        if (rewardVideo != null)
        {
            rewardVideo.show();
        }
        else
        {
            // With no video object yet, one is created here. The wait panel stays open until a
            // load or show callback closes it.
            UpdateReWardVideo(true);
            Debug.Log("没有初始化激励视频，开始初始化...");
        }
    }

    /// <summary>
    /// SDK load callback. Only the first load after startup shows the video at once and clears the
    /// wait panel's reward flag.
    /// </summary>
    public void onRewardVidedLoaded()
    {
        if (loadedPlayTrigger)
        {
            loadedPlayTrigger = false;
            rewardVideo.show();
            ADWaitPanel.instance().needReward = false;
            ADWaitPanel.instance().CloseADWaitPanle();
        }
        Debug.Log("激励视屏加载完毕");
    }
    public void onRewardVidedShow()
    {
        ADWaitPanel.instance().needReward = false;
        ADWaitPanel.instance().CloseADWaitPanle();
        Debug.Log("播放激励视屏成功");
    }
    public void onRewardVidedFailed(string mes)
    {
        Debug.Log("播放激励视屏失败:" + mes);
    }
    public void onRewardVidedClicked()
    {
        Debug.Log("点击了一条激励视屏");
    }
    /// <summary>
    /// Only a completed view grants the reward. An early close applies nothing, and adParm stays as
    /// it was.
    /// </summary>
    public void onRewardVidedClosed(bool isComplete)
    {

        if (isComplete)
        {
            awardRewardVideoAD();
            Debug.Log("激励视频播放完成后关闭");
        }
        else
        {
            Debug.Log("提前关闭视频，无奖励");
        }
    }
    public void onRewardVideoAdComplete()
    {
        Debug.Log("播放激励视屏完成");
    }

    /// <summary>
    /// Casts element 1 by the reward type, so element 1 must have the type its case expects or the
    /// cast throws. When adParm is null, nothing happens, not even the autosave.
    /// </summary>
    void awardRewardVideoAD()
    {
        if (adParm != null)
        {
            ConstPara.adAwardType adType = (ConstPara.adAwardType)this.adParm[0];

            // Analytics event keyed by the reward type's name, sent before the reward is applied.
            var eventDic = new Dictionary<string, object>()
                        {
                            { adType.ToString(), "完成播放"},
                        };
            TalkingDataSDK.OnEvent("点击广告", eventDic);
            switch (adType)
            {
                case ConstPara.adAwardType.toolUse:
                    ToolModle toolModle = (ToolModle)this.adParm[1];
                    OnHint(toolModle);
                    break;
                case ConstPara.adAwardType.noteDetail:
                    string bookPageName = (string)this.adParm[1];
                    // The page is added to the noteDetail list only if no stored entry matches it
                    // yet, and the list is created on first use, so the page is recorded once.
                    if (!isAdvertising(ConstPara.adAwardType.noteDetail, bookPageName))
                    {
                        if (DataManager.Instance.save.watchedADs.ContainsKey(ConstPara.adAwardType.noteDetail))
                        {
                            DataManager.Instance.save.watchedADs[ConstPara.adAwardType.noteDetail].Add(bookPageName);
                        }
                        else
                        {
                            List<string> noteNames = new List<string>();
                            noteNames.Add(bookPageName);
                            DataManager.Instance.save.watchedADs.Add(ConstPara.adAwardType.noteDetail, noteNames);
                        }
                    }
                    // After the video, the hint panel reopens for the page that was just unlocked.
                    Canvas_Main.instance().Hint.SetActive(true);
                    Canvas_Main.instance().Hint.GetComponent<Hint>().AdvEnd();
                    break;
                case ConstPara.adAwardType.gameSkip:
                    ConstPara.smallGame game = (ConstPara.smallGame)this.adParm[1];
                    MainManager.instance().GameSkip(game);
                    break;
                case ConstPara.adAwardType.bossStop:
                    // adPlayerEofTime is set before RestartDown runs.
                    adPlayerEofTime = 10;
                    GameOverManager.instance().RestartDown();
                    break;
                case ConstPara.adAwardType.nextChacpter:
                    FindObjectOfType<ChacpterStart>(false).animator.SetTrigger("Next");
                    break;
                case ConstPara.adAwardType.muyuCD:
                    DataManager.Instance.save.MuYuCD.setValue(0, true);
                    break;
                case ConstPara.adAwardType.coin:
                    // Adds ConstPara.DaoMoney to the saved currency, then copies the new total
                    // into the market's field and label. For example, 40 saved plus a DaoMoney of
                    // 10 gives 50 in all three places.
                    DataManager.Instance.save.daoCurrency.setValue(DataManager.Instance.save.daoCurrency.getValue() + ConstPara.DaoMoney, true);
                    MarketManager.instance().KnifeMoney = DataManager.Instance.save.daoCurrency.getValue();
                    MarketManager.instance().KnifeMoneyText.text = DataManager.Instance.save.daoCurrency.getValue().ToString();
                    break;
                default:
                    break;
            }
            // Every applied reward, whatever its type, ends with an autosave.
            MainManager.instance().autoSaveData();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }


    /// <summary>
    /// Waits 0.3 seconds of scaled game time, then recomputes the buttons.
    /// </summary>
    IEnumerator PageOfCount()
    {
        yield return new WaitForSeconds(0.3f);
        BookWarningChange();
    }

    /// <summary>
    /// On mobile the buttons are recomputed only while the book panel is active. On Windows both
    /// are hidden. On any other platform nothing changes.
    /// </summary>
    public void BookWarning()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Canvas_Main.instance().BookPanel.gameObject.activeSelf)
            {
                StartCoroutine(PageOfCount());
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            LeftWarningBut.gameObject.SetActive(false);
            RightWarningBut.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// currentPage is the index of the right-hand page and currentPage - 1 the index of the
    /// left-hand page. Both buttons are hidden first, and each is shown again only if isWarning
    /// finds hints for its page. Nothing changes when the notebook has no pages.
    /// </summary>
    public void BookWarningChange()
    {
        if (Canvas_Main.instance().notebook.bookPages.Count > 0)
        {
            this.isDragBook = false;
            LeftWarningBut.gameObject.SetActive(false);
            RightWarningBut.gameObject.SetActive(false);
            // When the last page is the default note, no button is shown once currentPage passes
            // Count - 2. For example, with 6 pages, currentPage 4 still checks pages 4 and 3,
            // while currentPage 5 shows none.
            if (Canvas_Main.instance().notebook.bookPages[Canvas_Main.instance().notebook.bookPages.Count - 1].name == "UINote_default")
            {
                if (Canvas_Main.instance().notebook.currentPage <= Canvas_Main.instance().notebook.bookPages.Count - 2)
                {
                    if (isWarning(Canvas_Main.instance().notebook.currentPage))
                    {
                        RightBookpageName = Canvas_Main.instance().notebook.bookPages[Canvas_Main.instance().notebook.currentPage].name;
                        RightWarningBut.gameObject.SetActive(true);
                    }

                    if (isWarning(Canvas_Main.instance().notebook.currentPage - 1))
                    {
                        LeftBookpageName = Canvas_Main.instance().notebook.bookPages[Canvas_Main.instance().notebook.currentPage - 1].name;
                        LeftWarningBut.gameObject.SetActive(true);
                    }
                }
                else if (Canvas_Main.instance().notebook.currentPage > Canvas_Main.instance().notebook.bookPages.Count - 2)
                {
                    LeftWarningBut.gameObject.SetActive(false);
                    RightWarningBut.gameObject.SetActive(false);
                }
            }
            else
            {
                // Without a trailing default page, both sides are checked; isWarning returns false
                // for out-of-range indexes, so the last spread needs no special case.
                if (isWarning(Canvas_Main.instance().notebook.currentPage))
                {
                    RightBookpageName = Canvas_Main.instance().notebook.bookPages[Canvas_Main.instance().notebook.currentPage].name;
                    RightWarningBut.gameObject.SetActive(true);
                }
                if (isWarning(Canvas_Main.instance().notebook.currentPage - 1))
                {
                    LeftBookpageName = Canvas_Main.instance().notebook.bookPages[Canvas_Main.instance().notebook.currentPage - 1].name;
                    LeftWarningBut.gameObject.SetActive(true);
                }
            }
        }
    }


    /// <summary>
    /// Linear search for the first sprite whose name equals the given name exactly; returns null
    /// when none match or the list is empty.
    /// </summary>
    public Sprite getWarningImageByName(string name, List<Sprite> Pages)
    {
        foreach (Sprite page in Pages)
        {
            if (page.name == name)
                return page;
        }
        return null;
    }


    /// <summary>
    /// Returns false for out-of-range indexes, such as -1 for the left page at currentPage 0, and
    /// for pages whose name contains UINote_0. Otherwise any non-null list from
    /// getNoteIntroductionByName counts as having hints, even an empty one.
    /// </summary>
    public bool isWarning(int bookpage)
    {
        if (bookpage < 0)
        {
            return false;
        }
        if (bookpage >= Canvas_Main.instance().notebook.bookPages.Count)
        {
            return false;
        }
        Sprite page = Canvas_Main.instance().notebook.bookPages[bookpage];
        if (page.name.Contains("UINote_0"))
        {
            return false;
        }
        List<Sprite> WarningPages = MainManager.instance().getNoteIntroductionByName(page.name);

        if (WarningPages != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Matching uses substring Contains, so a stored name that contains the query counts as
    /// unlocked; for example, a stored "AB12" matches the query "AB1". A missing key or an empty
    /// list gives false.
    /// </summary>
    public bool isAdvertising(string bookpageName)
    {
        if (DataManager.Instance.save.watchedADs.ContainsKey(ConstPara.adAwardType.noteDetail))
        {
            foreach (string noteName in DataManager.Instance.save.watchedADs[ConstPara.adAwardType.noteDetail])
            {
                if (noteName.Contains(bookpageName))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Only toolUse and noteDetail are checked, each by substring match. For gameSkip, bossStop,
    /// nextChacpter and any other type the result is false even when the key exists.
    /// </summary>
    public bool isAdvertising(ConstPara.adAwardType type, string bookpageName)
    {
        if (DataManager.Instance.save.watchedADs.ContainsKey(type))
        {
            switch (type)
            {
                case ConstPara.adAwardType.gameSkip:
                    break;
                case ConstPara.adAwardType.bossStop:
                    break;
                case ConstPara.adAwardType.nextChacpter:
                    break;
                case ConstPara.adAwardType.toolUse:
                    foreach (string id in DataManager.Instance.save.watchedADs[ConstPara.adAwardType.toolUse])
                    {
                        if (id.Contains(bookpageName))
                        {
                            return true;
                        }
                    }
                    break;
                case ConstPara.adAwardType.noteDetail:
                    foreach (string noteName in DataManager.Instance.save.watchedADs[ConstPara.adAwardType.noteDetail])
                    {
                        if (noteName.Contains(bookpageName))
                        {
                            return true;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        return false;
    }

    public void InitHint()
    {
        Canvas_Main.instance().Hint.SetActive(true);
        Canvas_Main.instance().Hint.GetComponent<Hint>().InitHint();
    }

    /// <summary>
    /// Switches the hint panel to book mode and shows the first hint sprite. The left arrow starts
    /// hidden, and the right arrow appears only when there is more than one sprite. The banner is
    /// shown alongside.
    /// </summary>
    public void InitHint(string bookpageName)
    {
        Canvas_Main.instance().Hint.SetActive(true);
        Canvas_Main.instance().Hint.transform.Find("UseHint").gameObject.SetActive(false);
        Canvas_Main.instance().Hint.transform.Find("BookHint").gameObject.SetActive(true);
        CurrentWarningbookPages.Clear();
        CurrentWarningbookPages = MainManager.instance().getNoteIntroductionByName(bookpageName);
        if (CurrentWarningbookPages.Count > 0)
        {
            HintImage.sprite = CurrentWarningbookPages[0];
        }

        if (CurrentWarningbookPages.Count > 1)
        {
            leftWarning.gameObject.SetActive(false);
            rightWarning.gameObject.SetActive(true);
        }
        else
        {
            leftWarning.gameObject.SetActive(false);
            rightWarning.gameObject.SetActive(false);
        }
        SetBannerVisable(true);
    }

    /// <summary>
    /// On Windows the hint opens directly, but only in juqing difficulty. On mobile, a page already
    /// unlocked opens directly. Otherwise a noteDetail reward video is requested, and completing it
    /// records the page and reopens the hint.
    /// </summary>
    public void leftWarningDown(string BookpageName)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                InitHint(BookpageName);
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!isAdvertising(ConstPara.adAwardType.noteDetail, BookpageName))
            {
                List<object> list = new List<object>();
                list.Add(ConstPara.adAwardType.noteDetail);
                list.Add(BookpageName);
                this.OnClickRewardVideoAD(list);
            }
            else
            {
                InitHint(BookpageName);
            }
        }
    }
    /// <summary>
    /// Shows the tool's use prompt in UseHint mode and records the tool id under toolUse unless a
    /// stored id already contains it, creating the list on first use.
    /// </summary>
    public void OnHint(ToolModle tool)
    {
        Canvas_Main.instance().Hint.SetActive(true);
        Canvas_Main.instance().Hint.transform.Find("UseHint").gameObject.SetActive(true);
        Canvas_Main.instance().Hint.transform.Find("BookHint").gameObject.SetActive(false);
        Canvas_Main.instance().Hint.transform.Find("UseHint/value").GetComponent<Text>().text = tool.usePrompt;
        if (!isAdvertising(ConstPara.adAwardType.toolUse, tool.id))
        {
            if (DataManager.Instance.save.watchedADs.ContainsKey(ConstPara.adAwardType.toolUse))
            {
                DataManager.Instance.save.watchedADs[ConstPara.adAwardType.toolUse].Add(tool.id);
            }
            else
            {
                List<string> toolIds = new List<string>();
                toolIds.Add(tool.id);
                DataManager.Instance.save.watchedADs.Add(ConstPara.adAwardType.toolUse, toolIds);
            }
        }
        SetBannerVisable(true);
    }
}
