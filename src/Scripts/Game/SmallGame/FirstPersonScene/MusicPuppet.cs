/*
 * Runs a three-stage puzzle in which the player turns a puppet's body parts to match a pose shown
 * in each of three mirrors, after which a box opens. Start sets up the scene from whether this
 * small game's id is already in the player's finished list, and sets controls by platform. On
 * Windows, Update turns mouse clicks into BodyManager rotations. ContainsBody or ContainsBodyIndex
 * compares the player's pose with the current mirror's target and moves MirrorIndex from 0 through
 * 3; the last match drops the puppet, opens the box and reports completion to GameManager.
 * GameSkip and BodyRotation move straight to the final pose.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MusicPuppet : MonoBehaviour
{
    /// <summary>
    /// Supplies sgid, which is cast to int and turned into a string to look it up in
    /// finishedSmallGame, and is also passed to FinishGame and to the reward-ad request.
    /// </summary>
    public FirstPersonScene firstPersonScene;
    /// <summary>
    /// Shared stage counter: 0, 1 and 2 choose which target list the check methods compare, and 3
    /// means solved, which matches no case in either check, so further checks do nothing.
    /// </summary>
    public int MirrorIndex;//镜子索引
    public GameObject BoxOff;//闭合的盒子
    public GameObject BoxOpen;//打开的盒子
    public GameObject Shade;//镜子遮罩

    public GameObject BodyButtons;//顶部按钮父物体
    public Button SkipBut;//跳过按钮

    public GameObject[] Mirrors;//3面镜子
    /// <summary>
    /// Per-mirror targets for ContainsBody, compared position by position with PlayerValue, so the
    /// order of entries matters as well as their values.
    /// </summary>
    public List<Vector3> PuppetValue_1;//镜子1
    public List<Vector3> PuppetValue_2;//镜子2
    public List<Vector3> PuppetValue_3;//镜子3
    public List<Vector3> PlayerValue;//玩家阵型

    /// <summary>
    /// Rotation tables for BodyRotation; each entry is a Euler-angle target for one body part,
    /// picked by the matching position of a PuppetIndex list.
    /// </summary>
    public List<Vector3> head;
    public List<Vector3> left_hand_00;
    public List<Vector3> right_hand_00;
    public List<Vector3> left_leg_00;
    public List<Vector3> right_leg_00;

    /// <summary>
    /// Index targets for ContainsBodyIndex; as BodyRotation reads them, positions 0 to 4 select
    /// head, left hand, right hand, left leg and right leg.
    /// </summary>
    public List<int> PuppetIndex_1;
    public List<int> PuppetIndex_2;
    public List<int> PuppetIndex_3;
    public List<int> PlayerIndex;

    /// <summary>
    /// Set in Awake, so instance() returns null until a MusicPuppet has woken, and after that the
    /// one that woke last.
    /// </summary>
    static MusicPuppet _instance;

    public static MusicPuppet instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        SkipBut.onClick.AddListener(SkipDown);
        //小游戏完成
        if (Game.Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            // Already finished: the box is shown open, only the third mirror is visible, and
            // MirrorIndex 3 keeps both checks from doing anything.
            BoxOff.SetActive(false);
            BoxOpen.SetActive(true);
            Mirrors[0].SetActive(false);
            Mirrors[1].SetActive(false);
            Mirrors[2].SetActive(true);
            MirrorIndex = 3;
            SkipBut.gameObject.SetActive(false);
        }
        else
        {
            BoxOff.SetActive(true);
            BoxOpen.SetActive(false);
            Mirrors[0].SetActive(true);
            Mirrors[1].SetActive(false);
            Mirrors[2].SetActive(false);
            MirrorIndex = 0;
        }

        // Only mobile and Windows are handled here, so on any other platform BodyButtons and the
        // skip button keep whatever state the scene gave them.
        if (Application.platform == RuntimePlatform.Android || Application.platform ==RuntimePlatform.IPhonePlayer)
        {
            BodyButtons.SetActive(true);
            // On a finished game the mobile buttons stay visible, but the BodyButtonManager on
            // each child is turned off; every child of BodyButtons needs that component for this
            // loop to work.
            if (Game.Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
            {
                foreach (Transform child in BodyButtons.transform)
                {
                    child.GetComponent<BodyButtonManager>().enabled = false;
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor|| Application.platform ==RuntimePlatform.WindowsPlayer)
        {
            BodyButtons.SetActive(false);
            // At difficulty 0 the Windows skip button is hidden, and SkipDown acts on Windows only
            // when difficulty equals juqing.
            if ((int)Game.Util.Singleton<DataManager>.Instance.save.difficulty == 0)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        PuppetRotate();
    }

    /// <summary>
    /// 人偶身体旋转
    /// </summary>
    public void PuppetRotate()
    {
        // Mouse picking runs only on Windows and only while the game is unfinished; mobile input
        // goes through BodyButtons.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (!Game.Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.collider != null)
                        {
                            // The first click on any collider zooms the puppet to scale 50 and
                            // local Y -40 over 0.5 s. Rotation starts only once the x scale equals
                            // exactly 50, so a click while the zoom is still running starts the
                            // zoom again instead of turning a part.
                            if (this.transform.localScale.x != 50)
                            {
                                transform.DOScale(new Vector3(50, 50, 50), 0.5f);
                                transform.DOLocalMoveY(-40, 0.5f);
                            }
                            else
                            {
                                // The BodyManager may sit on the hit collider itself or on one of
                                // its parents, for body parts built from several colliders.
                                if (hit.collider.GetComponent<BodyManager>() != null)
                                {
                                    hit.collider.GetComponent<BodyManager>().BodyRotate();
                                }
                                else
                                {
                                    hit.collider.GetComponentInParent<BodyManager>().BodyRotate();
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            return;
        }   
    }

    /// <summary>
    /// 对比所有人偶
    /// </summary>
    public void ContainsBody()
    {
        // Each call checks only the current stage and moves at most one stage on, so solving all
        // three mirrors takes at least three calls.
        switch (MirrorIndex)
        {
            case 0:
                if (ContainsAll(PuppetValue_1, PlayerValue))
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "musicbox1");
                    MirrorIndex = 1;
                    // The shade is switched on after stages 0 and 1; nothing in this class
                    // switches it off.
                    Shade.SetActive(true);
                }

                break;
            case 1:
                if (ContainsAll(PuppetValue_2, PlayerValue))
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "musicbox2");
                    MirrorIndex = 2;
                    Shade.SetActive(true);
                }

                break;
            case 2:
                if (ContainsAll(PuppetValue_3, PlayerValue))
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "musicbox3");
                    MirrorIndex = 3;
                    // Scaling to 32 and moving to local Y -20 both take one second. The box swap
                    // and its sound wait for the move's onComplete, but FinishGame runs at once.
                    transform.DOScale(new Vector3(32, 32, 32), 1);
                    transform.DOLocalMoveY(-20, 1).onComplete= delegate{
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.BoxOpen.transform, "OpenChair");
                        BoxOff.SetActive(false);
                        BoxOpen.SetActive(true);
                    };
                    GameManager.instance().FinishGame(firstPersonScene.sgid, true);
                    if (Application.platform == RuntimePlatform.Android || Application.platform ==RuntimePlatform.IPhonePlayer)
                    {
                        foreach (Transform child in BodyButtons.transform)
                        {
                            child.GetComponent<BodyButtonManager>().enabled = false;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 玩家阵型与目标阵型移动方向对比
    /// </summary>
    /// <param name="puppetValue"></param>
    /// <param name="playerValue"></param>
    /// <returns></returns>
    public bool ContainsAll(List<Vector3> puppetValue, List<Vector3> playerValue)
    {
        // Only puppetValue's length is walked, so playerValue needs at least that many entries,
        // extra entries are ignored, and an empty target list always matches. Example: target
        // (0,90,0),(0,0,0) against player (0,90,0),(0,0,0),(1,1,1) returns true.
        for (int i = 0; i < puppetValue.Count; i++)
        {
            if (puppetValue[i] != playerValue[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same stage flow as ContainsBody, but it compares the integer index lists, and on the final
    /// stage it also hides the skip button.
    /// </summary>
    public void ContainsBodyIndex()
    {
        switch (MirrorIndex)
        {
            case 0:
                if (ContainsAllIndex(PuppetIndex_1, PlayerIndex))
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "musicbox1");
                    MirrorIndex = 1;
                    Shade.SetActive(true);
                }

                break;
            case 1:
                if (ContainsAllIndex(PuppetIndex_2, PlayerIndex))
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "musicbox2");
                    MirrorIndex = 2;
                    Shade.SetActive(true);
                }

                break;
            case 2:
                if (ContainsAllIndex(PuppetIndex_3, PlayerIndex))
                {
                    SkipBut.gameObject.SetActive(false);
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "musicbox3");
                    MirrorIndex = 3;
                    transform.DOScale(new Vector3(32, 32, 32), 1);
                    transform.DOLocalMoveY(-20, 1).onComplete= delegate{
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.BoxOpen.transform, "OpenChair");
                        BoxOff.SetActive(false);
                        BoxOpen.SetActive(true);
                    };
                    GameManager.instance().FinishGame(firstPersonScene.sgid, true);
                    if (Application.platform == RuntimePlatform.Android || Application.platform ==RuntimePlatform.IPhonePlayer)
                    {
                        foreach (Transform child in BodyButtons.transform)
                        {
                            child.GetComponent<BodyButtonManager>().enabled = false;
                        }
                    }
                }
                break;
        }
    }
    public bool ContainsAllIndex(List<int> puppetIndex, List<int> playerIndex)
    {
        // Same rule as ContainsAll: it walks puppetIndex's length, so playerIndex needs at least
        // that many entries, and an empty target list always matches.
        for (int i = 0; i < puppetIndex.Count; i++)
        {
            if (puppetIndex[i] != playerIndex[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 更换背景音乐镜子
    /// </summary>
    public void MusicPuppetChange()
    {
        //切换镜子
        Mirrors[MirrorIndex].SetActive(true);
        // Meant to follow a stage advance: with MirrorIndex 1 it shows Mirrors[1] and hides
        // Mirrors[0]; with 2 it shows Mirrors[2] and hides Mirrors[1].
        Mirrors[MirrorIndex - 1].SetActive(false);
    }

    /// <summary>
    /// 跳过小游戏
    /// </summary>
    public void SkipDown()
    {
       
        // On Windows the skip happens at once, but only in juqing difficulty; on mobile it goes
        // through a rewarded video.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if ((int)Game.Util.Singleton<DataManager>.Instance.save.difficulty == (int)ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform== RuntimePlatform.IPhonePlayer)
        {
            // The reward request carries the award type first and this game's sgid second.
            List<object> objs = new List<object>();
            objs.Add(ConstPara.adAwardType.gameSkip);
            objs.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(objs);
        }
    }
    public void GameSkip()
    {
        SkipBut.gameObject.SetActive(false);
        // Forcing the counter to 2 sends every skip to the final stage, whatever stage the player
        // had reached.
        MirrorIndex = 2;
        switch (MirrorIndex)
        {
            case 0:
                PlayerIndex = PuppetIndex_1;
                BodyRotation(PuppetIndex_1);
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "musicbox1");
                MirrorIndex = 1;
                Shade.SetActive(true);
                break;
            case 1:
                PlayerIndex = PuppetIndex_2;
                BodyRotation(PuppetIndex_2);
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "musicbox2");
                MirrorIndex = 2;
                Shade.SetActive(true);
                break;
            case 2:
                SkipBut.gameObject.SetActive(false);
                // The mirrors are set directly here because a skip can come from any stage, not
                // only from one reached through MusicPuppetChange.
                Mirrors[0].SetActive(false);
                Mirrors[1].SetActive(false);
                Mirrors[2].SetActive(true);
                // PlayerIndex now refers to the same list object as PuppetIndex_3, not a copy, so
                // a change made through either name is seen through both.
                PlayerIndex = PuppetIndex_3;
                BodyRotation(PuppetIndex_3);
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "musicbox3");
                MirrorIndex = 3;
                transform.DOScale(new Vector3(32, 32, 32), 1);
                transform.DOLocalMoveY(-20, 1).onComplete= delegate{
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.BoxOpen.transform, "OpenChair");
                    BoxOff.SetActive(false);
                    BoxOpen.SetActive(true);
                };
                // Same finishing sequence as the checks, except that FinishGame gets false here
                // where a solved puzzle passes true.
                GameManager.instance().FinishGame(firstPersonScene.sgid, false);
                if (Application.platform == RuntimePlatform.Android || Application.platform ==RuntimePlatform.IPhonePlayer)
                {
                    foreach (Transform child in BodyButtons.transform)
                    {
                        child.GetComponent<BodyButtonManager>().enabled = false;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 人偶身体旋转
    /// </summary>
    public void BodyRotation(List<int> PuppetIndex)
    {
        // Every BodyManager under this puppet is matched by its body value. Example: PuppetIndex
        // {2,0,1,3,0} turns the head to head[2], the left hand to left_hand_00[0], the right hand
        // to right_hand_00[1] and so on. Each tween lasts one second, each part plays turnMuOu,
        // and parts with any other body value are left as they are.
        BodyManager[] bodyManagers = this.transform.GetComponentsInChildren<BodyManager>();
        foreach (var bodyManager in bodyManagers)
        {
            switch (bodyManager.body)
            {
                case bodys.head:
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, bodyManager.transform,
                        "turnMuOu");
                    // The Vector3 end value is read as Euler angles for the Quaternion tween, so
                    // the tables hold degrees per axis.
                    DOTween.To(() => bodyManager.transform.localRotation, r => bodyManager.transform.localRotation = r, head[PuppetIndex[0]],
                        1);
                    break;
                case bodys.left_hand_00:
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, bodyManager.transform,
                        "turnMuOu");
                    DOTween.To(() => bodyManager.transform.localRotation, r => bodyManager.transform.localRotation = r,
                        left_hand_00[PuppetIndex[1]], 1);
                    break;
                case bodys.right_hand_00:
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, bodyManager.transform,
                        "turnMuOu");
                    DOTween.To(() => bodyManager.transform.localRotation, r => bodyManager.transform.localRotation = r,
                        right_hand_00[PuppetIndex[2]], 1);
                    break;
                case bodys.left_leg_00:
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, bodyManager.transform,
                        "turnMuOu");
                    DOTween.To(() => bodyManager.transform.localRotation, r => bodyManager.transform.localRotation = r, left_leg_00[PuppetIndex[3]],
                        1);
                    break;
                case bodys.right_leg_00:
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, bodyManager.transform,
                        "turnMuOu");
                    DOTween.To(() => bodyManager.transform.localRotation, r => bodyManager.transform.localRotation = r,
                        right_leg_00[PuppetIndex[4]], 1);
                    break;
            }
        }
    }
}
