/*
 * Runs the hiding-in-the-cabinet view while it is enabled. OnEnable picks a search mode (boss
 * looping its search animation) or, when the boss has entered the refuge to kill, goes straight to
 * BossKill. In search mode, Update tracks the boss's distance each frame and calls
 * CabinetAnimator, which starts rune flashing, shakes the cabinet and raises a hand on each change
 * into the search state, then resets everything once the boss is out of range. RuneFlash and the
 * isflash flag keep flashing from being restarted. BossKill ends in AnimationEnd, which records
 * the death and plays the ending.
 */
using DG.Tweening;
using Game.Util;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 衣柜管理; 
/// </summary>
public class CabinetIntoManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;
    public GameObject[] Hands;//衣柜手
    public SkeletonDataAsset[] skeletonData; //杀人动画
    public SkeletonAnimation skeletonAnimation;
    /// <summary>
    /// True only in search mode; it gates all per-frame boss tracking in Update.
    /// </summary>
    private bool isSeek;//是否被搜查
    public Transform Runes;//所有符文（needChange）
    public GameObject ReturnBut;//退出按钮
    public GameObject CabinetMaskCD;//面具进度条
    public float BossDistance = 8f;//boss的有效距离
    //boss进入搜查状态后
    public BossManager.BossState bossState;

    /// <summary>
    /// Starts at -1 so the first L press makes it 0 and fires "Left" on Hands[0].
    /// </summary>
    private int handAnima = -1;

    #region 监听
    private static CabinetIntoManager _instance;
    public static CabinetIntoManager instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }
    #endregion
    void Start()
    {
        skeletonAnimation.gameObject.SetActive(false);
        foreach (var item in Hands)
            item.SetActive(false);
    }
    void OnEnable()
    {
        if(MainManager.instance().Boss!=null&&MainManager.instance().Boss.activeSelf)
        {
            if(BossManager.instance().isBossEntyRefugeKill)
            {
                isSeek = false;
                ReturnBut.SetActive(false);
                BossKill();
            }
            else
            {
                // Stores the boss state on entry, so CabinetAnimator reacts only to a later change
                // of state.
                bossState = BossManager.instance().state;
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                isSeek = true;
                ReturnBut.SetActive(true);
                skeletonAnimation.skeletonDataAsset = skeletonData[0];
                skeletonAnimation.loop = true;
                skeletonAnimation.AnimationName = "sousuo";
            }
        }
        //心跳声
        if(transform.Find("heartbeat")==null)
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform,"heartbeat",true,1f);
        //教程
        if(TutorialsManager.instance().isTutorials&&TutorialsManager.instance().TeachContent==ConstPara.teachContent.accessCabinet)
            TutorialsManager.instance().TutorialsEnd();
        // Hiding in the cabinet always removes a worn mask.
        if(MainManager.instance().Player.GetComponent<PlayerManager>()!=null)
        {
            if (PlayerManager.Instance.isWearMask == true)
                PlayerManager.Instance.DetachMask();
            PlayerManager.Instance.isWearMask = false;
        }
    }
    /// <summary>
    /// Which hand the L key drives; it wraps back to 0 past the end of Hands.
    /// </summary>
    int index;
    /// <summary>
    /// Set by RuneFlash and cleared wherever FlashEnd runs, so Flash is sent only once per flashing
    /// period.
    /// </summary>
    bool isflash;
    /// <summary>
    /// 当入侵箱子的时，boss被搜查的时候出现搜查形态
    /// 搜查形态，播放心跳
    /// 非搜查形态。符文心跳
    /// 再回到非搜查形态
    /// </summary>
    void Update()
    {
        if (isSeek)
        {
            //boss被搜查形态
            //心跳关系
            if(BossManager.instance().distanceFormPlayer<=BossDistance)
            {
                skeletonAnimation.gameObject.SetActive(true);
                // The signed boss distance sets the x offset, five units per unit of distance: at
                // -2 the search figure sits at x = 10, mirroring which side the boss is on.
                skeletonAnimation.transform.localPosition = new Vector3(-BossManager.instance().distanceFormPlayer_NotAbs * 5f, -20f, 0);
                // Copies the boss's facing so the silhouette looks the same way.
                skeletonAnimation.skeleton.FlipX = BossManager.instance().renderer.skeleton.FlipX;
                CabinetAnimator();
            }
            if (BossManager.instance().distanceFormPlayer <= 1f)
            {
                CabinetAnimator();
            }

            if (BossManager.instance().distanceFormPlayer > BossDistance)
            {
                skeletonAnimation.gameObject.SetActive(false);
                CabinetAnimator();
            }
            // When the boss disappears, the runes, cabinet position and heartbeat are reset the
            // same way as the out-of-range branch of CabinetAnimator.
            if(!MainManager.instance().Boss.activeSelf)
            {

                    skeletonAnimation.gameObject.SetActive(false);
                    foreach (Transform item in Runes)
                        item.GetComponent<FlashRune>().FlashEnd();
                    isflash = false;
                    transform.DOLocalMoveY(0, 1);
                    if(transform.Find("heartbeatRapid")!=null)
                        AudioManager.instance().AudioTOAudio(transform, "heartbeatRapid", "heartbeat", 2f);
                    bossState = BossManager.instance().state;
            }
            // Mirrors the player's mask meter on the cabinet's own bar every frame.
            MaskCDChange(PlayerManager.Instance.MaskUseValue.fillAmount);
        }
        
        //击杀模式
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.K))
        {
            isSeek = false;
            ReturnBut.SetActive(false);
            BossKill();
        }

        if (Input.GetKeyDown(KeyCode.L))//手连续
        {
            // Each hand plays Left and then Right before index moves on. Presses go: Hands[0]
            // Left, Hands[0] Right, Hands[1] Left, and so on.
            handAnima++;
            if(handAnima>1)
            {
                index++;
                handAnima = 0;
                if (index >= Hands.Length)
                    index = 0;
            }
            GameObject hand = Hands[index];
            hand.SetActive(true);
            switch (handAnima)
            {
                case 0:
                    hand.GetComponent<Animator>().SetTrigger("Left");
                    break;
                case 1:
                    hand.GetComponent<Animator>().SetTrigger("Right");
                    break;
            }
           
        }
        if (Input.GetKeyDown(KeyCode.M))//手
        {
            CabinetAnimator();
        }
    }
    #region 操作

    /// <summary>
    /// 衣柜动画:父物体下移0.3
    /// 符文闪烁
    /// 播放动画
    /// </summary>
    public void CabinetAnimator()
    {
        // Within range, RuneFlash(2) does nothing if the runes are already flashing.
        if (BossManager.instance().distanceFormPlayer <= BossDistance)
        {
            RuneFlash(2);
            // Fires only on a change to searchRefuge. Recording the state right after keeps
            // repeated calls in the same state from triggering again.
            if(bossState!=BossManager.instance().state)
            {
                if(BossManager.instance().state==BossManager.BossState.searchRefuge)
                {
                    transform.DOLocalMoveY(-0.3f, 0.1f);
                    GameObject hand = Hands[UnityEngine.Random.Range(0, Hands.Length)];
                    hand.SetActive(true);
                    // The hand's side follows the flipped silhouette: flipped plays "Left",
                    // otherwise "Right".
                    if(skeletonAnimation.skeleton.FlipX)//x为左右
                        hand.GetComponent<Animator>().SetTrigger("Left");
                    else
                        hand.GetComponent<Animator>().SetTrigger("Right");
                    bossState = BossManager.instance().state;
                    // Swaps the calm heartbeat for the rapid one over 2 seconds, and only if the
                    // calm one is playing.
                    if (transform.Find("heartbeat") != null)
                        AudioManager.instance().AudioTOAudio(transform, "heartbeat", "heartbeatRapid", 2f);
                }
            }
        }
        else
        {
            foreach (Transform item in Runes)
                item.GetComponent<FlashRune>().FlashEnd();
            isflash = false;
            transform.DOLocalMoveY(0, 1);
            if(transform.Find("heartbeatRapid") != null)
                AudioManager.instance().AudioTOAudio(transform, "heartbeatRapid", "heartbeat", 2f);
            bossState = BossManager.instance().state;
        }
    }
    /// <summary>
    /// The speed applies only when flashing starts; while isflash is set, later calls keep the
    /// earlier speed.
    /// </summary>
    public void RuneFlash(float speed)
    {
        if (isflash)
            return;
        //符文闪烁.
        foreach (Transform item in Runes)
            item.GetComponent<FlashRune>().Flash(speed);
        isflash = true;
    }


    public void BossKill()
    {
        RuneFlash(0.5f);
        // A 1-degree tilt in z as the kill starts.
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 1));
        skeletonAnimation.transform.localPosition = new Vector3(0, 8f, 0);
        // Tweens to the position just set, so the tween only serves as a 2-second delay before the
        // kill sequence.
        skeletonAnimation.transform.DOLocalMove(new Vector3(0, 8f, 0), 2f).OnComplete(() => {
        skeletonAnimation.gameObject.SetActive(true);
        skeletonAnimation.skeletonDataAsset = skeletonData[1];
        skeletonAnimation.loop = false;
        skeletonAnimation.AnimationName = "die";
        // Initialize(true) rebuilds the skeleton so the swapped data asset and "die" animation
        // take effect; the Complete handler is added after the rebuild.
        skeletonAnimation.Initialize(true);
        skeletonAnimation.AnimationState.Complete += AnimationEnd;
        // Endless 0.08-second yoyo tweens on position and rotation make the cabinet shake until
        // the ending takes over.
        transform.DOLocalMoveY(-0.6f, 0.08f).SetLoops(-1, LoopType.Yoyo);
        transform.DOLocalRotate(new Vector3(0, 0, -1f), 0.08f).SetLoops(-1, LoopType.Yoyo);
        // Needs Hands to hold at least five entries.
        Hands[3].GetComponent<Animator>().SetTrigger("Right");
        Hands[4].GetComponent<Animator>().SetTrigger("Left");
        if (transform.Find("heartbeat") != null)
        AudioManager.instance().AudioTOAudio(transform, "heartbeat", "heartbeatRapid", 2f);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "bossKill",false);
        });
    }
    void AnimationEnd(TrackEntry trackEntry)
    {
        // Sets the save flag before the ending plays.
        DataManager.Instance.save.isKilledByCY = true;
        GameOverManager.instance().PlayOver("chiyinKillEnd");
    }
    //面具进度条
    public void MaskCDChange(float cd)
    {
        // Below 1 the bar shows the current fill. At 1 or more it fills fully, fades out over 1
        // second, then gets its alpha back and hides so the next show starts opaque.
        if(cd<1)
        {
            CabinetMaskCD.transform.Find("Value").GetComponent<Image>().fillAmount = cd;
            CabinetMaskCD.SetActive(true);
        }
        else if(cd>=1)
        {
            CabinetMaskCD.transform.Find("Value").GetComponent<Image>().fillAmount = 1;
            CabinetMaskCD.transform.Find("Value").GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1f);//时间需要等于面具破碎时间
            CabinetMaskCD.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1f).OnComplete(()=> {
                CabinetMaskCD.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                CabinetMaskCD.transform.Find("Value").GetComponent<Image>().color = new Color(1, 1, 1, 1);
                CabinetMaskCD.SetActive(false);
            });
        }
    }

    #endregion
}
