/*
 * Moves one 2D side-scrolling player in Unity and keeps the main camera on it. Each LateUpdate
 * reads touch input on Android/iPhone, or keyboard and mouse on Windows. That input becomes either
 * a horizontal velocity h, which transform.Translate applies, or a DOTween move toward a clicked
 * x; the camera then eases toward the player inside bounds that ConfineTransform sets. The walk,
 * run and mask states scale the speed, choose Animator triggers and set the pitch of the looped
 * footstep audio through AudioManager. Trigger callbacks track the current interaction point,
 * checkpoints, footstep surface and map updates. The stamina and mask bars are Image fill amounts
 * driven by isAdd, isreduce, weartime and maskCD.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Spine.Unity;
using UnityEngine.Events;

using Game.Util;

/// <summary>
/// 玩家控制脚本
/// </summary>
public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// 单例
    /// </summary>
    private static PlayerManager instance;
    /// <summary>
    /// Returns whichever PlayerManager ran Awake most recently, because each Awake overwrites the
    /// static field; it is null until one has.
    /// </summary>
    public static PlayerManager Instance
    {
        get
        {
            return instance;
        }
    }
    #region 玩家属性

    /// <summary>
    /// 玩家移动速度
    /// </summary>
    public float PlayerSpeed = 1f;

    /// <summary>
    /// 玩家体力值
    /// </summary>
    public int MP = 100;

    /// <summary>
    /// 玩家是否可被控制
    /// </summary>
    [HideInInspector]
    public bool isPlayerCanBeControler = true;
    #endregion

    #region 私有字段
    /// <summary>
    /// 玩家水平轴方向
    /// </summary>
    private float h;

    /// <summary>
    /// 玩家在世界坐标中的鼠标位置
    /// </summary>
    private Vector3 mousePosInWorld;

    /// <summary>
    /// 角色动画控件
    /// </summary>
    public Animator m_Animator;
    #endregion

    #region 公开字段
    /// <summary>
    /// Spine动画实例
    /// </summary>
    public SkeletonMecanim spineCtr;

    /// <summary>
    /// 玩家HUD的transform组件
    /// </summary>
    public Transform m_HUD;

    /// <summary>
    /// 体力条
    /// </summary>
    public GameObject PhysicalPower;

    /// <summary>
    /// 当前所在的交互模型
    /// </summary>
    [HideInInspector]
    public InteractPoint curInteractModle;

    /// <summary>
    /// 玩家可行走的距离范围
    /// </summary>
    private float confine;

    /// <summary>
    /// 人物移动动画
    /// </summary>
    private Tweener playerMoveAnim;
    /// <summary>
    /// 人物移动锚点
    /// </summary>
    private Tweener dgAnim;

    /// <summary>
    /// 当前场景中是否有可交互点
    /// </summary>
    [HideInInspector]
    public bool isPlayerInInteractPoint = false;

    /// <summary>
    /// 当前的玩家状态
    /// </summary>
    public ConstPara.PlayerStatus playerStatus = ConstPara.PlayerStatus.walk;

    /// <summary>
    /// 体力值是否恢复
    /// </summary>
    private bool isAdd;

    /// <summary>
    /// 体力值是否消耗
    /// </summary>
    private bool isreduce;

    /// <summary>
    /// 体力条的值显示
    /// </summary>
    private Image PhysicalPowerValue;

    /// <summary>
    /// 面具是否佩戴
    /// </summary>
    public bool isWearMask = false;

    /// <summary>
    /// 面具的赋值
    /// </summary>
    public GameObject Mask;

    /// <summary>
    /// 面具图片组
    /// </summary>
    public Sprite[] MaskSprite;

    /// <summary>
    /// 额头寒气值最大限制
    /// </summary>
    public float eofTime;

    /// <summary>
    /// 额头寒气的值显示
    /// </summary>
    [HideInInspector]
    public Image MaskUseValue;

    /// <summary>
    /// 面具佩戴时间
    /// </summary>
    public float weartime = 0f;

    /// <summary>
    /// 面具的冷却时间
    /// </summary>
    public float maskCD = 0f;

    /// <summary>
    /// 场景左边界/摄像机左移范围
    /// </summary>
    [HideInInspector]
    public Transform LeftConfine;

    /// <summary>
    /// 场景右边界/摄像机右移范围
    /// </summary>
    [HideInInspector]
    public Transform RightConfine;

    /// <summary>
    /// 最小移动位置
    /// </summary>
    [HideInInspector]
    public Vector2 minPosition;

    /// <summary>
    /// 最大移动位置
    /// </summary>
    [HideInInspector]
    public Vector2 maxPosition;

    /// <summary>
    /// Set when the first touch began over UI. While it is set, DownPosition ignores that touch's
    /// drag until the touch ends or is cancelled, or until no touches remain.
    /// </summary>
    private bool isMoveStartTouchUI;

    /// <summary>
    /// Mobile run toggle flipped by StatusChange: true means run, false means walk. OnDisable
    /// resets it on mobile so the button icon and the state match again when the object is
    /// re-enabled.
    /// </summary>
    private bool isChange;

    /// <summary>
    /// Name of the looped footstep audio child under this transform: "roleWalk_" plus the surface
    /// that OnTriggerStay2D reports. Throughout the class, transform.Find(audioname) is how the
    /// code tells whether that loop is currently playing.
    /// </summary>
    private string audioname = "";
    #endregion

    #region 系数设置
    /// <summary>
    /// 奔跑时的速度系数
    /// </summary>
    public float runIndex = 1.5f;
    /// <summary>
    /// Surface multiplier for footstep pitch, set in OnTriggerStay2D. It is combined with runIndex
    /// or maskIndex, so running on a surface gives a pitch of runIndex * RoleWalkIndex, e.g. 1.5 *
    /// 1 = 1.5.
    /// </summary>
    private float RoleWalkIndex = 1;
    /// <summary>
    /// 佩戴面具时的速度系数
    /// </summary>
    public float maskIndex = 0.8f;

    /// <summary>
    /// 最大佩戴时长
    /// </summary>
    public float Weartime = 15f;

    /// <summary>
    /// 最大冷却时长
    /// </summary>
    public float MaskCD = 30f;

    /// <summary>
    /// 面具消耗/时间
    /// </summary>
    public float Rate = 1f;

    /// <summary>
    /// 摄像机跟进速度
    /// </summary>
    public float CameraFollowSpeed = 0.1f;
    //摄像机偏移值
    private float camAddtive = 1;
    #endregion

    /// <summary>
    /// Runs before OnEnable and Start on this object, so the two fill Images are cached before
    /// OnEnable reads their fillAmount.
    /// </summary>
    private void Awake()
    {
        instance = this;
        // PhysicalPower needs a child named "Value" with an Image. Without it this throws, and
        // every later stamina method fails with it.
        PhysicalPowerValue = PhysicalPower.transform.Find("Value").GetComponent<Image>();
        // Mask needs a child named "UseValue" with an Image. The mask timer methods drive its
        // fillAmount, and OnEnable reads it.
        MaskUseValue = Mask.transform.Find("UseValue").GetComponent<Image>();
    }
    void Start()
    {
        weartime = 0;
        maskCD = 0;
        // With true, only the control flag is set; the branch that zeroes h and plays the stand
        // animation runs only for false.
        playerStopCtl(true);
        // Re-applies the skin stored in the save data; exchangeSkin writes the same name back.
        exchangeSkin(DataManager.Instance.save.playerSkin);
        updateSkillState();
        // Listeners are added once per component lifetime, in Start, so the three Canvas_Main
        // buttons call into this instance: interact, toggle run, toggle mask.
        Canvas_Main.instance().PlayerInteractive.onClick.AddListener(ButInteractive);
        Canvas_Main.instance().PlayerStatus.onClick.AddListener(StatusChange);
        Canvas_Main.instance().MaskBut.onClick.AddListener(MaskChange);
    }

    /// <summary>
    /// Applies upgrades for the tool ids "142" and "143" when they are in gainedTools. Each one
    /// assigns absolute values, so calling this again does not stack the upgrades.
    /// </summary>
    public void updateSkillState()
    {
        if(Singleton<DataManager>.Instance.player.gainedTools.Contains("142"))
        {
            runIndex = 1.8f;
            // These are static ConstPara fields, so the change affects every reader. fillAmount
            // runs from 0 to 1 per second of deltaTime, so 0.25 refills an empty bar in 4 s, and
            // the derived drain rate of 0.125 empties a full bar in 8 s of running.
            ConstPara.addBasicMP = 0.25f;
            ConstPara.reduceBasicMP = ConstPara.addBasicMP / 2;
        }
        if(Singleton<DataManager>.Instance.player.gainedTools.Contains("143"))
        {
            // With these values, a full 25 s wear gives an 18 s cooldown through the proportional
            // formula in DetachMask.
            MaskCD = 18;
            Weartime = 25;

        }
    }

    /// <summary>
    /// Hides bars that are already full by setting their alpha to 0, so they stay invisible until
    /// running or the mask fades them back in.
    /// </summary>
    private void OnEnable()
    {
        if (MaskUseValue.fillAmount >= 1)
        {
            MaskUseValue.color = new Color(1, 1, 1, 0);
            Mask.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }
        if (PhysicalPowerValue.fillAmount >= 1)
        {
            // The value image keeps pure green, the same colour as the ≥0.7 band in
            // PhysicalPowerAdd, so only its alpha changes when it fades back in.
            PhysicalPowerValue.color = new Color(0, 1, 0, 0);
            PhysicalPower.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        }
    }

    /// <summary>
    /// Re-enabling the object always starts in walk. On mobile the run toggle and its button sprite
    /// (index 0) are reset too, so the icon matches.
    /// </summary>
    void OnDisable() {
        playerStatus = ConstPara.PlayerStatus.walk;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            isChange = false;
            Canvas_Main.instance().PlayerStatus.GetComponent<Image>().sprite = Canvas_Main.instance().StatusSprites[0];
        }
    }


    /// <summary>
    /// Order matters here. Input first sets h or starts a tween, FW then eases the camera toward
    /// the position from before this frame's step, and Translate moves last. Example: running with
    /// PlayerSpeed 1 and runIndex 1.5 gives h = 1.5, so Translate covers 1.5 units per second,
    /// 0.025 per frame at 60 fps, along the object's local right axis.
    /// </summary>
    void LateUpdate()
    {
        ControllerCheack();
        FW();
        transform.Translate(Vector3.right * h * PlayerSpeed * Time.deltaTime);
    }

    private void Update()
    {
    }



    /// <summary>
    /// 更换皮肤
    /// </summary>
    /// <param name="skinName"></param>
    public void exchangeSkin(string skinName)
    {
        // Setting initialSkinName and then Initialize(true) rebuilds the Spine skeleton with that
        // skin; assigning the name alone would not change what is shown.
        spineCtr.initialSkinName = skinName;
        spineCtr.Initialize(true);
        // Persists the choice into the in-memory save so Start re-applies it next time.
        DataManager.Instance.save.playerSkin = skinName;
    }

    /// <summary>
    /// 输入检测
    /// </summary>
    private void ControllerCheack()
    {
        // Each gate below returns without touching h. A velocity set earlier keeps being applied
        // by LateUpdate's Translate; playerStopCtl(false) is what zeroes it.
        if (!isPlayerCanBeControler)
            return;
        // playerMoveAnim is non-null only while a scripted PlayerAnimatorMove runs, so player
        // input cannot interrupt that move.
        if (playerMoveAnim != null)
            return;
        if (StageManager.instance().stage != null)
            return;
        if (DialogueManager.instance().isChatShow)
            return;
        if (MoneyShopManager.instance().isRate)
            return;
        if (YYSMapManager.instance().isOpenContent)
            return;

        // Only Android/iPhone and the Windows editor or player read input. On any other platform
        // the gates pass but nothing sets h or starts a move.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            DownPosition();
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // KeyboardMove runs first. While A or D is held it sets mousePosInWorld.x to the
            // player's x, which cancels any click target that the Shift handlers below would
            // retarget to.
            KeyboardMove();
            // The click-to-move path runs only while no A or D key is held, so the keyboard wins.
            // It repeats every frame the button is down, and each PlayerMove call kills the
            // previous tween and restarts toward the latest pointer.
            if (Input.GetMouseButton(0) && !Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.D))
            {
                // Using the player's screen-space depth as the pointer's z makes
                // ScreenToWorldPoint land on the player's plane, which a perspective camera needs
                // for a correct world x.
                Vector3 playerTran = Camera.main.WorldToScreenPoint(transform.position);
                Vector3 pos = Input.mousePosition;
                pos.z = playerTran.z;
                mousePosInWorld = Camera.main.ScreenToWorldPoint(pos);
                // The target stays 1.5 units inside the bounds. With LeftConfine at 0 and
                // RightConfine at 20, the reachable x is 1.5 to 18.5. ConfineTransform must have
                // set both bounds, or this dereferences null.
                mousePosInWorld.x = Mathf.Clamp(mousePosInWorld.x, LeftConfine.position.x + 1.5f, RightConfine.position.x - 1.5f);
                // The pointer is tested against UI only after mousePosInWorld has been updated. A
                // click on UI does not move the player, but the stored target still changes, and
                // the Shift handlers read it.
                if (MainManager.instance().UITest(Input.mousePosition, Input.mousePosition))
                {
                    return;
                }
                // FlipX becomes true when the target lies to the right, false when it lies to the
                // left, and stays unchanged when the x values are equal.
                if (transform.position.x < mousePosInWorld.x)
                {
                    m_Animator.GetComponent<SkeletonMecanim>().skeleton.FlipX = true;
                }
                else if(transform.position.x > mousePosInWorld.x)
                {
                    m_Animator.GetComponent<SkeletonMecanim>().skeleton.FlipX = false;
                }
                // Each case turns distance into a tween duration using that state's speed. A
                // target 3 units away with PlayerSpeed 1 takes 3 s walking, 2 s running (×1.5) and
                // 3.75 s masked (×0.8). Moves under 0.2 s are skipped; for example a 0.15 unit
                // walk gives 0.15 s.
                switch (playerStatus)
                {
                    case ConstPara.PlayerStatus.walk:
                        float WalkThreshold = Mathf.Abs(mousePosInWorld.x - transform.position.x) / PlayerSpeed;
                        if (WalkThreshold >= 0.2f)
                        {
                            PlayerMove(WalkThreshold);
                        }
                        break;
                    case ConstPara.PlayerStatus.run:
                        float RunThreshold = Mathf.Abs(mousePosInWorld.x - transform.position.x) / (PlayerSpeed * runIndex);
                        if (RunThreshold >= 0.2f)
                        {
                            PlayerMove(RunThreshold);
                        }
                        break;
                    case ConstPara.PlayerStatus.mask:
                        float MaskThreshold = Mathf.Abs(mousePosInWorld.x - transform.position.x) / (PlayerSpeed * maskIndex);
                        if (MaskThreshold >= 0.2f)
                        {
                            PlayerMove(MaskThreshold);
                        }
                        break;
                }
            }
            // Running on Windows is gated on finishedInteractPoint holding key "6" with entry "2".
            // Pressing Shift while unmasked switches to run and, when a click target exists,
            // restarts the tween at run speed. An x of exactly 0 is treated as having no target.
            if (Input.GetKeyDown(KeyCode.LeftShift) && Singleton<DataManager>.Instance.player.finishedInteractPoint.ContainsKey("6") && Singleton<DataManager>.Instance.player.finishedInteractPoint["6"].Contains("2"))
            {
                if (isWearMask == false)
                {
                    playerStatus = ConstPara.PlayerStatus.run;
                    if (mousePosInWorld.x != transform.position.x && mousePosInWorld.x != 0)
                    {
                        float RunThreshold = Mathf.Abs(mousePosInWorld.x - transform.position.x) / (PlayerSpeed * runIndex);
                        if (RunThreshold >= 0.2f)
                        {
                            PlayerMove(RunThreshold);
                        }
                        // Fades the stamina frame in over 1 s so the bar is visible while running.
                        PhysicalPower.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 1f);
                    }
                }
                // Ends the run tutorial step on any Shift press that passes the gate, even when
                // the mask blocks the switch to run.
                if (TutorialsManager.instance().isTutorials)
                {
                    if (TutorialsManager.instance().TeachContent == ConstPara.teachContent.run)
                    {
                        Canvas_Main.instance().Tutorials.SetActive(false);
                        Canvas_Main.instance().Tutorials.GetComponent<HorizontalLayoutGroup>().enabled = false;
                        TutorialsManager.instance().TutorialsEnd();
                    }
                }
            }
            // Releasing Shift returns to walk, schedules the stamina bar fade-out 1 s later, and
            // retargets any pending click move at walk speed.
            if (Input.GetKeyUp(KeyCode.LeftShift) && Singleton<DataManager>.Instance.player.finishedInteractPoint.ContainsKey("6") && Singleton<DataManager>.Instance.player.finishedInteractPoint["6"].Contains("2"))
            {
                if (isWearMask == false)
                {
                    playerStatus = ConstPara.PlayerStatus.walk;
                    StartCoroutine(PhysicalPowerActive());
                    if (mousePosInWorld.x != transform.position.x && mousePosInWorld.x != 0)
                    {
                        float WalkThreshold = Mathf.Abs(mousePosInWorld.x - transform.position.x) / PlayerSpeed;
                        if (WalkThreshold >= 0.2f)
                        {
                            PlayerMove(WalkThreshold);
                        }
                    }
                }
            }

            // Z starts the current interaction. Unlike ButInteractive, it does not lock player
            // control afterwards.
            if (Input.GetKeyDown(KeyCode.Z))
            {
                if (curInteractModle != null)
                {
                    curInteractModle.StartInteract();
                }
            }
            // X toggles the mask only once tool id "25" is in gainedTools; MaskChange applies its
            // own further checks.
            if (Input.GetKeyDown(KeyCode.X))
            {
                if (Singleton<DataManager>.Instance.player.gainedTools.Contains("25"))
                {
                    MaskChange();
                }
                else
                {
                    Debug.Log("未获得此道具！");
                }
            }
        }
    }

    /// <summary>
    /// Has the List&lt;object&gt; parameter that PlayerAnimatorMove passes to its completion
    /// callback, and only logs.
    /// </summary>
    public void TestEvent(List<object> p)
    {
        Debug.Log("移动结束");
    }

    #region 移动控制
    /// <summary>
    /// 触发器
    /// </summary>
    /// <param name="collider"></param>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Dispatches on the collider's tag. Tags not listed here are ignored.
        switch (collider.gameObject.tag)
        {
            case "CheckPoint":
                // A CheckPoint-tagged collider without a CheckPoint component is skipped silently.
                CheckPoint checkPoint = collider.GetComponent<CheckPoint>();
                if (checkPoint != null)
                {
                    checkPoint.Save();
                }
                break;
            case "InteractPoint":
                // The flag is set before the component check, so it is true even when the log
                // branch below runs.
                isPlayerInInteractPoint = true;
                InteractPoint interactPoint = collider.GetComponent<InteractPoint>();
                if (interactPoint != null)
                {
                    curInteractModle = interactPoint;
                    // Passive points start as soon as the player enters them. Other points show a
                    // HUD icon chosen by iconType, and any other iconType value shows no icon.
                    if(interactPoint.modle.type == InteractiveModle.interactiveType.passive)
                    {
                        interactPoint.StartInteract();
                    }
                    else
                    {
                        switch (interactPoint.iconType)
                        {
                            case InteractPoint.interactivePointIconType.normal:
                                Canvas_Main.instance().CmdPlayerHUD_image(true, "UI_button_1");
                                break;
                            case InteractPoint.interactivePointIconType.check:
                                Canvas_Main.instance().CmdPlayerHUD_image(true, "UI_button_44");
                                break;
                            case InteractPoint.interactivePointIconType.walk:
                                Canvas_Main.instance().CmdPlayerHUD_image(true, "UI_button_43");
                                break;
                        }
                        // On mobile, entering an active point starts the horizontal-interact
                        // tutorial; TutorialsManager decides what happens if it has already run.
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            TutorialsManager.instance().TutorialsStart(ConstPara.teachContent.horInterract);
                        }
                    }
                }
                else
                {
                    Debug.Log("交互点没有赋值");
                }
                break;
            // The map-update tags only act when MapUpdateChacpter1 has an instance. _L passes true
            // and _R passes false, along with the trigger's transform.
            case "RoleWalk":
                if(MapUpdateChacpter1.instance() != null)
                {
                    MapUpdateChacpter1.instance().UpdateMapBkIndex(collider.transform);
                }
                break;
            case "MapUpdate_L":
                if (MapUpdateChacpter1.instance() != null)
                {
                    MapUpdateChacpter1.instance().UpdateMap(true , collider.transform);
                }
                break;
            case "MapUpdate_R":
                if (MapUpdateChacpter1.instance() != null)
                {
                    MapUpdateChacpter1.instance().UpdateMap(false, collider.transform);
                }
                break;

        }
    }

    /// <summary>
    /// With true, only the control flag is set; h, any click tween and the audio continue. With
    /// false, h is zeroed, the stand or mask-stand animation plays, the click tween is killed and
    /// the footstep loop is recycled before control is locked. playerMoveAnim is not touched.
    /// </summary>
    public void playerStopCtl(bool canBe = true)
    {
        if (!canBe)
        {
            h = 0f;
            if (isWearMask)
            {
                setPlayerAnim("role0_maskstand");
            }
            else
            {
                setPlayerAnim("role0_stand");
            }
            if (dgAnim != null)
            {
                // Kill(false) does not complete the tween, so its OnComplete (stand animation,
                // audio recycle) never runs; this method does that cleanup itself.
                dgAnim.Kill(false);
                dgAnim = null;
            }
            if (transform.Find(audioname) != null && audioname != "")
            {
                AudioManager.instance().RecycleObj(transform, audioname);
            }
        }
        isPlayerCanBeControler = canBe;
    }

    /// <summary>
    /// Sets the flag after the current frame has rendered, so it applies from the next frame's
    /// LateUpdate, not from the frame that started the coroutine.
    /// </summary>
    IEnumerator waitResetPlayerCtl(bool canBe)
    {
        yield return new WaitForEndOfFrame();
        isPlayerCanBeControler = canBe;
    }

    /// <summary>
    /// Runs on each physics step while the player overlaps a trigger, so the surface, pitch and map
    /// index follow the player continuously.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "RoleWalk":
                // RoleWalk-tagged colliders must carry a PlayerRoleWalk component. Both
                // GetComponent calls here assume it and are not null-checked.
                switch (collider.GetComponent<PlayerRoleWalk>().roleWalk)
                {
                    case ConstPara.RoleWalk.grass:
                        RoleWalkIndex = 1f;
                        break;
                    case ConstPara.RoleWalk.nor:
                        RoleWalkIndex = 1f;
                        break;
                    case ConstPara.RoleWalk.room:
                        RoleWalkIndex = 1f;
                        break;
                    case ConstPara.RoleWalk.Snow:
                        RoleWalkIndex = 1f;
                        break;
                }
                // Built from the enum name, so ConstPara.RoleWalk.Snow gives "roleWalk_Snow".
                string newAudioname = "roleWalk_" + collider.GetComponent<PlayerRoleWalk>().roleWalk.ToString();
                
                // On a surface change, the loop is swapped only if the old loop is currently
                // playing. Standing still while crossing onto a new surface starts no sound, and
                // the new name is stored for the next walk start.
                if (audioname != newAudioname)
                {
                    if (audioname != "" && transform.Find(audioname) != null)
                    {
                        AudioManager.instance().RecycleObj(transform, audioname);
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, newAudioname, true , RoleWalkIndex); 
                    }
                }
                audioname = newAudioname;
                if (MapUpdateChacpter1.instance() != null)
                {
                    MapUpdateChacpter1.instance().UpdateMapBkIndex(collider.transform);
                }
                break;
            case "MapUpdate_L":
                if (MapUpdateChacpter1.instance() != null)
                {
                    MapUpdateChacpter1.instance().UpdateMap(true, collider.transform);
                }
                break;
            case "MapUpdate_R":
                if (MapUpdateChacpter1.instance() != null)
                {
                    MapUpdateChacpter1.instance().UpdateMap(false, collider.transform);
                }
                break;

        }
    }

    /// <summary>
    /// Leaving an interaction point hides the HUD icon and clears curInteractModle, so Z and the
    /// interact button then do nothing.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "InteractPoint":
                isPlayerInInteractPoint = false;
                Canvas_Main.instance().CmdPlayerHUD_image(false, "");
                curInteractModle = null;
                // This GetComponent is not null-checked, unlike in OnTriggerEnter2D. Leaving the
                // point with iid "10" grants note "0" once, only while its page name is missing
                // from gainedNotePages, and starts the notebook tutorial.
                if (collider.gameObject.GetComponent<InteractPoint>().iid == "10")
                {
                    string noteName = MainManager.instance().getNoteName("0", true);
                    if (!Singleton<DataManager>.Instance.player.gainedNotePages.Contains(noteName))
                    {
                        MainManager.instance().GainNote("0", true);
                        TutorialsManager.instance().TutorialsStart(ConstPara.teachContent.notebook);
                    }
                }
                break;
            case "RoleWalk":
                if (MapUpdateChacpter1.instance() != null)
                {
                    MapUpdateChacpter1.instance().UpdateMapBkIndex(collider.transform);
                }
                break;
            case "MapUpdate_L":
                if (MapUpdateChacpter1.instance() != null)
                {
                    MapUpdateChacpter1.instance().UpdateMap(true, collider.transform);
                }
                break;
            case "MapUpdate_R":
                if (MapUpdateChacpter1.instance() != null)
                {
                    MapUpdateChacpter1.instance().UpdateMap(false, collider.transform);
                }
                break;

        }
    }

    /// <summary>
    /// 设置玩家可移动的范围（在转场界面镜头摄像范围需要同步修改）
    /// </summary>
    /// <param name="scene"></param>
    public void ConfineTransform(GameObject scene)
    {
        // Expects a child named "Board" with at least two children, each carrying a BoxCollider2D.
        // The first two are sorted by x, so their order in the hierarchy does not matter.
        Transform confines = scene.transform.Find("Board");
        if (confines != null && confines.childCount >= 2)
        {
            if (confines.GetChild(0).position.x > confines.GetChild(1).position.x)
            {
                LeftConfine = confines.GetChild(1);
                RightConfine = confines.GetChild(0);

            }
            else
            {
                LeftConfine = confines.GetChild(0);
                RightConfine = confines.GetChild(1);
            }
            // Pushes each bound outward by its collider's local size.x. A left bound at x 0 with
            // size 2 gives an outer edge of -2.
            float offset = LeftConfine.position.x - LeftConfine.GetComponent<BoxCollider2D>().size.x;
            float offset2 = RightConfine.position.x + RightConfine.GetComponent<BoxCollider2D>().size.x;

            // The screen size is compared with a 2560×1440 reference, and the larger ratio is
            // used. At 1920×1080 both ratios are 0.75; at 1920×1440 the height ratio 1 wins. This
            // local h is the height ratio and hides the field h only inside this method.
            float w = Camera.main.scaledPixelWidth / 2560f;
            float h = Camera.main.scaledPixelHeight / 1440f;
            //摄像机偏移值取大值
            if(w > h)
            {
                camAddtive = w;
            }
            else
            {
                camAddtive = h;
            }
            // The camera's x range is the outer edges pulled in by scaledPixelWidth / (200 *
            // camAddtive). At 1920×1080 that is 1920 / 150 = 12.8, so an outer left edge of -2
            // gives a minimum camera x of 10.8. Only x is meaningful; y is 0.
            minPosition = new Vector2(offset + (Camera.main.scaledPixelWidth / (200 * camAddtive)), 0);
            maxPosition = new Vector2(offset2 - (Camera.main.scaledPixelWidth / (200 * camAddtive)), 0);
        }
        else
        {
            Debug.Log("未能捕获到边界数据");
        }
    }

    /// <summary>
    /// 摄像机跟随
    /// </summary>
    public void FW()
    {
        // Does nothing until ConfineTransform has set both bounds.
        if (LeftConfine == null || RightConfine == null)
        {
            return;
        }

        if (Camera.main.transform.position != transform.position)
        {
            // minDist is twice the half-width term from ConfineTransform, 25.6 at 16:9. If the
            // bounds are closer together than that, the camera eases to the scene midpoint instead
            // of following.
            float minDist = 2 * Camera.main.scaledPixelWidth / (200 * camAddtive);//场景的边界距屏幕宽度大于主角，则镜头跟随。
            if (Mathf.Abs(LeftConfine.position.x - RightConfine.position.x) < minDist)
            {
                Vector3 newPos = new Vector3(calSceneMidPosX(), Camera.main.transform.position.y, Camera.main.transform.position.z);
                // Lerp with CameraFollowSpeed 0.1 closes 10% of the remaining gap each frame. A 5
                // unit gap shrinks to 4.5 after one frame, so the follow speed depends on the
                // frame rate.
                Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, newPos, CameraFollowSpeed);
            }
            else
            {
                Vector3 pos = new Vector3(transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z);
                // The camera tracks the player's x, clamped to the range computed in
                // ConfineTransform, and keeps its own y and z.
                pos.x = Mathf.Clamp(pos.x, minPosition.x, maxPosition.x);
                Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, pos, CameraFollowSpeed);
            }
        }
    }
    #endregion

    #region 玩家状态控制s
    /// <summary>
    /// 计算场景中点（取中心点）
    /// </summary>
    /// <returns>X轴</returns>
    public float calSceneMidPosX()
    {
        // Averages the two bounds; left -4 and right 10 give 3. Returns 0 when either bound is
        // unset.
        if (LeftConfine != null && RightConfine != null)
        {
            return (RightConfine.position.x + LeftConfine.position.x) / 2;
        }

        return 0;
    }

    /// <summary>
    /// 玩家移动
    /// </summary>
    /// <param name="time"></param>
    public void PlayerMove(float time)
    {
        // The parameter is the tween duration in seconds, not a speed. Any earlier click tween is
        // killed without completing, so its stand-and-recycle OnComplete is skipped.
        if (dgAnim != null)
        {
            dgAnim.Kill(false);
            dgAnim = null;
        }
        if (TutorialsManager.instance().isTutorials)
        {
            if (TutorialsManager.instance().TeachContent == ConstPara.teachContent.firstPersonMove)
            {
                TutorialsManager.instance().TutorialsEnd();
            }
            if (TutorialsManager.instance().TeachContent == ConstPara.teachContent.useItem)
            {
                TutorialsManager.instance().isPlayerMove = true;
            }
        }
        // Tweens only x, at constant speed. OnComplete runs only when the target is reached,
        // because every retarget kills the old tween with Kill(false). It then stands, stops the
        // footstep loop and clears the tutorial move flag.
        dgAnim = transform.DOMoveX(mousePosInWorld.x, time).SetEase(Ease.Linear).OnComplete(() => {
            if (isWearMask)
            {
                setPlayerAnim("role0_maskstand");
            }
            else
            {
                setPlayerAnim("role0_stand");
            }
            if (transform.Find(audioname) != null)
            {
                AudioManager.instance().RecycleObj(transform, audioname);
            }
            if (TutorialsManager.instance().isTutorials)
            {
                if (TutorialsManager.instance().TeachContent == ConstPara.teachContent.useItem)
                {
                    TutorialsManager.instance().isPlayerMove = false;
                }
            }
        });
        // Chooses the animation and footstep pitch for the current state. The loop starts if it is
        // missing; otherwise only its pitch changes, e.g. to runIndex * RoleWalkIndex = 1.5 when
        // running.
        switch (playerStatus)
        {
            case ConstPara.PlayerStatus.walk:
                setPlayerAnim("role0_walk");
                if (transform.Find(audioname) == null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true , RoleWalkIndex);
                }
                else
                {
                    AudioManager.instance().PitchChange(transform.Find(audioname), RoleWalkIndex);
                }
                break;
            case ConstPara.PlayerStatus.run:
                setPlayerAnim("role0_run");
                if (transform.Find(audioname) == null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true , runIndex * RoleWalkIndex);
                }
                else
                {
                    AudioManager.instance().PitchChange(transform.Find(audioname), runIndex * RoleWalkIndex);
                }
                break;
            case ConstPara.PlayerStatus.mask:
                setPlayerAnim("role0_maskwalk");
                if (transform.Find(audioname) == null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true, maskIndex * RoleWalkIndex);
                }
                else
                {
                    AudioManager.instance().PitchChange(transform.Find(audioname), maskIndex * RoleWalkIndex);
                }
                break;
        }
    }
    
    /// <summary>
    /// 设置玩家动画
    /// </summary>
    private void setPlayerAnim(string animName)
    {
        // Skips the change when layer 0's current state already has this name. Callers can then
        // request the same animation every frame without re-firing its trigger.
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName(animName))
        {
            return;
        }
        else
        {
            switch (animName)
            {
                case "role0_walk":
                    m_Animator.SetTrigger("Walk");
                    // Walk and run also set the stamina flags: walk turns refill on, run turns
                    // drain on. PhysicalPowerAdd and PhysicalPowerReduce act on these flags.
                    PhysicalPowerChange(playerStatus);
                    break;
                case "role0_stand":
                    m_Animator.SetTrigger("Stand");
                    // Standing turns refill on and schedules the bar fade-out. The coroutine
                    // starts only while the GameObject is active, because Unity refuses to start
                    // coroutines on inactive objects.
                    if (gameObject.activeSelf)
                    {
                        isAdd = true;
                        isreduce = false;
                        StartCoroutine(PhysicalPowerActive());
                    }
                    break;
                case "role0_run":
                    m_Animator.SetTrigger("Run");
                    PhysicalPowerChange(playerStatus);
                    break;
                // Putting the mask on also turns stamina refill on; the remaining mask animations
                // only fire their triggers.
                case "role0_change":
                    m_Animator.SetTrigger("Wear");
                    if (gameObject.activeSelf)
                    {
                        isAdd = true;
                        isreduce = false;
                        StartCoroutine(PhysicalPowerActive());
                    }
                    break;
                case "role0_changeOff":
                    m_Animator.SetTrigger("WearOff");
                    break;
                case "role0_maskwalk":
                    m_Animator.SetTrigger("MaskWalk");
                    break;
                case "role0_maskstand":
                    m_Animator.SetTrigger("MaskStand");
                    break;
                default:
                    break;
            }
        }
    }

    public void DownPosition()
    {
        // Reads only the first touch. When no touch is present, the UI flag is cleared so the next
        // touch starts fresh.
        if (Input.touchCount >= 1)
        {
            if(Input.touches[0].phase == TouchPhase.Began)
            {
                // A touch that begins over UI is marked so that its later drag cannot move the
                // player, even once the finger leaves the UI.
                if (MainManager.instance().UITest(Input.touches[0].position, Input.touches[0].position)|| MainManager.instance().UITest(Input.touches[0].position))
                {
                    isMoveStartTouchUI = true;
                    return;
                }
            }
            if (Input.touches[0].phase == TouchPhase.Moved)
            {
                if (MainManager.instance().UITest(Input.touches[0].position, Input.touches[0].position) || MainManager.instance().UITest(Input.touches[0].position)|| isMoveStartTouchUI)
                    return;
                // Stores the per-frame drag delta in screen pixels in mousePosInWorld, reusing it
                // as a direction. A drag within ±TouchSpeed leaves h unchanged, so a finger that
                // stops moving keeps the player walking until it lifts.
                mousePosInWorld = Input.touches[0].deltaPosition;
                if (mousePosInWorld.x > ConstPara.instance().TouchSpeed)
                {
                    m_Animator.GetComponent<SkeletonMecanim>().skeleton.FlipX = true;
                    switch (playerStatus)
                    {
                        case ConstPara.PlayerStatus.walk:
                            // The sign of h follows the drag direction and its size follows the
                            // state: 1 walking, runIndex running, maskIndex masked.
                            h = 1f;
                            setPlayerAnim("role0_walk");
                            if (transform.Find(audioname) == null)
                            {
                                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true ,RoleWalkIndex);
                            }
                            else
                            {
                                AudioManager.instance().PitchChange(transform.Find(audioname), RoleWalkIndex);
                            }
                            break;
                        case ConstPara.PlayerStatus.run:
                            h = 1f * runIndex;
                            setPlayerAnim("role0_run");
                            if (transform.Find(audioname) == null)
                            {
                                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true, runIndex * RoleWalkIndex);
                            }
                            else
                            {
                                AudioManager.instance().PitchChange(transform.Find(audioname), runIndex * RoleWalkIndex);
                            }
                            break;
                        case ConstPara.PlayerStatus.mask:
                            h = 1f * maskIndex;
                            setPlayerAnim("role0_maskwalk");
                            if (transform.Find(audioname) == null)
                            {
                                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true, maskIndex * RoleWalkIndex);
                            }
                            else
                            {
                                AudioManager.instance().PitchChange(transform.Find(audioname), maskIndex * RoleWalkIndex);
                            }
                            break;
                    }
                }
                else if (mousePosInWorld.x < -ConstPara.instance().TouchSpeed)
                {
                    m_Animator.GetComponent<SkeletonMecanim>().skeleton.FlipX = false;
                    switch (playerStatus)
                    {
                        case ConstPara.PlayerStatus.walk:
                            h = -1f;
                            setPlayerAnim("role0_walk");
                            if (transform.Find(audioname) == null)
                            {
                                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true, RoleWalkIndex);
                            }
                            else
                            {
                                AudioManager.instance().PitchChange(transform.Find(audioname), RoleWalkIndex);
                            }
                            break;
                        case ConstPara.PlayerStatus.run:
                            h = -1f * runIndex;
                            setPlayerAnim("role0_run");
                            if (transform.Find(audioname) == null)
                            {
                                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true, runIndex * RoleWalkIndex);
                            }
                            else
                            {
                                AudioManager.instance().PitchChange(transform.Find(audioname), runIndex * RoleWalkIndex);
                            }
                            break;
                        case ConstPara.PlayerStatus.mask:
                            h = -1f * maskIndex;
                            setPlayerAnim("role0_maskwalk");
                            if (transform.Find(audioname) == null)
                            {
                                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true, maskIndex * RoleWalkIndex);
                            }
                            else
                            {
                                AudioManager.instance().PitchChange(transform.Find(audioname), maskIndex * RoleWalkIndex);
                            }
                            break;
                    }
                }
                if (TutorialsManager.instance().isTutorials)
                {
                    switch (TutorialsManager.instance().TeachContent)
                    {
                        case ConstPara.teachContent.firstPersonInterract:
                            break;
                        case ConstPara.teachContent.horMove:
                            TutorialsManager.instance().TutorialsEnd();
                            break;
                        case ConstPara.teachContent.horInterract:
                            // During the horizontal-interact tutorial, h is forced back to 0 after
                            // being set, so dragging cannot move the player.
                            h = 0f;
                            break;
                        case ConstPara.teachContent.useItem:
                            TutorialsManager.instance().isPlayerMove = true;
                            break;
                    }
                }
            }
            // Lifting or cancelling the touch stands the player, zeroes h, clears the UI-start
            // flag and stops the footstep loop.
            if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                if (isWearMask)
                {
                    setPlayerAnim("role0_maskstand");
                }
                else
                {
                    setPlayerAnim("role0_stand");
                }
                h = 0f;
                isMoveStartTouchUI = false;

                if (transform.Find(audioname) != null)
                {
                    AudioManager.instance().RecycleObj(transform, audioname);
                }
                if (TutorialsManager.instance().isTutorials)
                {
                    switch (TutorialsManager.instance().TeachContent)
                    {
                        case ConstPara.teachContent.firstPersonInterract:
                            break;
                        case ConstPara.teachContent.horMove:
                            break;
                        case ConstPara.teachContent.horInterract:
                            break;
                        case ConstPara.teachContent.useItem:
                            TutorialsManager.instance().isPlayerMove = false;
                            break;
                    }
                }
            }
        }
        else
            isMoveStartTouchUI = false;
    }
    /// <summary>
    /// Handler for the mobile interact button. An available point is started and then control is
    /// locked. The tutorial steps close even when no point is current.
    /// </summary>
    public void ButInteractive()
    {
        if(curInteractModle != null)
        {
            curInteractModle.StartInteract();
            playerStopCtl(false);
        }
        if (TutorialsManager.instance().isTutorials)
        {
            switch (TutorialsManager.instance().TeachContent)
            {
                case ConstPara.teachContent.horMove:
                    break;
                case ConstPara.teachContent.horInterract:
                    TutorialsManager.instance().TutorialsEnd();
                    break;
                case ConstPara.teachContent.stele:
                    TutorialsManager.instance().TutorialsEnd();
                    break;
            }
        }
    }


    /// <summary>
    /// 屏幕触控2
    /// </summary>
    public void DownScreenPosition()
    {
        // Splits touches by screen half using integer Screen.width / 2. At width 1080 the split is
        // 540: x < 540 moves, x > 540 interacts, and a touch at exactly 540 is ignored.
        if (Input.touches.Length != 0)
        {
            for (int i = 0; i < Input.touches.Length; i++)
            {
                Vector2 touchPos = Input.touches[i].position;
                if (touchPos.x < Screen.width / 2)
                {
                    ScreenOnDown(Input.touches[i], ConstPara.HalfScreen.leftScreen);
                }
                else if (touchPos.x > Screen.width / 2)
                {
                    ScreenOnDown(Input.touches[i], ConstPara.HalfScreen.rightScreen);
                }
            }
        }
    }

    /// <summary>
    /// Any touch over UI is ignored. The left half drives walk-only movement at a fixed pitch of 1,
    /// with no run or mask scaling.
    /// </summary>
    public void ScreenOnDown(Touch touch, ConstPara.HalfScreen halfScreen)
    {
        if (MainManager.instance().UITest(touch.position) == true)
        {
            return;
        }
        if (MainManager.instance().UITest(touch.position, touch.position))
        {
            return;
        }
        switch (halfScreen)
        {
            case ConstPara.HalfScreen.leftScreen:
                if (touch.phase == TouchPhase.Moved)
                {
                    mousePosInWorld = touch.deltaPosition;
                    if (mousePosInWorld.x > ConstPara.instance().TouchSpeed)
                    {
                        h = 1f;
                        m_Animator.GetComponent<SkeletonMecanim>().skeleton.FlipX = true;
                        setPlayerAnim("role0_walk");
                        if (transform.Find(audioname) == null)
                        {
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true , 1f);
                        }
                    }
                    else if (mousePosInWorld.x < -ConstPara.instance().TouchSpeed)
                    {
                        h = -1f;
                        m_Animator.GetComponent<SkeletonMecanim>().skeleton.FlipX = false;
                        setPlayerAnim("role0_walk");
                        if (transform.Find(audioname) == null)
                        {
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true , 1f);
                        }
                    }
                    if (TutorialsManager.instance().isTutorials)
                    {
                        switch (TutorialsManager.instance().TeachContent)
                        {
                            case ConstPara.teachContent.horMove:
                                TutorialsManager.instance().TutorialsEnd();
                                break;
                            case ConstPara.teachContent.horInterract:
                                h = 0f;
                                break;
                            case ConstPara.teachContent.useItem:
                                TutorialsManager.instance().isPlayerMove = true;
                                break;
                        }
                    }
                }
                // Only Ended stops movement in this path. A Canceled touch leaves h as it was.
                if (touch.phase == TouchPhase.Ended)
                {
                    if (isWearMask)
                    {
                        setPlayerAnim("role0_maskstand");
                    }
                    else
                    {
                        setPlayerAnim("role0_stand");
                    }
                    h = 0f;
                    if (transform.Find(audioname) != null)
                    {
                        AudioManager.instance().RecycleObj(transform, audioname);
                    }
                    if (TutorialsManager.instance().isTutorials)
                    {
                        switch (TutorialsManager.instance().TeachContent)
                        {
                            case ConstPara.teachContent.firstPersonInterract:
                                break;
                            case ConstPara.teachContent.horMove:
                                break;
                            case ConstPara.teachContent.horInterract:
                                break;
                            case ConstPara.teachContent.useItem:
                                TutorialsManager.instance().isPlayerMove = false;
                                break;
                        }
                    }
                }
                break;
            // The right half starts the current interaction on every call, whatever the touch
            // phase, so each call while a touch is held repeats StartInteract.
            case ConstPara.HalfScreen.rightScreen:
                if (MainManager.instance().UITest(touch.position))
                {
                    return;
                }
                if (curInteractModle != null)
                {
                    curInteractModle.StartInteract();
                    playerStopCtl(false);
                }
                if (TutorialsManager.instance().isTutorials)
                {
                    switch (TutorialsManager.instance().TeachContent)
                    {
                        case ConstPara.teachContent.horMove:
                            break;
                        case ConstPara.teachContent.horInterract:
                            TutorialsManager.instance().TutorialsEnd();
                            break;
                        case ConstPara.teachContent.firstPersonInterract:
                            break;
                        case ConstPara.teachContent.useItem:
                            break;
                    }
                }
                break;
        }
    }
    #endregion

    #region 事件系统

    /// <summary>
    /// 设置玩家动画并移动
    /// </summary>
    /// <param name="movepos">移动到的位置</param>
    /// <param name="stareAnimName">开始动画名字</param>
    /// <param name="endAnimName">结束动画名字</param>
    /// <param name="speet">移动速度</param>
    /// <param name="moveEndEvent">移动结束完成事件</param>
    /// <param name="p">完成事件的参数</param>
    public void PlayerAnimatorMove(Vector3 movepos, string stareAnimName, string endAnimName, float speet , MainManager.VoidFanction moveEndEvent,List<object> p = null)
    {
        // Scripted move used by event code. Its duration is distance / speet, so 6 units at speet
        // 2 take 3 s. A move under 0.1 s, such as 0.1 units at speed 2 (0.05 s), skips the tween
        // and runs the callback at once.
        if (dgAnim != null)
        {
            dgAnim.Kill(false);
            dgAnim = null;
        }
        if (transform.position.x < movepos.x)
        {
            m_Animator.GetComponent<SkeletonMecanim>().skeleton.FlipX = true;
        }
        else if (transform.position.x > movepos.x)
        {
            m_Animator.GetComponent<SkeletonMecanim>().skeleton.FlipX = false;
        }
        float time = Mathf.Abs(movepos.x - transform.position.x) / speet;
        if (time >= 0.1f)
        {
            // While playerMoveAnim is set, ControllerCheack ignores input. The start animation and
            // the footstep loop (pitch 1) begin when the tween actually starts.
            playerMoveAnim = transform.DOMoveX(movepos.x, time).SetEase(Ease.Linear).OnStart(() => {
                setPlayerAnim(stareAnimName);
                if (this.transform.Find(audioname) == null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, this.transform, audioname, true, 1f);
                }
            }).OnComplete(() => {
                setPlayerAnim(endAnimName);
                if (this.transform.Find(audioname) != null)
                {
                    AudioManager.instance().RecycleObj(this.transform, audioname);
                }
                // The callback runs before playerMoveAnim is cleared, so input is still blocked
                // while it runs. Afterwards FlipX is set to true whichever way the player moved.
                moveEndEvent(p);
                this.m_Animator.GetComponent<SkeletonMecanim>().skeleton.FlipX = true;
                playerMoveAnim.Kill(false);
                playerMoveAnim = null;
            });
        }
        else
        {
            moveEndEvent(p);
        }
    }

    /// <summary>
    /// 玩家状态更换
    /// </summary>
    public void StatusChange()
    {
        // Mobile run toggle. It is ignored while the mask is worn. Each call flips between walk
        // (icon 0, bar fades out after 1 s) and run (icon 1, bar fades in), then playerChange
        // rescales h.
        if (isWearMask == false)
        {
            if (TutorialsManager.instance().isTutorials)
            {
                if (TutorialsManager.instance().TeachContent == ConstPara.teachContent.run)
                {
                    TutorialsManager.instance().TutorialsEnd();
                }
            }
            isChange = !isChange;
            if (isChange == false)
            {
                playerStatus = ConstPara.PlayerStatus.walk;
                Canvas_Main.instance().PlayerStatus.GetComponent<Image>().sprite = Canvas_Main.instance().StatusSprites[0];
                StartCoroutine(PhysicalPowerActive());
            }
            else
            {
                playerStatus = ConstPara.PlayerStatus.run;
                Canvas_Main.instance().PlayerStatus.GetComponent<Image>().sprite = Canvas_Main.instance().StatusSprites[1];
                PhysicalPowerValue.DOColor(new Color(PhysicalPowerValue.color.r, PhysicalPowerValue.color.g, PhysicalPowerValue.color.b, 1), 1f);
                PhysicalPower.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 1f);
            }
            playerChange();
        }
    }

    /// <summary>
    /// Rescales the current h to the current state while keeping its direction: walking at 1
    /// becomes 1.5 after switching to run, and running at -1.5 becomes -1. With h at 0 it plays
    /// stand. Mask state leaves h and the animation unchanged.
    /// </summary>
    public void playerChange()
    {
        switch (playerStatus)
        {
            case ConstPara.PlayerStatus.walk:
                if (h > 0)
                {
                    h = 1;
                }
                else if (h < 0)
                {
                    h = -1;
                }
                if (h == 0)
                {
                    setPlayerAnim("role0_stand");
                }
                else
                {
                    setPlayerAnim("role0_walk");
                }
                if(transform.Find(audioname) == null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true, RoleWalkIndex);
                }
                else
                {
                    AudioManager.instance().PitchChange(transform.Find(audioname), RoleWalkIndex);
                }
                break;
            case ConstPara.PlayerStatus.run:
                if (h > 0)
                {
                    h = 1f * runIndex;
                }
                else if (h < 0)
                {
                    h = -1f * runIndex;
                }
                if (h == 0)
                {
                    setPlayerAnim("role0_stand");
                }
                else
                {
                    setPlayerAnim("role0_run");
                }
                if(transform.Find(audioname) == null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true, runIndex * RoleWalkIndex);
                }
                else
                {
                    AudioManager.instance().PitchChange(transform.Find(audioname), runIndex * RoleWalkIndex);
                }
                break;
        }

    }

    #endregion

    #region 体力操作
    /// <summary>
    /// Maps the state to the stamina flags: walk refills and run drains. Any other state leaves
    /// both flags as they are.
    /// </summary>
    public void PhysicalPowerChange(ConstPara.PlayerStatus Status)
    {
        switch (Status)
        {
            case ConstPara.PlayerStatus.walk:
                isAdd = true;
                isreduce = false;
                break;
            case ConstPara.PlayerStatus.run:
                isAdd = false;
                isreduce = true;
                break;
        }
    }

    /// <summary>
    /// Waits 1 s, then fades both stamina images to alpha 0 over 1 s. The value bar keeps its
    /// current RGB band colour.
    /// </summary>
    IEnumerator PhysicalPowerActive()
    {
        yield return new WaitForSeconds(1);
        PhysicalPowerValue.DOColor(new Color(PhysicalPowerValue.color.r, PhysicalPowerValue.color.g, PhysicalPowerValue.color.b, 0), 1f);
        PhysicalPower.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1f);
    }

    /// <summary>
    /// Windows counterpart of StatusChange, used when stamina runs out. It returns to walk,
    /// retargets any pending click move at walk speed and schedules the fade-out. Unlike the
    /// Shift-release handler, it does not treat an x of 0 as having no target.
    /// </summary>
    public void StatusChangeWin()
    {
        playerStatus = ConstPara.PlayerStatus.walk;
        if (mousePosInWorld.x != transform.position.x)
        {
            float WalkThreshold = Mathf.Abs(mousePosInWorld.x - transform.position.x) / PlayerSpeed;
            if (WalkThreshold >= 0.2f)
            {
                PlayerMove(WalkThreshold);
            }
        }
        StartCoroutine(PhysicalPowerActive());
    }
    #endregion
    #region 面具控制

    public void MaskChange()
    {
        // When MainManager disallows the mask, only the localized hint under key "1613" is shown,
        // and nothing else changes.
        if (MainManager.instance().isCanTakeMask() == false)
        {
            Canvas_Main.instance().OpenHintLine(Singleton<DataManager>.Instance.languageModles["1613"].getContent(Singleton<DataManager>.Instance.language));
        }
        else
        {
            // The mask toggles only when the cooldown has run out. isWearMask is flipped here
            // before WearMask or DetachMask runs, and both rely on that. During cooldown the mask
            // UI is shown with sprite 0 and the hint under key "646".
            if (maskCD <= 0)
            {
                isWearMask = !isWearMask;
                if (isWearMask)
                {
                    WearMask();
                }
                else
                    DetachMask();
            }
            else
            {
                Mask.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 1f);
                MaskUseValue.DOColor(new Color(1, 1, 1, 1), 1f);
                Mask.GetComponent<Image>().sprite = MaskSprite[0];
                Canvas_Main.instance().OpenHintLine(Singleton<DataManager>.Instance.languageModles["646"].getContent(Singleton<DataManager>.Instance.language));
            }
            // The mask tutorial step ends on any allowed press, including one that hits the
            // cooldown.
            if (TutorialsManager.instance().isTutorials)
            {
                if (TutorialsManager.instance().TeachContent == ConstPara.teachContent.mask)
                {
                    Canvas_Main.instance().Tutorials.SetActive(false);
                    Canvas_Main.instance().Tutorials.GetComponent<HorizontalLayoutGroup>().enabled = false;
                    TutorialsManager.instance().TutorialsEnd();
                }
            }
        }
    }


    /// <summary>
    /// Waits 2 s, then fades the mask icon and its fill to alpha 0 over 1 s.
    /// </summary>
    IEnumerator MaskActive()
    {
        yield return new WaitForSeconds(2);
        MaskUseValue.DOColor(new Color(1, 1, 1, 0), 1f);
        Mask.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1f);
    }
    /// <summary>
    /// On mobile, the status button is dimmed to half alpha and shows the walk icon, because
    /// running is unavailable while masked. Wearing stops any movement and footstep audio and
    /// restarts the wear timer at 0.
    /// </summary>
    public void WearMask()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Canvas_Main.instance().PlayerStatus.GetComponent<Image>().sprite = Canvas_Main.instance().StatusSprites[0];
            Canvas_Main.instance().PlayerStatus.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
        playerStatus = ConstPara.PlayerStatus.mask;
        Mask.GetComponent<Image>().sprite = MaskSprite[1];
        weartime = 0;
        Mask.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 1f);
        MaskUseValue.DOColor(new Color(1, 1, 1, 1), 1f);
        h = 0f;
        if (dgAnim != null)
        {
            dgAnim.Kill(false);
            dgAnim = null;
        }
        if (transform.Find(audioname) != null && audioname != "")
        {
            AudioManager.instance().RecycleObj(transform, audioname);
        }
        setPlayerAnim("role0_change");
    }

    /// <summary>
    /// The cooldown is proportional to how long the mask was worn: maskCD = weartime / Weartime *
    /// MaskCD. With the defaults, 6 s of a 15 s limit gives 6 / 15 * 30 = 12 s, and a full 15 s
    /// gives 30 s.
    /// </summary>
    public void DetachMask()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Canvas_Main.instance().PlayerStatus.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        playerStatus = ConstPara.PlayerStatus.walk;
        Mask.GetComponent<Image>().sprite = MaskSprite[0];
        maskCD = weartime / Weartime * MaskCD;
        weartime = 0;
        h = 0f;
        if (dgAnim != null)
        {
            dgAnim.Kill(false);
            dgAnim = null;
        }
        if (transform.Find(audioname) != null && audioname != "")
        {
            AudioManager.instance().RecycleObj(transform, audioname);
        }
        setPlayerAnim("role0_changeOff");
    }

    /// <summary>
    /// Per-frame refill while isAdd is set. The colour bands are ≥0.7 green, 0.3–0.7 amber and
    /// below 0.3 red, and the alpha is copied from the frame image so a colour change never unhides
    /// a faded bar. At 0.25 per second and 60 fps, each call adds about 0.0042.
    /// </summary>
    public void PhysicalPowerAdd()
    {
        if (isAdd == true)
        {
            PhysicalPowerValue.fillAmount += ConstPara.addBasicMP * Time.deltaTime;
            if(PhysicalPowerValue.fillAmount >= 0.7f)
            {
                PhysicalPowerValue.color = new Color(0, 1, 0, PhysicalPower.GetComponent<Image>().color.a);
            }
            else if(PhysicalPowerValue.fillAmount >= 0.3f && PhysicalPowerValue.fillAmount < 0.7f)
            {
                PhysicalPowerValue.color = new Color(1, 0.85f, 0, PhysicalPower.GetComponent<Image>().color.a);
            }
            else if(PhysicalPowerValue.fillAmount >= 0f && PhysicalPowerValue.fillAmount < 0.3f)
            {
                PhysicalPowerValue.color = new Color(1, 0, 0, PhysicalPower.GetComponent<Image>().color.a);
            }
            // On reaching full, the fill is clamped to 1, refilling stops, and the bar fades out
            // after 1 s if the object is active.
            if (PhysicalPowerValue.fillAmount >= 1)
            {
                PhysicalPowerValue.fillAmount = 1;
                isAdd = false;
                if (gameObject.activeSelf)
                {
                    StartCoroutine(PhysicalPowerActive());
                }
            }
        }
    }

    /// <summary>
    /// Per-frame drain while isreduce is set, using the same colour bands as the refill. At 0.125
    /// per second, a full bar empties in 8 s.
    /// </summary>
    public void PhysicalPowerReduce()
    {
        if(isreduce == true)
        {
            PhysicalPowerValue.fillAmount -= ConstPara.reduceBasicMP * Time.deltaTime;
            if (PhysicalPowerValue.fillAmount >= 0.7f)
            {
                PhysicalPowerValue.color = new Color(0, 1, 0, PhysicalPower.GetComponent<Image>().color.a);
            }
            else if (PhysicalPowerValue.fillAmount >= 0.3f && PhysicalPowerValue.fillAmount < 0.7f)
            {
                PhysicalPowerValue.color = new Color(1, 0.85f, 0, PhysicalPower.GetComponent<Image>().color.a);
            }
            else if (PhysicalPowerValue.fillAmount >= 0f && PhysicalPowerValue.fillAmount < 0.3f)
            {
                PhysicalPowerValue.color = new Color(1, 0, 0, PhysicalPower.GetComponent<Image>().color.a);
            }
            // An empty bar stops the drain and forces walk through the platform's own switch:
            // StatusChange on mobile, StatusChangeWin on Windows.
            if (PhysicalPowerValue.fillAmount <= 0)
            {
                PhysicalPowerValue.fillAmount = 0;
                isreduce = false;
                if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                    StatusChange();
                else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                    StatusChangeWin();
            }
            // While the bar is below full, a 1 s fade-in is requested on every call, so the bar
            // stays visible for as long as it drains.
            if(PhysicalPowerValue.fillAmount < 1)
            {
                PhysicalPowerValue.DOColor(new Color(PhysicalPowerValue.color.r, PhysicalPowerValue.color.g, PhysicalPowerValue.color.b, 1), 1f);
                PhysicalPower.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 1f);
            }
        }
    }

    /// <summary>
    /// Per-frame wear timer. The fill drops by Rate / Weartime per second, so with Rate 1 and
    /// Weartime 15 a full bar empties in 15 s. When weartime reaches the limit, MaskChange takes
    /// the mask off, subject to its own checks.
    /// </summary>
    public void UseMask()
    {
        if (isWearMask && maskCD <= 0)
        {
            weartime += Rate * Time.deltaTime;
            MaskUseValue.fillAmount -= Rate * Time.deltaTime / Weartime;
            if (weartime >= Weartime)
            {
                MaskChange();
            }
        }
    }

    /// <summary>
    /// Per-frame cooldown. The fill rises by Rate / MaskCD per second while maskCD counts down, so
    /// together with DetachMask's formula both finish at the same time. Example: after 6 s of wear
    /// the fill is 1 - 6/15 = 0.6 and maskCD is 12; 12 s at 1/30 per second adds 0.4, returning the
    /// fill to 1.
    /// </summary>
    public void WearMaskCD()
    {
        if (!isWearMask && maskCD > 0)
        {
            maskCD -= Rate * Time.deltaTime;
            MaskUseValue.fillAmount += Rate * Time.deltaTime / MaskCD;
            if (maskCD <= 0)
            {
                // The fill and the cooldown are clamped exactly, which removes the rounding drift
                // from the per-frame steps, and the mask UI fades out after 2 s.
                MaskUseValue.fillAmount = 1;
                maskCD = 0;
                if (gameObject.activeSelf)
                {
                    StartCoroutine(MaskActive());
                }
            }
        }
    }
    #endregion

    #region 键盘控制
    /// <summary>
    /// 键盘控制
    /// </summary>
    public void KeyboardMove()
    {
        // Keyboard movement is ignored while the notebook is open.
        if (Canvas_Main.instance().isOpenNote)
            return;
        if (Input.GetKey(KeyCode.D))
        {
            // Holding D sets the click target to the current x, so the Shift handlers do not
            // retarget a stale click. It also kills any click tween before setting h.
            mousePosInWorld.x = transform.position.x;
            if (dgAnim != null)
            {
                dgAnim.Kill(false);
                dgAnim = null;
            }
            m_Animator.GetComponent<SkeletonMecanim>().skeleton.FlipX = true;
            switch (playerStatus)
            {
                case ConstPara.PlayerStatus.walk:
                    h = 1f;
                    setPlayerAnim("role0_walk");
                    if (transform.Find(audioname) == null)
                    {
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true , RoleWalkIndex);
                    }
                    else
                    {
                        AudioManager.instance().PitchChange(transform.Find(audioname), RoleWalkIndex);
                    }
                    break;
                case ConstPara.PlayerStatus.run:
                    h = 1f * runIndex;
                    setPlayerAnim("role0_run");
                    if (transform.Find(audioname) == null)
                    {
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true , runIndex * RoleWalkIndex);
                    }
                    else
                    {
                        AudioManager.instance().PitchChange(transform.Find(audioname), runIndex * RoleWalkIndex);
                    }
                    break;
                case ConstPara.PlayerStatus.mask:
                    h = 1f * maskIndex;
                    setPlayerAnim("role0_maskwalk");
                    if (transform.Find(audioname) == null)
                    {
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true, maskIndex * RoleWalkIndex);
                    }
                    else
                    {
                        AudioManager.instance().PitchChange(transform.Find(audioname), maskIndex * RoleWalkIndex);
                    }
                    break;
            }
            if (TutorialsManager.instance().isTutorials)
            {
                switch (TutorialsManager.instance().TeachContent)
                {
                    case ConstPara.teachContent.horMove:
                        TutorialsManager.instance().TutorialsEnd();
                        break;
                    case ConstPara.teachContent.horInterract:
                        h = 0f;
                        break;
                    case ConstPara.teachContent.useItem:
                        TutorialsManager.instance().isPlayerMove = true;
                        break;
                }
            }
            // playerChange re-applies the state's scaling every held frame. During the
            // horizontal-interact tutorial it sees h as 0 and plays stand instead of walk.
            playerChange();
        }
        // A is handled after D, so with both keys held h ends up negative and the player moves
        // left.
        if (Input.GetKey(KeyCode.A))
        {
            mousePosInWorld.x = transform.position.x;
            if (dgAnim != null)
            {
                dgAnim.Kill(false);
                dgAnim = null;
            }
            m_Animator.GetComponent<SkeletonMecanim>().skeleton.FlipX = false;
            switch (playerStatus)
            {
                case ConstPara.PlayerStatus.walk:
                    h = -1f;
                    setPlayerAnim("role0_walk");
                    if (transform.Find(audioname) == null)
                    {
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true, RoleWalkIndex);
                    }
                    else
                    {
                        AudioManager.instance().PitchChange(transform.Find(audioname), RoleWalkIndex);
                    }
                    break;
                case ConstPara.PlayerStatus.run:
                    h = -1f * runIndex;
                    setPlayerAnim("role0_run");
                    if (transform.Find(audioname) == null)
                    {
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true, runIndex * RoleWalkIndex);
                    }
                    else
                    {
                        AudioManager.instance().PitchChange(transform.Find(audioname), runIndex * RoleWalkIndex);
                    }
                    break;
                case ConstPara.PlayerStatus.mask:
                    h = -1f * maskIndex;
                    setPlayerAnim("role0_maskwalk");
                    if (transform.Find(audioname) == null)
                    {
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, transform, audioname, true, maskIndex * RoleWalkIndex);
                    }
                    else
                    {
                        AudioManager.instance().PitchChange(transform.Find(audioname), maskIndex * RoleWalkIndex);
                    }
                    break;
            }
            if (TutorialsManager.instance().isTutorials)
            {
                switch (TutorialsManager.instance().TeachContent)
                {
                    case ConstPara.teachContent.horMove:
                        TutorialsManager.instance().TutorialsEnd();
                        break;
                    case ConstPara.teachContent.horInterract:
                        h = 0f;
                        break;
                    case ConstPara.teachContent.useItem:
                        TutorialsManager.instance().isPlayerMove = true;
                        break;
                }
            }
            playerChange();
        }

        // Releasing either key stands the player and zeroes h, even if the other key is still
        // down. The next frame's GetKey sets h again, so movement pauses for only that one frame.
        if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.D))
        {
            if (isWearMask)
            {
                setPlayerAnim("role0_maskstand");
            }
            else
            {
                setPlayerAnim("role0_stand");
            }
            h = 0f;
            if (transform.Find(audioname) != null)
            {
                AudioManager.instance().RecycleObj(transform, audioname);
            }
            if (TutorialsManager.instance().isTutorials)
            {
                switch (TutorialsManager.instance().TeachContent)
                {
                    case ConstPara.teachContent.horMove:
                        break;
                    case ConstPara.teachContent.horInterract:
                        break;
                    case ConstPara.teachContent.firstPersonInterract:
                        break;
                    case ConstPara.teachContent.useItem:
                        TutorialsManager.instance().isPlayerMove = false;
                        break;
                }
            }
        }

    }
    #endregion
}
