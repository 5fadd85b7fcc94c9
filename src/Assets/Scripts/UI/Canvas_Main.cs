/*
 * Owns the single main UI canvas. Awake hides every panel, and MainStart and StartGame then lead
 * through the login panel to the start screen, where NewGame or ContinueGame hands off to
 * DataManager's save loading. GameUIUpdate switches between the home and in-game layouts, closing
 * every temporary panel on each switch and rebuilding the notebook from the save when play begins.
 * Brief notices all go through ShowTips, which keeps one hide coroutine per notice object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主界面画布：主页(登录、开始界面)与游戏中的界面(背包、笔记本、提示书、道具说明、对白板、各种提示)。
/// 各功能在它上面显示结果：提示条 OpenHintLine、获得道具 OpenGainToolPanle、获得笔记、存档提示、货币增减提示。
/// </summary>
public class Canvas_Main : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so instance() returns null until then.
    /// </summary>
    private static Canvas_Main _instance;

    public static Canvas_Main instance()
    {
        return _instance;
    }

    #region 主页
    public LoginStart loginPanle;                   //登录面板，LoginEnd后显示开始界面(loginPanle.StartGame)
    public Button NewGameBut;                       //开始界面：新游戏
    public Button ContinueBut;                      //开始界面：继续游戏(有上次的存档才显示)
    public MobileFlashScreen mobileFlashScreenPanle; //移动端闪屏
    public Transform loadingPanle;                  //加载章节资源时显示
    public Animator fadeCanvasAtr;                  //黑屏淡入淡出 In/Out
    public Animator canvasAtr;                      //画布动画 PlayAnim
    [HideInInspector] public bool isHome = true;    //是否在主页(未进入游戏)
    #endregion

    #region 游戏中
    public Transform playPanle;                     //游戏中界面
    public GameObject IconBar;                      //右上角图标栏(背包、笔记本、设置)
    public Button BackPack;                         //背包按钮
    public GameObject BackPackPanle;                //背包面板(BackPackManager)
    [HideInInspector] public bool isDown;           //背包是否打开
    public Button NoteBookBut;                      //笔记本按钮
    public Transform BookPanel;                     //笔记本面板，点击空白处(Button)关闭
    public Book notebook;                           //笔记本(翻页书)
    [HideInInspector] public bool isOpenNote;       //笔记本是否打开(打开时不能移动)
    public GameObject Hint;                         //提示书(Hint)
    public Transform AcquirePanle;                  //背包道具说明(Acquire)
    public Transform DetailsPanle;                  //道具详情(Details)
    public Transform ExplainPanle;                  //获得道具面板(Explain)
    public Transform SetPanle;                      //设置面板(SetManager)
    public TalkingBk TalkingBoard;                  //主角对白板
    public GameObject Tutorials;                    //PC按键教学条
    public GameObject MaskFlash;                    //面具闪烁
    public MuYuBtn MuYuBtn;                         //木鱼按钮
    public MuYuPanle MuYuPanle;                     //木鱼面板

    //移动端操作按钮
    public Button PlayerInteractive;                //交互
    public Button PlayerStatus;                     //走/跑切换
    public Sprite[] StatusSprites;                  //[0]走 [1]跑
    public Button MaskBut;                          //面具

    //提示
    public Text HintLine;                           //提示条
    public GameObject GainNoteTips;                 //获得新笔记提示
    public GameObject SaveTips;                     //存档提示
    public GameObject MoneyHint;                    //货币增减提示
    public Image MoneyHintIcon;
    public Text MoneyHintValue;
    public Sprite[] CurrencyIcon;                   //下标为ConstPara.currencyType
    #endregion

    public float tipsShowTime = 2.0f;               //提示显示秒数

    const string newSaveName = "PlayerData";        //新游戏的存档名(自动存档写回它)

    /// <summary>
    /// Keeps one pending hide coroutine per notice, so showing a notice again can cancel the
    /// earlier hide.
    /// </summary>
    private Dictionary<GameObject, Coroutine> tipsCors = new Dictionary<GameObject, Coroutine>();

    void Awake()
    {
        _instance = this;

        //进入游戏前只显示主页，游戏中的面板和提示都是关闭的
        mobileFlashScreenPanle.gameObject.SetActive(false);
        loadingPanle.gameObject.SetActive(false);
        playPanle.gameObject.SetActive(false);
        BackPackPanle.SetActive(false);
        BookPanel.gameObject.SetActive(false);
        Hint.SetActive(false);
        AcquirePanle.gameObject.SetActive(false);
        DetailsPanle.gameObject.SetActive(false);
        ExplainPanle.gameObject.SetActive(false);
        SetPanle.gameObject.SetActive(false);
        TalkingBoard.gameObject.SetActive(false);
        Tutorials.SetActive(false);
        MaskFlash.SetActive(false);
        MuYuBtn.gameObject.SetActive(false);
        MuYuPanle.gameObject.SetActive(false);
        HintLine.gameObject.SetActive(false);
        GainNoteTips.SetActive(false);
        SaveTips.SetActive(false);
        MoneyHint.SetActive(false);
    }

    void Start()
    {
        NewGameBut.onClick.AddListener(NewGame);
        ContinueBut.onClick.AddListener(ContinueGame);
        BackPack.onClick.AddListener(() =>
        {
            // The button flips the stored flag and BackPackDown applies it, which keeps isDown and
            // the panel in step.
            isDown = !isDown;
            BackPackDown(isDown);
        });
        NoteBookBut.onClick.AddListener(OpenNoteBook);
        BookPanel.GetComponent<Button>().onClick.AddListener(CloseNoteBook);
        //木鱼按钮打开木鱼面板，敲木鱼(木鱼动画上的按钮)
        MuYuBtn.btn.onClick.AddListener(() =>
        {
            MuYuPanle.gameObject.SetActive(true);
            MuYuPanle.Open();
        });
        // The click target is the Button on the muyu animator's object.
        MuYuPanle.muyuAtr.GetComponent<Button>().onClick.AddListener(MuYuPanle.OnClickMuYu);
    }

    #region 主页与开始游戏
    /// <summary>
    /// 启动后进入主页(PC直接进入，移动端在闪屏之后)
    /// </summary>
    public void MainStart()
    {
        mobileFlashScreenPanle.gameObject.SetActive(false);
        // Resets to the home layout first, which also closes every in-game panel.
        GameUIUpdate(true);
        // The start-screen group stays hidden while the login panel is shown.
        loginPanle.StartGame.SetActive(false);
        loginPanle.gameObject.SetActive(true);
        // 登录面板出现后初始化SDK，初始化完成时SDKManager调用StartGame
        SDKManager.instance().firstInit();
    }

    /// <summary>
    /// SDK初始化完成：不需要登录(isLoginEnd)时直接结束登录显示开始界面，否则停在登录面板等登录结束(LoginStart.LoginEnd)
    /// </summary>
    public void StartGame(bool isLoginEnd)
    {
        // Continue appears only when DataManager has a recorded last save name.
        ContinueBut.gameObject.SetActive(DataManager.Instance.LastLoadSaveName != "");
        loginPanle.gameObject.SetActive(true);
        if (isLoginEnd)
        {
            loginPanle.LoginEnd();
        }
    }

    /// <summary>
    /// 新游戏：从初始存档开始，MainManager加载章节后进入
    /// </summary>
    public void NewGame()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
        // A new game always loads the fixed save name with the flag true, while ContinueGame loads
        // the recorded name with the flag false.
        DataManager.Instance.LoadPlayerData(newSaveName, true);
    }

    /// <summary>
    /// 继续游戏：读上次的存档
    /// </summary>
    public void ContinueGame()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
        DataManager.Instance.LoadPlayerData(DataManager.Instance.LastLoadSaveName, false);
    }

    /// <summary>
    /// 切换主页与游戏中的界面
    /// </summary>
    public void GameUIUpdate(bool isHome)
    {
        this.isHome = isHome;

        loginPanle.StartGame.SetActive(isHome);
        playPanle.gameObject.SetActive(!isHome);

        // Every temporary panel is closed on both switches, so nothing opened in one mode remains
        // in the other.
        isDown = false;
        BackPackPanle.SetActive(false);
        CloseNoteBook();
        Hint.SetActive(false);
        AcquirePanle.gameObject.SetActive(false);
        DetailsPanle.gameObject.SetActive(false);
        ExplainPanle.gameObject.SetActive(false);
        TalkingBoard.gameObject.SetActive(false);
        // The muyu button is shown only during play.
        MuYuBtn.gameObject.SetActive(!isHome);

        if (!isHome)
        {
            loginPanle.gameObject.SetActive(false);
            IconBar.SetActive(true);
            // Entering play rebuilds the notebook from the loaded save before the mobile controls
            // are shown.
            InitNoteBook();
            UpdateGameUI_Moblie(true);
        }
    }

    /// <summary>
    /// 移动端：打开全屏面板时隐藏摇杆和交互按钮，关闭后恢复
    /// </summary>
    public void UpdateGameUI_Moblie(bool isShow)
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (MainManager.instance() != null && MainManager.instance().Joystick != null)
            {
                // The joystick may be missing, so it is checked first. On non-mobile platforms
                // this method changes nothing.
                MainManager.instance().Joystick.SetActive(isShow);
            }
            PlayerInteractive.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// 播放画布动画(如新游戏开场 GameStart)
    /// </summary>
    public void PlayAnim(string animName)
    {
        canvasAtr.SetTrigger(animName);
    }
    #endregion

    #region 提示
    /// <summary>
    /// 提示条：显示一行文字，几秒后消失；audioName不为空时同时播放该音效
    /// </summary>
    public void OpenHintLine(string content, string audioName = "")
    {
        HintLine.text = content;
        ShowTips(HintLine.gameObject);
        // An empty audioName, which is the default, shows the text without sound.
        if (audioName != "")
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, audioName);
        }
    }

    /// <summary>
    /// 获得道具：打开道具获得面板
    /// </summary>
    public void OpenGainToolPanle(string tid)
    {
        ExplainPanle.gameObject.SetActive(true);
        ExplainPanle.GetComponent<Explain>().ReadExplain(DataManager.Instance.tools[tid]);
    }

    public void OpenGainNoteTips()
    {
        // The new-note flag stays set until OpenNoteBook clears it.
        DataManager.Instance.save.isHaveNewNote = true;
        ShowTips(GainNoteTips);
    }

    public void OpenSaveTips()
    {
        ShowTips(SaveTips);
    }

    public void OpenMoneyHint_dao(float value, float lastValue)
    {
        // These four wrappers match the (new, old) float signature of
        // BaseAttribute.updateWithLast, so each can listen to one currency's changes.
        OpenMoneyHint(ConstPara.currencyType.dao, value, lastValue);
    }

    public void OpenMoneyHint_tong(float value, float lastValue)
    {
        OpenMoneyHint(ConstPara.currencyType.tong, value, lastValue);
    }

    public void OpenMoneyHint_oldDian(float value, float lastValue)
    {
        OpenMoneyHint(ConstPara.currencyType.oldDian, value, lastValue);
    }

    public void OpenMoneyHint_newDian(float value, float lastValue)
    {
        OpenMoneyHint(ConstPara.currencyType.newDian, value, lastValue);
    }

    /// <summary>
    /// 货币增减提示：图标 + 变化量(+N / -N)
    /// </summary>
    void OpenMoneyHint(ConstPara.currencyType type, float value, float lastValue)
    {
        // Shows the difference with its sign. A value of 30 after 50 gives -20, 50 after 30 gives
        // +20, and no change gives 0.
        float change = value - lastValue;
        // If the type has no matching icon in CurrencyIcon, the previous icon stays.
        if ((int)type < CurrencyIcon.Length)
        {
            MoneyHintIcon.sprite = CurrencyIcon[(int)type];
        }
        MoneyHintValue.text = (change > 0 ? "+" : "") + change.ToString();
        ShowTips(MoneyHint);
    }

    /// <summary>
    /// 免费广告次数变化：刷新提示书里看广告按钮上的次数
    /// </summary>
    public void HintIndexChange()
    {
        Transform advBut = Hint.GetComponent<Hint>().AdvHintBut.transform;
        int freeAdTimes = DataManager.Instance.save.freeAdTimes;
        // With zero or fewer free ads, the tv icon shows instead of the count. With 3, the button
        // shows X3.
        advBut.Find("Hint/tv").gameObject.SetActive(freeAdTimes <= 0);
        advBut.Find("Hint/index").gameObject.SetActive(freeAdTimes > 0);
        advBut.Find("Hint/index").GetComponent<Text>().text = "X" + freeAdTimes.ToString();
    }

    void ShowTips(GameObject tips)
    {
        if (tipsCors.ContainsKey(tips) && tipsCors[tips] != null)
        {
            // Stopping the pending hide restarts the countdown. With tipsShowTime 2, showing a
            // notice at 0 s and again at 1.5 s keeps it up until 3.5 s.
            StopCoroutine(tipsCors[tips]);
        }
        tips.SetActive(true);
        tipsCors[tips] = StartCoroutine(HideTips(tips));
    }

    IEnumerator HideTips(GameObject tips)
    {
        yield return new WaitForSeconds(tipsShowTime);
        tips.SetActive(false);
        // Nulling the entry tells ShowTips there is no coroutine left to stop.
        tipsCors[tips] = null;
    }
    #endregion

    #region 对白板
    /// <summary>
    /// 主角对白板显示一句对白(对白表id)
    /// </summary>
    public void OpenTalkingBoard(string talkID)
    {
        TalkingBoard.gameObject.SetActive(true);
        TalkingBoard.TalkContentText(DataManager.Instance.talks[talkID]);
    }

    /// <summary>
    /// 对白读完后点击：关闭对白板，剧情中继续下一步；剧情外的对白(向NPC出示道具)读完即通知结束
    /// </summary>
    public void PlayTalkingNext()
    {
        TalkingBoard.gameObject.SetActive(false);
        // An active stage takes precedence and runs its next command. Only when there is no stage
        // is endStage invoked, with an empty argument list.
        if (StageManager.instance() != null && StageManager.instance().stage != null)
        {
            StageManager.instance().PlayNextCmd();
        }
        else if (StageManager.instance() != null && StageManager.instance().endStage != null)
        {
            StageManager.instance().endStage(new List<object>());
        }
    }
    #endregion

    #region 背包、笔记本、设置
    /// <summary>
    /// 打开/关闭背包
    /// </summary>
    public void BackPackDown(bool isDown)
    {
        this.isDown = isDown;
        // Serves the toggle set up in Start, and can also be called directly to force either
        // state.
        BackPackPanle.SetActive(isDown);
    }

    /// <summary>
    /// 笔记本加一页(放在末尾的空白页UINote_default之前)
    /// </summary>
    public void AddNote(Sprite sp)
    {
        int index = notebook.bookPages.Count;
        // Keeps the trailing blank page last, so [A, B, UINote_default] becomes [A, B, new,
        // UINote_default]. Without a trailing blank page, the new page is appended.
        if (index > 0 && notebook.bookPages[index - 1].name == "UINote_default")
        {
            index--;
        }
        notebook.bookPages.Insert(index, sp);
    }

    /// <summary>
    /// 进入游戏时按存档里已获得的笔记重建笔记本
    /// </summary>
    void InitNoteBook()
    {
        // Removes earned pages but keeps blank ones, so entering play again does not duplicate
        // notes. If the player or MainManager is missing, the book is left cleared.
        notebook.bookPages.RemoveAll(page => page.name != "UINote_default");
        notebook.currentPage = 0;
        if (DataManager.Instance.player == null || MainManager.instance() == null)
        {
            return;
        }
        foreach (string noteName in DataManager.Instance.player.gainedNotePages)
        {
            Sprite sp = MainManager.instance().getNoteImageByName(noteName);
            // Note names with no matching image are skipped.
            if (sp != null)
            {
                AddNote(sp);
            }
        }
    }

    public void OpenNoteBook()
    {
        isOpenNote = true;
        BookPanel.gameObject.SetActive(true);
        if (DataManager.Instance.save != null)
        {
            // Opening the notebook counts as having seen the new note.
            DataManager.Instance.save.isHaveNewNote = false;
        }
    }

    public void CloseNoteBook()
    {
        isOpenNote = false;
        BookPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 打开设置(Esc)，游戏中打开时锁定道具拖拽
    /// </summary>
    public void setDown()
    {
        SetPanle.gameObject.SetActive(true);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
        if (!isHome)
        {
            // During play, drag control is locked while settings are open. On the home screen,
            // ToolUIManager is not touched.
            ToolUIManager.instance().SetCtrState(false);
        }
    }

    /// <summary>
    /// 玩家头顶的交互提示图标，移动端同时开关交互按钮
    /// </summary>
    public void CmdPlayerHUD_image(bool isShow, string imageName = "")
    {
        if (PlayerManager.Instance != null)
        {
            Transform hud = PlayerManager.Instance.m_HUD;
            hud.gameObject.SetActive(isShow);
            if (isShow)
            {
                // The sprite changes only when the icon is shown, so hiding it leaves the last
                // sprite in place.
                hud.GetComponent<SpriteRenderer>().sprite = MainManager.instance().getPlayerHudUIByName(imageName);
            }
        }
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On mobile, the interact button is usable only while the HUD icon is shown.
            PlayerInteractive.interactable = isShow;
        }
    }
    #endregion
}
