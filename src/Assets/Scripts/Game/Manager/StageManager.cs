/*
 * Runs one interaction option's command string as a sequence. startStagePlay splits the string,
 * records the option as done, stops the player and calls PlayNextCmd. PlayNextCmd executes
 * immediate commands in a loop and stops at the first one that PlayCmd reports as waiting;
 * whatever finishes that command calls PlayNextCmd again, directly or through waitNextCmd or
 * playerMoveEnd. When the list runs out, stageOver clears state, refreshes the scene and controls,
 * raises endStage and then fires any interaction points queued by trigger commands. desInit resets
 * everything, including listeners.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 剧情(舞台)管理：交互点满足条件后，把该选项的指令串(InteractiveModle.cmds[i]，指令$参数%指令$参数)依次执行到结束。
/// stage 不为空表示正在演剧情：玩家、摇杆、道具拖拽等都据此暂停；结束时通知 endStage。
///
/// 立即执行、接着执行下一条的指令：
///   role$角色名$角色指令   角色(RoleManager.rName)执行 move$x$动画$速度 / des
///   boss$boss指令         BossManager.PlayCmd(idle / move$x$动画$速度 / freeCtr / des)
///   show$物体名 / hide$物体名   显示/隐藏场景(先延展场景再主场景)或主画布里的物体
///   anim$物体名$触发器    物体上 Animator.SetTrigger
///   useTool$道具ID        mauUseTool 道具记为已使用
///   note$笔记ID[$1]       获得笔记(1为区分PC/移动端图片)
///   scene$场景ID[$1]      切换主场景(1为第一人称场景)；extend$场景ID 打开延展场景；desFP 关闭最上层第一人称场景
///   audio$音效名 / bgm$背景音乐名 / weather$天气类型$强度 / camEffect$镜头效果
///   hint$语言ID           提示条；save 自动存档；trigger$交互点ID 本剧情结束后触发该交互点
/// 等待完成再继续的指令(完成方调用 PlayNextCmd)：
///   talk$对白ID           主角对白板(Canvas_Main.PlayTalkingNext)
///   gainTool$道具ID       获得道具并打开获得面板(Explain 点击关闭)
///   npc$NpcID             黑屏后打开NPC对话(MainManager.fadeInOut_NpcPanle)
///   video$物体名          显示带 SceneItemVideo / ProVersionEnding 的视频物体，播完继续
///   chacpter$章节$场景ID  进入新章节：卸载旧章节资源，加载新章节ab包与场景(MainManager.trueLoadAB)
///   playerMove$x$速度     主角走到x
///   wait$秒数             等待
/// </summary>
public class StageManager : MonoBehaviour
{
    private static StageManager _instance;

    public static StageManager instance()
    {
        return _instance;
    }

    /// <summary>
    /// Set by startStagePlay and cleared by stageOver and desInit. PlayNextCmd uses it as its
    /// guard, so callbacks that arrive after the end do nothing.
    /// </summary>
    [HideInInspector] public InteractiveModle stage;        //当前剧情所属交互点配置，null为没有剧情
    public MainManager.VoidFanction endStage;               //剧情结束通知，参数:交互点ID、选项下标

    private InteractPoint curPoint;                         //触发剧情的交互点
    private int stageIndex;                                 //交互点的选项下标
    private List<string> cmdList = new List<string>();      //本剧情的指令
    /// <summary>
    /// Starts at -1 so that the first increment in PlayNextCmd lands on 0.
    /// </summary>
    private int cmdIndex = -1;                              //当前指令下标
    /// <summary>
    /// Filled by trigger commands and emptied only in stageOver or desInit, so queued triggers wait
    /// until the whole stage ends.
    /// </summary>
    private List<string> nextTriggers = new List<string>(); //剧情结束后要触发的交互点

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// 开始交互点第index个选项的剧情
    /// </summary>
    public void startStagePlay(InteractPoint ip, InteractiveModle modle, int index)
    {
        stage = modle;
        stageIndex = index;
        curPoint = ip;
        cmdIndex = -1;
        cmdList = new List<string>();
        // For example, "talk$T1% hide$Door %" splits into "talk$T1", " hide$Door " and a blank
        // piece, which trim and filter down to two commands. index must be valid for modle.cmds.
        foreach (string cmd in modle.cmds[index].Split('%'))
        {
            if (cmd.Trim() != "")
            {
                cmdList.Add(cmd.Trim());
            }
        }

        //记录交互过的选项
        if (DataManager.Instance.player != null)
        {
            // Options are kept once each as strings under the interaction id; option 2 is added as
            // "2". This step is skipped when no player is loaded.
            if (!DataManager.Instance.player.finishedInteractPoint.ContainsKey(modle.id))
            {
                DataManager.Instance.player.finishedInteractPoint.Add(modle.id, new List<string>());
            }
            if (!DataManager.Instance.player.finishedInteractPoint[modle.id].Contains(index.ToString()))
            {
                DataManager.Instance.player.finishedInteractPoint[modle.id].Add(index.ToString());
            }
        }

        //剧情中主角停下
        if (isPlayerShow())
        {
            PlayerManager.Instance.playerStopCtl(false);
        }

        // May run the entire stage synchronously if no command waits.
        PlayNextCmd();
    }

    /// <summary>
    /// 执行下一条指令，立即完成的指令接着执行，直到一条要等待的指令或剧情结束
    /// </summary>
    public void PlayNextCmd()
    {
        if (stage == null)
            return;

        // Moves past the command that just finished. On the first call it goes from -1 to 0.
        cmdIndex++;
        while (stage != null && cmdIndex < cmdList.Count)
        {
            // Snapshot used below to tell whether the command re-entered this manager.
            InteractiveModle playing = stage;
            int playingIndex = cmdIndex;

            // If command 3 synchronously caused a nested PlayNextCmd, cmdIndex is already 4 or
            // more and the nested call owns the rest, so this loop must stop rather than advance
            // again.
            if (PlayCmd(cmdList[cmdIndex]))
                return;

            //指令本身已推进或结束了剧情
            if (stage != playing || cmdIndex != playingIndex)
                return;

            cmdIndex++;
        }

        // Reached when the list is exhausted. stage is null here only if a command already ended
        // the stage, which keeps stageOver from running twice.
        if (stage != null)
        {
            stageOver();
        }
    }

    /// <summary>
    /// 执行一条指令，返回是否要等待它完成
    /// </summary>
    bool PlayCmd(string cmd)
    {
        // Exposes the running command on the interaction point before it executes.
        if (curPoint != null)
        {
            curPoint.currentCmd = cmd;
        }

        // Arguments are positional after the keyword. A command with too few parts, such as "talk"
        // alone, throws IndexOutOfRangeException.
        string[] strs = cmd.Split('$');
        switch (strs[0])
        {
            case "talk":
                Canvas_Main.instance().OpenTalkingBoard(strs[1]);
                // Returning true pauses the stage until the side that finishes the command calls
                // PlayNextCmd.
                return true;
            case "gainTool":
                MainManager.instance().GainTool(strs[1]);
                Canvas_Main.instance().OpenGainToolPanle(strs[1]);
                return true;
            case "npc":
                MainManager.instance().fadeInOut_NpcPanle(strs[1]);
                return true;
            case "video":
                {
                    Transform video = findObj(strs[1]);
                    if (video == null)
                    {
                        Debug.Log("查无此视频物体" + strs[1]);
                        // Returns false so that a missing object does not leave the stage waiting
                        // for a completion that will never come.
                        return false;
                    }
                    // Activated before the component check, so an object without a player
                    // component stays visible while the stage moves on.
                    video.gameObject.SetActive(true);
                    // The true argument makes the search include inactive children.
                    if (video.GetComponentInChildren<SceneItemVideo>(true) == null && video.GetComponentInChildren<ProVersionEnding>(true) == null)
                    {
                        Debug.Log("物体上没有视频播放组件" + strs[1]);
                        return false;
                    }
                    return true;
                }
            case "chacpter":
                // The chapter is set first. The optional third part also moves the save to that
                // scene in horizontal mode. Old chapter assets are unloaded before the new ones
                // start loading.
                DataManager.Instance.save.chacpter = strs[1];
                if (strs.Length > 2)
                {
                    DataManager.Instance.save.sceneID = strs[2];
                    DataManager.Instance.save.sceneType = ConstPara.GameMode.hor;
                }
                MainManager.instance().unLoadChacpterABData();
                MainManager.instance().StartCoroutine(MainManager.instance().trueLoadAB(false, false, true));
                return true;
            case "playerMove":
                {
                    if (!isPlayerShow())
                    {
                        Debug.Log("主角不在场景中");
                        return false;
                    }
                    // Keeps y and z and replaces only x. playerMoveEnd resumes the stage when the
                    // walk finishes.
                    Vector3 pos = PlayerManager.Instance.transform.position;
                    pos.x = toFloat(strs[1]);
                    PlayerManager.Instance.PlayerAnimatorMove(pos, "role0_walk", "role0_stand", toFloat(strs[2]), playerMoveEnd);
                    return true;
                }
            case "wait":
                // WaitForSeconds uses scaled time, so with timeScale at 0 the stage stays paused.
                StartCoroutine(waitNextCmd(toFloat(strs[1])));
                return true;

            case "role":
                {
                    // Everything after the role name is passed on. For example,
                    // "role$guard$move$3.5$walk$2" sends "move$3.5$walk$2" to the first active
                    // RoleManager whose rName is guard.
                    string roleCmd = string.Join("$", strs, 2, strs.Length - 2);
                    foreach (RoleManager role in FindObjectsOfType<RoleManager>())
                    {
                        if (role.rName == strs[1])
                        {
                            role.PlayCmd(roleCmd);
                            return false;
                        }
                    }
                    Debug.Log("查无此角色" + strs[1]);
                    return false;
                }
            case "boss":
                if (BossManager.instance() != null)
                {
                    // Passes on everything after the keyword: "boss$move$2$run$1" sends
                    // "move$2$run$1".
                    BossManager.instance().PlayCmd(string.Join("$", strs, 1, strs.Length - 1));
                }
                else
                {
                    Debug.Log("boss不存在");
                }
                return false;
            case "show":
            case "hide":
                {
                    // Both keywords use the same lookup, and the keyword itself decides the active
                    // state.
                    Transform obj = findObj(strs[1]);
                    if (obj != null)
                        obj.gameObject.SetActive(strs[0] == "show");
                    else
                        Debug.Log("查无此物体" + strs[1]);
                    return false;
                }
            case "anim":
                {
                    Transform obj = findObj(strs[1]);
                    // The third part names the trigger. A missing object or Animator is only
                    // logged.
                    if (obj != null && obj.GetComponent<Animator>() != null)
                        obj.GetComponent<Animator>().SetTrigger(strs[2]);
                    else
                        Debug.Log("查无此动画物体" + strs[1]);
                    return false;
                }
            case "useTool":
                mauUseTool(strs[1]);
                return false;
            case "note":
                // The flag is true only when a third part exists and equals "1".
                MainManager.instance().GainNote(strs[1], strs.Length > 2 && strs[2] == "1");
                return false;
            case "scene":
                // Any third part other than "1", or none at all, loads the scene in horizontal
                // mode.
                MainManager.instance().LoadScene(strs[1], strs.Length > 2 && strs[2] == "1" ? ConstPara.GameMode.firstPerson : ConstPara.GameMode.hor);
                return false;
            case "extend":
                // Extension scenes always open in first-person mode with true as the third
                // argument.
                MainManager.instance().LoadScene(strs[1], ConstPara.GameMode.firstPerson, true);
                return false;
            case "desFP":
                desFirstPersonScene();
                return false;
            case "audio":
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, strs[1]);
                return false;
            case "bgm":
                // Stored in the save before playing, so the music is kept with the save data.
                DataManager.Instance.save.BGM = strs[1];
                AudioManager.instance().PlayBGM(strs[1]);
                return false;
            case "weather":
                // Saved as type*strength, so weather$2$0.5 stores "2*0.5". The type is parsed as
                // an int and cast to WeatherManager.weatherType.
                DataManager.Instance.save.weatherData = strs[1] + "*" + strs[2];
                WeatherManager.instance().changeWeather((WeatherManager.weatherType)int.Parse(strs[1]), toFloat(strs[2]));
                return false;
            case "camEffect":
                // The number is cast directly, so camEffect$1 selects oldMovie.
                CameraEffectsManager.instance().changeEffect((ConstPara.cameraEffects)int.Parse(strs[1]));
                return false;
            case "hint":
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.getTextByLanguage(strs[1]));
                return false;
            case "save":
                MainManager.instance().autoSaveData();
                return false;
            case "trigger":
                // Queued rather than fired, so the target point starts only after this stage ends.
                nextTriggers.Add(strs[1]);
                return false;
            default:
                // Unknown keywords are logged and skipped, so they never stall the stage.
                Debug.Log("未知剧情指令:" + cmd);
                return false;
        }
    }

    /// <summary>
    /// 剧情结束：刷新交互点和场景物体，恢复主角控制，通知监听者，再触发排队的交互点
    /// </summary>
    void stageOver()
    {
        // The id and option index are captured before stage is cleared.
        List<object> p = new List<object>();
        p.Add(stage.id);
        p.Add(stageIndex);

        // Cleared before any callback, so listeners and triggered points see no running stage and
        // can start a new one.
        stage = null;
        cmdList.Clear();
        cmdIndex = -1;
        if (curPoint != null)
        {
            curPoint.currentCmd = "";
            curPoint = null;
        }

        if (MainManager.instance() != null)
        {
            MainManager.instance().UpdateInteractPointsState();
            MainManager.instance().UpdateSceneItemsState();
        }
        if (isPlayerShow())
        {
            PlayerManager.Instance.playerStopCtl(true);
        }
        if (ToolUIManager.instance() != null)
        {
            ToolUIManager.instance().SetCtrState(true);
        }

        if (endStage != null)
        {
            endStage(p);
        }

        // Copied and cleared first, because a triggered point may start a new stage whose trigger
        // commands add to nextTriggers while this loop is running.
        List<string> triggers = new List<string>(nextTriggers);
        nextTriggers.Clear();
        foreach (string iid in triggers)
        {
            MainManager.instance().additiveTriggerInteractivePoint(iid);
        }
    }

    /// <summary>
    /// 手动使用道具(跳过小游戏时把该放的道具记为已使用)
    /// </summary>
    public void mauUseTool(string tid)
    {
        // Unknown ids are logged and ignored. A known id needs DataManager.Instance.player to be
        // loaded.
        if (!DataManager.Instance.tools.ContainsKey(tid))
        {
            Debug.Log("查无此道具");
            return;
        }

        ToolModle tool = DataManager.Instance.tools[tid];
        // Recorded once, even if this is called again with the same id.
        if (!DataManager.Instance.player.usedTools.Contains(tid))
        {
            DataManager.Instance.player.usedTools.Add(tid);
        }
        // Single-use tools leave the inventory; other tools are re-checked by
        // checkToolIsStillCanUse.
        if (tool.onceUse)
        {
            DataManager.Instance.player.hasTools.Remove(tid);
        }
        else
        {
            tool.checkToolIsStillCanUse();
        }

        // Rebuilds the backpack view, when one exists, so the change shows.
        if (BackPackManager.Instance != null)
        {
            BackPackManager.Instance.InsProfab();
        }
    }

    /// <summary>
    /// 关闭最上层的第一人称场景(小游戏中途退出)
    /// </summary>
    public void desFirstPersonScene()
    {
        FirstPersonScene fp = null;
        MainManager mm = MainManager.instance();
        // Prefers the newest extension scene. It falls back to any active FirstPersonScene when
        // that entry is missing or lacks the component.
        if (mm != null && mm.extendScenes.Count > 0 && mm.extendScenes[mm.extendScenes.Count - 1] != null)
        {
            fp = mm.extendScenes[mm.extendScenes.Count - 1].GetComponent<FirstPersonScene>();
        }
        if (fp == null)
        {
            fp = FindObjectOfType<FirstPersonScene>();
        }

        if (fp != null)
        {
            fp.desSelf();
        }
        else
        {
            Debug.Log("没有打开的第一人称场景");
        }
    }

    /// <summary>
    /// 回到主菜单或游戏结束：停止剧情，清掉监听
    /// </summary>
    public void desInit()
    {
        // Also stops pending wait coroutines, so no PlayNextCmd fires afterwards. endStage is
        // cleared, so listeners must subscribe again.
        StopAllCoroutines();
        stage = null;
        cmdList.Clear();
        cmdIndex = -1;
        curPoint = null;
        nextTriggers.Clear();
        endStage = null;
    }

    IEnumerator waitNextCmd(float time)
    {
        yield return new WaitForSeconds(time);
        PlayNextCmd();
    }

    void playerMoveEnd(List<object> p)
    {
        PlayNextCmd();
    }

    bool isPlayerShow()
    {
        // The player counts as present only if its object exists and is active in the hierarchy,
        // and PlayerManager is set.
        return MainManager.instance() != null && MainManager.instance().Player != null
            && MainManager.instance().Player.activeInHierarchy && PlayerManager.Instance != null;
    }

    float toFloat(string s)
    {
        // Invariant culture keeps "1.5" parsing as one and a half on devices whose locale uses a
        // comma as the decimal separator.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 按名字找物体：最上层延展场景、主场景、主画布，都没有再找场景中显示的物体
    /// </summary>
    Transform findObj(string objName)
    {
        // Search order is extension scenes newest first, then the main scene, then the main
        // canvas. The first root holding a match wins.
        List<Transform> roots = new List<Transform>();
        MainManager mm = MainManager.instance();
        if (mm != null)
        {
            for (int i = mm.extendScenes.Count - 1; i >= 0; i--)
            {
                if (mm.extendScenes[i] != null)
                    roots.Add(mm.extendScenes[i].transform);
            }
            if (mm.Scene != null)
                roots.Add(mm.Scene.transform);
        }
        if (Canvas_Main.instance() != null)
            roots.Add(Canvas_Main.instance().transform);

        foreach (Transform root in roots)
        {
            Transform t = findChild(root, objName);
            if (t != null)
                return t;
        }

        // Last resort, which finds active objects only. GameObject.Find reads a name containing
        // '/' as a path.
        GameObject obj = GameObject.Find(objName);
        return obj != null ? obj.transform : null;
    }

    Transform findChild(Transform parent, string objName)
    {
        // Searches depth-first, starting with the root itself. Enumerating a Transform includes
        // inactive children, so hidden objects are found here, unlike with GameObject.Find.
        if (parent.name == objName)
            return parent;
        foreach (Transform child in parent)
        {
            Transform t = findChild(child, objName);
            if (t != null)
                return t;
        }
        return null;
    }
}
