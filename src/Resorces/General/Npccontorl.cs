/*
 * Coordinates the NPC conversation UI as a scene-wide singleton. NPCDialogue loads an NPC by id
 * and opens the main dialogue panel through ButtonsDown. From there the chat, show and game
 * buttons swap that panel for the topic list or the item panel, or leave it for a small game.
 * Returning relies on handlers added to StageManager's endStage, each of which removes itself when
 * it runs, and on Update watching isDialogue until the stage clears. TalkedChange drives the Hint
 * marker and, when no NPC is set, derives one from the current small game.
 */
using DG.Tweening;
using Game.Util;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//Npc管理类
public class DialogueManager : MonoBehaviour
{
    //OPEN:对话对象们
    public GameObject DialoguePanel;//默认第一对话框对象
    public GameObject ChatPanel;//toc对话框对象
    public GameObject ShowPanel;//道具对话框对象
    public GameObject MarketPanle;//商店
    public Button ChatBut;
    public Button ShowBut;
    public Button GameBut;
    public Button QuitBut;
    public NPCModle NPC;
    [HideInInspector]
    public bool isChatShow;
    [HideInInspector]
    public bool isDialogue;
    public GameObject NPCbk;
    public GameObject Hint;

    private static DialogueManager _instance;
    /// <summary>
    /// Returns the instance set by the most recent Awake, or null before any Awake has run.
    /// </summary>
    public static DialogueManager instance() { return _instance; }
    private void Awake()
    {
        _instance = this;
    }
    void Start()
    {
        ChatBut.onClick.AddListener(ChatDown);
        ShowBut.onClick.AddListener(ShowDown);
        GameBut.onClick.AddListener(GameDown);
        QuitBut.onClick.AddListener(QuitDown);
        NPCbk.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

        // isDialogue is raised when a topic starts. Once StageManager has no current stage, the
        // topic list reopens and the flag clears, so this fires once per topic.
        if (isDialogue)
        {
            if (StageManager.instance().stage == null)
            {
                ChatPanel.SetActive(true);
                isDialogue = false;
            }
        }
    }//对话框内发生剧情后进入
    /// <summary>
    /// Removing itself makes each subscription added by ShowProps fire only once.
    /// </summary>
    public void DialogueEnd(List<object> p)
    {
        //失败或完成话题后进入
        ShowPanel.SetActive(true);
        StageManager.instance().endStage -= DialogueEnd;
    }//只是提供了一个消除交互调用的接口
    /// <summary>
    /// The dialogue panel, background and hint reopen only when no active FirstPersonScene is
    /// found.
    /// </summary>
    public void smallGameEnd(List<object> p)
    {
        if(FindObjectOfType<FirstPersonScene>(false) == null)
        {
            DialoguePanel.SetActive(true);
            NPCbk.SetActive(true);
            Hint.SetActive(TalkedChange());
        }
        StageManager.instance().endStage -= smallGameEnd;
    }//小游戏结束后会重新打开对话框

    //激活对话专用
    public void NPCDialogue(string npclid)
    {
        NPC = Singleton<DataManager>.Instance.npcItems[npclid];
        isChatShow = true;
        ButtonsDown();
        NPCbk.GetComponentInChildren<Image>().sprite = MainManager.instance().getNpcBkByID(NPC.id);
        NPCbk.SetActive(true);
    }

    //按钮们
    public void ButtonsDown()
    {
        // NPC must be set before this call, because it decides whether GameBut is shown.
        NPC.isShowGameBtn(GameBut);
        DialoguePanel.SetActive(true);
        Hint.SetActive(TalkedChange());
        ChatPanel.SetActive(false);
        ShowPanel.SetActive(false);
    }
    public void ChatDown()
    {
        DialoguePanel.SetActive(false);
        ChatPanel.SetActive(true);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
    }
    public void ShowDown()
    {
        DialoguePanel.SetActive(false);
        ShowPanel.SetActive(true);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
    }
    public void GameDown()
    {
        DialoguePanel.SetActive(false);
        NPCbk.SetActive(false);
        // smallGameEnd is registered here so the dialogue panel returns on the next endStage.
        StageManager.instance().endStage += smallGameEnd;
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
    }
    public void QuitDown()
    {
        DialoguePanel.SetActive(false);
        isChatShow = false;
        NPC = null;
        NPCbk.SetActive(false);
        Canvas_Main.instance().UpdateGameUI_Moblie(true);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
    }

    public void clear()
    {
        isDialogue = false;
        ChatPanel.SetActive(false);
        ShowPanel.SetActive(false);
        DialoguePanel.SetActive(false);
        MarketPanle.SetActive(false);
        NPCbk.SetActive(false);
        isChatShow = false;
        NPC = null;
    }
    /// <summary>
    /// When NPC is null, a FirstPersonScene found including inactive objects picks an NPC id
    /// through NPCDialogue. That call re-enters ButtonsDown and this method with NPC now set.
    /// Returns true if any interactable topic key is not yet talked.
    /// </summary>
    public bool TalkedChange()
    {
        if(NPC == null)
        {
            //创建一次npc给小游戏用
            switch (FindObjectOfType<FirstPersonScene>(true).sgid)
            {
                case ConstPara.smallGame.taoQuan:
                    NPCDialogue("9");
                    break;
                case ConstPara.smallGame.daBa:
                    NPCDialogue("10");
                    break;
                case ConstPara.smallGame.tanQiu:
                    NPCDialogue("11");
                    break;
                case ConstPara.smallGame.storyWrite:
                    NPCDialogue("7");
                    break;
                case ConstPara.smallGame.huoChaiGame:
                    NPCDialogue("3");
                    break;
                case ConstPara.smallGame.gunTongMaze:
                    NPCDialogue("8");
                    break;
                default:
                    break;
            }
            NPCbk.GetComponentInChildren<Image>().sprite = MainManager.instance().getNpcBkByID(NPC.id);
        }
        foreach (var item in NPC.getCanInterractTalks())
        {
            if (!NPC.isTalked(item.Key))
            {
                return true;
            }
        }
        return false;
    }
}
