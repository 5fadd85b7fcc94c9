/*
 * Records in the player's save data that a small game was completed, then hands out that game's
 * reward, mostly by triggering a follow-up interactive point through MainManager. One GameManager
 * registers itself as the shared instance in Awake, and other scripts reach it through instance().
 * The completed-game record is the enum's integer written as text. InteractPoint's "finishedGame"
 * condition looks up this same form, so finishing a game here can unlock points whose terms
 * require it. FinishGame can run again for a game already recorded: it skips only the duplicate
 * entry and still grants the reward.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Util;
using Math = System.Math;
using Random = System.Random;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this with no duplicate check, so if several GameManagers exist, the one awakened
    /// last is returned. instance() returns null until some Awake has run.
    /// </summary>
    private static GameManager _instance;
    public static GameManager instance()
    {
        return _instance;
    }
    /// <summary>
    /// There is no DontDestroyOnLoad here, so the shared instance lasts only as long as this scene
    /// object.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// 开始某个游戏
    /// </summary>
    /// <param name="game"></param>
    public void StartGame(ConstPara.smallGame game)
    {
        switch(game)
        {
            case ConstPara.smallGame.electricWire:
                    break;
            case ConstPara.smallGame.huarongRoad:
                    break;
            case ConstPara.smallGame.musicBox:
                    break;
        }
    }

    /// <summary>
    /// 完成某个游戏，给出对应道具
    /// </summary>
    /// <param name="game"></param>
    /// <param name="isSkipFinsh">是否跳过游戏点击完成按钮</param>
    public void FinishGame(ConstPara.smallGame game,bool isSkipFinsh=false)
    {
        // The key is the enum's numeric value as text, so a game whose value is 5 is stored as
        // "5". The Contains check keeps the list free of duplicates, and on a repeat this branch
        // only logs.
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)game).ToString()))
        {
            Debug.Log("已保存过该游戏点");
        }
        else
        {
            DataManager.Instance.player.finishedSmallGame.Add(((int)game).ToString());
        }
            
        // Each case passes a fixed interactive point id to MainManager. A game missing from this
        // switch is still recorded above but gets no reward. duChang and zhaJinHua both trigger
        // "495", so either one leads to the same follow-up.
        switch (game)
        {
           case ConstPara.smallGame.electricWire:
                    MainManager.instance().additiveTriggerInteractivePoint("27");  
                    break;
            case ConstPara.smallGame.huarongRoad:

                    MainManager.instance().additiveTriggerInteractivePoint("52");
                    break;
            case ConstPara.smallGame.musicBox:
                    MainManager.instance().additiveTriggerInteractivePoint("87");
                    break;
            case ConstPara.smallGame.dianLaZhu_2F:
                    MainManager.instance().additiveTriggerInteractivePoint("60");
                    break;
            case ConstPara.smallGame.dianLaZhu_3F:
                    MainManager.instance().additiveTriggerInteractivePoint("61");
                    break;
            case ConstPara.smallGame.phoneCall:
                    MainManager.instance().additiveTriggerInteractivePoint("43");
                    break;
            case ConstPara.smallGame.changeTV:
                    MainManager.instance().additiveTriggerInteractivePoint("75");
                    break;
            case ConstPara.smallGame.woodenfishMusic:
                    MainManager.instance().additiveTriggerInteractivePoint("106");
                    break;
            case ConstPara.smallGame.riverCrossing:
                    MainManager.instance().additiveTriggerInteractivePoint("120");
                    break;
            case ConstPara.smallGame.RotatDisc:
                    MainManager.instance().additiveTriggerInteractivePoint("129");
                    break;
            case ConstPara.smallGame.Stir:
                    // Stir first takes tool "28" out of the held tools, then triggers its point.
                    // Remove does nothing if the tool is not held.
                    DataManager.Instance.player.hasTools.Remove("28");
                    MainManager.instance().additiveTriggerInteractivePoint("160");
                    break;
            case ConstPara.smallGame.Weigh:
                    // Weigh is the only case that grants a tool instead of triggering a point. It
                    // adds "58", opens the gain panel for it and saves at once.
                    MainManager.instance().GainTool("58");
                    Canvas_Main.instance().OpenGainToolPanle("58");

                    MainManager.instance().autoSaveData();
                    break;
            case ConstPara.smallGame.ballance:
                    MainManager.instance().additiveTriggerInteractivePoint("202");
                    break;   
            case ConstPara.smallGame.Unlocking:
                    MainManager.instance().additiveTriggerInteractivePoint("214");
                    break;
            case ConstPara.smallGame.interchange:
                    MainManager.instance().additiveTriggerInteractivePoint("169");
                    break;
            case ConstPara.smallGame.sheHunDeng:
                    MainManager.instance().additiveTriggerInteractivePoint("231");
                    break;
            case ConstPara.smallGame.lianlianKan:
                    MainManager.instance().additiveTriggerInteractivePoint("343");
                    break;
            case ConstPara.smallGame.kongMingQi:
                    MainManager.instance().additiveTriggerInteractivePoint("309");
                    break;
            case ConstPara.smallGame.hanhunShu:
                    MainManager.instance().additiveTriggerInteractivePoint("313");
                    break;
            case ConstPara.smallGame.pickZhongYao:
                    MainManager.instance().additiveTriggerInteractivePoint("336");
                    // The bound is 112 - 101 + 1 = 12, so ids "106" through "117" are checked (i =
                    // 0 gives "106", i = 11 gives "117"). Each id still held moves from hasTools
                    // to usedTools. An id that was already moved is no longer in hasTools, so a
                    // repeat finish adds nothing twice.
                    for (int i = 0; i < (112 - 101 + 1); i++)
                    {
                        string tt = (106+i).ToString();
                        if (DataManager.Instance.player.hasTools.Contains(tt))
                        {
                            DataManager.Instance.player.usedTools.Add(tt);
                            DataManager.Instance.player.hasTools.Remove(tt);
                        }
                    }
                    break;
            case ConstPara.smallGame.mishiHuojia:
                    MainManager.instance().additiveTriggerInteractivePoint("346");
                    break;
            case ConstPara.smallGame.xuanGuan:
                    MainManager.instance().additiveTriggerInteractivePoint("372");
                    break;
            case ConstPara.smallGame.shadowLightModle:
                    MainManager.instance().additiveTriggerInteractivePoint("348");
                    break;
            case ConstPara.smallGame.paiWeiOrder:
                    MainManager.instance().additiveTriggerInteractivePoint("374");
                    break;
            case ConstPara.smallGame.ranzhiQuMiMa:
                    MainManager.instance().additiveTriggerInteractivePoint("381");
                    break;
            case ConstPara.smallGame.splitWater_zaRanQTE:
                    MainManager.instance().additiveTriggerInteractivePoint("382");
                    break;
            case ConstPara.smallGame.pushBox:
                    MainManager.instance().additiveTriggerInteractivePoint("556");
                    break;
            case ConstPara.smallGame.lianXian:
                    MainManager.instance().additiveTriggerInteractivePoint("559");
                    break;
            case ConstPara.smallGame.taoQuan:
                    MainManager.instance().additiveTriggerInteractivePoint("434");
                    break;
            case ConstPara.smallGame.daBa:
                    MainManager.instance().additiveTriggerInteractivePoint("438");
                    break;
            case ConstPara.smallGame.tanQiu:
                    MainManager.instance().additiveTriggerInteractivePoint("443");
                    break;
            case ConstPara.smallGame.duChang:
                    MainManager.instance().additiveTriggerInteractivePoint("495");
                    break;
            case ConstPara.smallGame.zhaJinHua:
                    MainManager.instance().additiveTriggerInteractivePoint("495");
                    break;
            case ConstPara.smallGame.pictureEx:
                    MainManager.instance().additiveTriggerInteractivePoint("563");
                    break;
            case ConstPara.smallGame.storyWrite:
                    MainManager.instance().additiveTriggerInteractivePoint("460");
                    break;
            case ConstPara.smallGame.gunTongMaze:
                    MainManager.instance().additiveTriggerInteractivePoint("461");
                    break;
            case ConstPara.smallGame.huoChaiGame:
                    MainManager.instance().additiveTriggerInteractivePoint("462");
                    break;
        }
    }
}
