/*
 * Runs a 2D pursuer that patrols between the level confines taken from PlayerManager, spots the
 * player with a forward and a backward raycast, chases, sometimes teleports next to the player,
 * may wait at the refuge door, and ends the game on trigger contact. Each Update refreshes the
 * distance to the player and then, unless isInCtr or isPlayerDeath is set, runs detection, the
 * teleport check and the refuge check in that order. changeState is the hub: idle waits 2–4 s and
 * then searches, search and catchPlayer start a tween whose completion calls moveEnd, and moveEnd
 * sends both back toward idle. At most one move tween (dgAnim) and one pending state timer
 * (waitMoveCor) exist at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Game.Util;

public class BossManager : MonoBehaviour
{
    /// <summary>
    /// Enabled and disabled together with the mesh in setBossShowUpState; the trigger callbacks
    /// take a parameter with the same name, so inside them the name refers to the other collider.
    /// </summary>
    public PolygonCollider2D collider;
    public SkeletonMecanim renderer;
    public Animator m_Animator;
    /// <summary>
    /// The single horizontal move tween; it is killed before any new move or teleport so that two
    /// tweens never drive x at once.
    /// </summary>
    Tweener dgAnim;
    /// <summary>
    /// Pending timer that leads from idle or searchRefuge to search; changeState stops it on every
    /// call so an older timer cannot override a newer state.
    /// </summary>
    Coroutine waitMoveCor = null;

    /// <summary>
    /// boss与玩家的距离
    /// </summary>
    [HideInInspector]
    public float distanceFormPlayer;
    /// <summary>
    /// Signed form of the distance: positive when the player is to the right of the boss, for
    /// example 3 when the player is at x 8 and the boss at x 5.
    /// </summary>
    public float distanceFormPlayer_NotAbs;
    /// <summary>
    /// boss是否杀过暗门区玩家
    /// </summary>
    [HideInInspector]
    public bool isBossEntyRefugeKill = false;

    /// <summary>
    /// boss原地停留多久后离开
    /// </summary>
    public float stillTime;

    /// <summary>
    /// Units per second; BossAnimatorMove divides the distance by this value to get the tween
    /// duration. OnEnable raises it to 1.6 in chapter "4".
    /// </summary>
    [Header("boss移动速度")]
    public float baseSpeed = 1.2f;
    /// <summary>
    /// boss开始追杀玩家的速度增量
    /// </summary>
    public float catchSppedAddtive = 2f;
    /// <summary>
    /// 巡逻时boss可选择的最近与边缘的坐标差
    /// </summary>
    float minMovePosX = 10f;
    /// <summary>
    /// boss巡逻时停止运动时间
    /// </summary>
    float searchTime;
    [Header("前方索敌")]
    public float findDistanceForword = 12f;
    [Header("后方索敌")]
    public float findDistanceBack = 8f;
    [Header("boss使用瞬间移动技能的几率设置")]
    public float useSkillRate = 10f;
    /// <summary>
    /// boss检测技能的时间间隔
    /// </summary>
    public float checkSkillDelta = 5f;
    /// <summary>
    /// boss进入暗门区被玩家看到的距离
    /// </summary>
    public float bossEntryRefugeKillDistance = 7f;

    /// <summary>
    /// boss是否已站在安全门前
    /// </summary>
    private bool isBossStandRefugeDoor = false;
    /// <summary>
    /// 玩家是否在暗门区中
    /// </summary>
    bool isPlayerInRefuge = false;
    /// <summary>
    /// boss跑向暗门口的位置
    /// </summary>
    float refugePosX;

    /// <summary>
    /// 受cy控制
    /// </summary>
    [HideInInspector]
    public bool isInCtr = false;

    /// <summary>
    /// 特效
    /// </summary>
    public Transform effectsList;

    /// <summary>
    /// Seconds accumulated while in catchPlayer; reset on every check, or whenever the state is
    /// anything else.
    /// </summary>
    float skillCheackDeltaTime;
    /// <summary>
    /// Delayed return to idle after a chase move ends; searchMove cancels it so the timer cannot
    /// interrupt a patrol that has already started.
    /// </summary>
    Coroutine waitPlayCor = null;

    public enum BossState
    {
        idle,//待机状态
        search,//巡逻
        catchPlayer,//追击玩家中
        searchRefuge,//去往监控室门口
    }
    /// <summary>
    /// Set in Awake, so with several instances the last one to wake is the one returned.
    /// </summary>
    static BossManager _instance;
    [HideInInspector]
    public BossState state = BossState.idle;
    /// <summary>
    /// 玩家是否已死亡 如果死亡就不会开启boss索敌检查
    /// </summary>
    [HideInInspector]
    public bool isPlayerDeath = false;
    public static BossManager instance()
    {
        return _instance;
    }
    private void Awake()
    {
        _instance = this;
    }
    private void Update()
    {
        if (PlayerManager.Instance != null)
        {
            // Only x is compared; the vertical offset is ignored in both distances.
            distanceFormPlayer = Mathf.Abs(PlayerManager.Instance.transform.position.x - transform.position.x);
            distanceFormPlayer_NotAbs = PlayerManager.Instance.transform.position.x - transform.position.x;
        }

        // While under external control or after the kill, the distances above still update, which
        // keeps cheackEntryReugeKill working.
        if (isInCtr || isPlayerDeath)
            return;

        FindPlayer();
        UseSkill();
        CheackIfSearchRefuge();
    }
    private void Start()
    {
        changeState(BossState.idle);
    }
    /// <summary>
    /// Chapter "4" widens both detection ranges to 100 and speeds the boss up; OnDisable does not
    /// reset these values.
    /// </summary>
    private void OnEnable()
    {
        #region 第四幕boss配置
        if (Singleton<DataManager>.Instance.save.chacpter == "4")
        {
            findDistanceForword = 100f;
            findDistanceBack = 100f;
            baseSpeed = 1.6f;
        }
        #endregion
    }
    /// <summary>
    /// Clears the refuge and control flags so a re-enabled boss starts autonomous; state,
    /// isPlayerDeath and the timers are not reset here.
    /// </summary>
    private void OnDisable()
    {
        searchTime = 0;
        isBossEntyRefugeKill = false;
        isBossStandRefugeDoor = false;
        isPlayerInRefuge = false;
        refugePosX = 0;
        isInCtr = false;
    }
    /// <summary>
    /// While the player is in the refuge and the boss is within 5 units of refugePosX, the decision
    /// is made once per arrival through the isBossStandRefugeDoor latch. It has a 50% chance and
    /// applies only while searching or chasing.
    /// </summary>
    void CheackIfSearchRefuge()
    {
        if (isPlayerInRefuge)
        {
            if (Mathf.Abs(transform.position.x - refugePosX) <= 5)
            {
                if (!isBossStandRefugeDoor)
                {
                    isBossStandRefugeDoor = true;

                    // The int overload of Random.Range excludes the maximum, so it returns 0 or 1.
                    if ((state == BossState.search || state == BossState.catchPlayer) && Random.Range(0, 2) == 1)//有50%几率
                    {
                        //boss移动到安全门前
                        if (renderer.skeleton.FlipX)
                        {
                            // Facing right (FlipX true) it stops 2 units before the door, on the
                            // side it came from; with refugePosX 20 it halts at 18, or at 22 when
                            // facing left.
                            Vector3 pos = new Vector3(refugePosX - 2f, PlayerManager.Instance.transform.position.y, 0);
                            // There is no completion callback, so moveEnd is not called; the
                            // searchRefuge state waits 5 s and then switches to search.
                            BossAnimatorMove(pos, Anim_Boss_idle, baseSpeed, null);
                        }
                        else
                        {
                            Vector3 pos = new Vector3(refugePosX + 2f, PlayerManager.Instance.transform.position.y, 0);
                            BossAnimatorMove(pos, Anim_Boss_idle, baseSpeed, null);
                        }

                        // The state changes after the tween has started; changeState for
                        // searchRefuge starts no move, so the walk to the door keeps running.
                        changeState(BossState.searchRefuge);
                    }
                }
            }
            else
                if (isBossStandRefugeDoor)
                isBossStandRefugeDoor = false;
        }
        else
            isBossStandRefugeDoor = false;
    }
    /// <summary>
    /// 前后双向索敌
    /// </summary>
    void FindPlayer()
    {
        // Seconds since the player was last seen unmasked; used for the despawn timeout below.
        searchTime += Time.deltaTime;
        RaycastHit2D foth, back;
        // FlipX true means facing right, because BossAnimatorMove sets it when moving toward a
        // larger x. The forward ray (12 by default) is longer than the back ray (8).
        if (renderer.skeleton.FlipX)
        {
            foth = Physics2D.Raycast((Vector2)transform.position, Vector2.right, findDistanceForword, 1 << LayerMask.NameToLayer("Player"));
            back = Physics2D.Raycast((Vector2)transform.position, Vector2.left, findDistanceBack, 1 << LayerMask.NameToLayer("Player"));
        }
        else
        {
            foth = Physics2D.Raycast((Vector2)transform.position, Vector2.left, findDistanceForword, 1 << LayerMask.NameToLayer("Player"));
            back = Physics2D.Raycast((Vector2)transform.position, Vector2.right, findDistanceBack, 1 << LayerMask.NameToLayer("Player"));
        }

        // A RaycastHit2D converts to true only when it hit a collider on the Player layer.
        if (foth || back)
        {
            // While the mask is worn, a hit counts as unseen and searchTime keeps growing.
            if (!PlayerManager.Instance.isWearMask)
            {
                searchTime = 0;
                // On the first sighting it plays the find animation and sound and turns on the
                // blood camera effect.
                if (state == BossState.idle || state == BossState.search)
                {
                    setBossAnim(Anim_Boss_find);

                    CameraEffectsManager.instance().changeEffect(ConstPara.cameraEffects.bossKilling);

                    changeState(BossState.catchPlayer);
                }
                else if (state == BossState.catchPlayer)
                {
                    // Calling changeState again each frame the player stays visible replaces the
                    // chase tween with one aimed at the player's current x.
                    changeState(BossState.catchPlayer);
                }
            }
        }
        // Without the save's isBossStillActive flag, going stillTime seconds without a sighting
        // asks MainManager to remove the boss, unless it is standing at the refuge door.
        if (!Singleton<DataManager>.Instance.save.isBossStillActive)
        {
            if (!isBossStandRefugeDoor && searchTime >= stillTime)
            {
                searchTime = 0;

                MainManager.instance().UpdateBoss(Vector3.zero, false, false);
            }
        }
    }
    /// <summary>
    /// 使用技能
    /// </summary>
    void UseSkill()
    {
        // Teleport skill: every checkSkillDelta seconds of chasing, when the player is at least 6
        // units away, it may jump beside the player.
        if (state == BossState.catchPlayer)
        {
            skillCheackDeltaTime += 1f * Time.deltaTime;
            if (skillCheackDeltaTime >= checkSkillDelta)
            {
                if (Mathf.Abs(transform.position.x - PlayerManager.Instance.transform.position.x) >= 6f)
                {
                    // With the defaults 10 / 5, stemp is 2 and Random.Range(1, 2) always returns
                    // 1, so every check teleports. With useSkillRate 20, stemp is 4 and the draw
                    // from {1, 2, 3} matches 3 one time in three. A stemp of 1 never matches.
                    int stemp = (int)(useSkillRate / checkSkillDelta);
                    if (Random.Range(1, stemp) == (stemp - 1))
                    {
                        // The playable bounds are the inner edges of the confine colliders: each
                        // confine position offset inward by its collider's full width.
                        float lMapBorder = PlayerManager.Instance.LeftConfine.position.x + PlayerManager.Instance.LeftConfine.GetComponent<BoxCollider2D>().size.x;
                        float rMapBorder = PlayerManager.Instance.RightConfine.position.x - PlayerManager.Instance.RightConfine.GetComponent<BoxCollider2D>().size.x;
                        float xtPos = 0;
                        // The boss lands 4 units from the player on its own side; with the player
                        // at 10 and the boss at 20 it lands at 14, clamped to the bounds. Equal x
                        // cannot reach here because of the 6-unit check.
                        if (transform.position.x > PlayerManager.Instance.transform.position.x)
                        {
                            xtPos = PlayerManager.Instance.transform.position.x + 4f;
                            xtPos = Mathf.Clamp(xtPos, lMapBorder, rMapBorder);
                        }
                        else if (transform.position.x < PlayerManager.Instance.transform.position.x)
                        {
                            xtPos = PlayerManager.Instance.transform.position.x - 4f;
                            xtPos = Mathf.Clamp(xtPos, lMapBorder, rMapBorder);
                        }
                        // The running chase tween must die first, or it would keep pulling x after
                        // the jump.
                        if (dgAnim != null)
                        {
                            dgAnim.Kill(false);
                            dgAnim = null;
                        }
                        transform.position = new Vector3(xtPos, PlayerManager.Instance.transform.position.y, 0);

                        playEffect("ShowUp");
                        // In catchPlayer this plays the lost animation, clears the camera effect
                        // and returns to idle after 0.5 s; FindPlayer resumes the chase if the
                        // player is still in view.
                        moveEnd();

                        Debug.Log("瞬间移动");
                    }

                    // The counter restarts whether or not the teleport happened, so the next try
                    // comes a full interval later.
                    skillCheackDeltaTime = 0;
                }
                else
                    skillCheackDeltaTime = 0;
            }
        }
        else
        {
            skillCheackDeltaTime = 0;
        }
    }
    /// <summary>
    /// 切换状态并执行对于操作
    /// </summary>
    /// <param name="s"></param>
    public void changeState(BossState s)
    {
        // Ignored under external control; PlayCmd "freeCtr" clears the flag before calling this.
        if (isInCtr)
            return;

        state = s;

        if (waitMoveCor != null)
        {
            StopCoroutine(waitMoveCor);
            waitMoveCor = null;
        }

        switch (state)
        {
            case BossState.idle:
                // Float overload, so the pause can be any value from 2 to 4 seconds.
                float tempT = Random.Range(2f, 4f);
                // Coroutines cannot start on an inactive object, so the timer is skipped and the
                // boss would stay idle.
                if (gameObject.activeInHierarchy == true)
                    waitMoveCor = StartCoroutine(waitNextMove(tempT));
                break;
            case BossState.search:
                searchMove();
                break;
            case BossState.catchPlayer:
                // Since FindPlayer calls this every frame the player is visible, the chase tween
                // is rebuilt each frame.
                moveKillPlayer();
                break;
            case BossState.searchRefuge:
                if (gameObject.activeInHierarchy == true)
                    waitMoveCor = StartCoroutine(waitNextMove(5f));
                break;
        }
    }
    IEnumerator waitNextMove(float deltaTime)
    {
        yield return new WaitForSeconds(deltaTime);

        // Goes through changeState, so the switch is dropped if control was taken in the meantime.
        changeState(BossState.search);
    }
    /// <summary>
    /// Runs toward a snapshot of the player's position at the chase speed (1.2 × 2 = 2.4 by
    /// default) and calls moveEnd on arrival.
    /// </summary>
    void moveKillPlayer()
    {
        Vector3 pos = PlayerManager.Instance.transform.position;
        BossAnimatorMove(pos, "", baseSpeed * catchSppedAddtive, moveEnd);
    }
    void searchMove()
    {
        if (waitPlayCor != null)
        {
            StopCoroutine(waitPlayCor);
            waitPlayCor = null;
        }

        float lMapBorder = PlayerManager.Instance.LeftConfine.position.x + PlayerManager.Instance.LeftConfine.GetComponent<BoxCollider2D>().size.x;
        float rMapBorder = PlayerManager.Instance.RightConfine.position.x - PlayerManager.Instance.RightConfine.GetComponent<BoxCollider2D>().size.x;
        // The minimum travel distance is the smaller of minMovePosX and the map width, so a narrow
        // map cannot demand an impossible jump.
        float mapSize = Mathf.Abs(rMapBorder - lMapBorder);
        float minDis = minMovePosX;
        if (mapSize < minMovePosX)
            minDis = mapSize;
        //讲地图实际长度和最小坐标差取一个最小值
        float dis1 = Mathf.Abs(PlayerManager.Instance.LeftConfine.position.x - transform.position.x);
        // Keeps a 3-unit margin from each confine when measuring the room on either side.
        if (dis1 > 3)
            dis1 -= 3;
        float dis2 = Mathf.Abs(PlayerManager.Instance.RightConfine.position.x - transform.position.x);
        if (dis2 > 3)
            dis2 -= 3;

        // The nearer edge's distance lowers minDis when it is under 10; a boss 5 units from the
        // left confine gives dis1 2, so minDis becomes 2.
        if (dis1 > dis2)
        {
            if (dis2 < minMovePosX)
                minDis = dis2;
        }
        else
        {
            if (dis1 < minMovePosX)
                minDis = dis1;
        }

        //boss获取一个存在坐标差和朝向的坐标位置
        float xtpos = Random.Range(lMapBorder, rMapBorder);
        // At the refuge door it first tries up to 50 draws for a target ahead in the facing
        // direction and at least minDis away. It then keeps drawing for distance alone while tempI
        // stays under 100.
        if (isBossStandRefugeDoor)
        {
            if (renderer.skeleton.FlipX)
            {
                int times = 50;
                int tempI = 0;
                while (true)
                {
                    if (Mathf.Abs(xtpos - transform.position.x) < minDis || xtpos <= transform.position.x)
                    {
                        tempI++;
                        xtpos = Random.Range(lMapBorder, rMapBorder);

                        if (tempI >= times)
                        {
                            break;
                        }
                    }
                    else
                        break;
                }

                while (Mathf.Abs(xtpos - transform.position.x) < minDis && tempI++ < 100)
                {
                    xtpos = Random.Range(lMapBorder, rMapBorder);
                }
            }
            else
            {
                int times = 50;
                int tempI = 0;
                while (true)
                {
                    if (Mathf.Abs(xtpos - transform.position.x) < minDis || xtpos >= transform.position.x)
                    {
                        tempI++;
                        xtpos = Random.Range(lMapBorder, rMapBorder);

                        if (tempI >= times)
                        {
                            break;
                        }
                    }
                    else
                        break;
                }

                while (Mathf.Abs(xtpos - transform.position.x) < minDis && tempI++ < 100)
                {
                    xtpos = Random.Range(lMapBorder, rMapBorder);
                }
            }
        }
        // For every case there are up to 50 more draws for distance alone; if all fail, the last
        // draw is used anyway.
        int tries = 0;
        while (Mathf.Abs(xtpos - transform.position.x) < minDis && tries++ < 50)
        {
            xtpos = Random.Range(lMapBorder, rMapBorder);
        }
                
        // y comes from the player but is unused, because only x is tweened.
        Vector3 pos = new Vector3(xtpos, PlayerManager.Instance.transform.position.y, 0);
        BossAnimatorMove(pos, Anim_Boss_idle, baseSpeed, moveEnd);

        Debug.Log("开始巡逻"+pos);
    }
    /// <summary>
    /// movepos:移动到的位置，stareAnimName:移动完成要开始的动作name
    /// </summary>
    /// <param name="movepos"></param>
    /// <param name="stareAnimName"></param>
    public void BossAnimatorMove(Vector3 movepos, string stareAnimName, float speet, MainManager.VoidFanction moveEndEvent, List<object> p = null)
    {
        if (dgAnim != null)
        {
            dgAnim.Kill(false);
            dgAnim = null;
        }

        // Equal x leaves the facing unchanged.
        if (transform.position.x < movepos.x)
        {
            renderer.skeleton.FlipX = true;
        }
        else if (transform.position.x > movepos.x)
        {
            renderer.skeleton.FlipX = false;
        }
        var times = Mathf.Abs(movepos.x - transform.position.x);
        float moveTime = times / speet;
        // Moves under 0.1 s are not tweened; the callback runs immediately and synchronously, so
        // moveEnd may change state before this method returns.
        if (moveTime >= 0.1f)
        {
            dgAnim = transform.DOMoveX(movepos.x, moveTime)
                .SetEase(Ease.Linear)
                .OnStart(() => { setBossAnim(stareAnimName); })
                .OnComplete(() =>
                {
                    moveEndEvent?.Invoke(p);
                    dgAnim.Kill(false);
                    dgAnim = null;
                });
        }
        else
        {
            moveEndEvent?.Invoke(p);
        }
    }
    /// <summary>
    /// Reacts to the current state when a move finishes: search goes to idle, catchPlayer waits 0.5
    /// s and then goes to idle, and idle and searchRefuge do nothing.
    /// </summary>
    public void moveEnd(List<object> p = null)
    {
        switch (state)
        {
            case BossState.search:
                changeState(BossState.idle);
                break;
            case BossState.catchPlayer:
                setBossAnim(Anim_Boss_lost);

                CameraEffectsManager.instance().changeEffect(ConstPara.cameraEffects.none);

                // Guarded because coroutines cannot start on an inactive object.
                if (gameObject.activeInHierarchy == true)
                    waitPlayCor = StartCoroutine(waitExchangeState(BossState.idle, 0.5f));
                break;
            case BossState.idle:
                break;

        }
    }
    /// <summary>
    /// The parameter named state hides the field; the field changes only through changeState.
    /// </summary>
    IEnumerator waitExchangeState(BossState state, float time)
    {
        yield return new WaitForSeconds(time);
        changeState(state);
    }

    #region boss相关事件
    /// <summary>
    /// Transform.Find searches this object's children by name or path; the 3D skill sound plays
    /// only when the effect exists. Effects stay active until desEffect turns them off.
    /// </summary>
    public void playEffect(string eName)
    {
        var trans = effectsList.Find(eName);
        if (trans != null)
        {
            trans.gameObject.SetActive(true);

            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, this.transform, "bossSkill");
        }
        else
            Debug.Log("查无此特效");
    }
    public void desEffect(string eName)
    {
        if (effectsList.Find(eName) != null)
            effectsList.Find(eName).gameObject.SetActive(false);
        else
            Debug.Log("查无此特效");
    }
    #endregion

    /// <summary>
    /// 切换boss动画效果
    /// </summary>
    /// <param name="animName"></param>
    void setBossAnim(string animName)
    {
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName(animName))
        {
            return;
        }
        switch (animName)
        {
            case Anim_Boss_idle:
                m_Animator.SetTrigger(Anim_Boss_idle);
                break;
            case Anim_Boss_lost:
                m_Animator.SetTrigger(Anim_Boss_lost);
                break;
            case Anim_Boss_find:
                m_Animator.SetTrigger(Anim_Boss_find);
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "bossFind");
                break;
        }
    }

    /// <summary>
    /// boss状态控制
    /// </summary>
    /// <param name="cmd"></param>
    public void PlayCmd(string cmd)
    {
        isInCtr = true;
        string[] strs = cmd.Split('$');
        switch (strs[0])
        {
            case "idle"://停留在原地
                break;
            case "move":
                Vector3 movepos = new Vector3(float.Parse(strs[1]), 1.6f, 0);
                BossAnimatorMove(movepos, strs[2], float.Parse(strs[3]), null);
                break;
            case "freeCtr":
                isInCtr = false;
                changeState(BossState.search);
                break;
            case "des":
                // Asks MainManager to remove the boss; isInCtr remains set until OnDisable clears
                // it.
                MainManager.instance().UpdateBoss(Vector3.zero, false, false);
                break;
        }
    }
    /// <summary>
    /// 设置boss是否出现在场景中
    /// </summary>
    /// <param name="isShowUp"></param>
    public void setBossShowUpState(bool isShowUp)
    {
        renderer.GetComponent<MeshRenderer>().enabled = isShowUp;
        collider.enabled = isShowUp;
    }
    /// <summary>
    /// 监控室房间玩家进出事件
    /// </summary>
    /// <param name="isIn"></param>
    public void setPlayerInOutRefuge(bool isIn, float rPosX = 0)
    {
        isPlayerInRefuge = isIn;
        if (isIn)
            refugePosX = rPosX;//获取
    }
    /// <summary>
    /// 检查boss是否能杀玩家
    /// </summary>
    public void cheackEntryReugeKill()
    {
        if (PlayerManager.Instance != null)
        {
            if (distanceFormPlayer <= bossEntryRefugeKillDistance && !PlayerManager.Instance.isWearMask)
            {
                isBossEntyRefugeKill = true;
            }
        }
    }
    /// <summary>
    /// 是否显示debug线
    /// </summary>
    public bool isDrawLine = false;
    /// <summary>
    /// Draws the same two detection rays as FindPlayer, with forward following the facing.
    /// </summary>
    private void OnDrawGizmosSelected()
    {   
        if (isDrawLine)
        {
            Gizmos.color = Color.red;
            if (renderer.skeleton.FlipX)
            {
                Gizmos.DrawLine(transform.position, transform.position + (Vector3)Vector2.right * findDistanceForword);
                Gizmos.DrawLine(transform.position, transform.position + (Vector3)Vector2.left * findDistanceBack);
            }
            else
            {
                Gizmos.DrawLine(transform.position, transform.position + (Vector3)Vector2.left * findDistanceForword);
                Gizmos.DrawLine(transform.position, transform.position + (Vector3)Vector2.right * findDistanceBack);
            }
        }
    }
    /// <summary>
    /// Kills once when an unmasked player with eofTime at or below zero touches the boss. Setting
    /// isPlayerDeath halts Update logic and prevents the game-over call from repeating.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "Player":
                if (!PlayerManager.Instance.isWearMask && PlayerManager.Instance.eofTime <= 0)
                {
                    if (isPlayerDeath == false)
                    {
                        Debug.Log("斩杀!");
                        isPlayerDeath = true;
                        // This refers to the player's collider through the parameter, not to the
                        // boss's field.
                        collider.enabled = false;
                        PlayerManager.Instance.playerStopCtl(false);
                        GameOverManager.instance().PlayOver(ConstPara.PlayerOver.boss);

                        Singleton<DataManager>.Instance.save.isKilledByCY = true;
                    }
                }
                break;
            case "InteractPoint":
                break;
        }
    }
    /// <summary>
    /// Repeats the entry check every physics step, so a player already overlapping is killed as
    /// soon as the mask comes off or eofTime runs out.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "Player":
                if (!PlayerManager.Instance.isWearMask && PlayerManager.Instance.eofTime <= 0)
                {
                    if (isPlayerDeath == false)
                    {
                        Debug.Log("斩杀!");
                        isPlayerDeath = true;
                        collider.enabled = false;
                        PlayerManager.Instance.playerStopCtl(false);
                        GameOverManager.instance().PlayOver(ConstPara.PlayerOver.boss);

                        Singleton<DataManager>.Instance.save.isKilledByCY = true;
                    }
                }
                break;
        }
    }
    private void OnTriggerExit2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "Player":
                break;
            case "InteractPoint":
                break;
        }
    }
    #region AnimName
    /// <summary>
    /// Each constant serves both as an animator state name and as the trigger that enters it.
    /// </summary>
    const string Anim_Boss_idle = "boss0_idle";
    const string Anim_Boss_lost = "boss0_lost";
    const string Anim_Boss_find = "boss0_find";
    #endregion
}
