/*
 * Shows the difficulty panel when ChangeType is called. Each button passes its mode to ChooseType,
 * which plays a click, writes the mode into the current save, hides the panel and starts the
 * GameStart animation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PC新游戏开始前选择难度：剧情模式(小游戏可跳过、可看提示)或常规模式，选好后播放开场(GameStart)
/// </summary>
public class DifficultyManager : MonoBehaviour
{
    private static DifficultyManager _instance;

    public static DifficultyManager instance()
    {
        return _instance;
    }

    public GameObject TypePanle;    //难度选择面板
    public Button JuQingBut;        //剧情模式
    public Button NormalBut;        //常规模式

    void Awake()
    {
        _instance = this;
        TypePanle.SetActive(false);
    }

    void Start()
    {
        JuQingBut.onClick.AddListener(() => ChooseType(ConstPara.difficultyMode.juqing));
        NormalBut.onClick.AddListener(() => ChooseType(ConstPara.difficultyMode.normal));
    }

    /// <summary>
    /// 打开难度选择
    /// </summary>
    public void ChangeType()
    {
        TypePanle.SetActive(true);
    }

    public void ChooseType(ConstPara.difficultyMode mode)
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
        // DataManager.Instance.save must already exist; LoadPlayerData sets it. Otherwise this
        // line throws before the panel is hidden.
        DataManager.Instance.save.difficulty = mode;
        TypePanle.SetActive(false);
        Canvas_Main.instance().PlayAnim("GameStart");
    }
}
