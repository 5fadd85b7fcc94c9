/*
 * Runs a ball-rolling mini-game. Awake spawns a roller prefab and finds the GunTon, its ball and
 * its Points. Each frame, a mouse drag becomes a clamped local offset in moveAmount, and
 * FixedUpdate applies that offset together with a custom gravity. When the ball's height leaves
 * the MinDistance to MaxDistance band, GunTon is tweened by RotIndex around z, and isRot blocks
 * drag input until the tween completes. BallChangePos, GameEnd and GameSkip reposition the ball,
 * report the result to GameManager and stop drag movement.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Game.Util;
using UnityEngine.UI;
using System;
using LitJson;
using UnityEngine.Networking;
using static Timer;

public class RollerManager : MonoBehaviour
{
    FirstPersonScene firstPersonScene;
    private GameObject Roller;
    private Transform GunTon;
    private Transform Ball;

    public float moveSpeed = 5;
    float gravity = -9.8f;
    /// <summary>
    /// Per-axis limit on moveAmount, applied in BallMove to both the x and z components.
    /// </summary>
    public float moveIndex = 0.2f;

    /// <summary>
    /// 推杆的最高点和最低点
    /// </summary>
    public float MaxDistance= 18;
    /// <summary>
    /// Both limits are compared with the ball's world y position, not with a distance along GunTon.
    /// </summary>
    public float MinDistance= 3;

    /// <summary>
    /// Degrees added to or removed from GunTon's z rotation each time the ball crosses a height
    /// limit.
    /// </summary>
    public float RotIndex= 30;


    private Vector3 moveAmount = Vector3.zero;
    /// <summary>
    /// Set in every Awake, so the last instance to wake wins, and instance() returns null before
    /// any Awake has run.
    /// </summary>
    private static RollerManager _instance;
    private Vector3 InputStartPOS;
    /// <summary>
    /// True while a GunTon rotation tween runs and after GameEnd or GameSkip, and BallMove is not
    /// called while it is set.
    /// </summary>
    private bool isRot;
    private Transform BallPoints;
    public bool isEnd;
    public GameObject UpHint, DownHint;

    /// <summary>
    /// 改变提示箭头 上下角的位置
    /// </summary>
    public float UpMaxRot, UpMinRot, DownMaxRot, DownMinRot;

    public static RollerManager instance()
    {
        return _instance;
    }
    void Awake()
    {
        _instance = this;
        // Done in Awake because Start already uses Ball through its Rigidbody.
        Roller = Instantiate(MainManager.instance().smallGameScenePrefab[2], transform.GetChild(0));
        GunTon = Roller.transform.Find("GunTon");
        Ball = Roller.transform.Find("GunTon/GunTonSphere");
        BallPoints=Roller.transform.Find("GunTon/Points");
    }
    void Start()
    {

        firstPersonScene = GetComponent<FirstPersonScene>();
        Ball.GetComponent<Rigidbody>().freezeRotation = true;
        UpHint.SetActive(false);
        DownHint .SetActive(false);
        #region 是否进行区分跳过 视频和关卡跳过
        // A small game that was already finished only hides the skip button, and the return skips
        // the button listener and the OperatingRatio setup.
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            SkipBut.gameObject.SetActive(false);
            return;
        }
        #endregion
        #region 按钮的缩放 与 监听
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            OperatingRatio = ConstPara.OperatingRatio;
        }
        else
        {
            OperatingRatio = 1;
        }
        SkipBut.onClick.AddListener(SkipDown);
        #endregion 
        #region 判断能否进行视屏跳过
        // On Windows the skip button stays visible only in juqing difficulty, which matches the
        // only Windows case that SkipDown handles.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (DataManager.Instance.save.difficulty!=ConstPara.difficultyMode.juqing)
            {
                SkipBut.gameObject.SetActive(false );
            }
           
        }
        #endregion
    }
    void Update()
    {
        if (!isRot)
        {
           BallMove();
        }
        HintChange();
    }
    private void FixedUpdate()
    {
        RigidbodyAddForce();
    }

    /// <summary>
    /// 球受到的重力
    /// </summary>
    public void RigidbodyAddForce()
    {
        // The reference point shares the ball's x and GunTon's y and z, so gravityUp points from a
        // world-X line through GunTon to the ball. For example, with GunTon at (0,0,0) and the
        // ball at (5,0,-2), groundPos is (5,0,0) and gravityUp is (0,0,-1).
        Vector3 groundPos = new Vector3(Ball.position.x, GunTon.position.y, GunTon.position.z);
        Vector3 gravityUp = (Ball.position - groundPos).normalized;
        // Turns the ball so its up axis matches gravityUp, which makes the local x/z drag in
        // moveAmount move it along the surface; freezeRotation set in Start keeps physics from
        // undoing this.
        Ball.rotation = Quaternion.FromToRotation(Ball.up, gravityUp) * Ball.rotation;
        Ball.GetComponent<Rigidbody>().AddForce(gravity * gravityUp);
        // moveAmount is in the ball's local space, scaled by OperatingRatio, and applied once per
        // physics step for as long as it is non-zero.
        Ball.GetComponent<Rigidbody>().MovePosition(Ball.GetComponent<Rigidbody>().position + Ball.TransformDirection(moveAmount*OperatingRatio));
    }

    /// <summary>
    /// 推杆的移动
    /// </summary>
    public void BallMove() 
    {
        // Returns when MainManager.UITest reports a hit at the pointer, so presses there don't set
        // the drag start.
        if (MainManager.instance().UITest((Vector2)Input.mousePosition))
        {
            return;
        }
        #region UI射线检测
        if (MainManager.instance().UITest(Input.mousePosition, Input.mousePosition))
        {
            return;
        }
        #endregion
        if (Input.GetMouseButtonDown(0))
        {
            InputStartPOS = Input.mousePosition;
        }
        if (Input.GetMouseButton(0)) 
        {
            Vector3 mouseMove = Input.mousePosition - InputStartPOS;  
            // Screen x maps to local x and screen y maps to local z. For example, a 10-pixel drag
            // right with moveSpeed 5 and scale 1 gives 50, which is then clamped to moveIndex 0.2.
            moveAmount = new Vector3(mouseMove.x, 0, mouseMove.y) * moveSpeed / GunTon.localScale.x;
            if (moveAmount.x> moveIndex )
            {
                moveAmount.x = moveIndex;
            }
            else if (moveAmount.x< -moveIndex)
            {
                moveAmount.x = -moveIndex;
            }
            if (moveAmount.z > moveIndex)
            {
                moveAmount.z = moveIndex;
            }
            else if (moveAmount.z < -moveIndex)
            {
                moveAmount.z = -moveIndex;
            }
            // Moves upward are undone by tilting GunTon by -RotIndex over 2 seconds, and moves
            // downward by +RotIndex. Zeroing moveAmount stops the drag offset for the whole tween.
            if (Ball.position.y >= MaxDistance)
            {
                isRot = true;
                moveAmount = new Vector3(0, 0, 0);
                Vector3 eulerAngles = GunTon.rotation.eulerAngles + new Vector3(0, 0, -RotIndex);
                GunTon.DOLocalRotate(eulerAngles, 2).OnComplete(() => 
                {
                    isRot = false;
                });
            }
            else if (Ball.position.y <= MinDistance)
            {
                isRot = true;
                moveAmount = new Vector3(0, 0, 0);
                Vector3 eulerAngles = GunTon.rotation.eulerAngles + new Vector3(0, 0, RotIndex);
                GunTon.DOLocalRotate(eulerAngles, 2).OnComplete(() =>
                {
                    isRot = false;
                });
            }
        }
        // Releasing the button stops the drag offset, while gravity keeps acting in FixedUpdate.
        if (Input.GetMouseButtonUp(0))
        {
            moveAmount = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// 球根据碰撞的目标 改变位置
    /// </summary>
    /// <param name="ColliterName"></param>
    public void BallChangePos(string ColliterName)
    {
        isRot = true;
        moveAmount = new Vector3(0, 0, 0);
        // Find returns null when no child of Points has this name, so ColliterName must match an
        // existing point.
        Ball.position = BallPoints.Find(ColliterName).position;
        // Keeps GunTon's x and y angles and takes the target z from the point's RollerGunTonRot.
        Vector3 target = new Vector3(GunTon.rotation.eulerAngles.x, GunTon.rotation.eulerAngles.y, BallPoints.Find(ColliterName).GetComponent<RollerGunTonRot>().GunTonRot);
        GunTon.DOLocalRotate(target, 2).OnComplete(() => 
        {
            isRot = false;
        });
        // The sound plays only when Ball has no child named dropBall.
        if (Ball.Find("dropBall")==null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Ball, "dropBall");
        }
    }

    /// <summary>
    /// 成功
    /// </summary>
    public  void GameEnd() 
    {
        SkipBut.gameObject.SetActive(false);
        isEnd = true;
        GameManager.instance().FinishGame(firstPersonScene.sgid, true);
        BallPoints.gameObject.SetActive(false);
        isRot = true;
        moveAmount = new Vector3(0, 0, 0);
    }
    /// <summary>
    /// 失败
    /// </summary>
    public void GameSkip() 
    {
        // Moves the ball to point A2 before reporting a failed result, then clears input the same
        // way GameEnd does.
        BallChangePos("A2");
        SkipBut.gameObject.SetActive(false);
        isEnd = true;
        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
        BallPoints.gameObject.SetActive(false);
        isRot = true;
        moveAmount = new Vector3(0, 0, 0);
    }
    public Button SkipBut;
    /// <summary>
    /// 按钮的缩放比例
    /// </summary>
    private float OperatingRatio;
    public void SkipDown() 
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
                return;
            }
        }
        else {
            // Phones request a rewarded video carrying the gameSkip award type and sgid, while
            // other platforms do nothing.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                List<object> objects = new List<object>();
                objects.Add(ConstPara.adAwardType.gameSkip);
                objects.Add(firstPersonScene.sgid);
                AdvertisingManager.instance().OnClickRewardVideoAD(objects);//跳过
                return;
            }
        }

    }
    /// <summary>
    /// 改变方向箭头的显示
    /// </summary>
    public void HintChange() 
    {
        // eulerAngles.z lies in [0, 360), and each arrow shows only when z is strictly between its
        // min and max.
        if (GunTon.rotation.eulerAngles.z > UpMinRot && GunTon.rotation.eulerAngles.z<UpMaxRot)
        {
            UpHint.SetActive(true);
        }
        else
        {
            UpHint.SetActive(false);
        }

        if (GunTon.rotation.eulerAngles.z >DownMinRot && GunTon.rotation.eulerAngles.z < DownMaxRot)
        {
            DownHint.SetActive(true);
        }
        else
        {
            DownHint.SetActive(false);
        }
    }
}
