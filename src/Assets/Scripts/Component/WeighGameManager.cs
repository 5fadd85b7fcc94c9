/*
 * Runs a balance-scale puzzle: identical weights are spawned on two banks, one of them given kg
 * one higher than the rest, and the player drags weights onto the left and right pans, presses the
 * balance to compare them a limited number of times, then drops a chosen weight on the EndWeight
 * target. Update sends mouse input on Windows and touch input on Android or iOS into the same
 * pick, drag and drop steps. These steps share tempObj (the weight being dragged), isCanMove,
 * isDecide (pans are showing a result) and BalanceCount (weighings left). BalanceDecide tilts the
 * pans by comparing summed kg, and GameDecide judges the dropped weight. GameEnd or GameSkip then
 * plays the reveal animation and reports to GameManager, while InsProfab, the delayed
 * InsProfabChessPos and WeightPos spawn the weights and record the home positions that
 * TypeToWeighPos restores.
 */
using Game.Util;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Scene component that owns the puzzle state; instance() hands the last awoken copy to other
/// scripts.
/// </summary>
public class WeighGameManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;
    /// <summary>
    /// Number of weights spawned into LeftBank on each (re)start; zero spawns nothing and skips the
    /// odd-weight setup.
    /// </summary>
    public int ChessMaxIndex = 10;
    /// <summary>
    /// kg given to every normal weight; the single odd weight gets WeightKG + 1, so with 2 it
    /// weighs 3.
    /// </summary>
    public int WeightKG = 2;
    /// <summary>
    /// Spacing used by WeightPos, both as the sideways step for even-indexed weights and as the
    /// height step per weight.
    /// </summary>
    public float Weightinterval = 0.8f;
    public GameObject weightProfad;
    public Transform LeftBank;
    public Transform RightBank;

    public Transform BalancePointer;
    public Transform BalanceLeft;
    public Transform BalanceRight;

    public Transform WeightLeft;
    public Transform WeightRight;

    public Transform EndWeight;
    public Transform EndWeightBK;
    public Transform EndWeightCount;
    public GameObject GameOverUI;
    public Text OverText;
    public Button ResetBut;
    public Button SkipBut;
    /// <summary>
    /// X positions for the EndWeightCount indicator, indexed by weighings left minus one; its
    /// length also sets how many weighings a round starts with.
    /// </summary>
    public float[] EndWeight_X;

    /// <summary>
    /// Weighings left in the current round, reset from EndWeight_X.Length in InsProfabChessPos and
    /// decremented by each BalanceDecide call.
    /// </summary>
    private int BalanceCount;
    public float Balanceinterval = 0.5f;
    public float Trayinterval = 0.5f;
    /// <summary>
    /// Most weights one pan can hold; a drop onto a full pan shows hint 641 and sends the weight
    /// home.
    /// </summary>
    public int BalanceMaxIndex = 3;
    /// <summary>
    /// Becomes true once the mouse has moved at least Mindelta pixels on either axis while a weight
    /// is held, so a plain click does not jerk the weight to the cursor; cleared on release.
    /// </summary>
    bool isCanMove = false;
    /// <summary>
    /// The weight currently held; null when nothing is being dragged. While held it has no parent
    /// and its collider is off.
    /// </summary>
    private GameObject tempObj;
    /// <summary>
    /// Finger that input is tied to; while it is -1 every touch in the frame is processed.
    /// </summary>
    private int moveTocID = -1;  // 如果值为-1 则表示没有触发手指
    private float Mindelta = 5f;
    /// <summary>
    /// Mouse position of the previous frame, used to measure drag distance against Mindelta.
    /// </summary>
    private Vector3 lastDeltaV = Vector3.zero;
    /// <summary>
    /// Set when the balance is pressed; while set, clicking a pan empties it, and once both pans
    /// are empty the pans level out and the flag clears.
    /// </summary>
    private bool isDecide = false;

    /// <summary>
    /// Bit mask for the second raycast that picks weights; 2048 is 1 &lt;&lt; 11, so only colliders
    /// on layer 11 are hit.
    /// </summary>
    private int layerMask;

    private static WeighGameManager _instance;

    public static WeighGameManager instance()
    {
        return _instance;
    }

    /// <summary>
    /// Registers this component as the shared instance before any Start runs.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // A small game already recorded as finished (its sgid stored as a string) is shown in its
        // solved state: weights respawned, the odd one placed on EndWeight, and input disabled.
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            // ResetDown spawns a fresh set through InsProfab, whose coroutine assigns the odd
            // weight after 0.1 s; PlaceEndWeight waits that long plus one frame so it runs after
            // that assignment.
            ResetDown();
            StartCoroutine(PlaceEndWeight());
            // Turning the component off stops Update and so all input; coroutines already started
            // keep running because only the component, not the GameObject, is disabled.
            this.enabled = false;
            SkipBut.gameObject.SetActive(false);
        }
        else
        {
            this.enabled = true;
            GameOverUI.SetActive(false);
            ResetBut.onClick.AddListener(ResetDown);
            InsProfab();
            SkipBut.onClick.AddListener(SkipDown);
            // On Windows the skip button is hidden in the jiandan difficulty; mobile keeps it,
            // where skipping goes through a rewarded ad.
            if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer))
            {
                if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.jiandan)
                {
                    SkipBut.gameObject.SetActive(false);
                }
            }
        }
        // Widened view for this puzzle; OnDestroy puts it back to 60.
        Camera.main.fieldOfView = 70f;
        layerMask = 2048;
    }

    // Update is called once per frame
    void Update()
    {
        WeightGameManager();
    }

    /// <summary>
    /// Moves every Weight under this object whose kg differs from WeightKG (the odd one) onto
    /// EndWeight, showing the solved puzzle. It waits 0.1 s and a frame so InsProfabChessPos has
    /// already raised that weight's kg.
    /// </summary>
    private IEnumerator PlaceEndWeight()
    {
        yield return new WaitForSeconds(0.1f);
        yield return null;
        Weight[] endWeight = transform.GetComponentsInChildren<Weight>();
        for (int i = 0; i < endWeight.Length; i++)
        {
            //修改称盘建筑物的父物体为 称盘
            Weight endWeightKG = endWeight[i];
            if (endWeightKG.kg != WeightKG)
            {
                endWeightKG.transform.parent = EndWeight;
                endWeightKG.transform.position = EndWeight.position;
            }
        }
    }

    /// <summary>
    /// Clears both banks and spawns ChessMaxIndex new weights into LeftBank, all of WeightKG and
    /// tagged as LeftBank. InsProfabChessPos then splits them and picks the odd one after a short
    /// delay.
    /// </summary>
    public void InsProfab()
    {
        // Destroy only removes objects at the end of the frame, so the children stay in place and
        // indexing by i reaches each one.
        if (LeftBank.childCount > 0)
        {
            for (int i = 0; i < LeftBank.childCount; i++)
            {
                Destroy(LeftBank.GetChild(i).gameObject);
            }
        }
        if (RightBank.childCount > 0)
        {
            for (int i = 0; i < RightBank.childCount; i++)
            {
                Destroy(RightBank.GetChild(i).gameObject);
            }
        }
        if (ChessMaxIndex > 0)
        {
            for (int i = 0; i < ChessMaxIndex; i++)
            {
                GameObject newObj = Instantiate(weightProfad, LeftBank);
                newObj.GetComponent<Weight>().kg = WeightKG;
                newObj.GetComponent<Weight>().balanceType = ConstPara.BalanceType.LeftBank;
            }

            // The split is delayed because the weights destroyed above still count as LeftBank
            // children until the frame ends; indexing the children now would mix old and new
            // weights.
            StartCoroutine(InsProfabChessPos());
        }
    }

    /// <summary>
    /// After a 0.1 s delay, makes one random weight heavier, moves every LeftBank weight past index
    /// 4 to RightBank, and lays out both banks. It also refills BalanceCount and slides the counter
    /// indicator to its start position.
    /// </summary>
    public IEnumerator InsProfabChessPos()
    {
        yield return new WaitForSeconds(0.1f);
        // Int Random.Range excludes its upper bound, so i is 0 to 9 and that child becomes the odd
        // weight.
        int i = Random.Range(0, 10);
        LeftBank.GetChild(i).GetComponent<Weight>().kg = WeightKG + 1;

        // With 10 weights, children 5 to 9 move, leaving five on each bank. Each reparent removes
        // the child at index 5 from LeftBank, so childCount drops until it reaches 5 and the loop
        // ends without changing j.
        if (LeftBank.childCount > 5)
        {
            int j = 5;
            while (j < LeftBank.childCount)
            {
                LeftBank.GetChild(j).GetComponent<Weight>().balanceType = ConstPara.BalanceType.RightBank;
                LeftBank.GetChild(j).parent = RightBank;
            }
        }
        WeightPos(LeftBank);
        WeightPos(RightBank);

        // A round allows EndWeight_X.Length - 1 weighings; for a length of 4 the indicator starts
        // at EndWeight_X[3].
        BalanceCount = EndWeight_X.Length;
        EndWeightCount.DOLocalMoveX(EndWeight_X[EndWeight_X.Length - 1], 1f);
    }

    /// <summary>
    /// Stacks a bank's weights in a zig-zag column and saves each weight's local position in Wpos
    /// as its home spot. With interval 0.8, child 0 lands at (x+0.8, y), child 1 at (x, y+0.8) and
    /// child 2 at (x+0.8, y+1.6).
    /// </summary>
    public void WeightPos(Transform Bank)
    {
        if (Bank.childCount > 0)
        {
            for (int i = 0; i < Bank.childCount; i++)
            {
                if (i % 2 == 0)
                {
                    // The two-argument Vector3 leaves z at 0, so the weights sit on the z = 0
                    // plane whatever the bank's z.
                    Bank.GetChild(i).position = new Vector3(Bank.position.x + Weightinterval, Bank.position.y + Weightinterval * i);
                }
                else
                {
                    Bank.GetChild(i).position = new Vector3(Bank.position.x, Bank.position.y + Weightinterval * i);
                }
                // Wpos is read back by TypeToWeighPos, so the layout has to run again whenever a
                // weight changes bank; otherwise it would return to a stale spot.
                Bank.GetChild(i).GetComponent<Weight>().Wpos = Bank.GetChild(i).localPosition;
            }
        }
    }

    /// <summary>
    /// Lines a pan's weights up in a row from the pan's position, Balanceinterval apart, for
    /// example at x, x+0.5 and x+1.0 for three weights with the default 0.5.
    /// </summary>
    public void BalancePos(Transform Bank)
    {
        if (Bank.childCount > 0)
        {
            for (int i = 0; i < Bank.childCount; i++)
            {
                Bank.GetChild(i).position = new Vector3(Bank.position.x + Balanceinterval * i, Bank.position.y);
            }
        }
    }

    /// <summary>
    /// Same row layout as BalancePos, using Trayinterval as the spacing.
    /// </summary>
    public void TrayPos(Transform Bank)
    {
        if (Bank.childCount > 0)
        {
            for (int i = 0; i < Bank.childCount; i++)
            {
                Bank.GetChild(i).position = new Vector3(Bank.position.x + Trayinterval * i, Bank.position.y);
            }
        }
    }

    /// <summary>
    /// Sends this frame's input to the handler for the current platform; other platforms get no
    /// input handling.
    /// </summary>
    public void WeightGameManager()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount >= 1)
            {
                Touch[] allTouches = Input.touches;  //获取所有的触点

                foreach (Touch touch in allTouches)
                {
                    // Lets a touch through when no finger is tracked, or when it belongs to the
                    // tracked finger.
                    if ((moveTocID != -1 && moveTocID == touch.fingerId) || moveTocID == -1)
                    {
                        moblieInputUpdate(touch);
                    }
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Input.GetMouseButtonDown(0))
            {
                //计算鼠标的3D屏幕位置
                Vector3 objScreenPos = Camera.main.WorldToScreenPoint(this.transform.position);
                Vector3 mousePosnew = Input.mousePosition;

                // Starts the drag-distance measurement from the press point.
                lastDeltaV = mousePosnew;

                mousePosnew.z = objScreenPos.z;

                Vector3 touchPos = Input.mousePosition;
                // Uses the camera's distance from z = 0 as depth so the converted point lies on
                // the plane the weights were laid out on.
                touchPos.z = Mathf.Abs(Camera.main.transform.position.z);
                Vector3 currWorldPos = Camera.main.ScreenToWorldPoint(touchPos);

                // A zero direction turns both raycasts into point checks at the cursor. The first
                // one sees any collider, for the balance, pans and EndWeight; the second is
                // limited to the weight layer.
                RaycastHit2D hit = Physics2D.Raycast(currWorldPos, Vector2.zero, 1000);// 无视道具
                RaycastHit2D hit1 = Physics2D.Raycast(currWorldPos, Vector2.zero, 1000, layerMask);// 若指定层级
                if (hit1.collider != null)
                {
                    if (hit1.collider.tag == "weight")
                    {
                        // The weight is unparented so it moves freely, darkened while held, and
                        // its collider is disabled. That way the raycasts during the drag and on
                        // release hit the target under it rather than the weight itself.
                        tempObj = hit1.collider.gameObject;
                        tempObj.transform.parent = null;
                        tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                        tempObj.GetComponent<BoxCollider2D>().enabled = false;
                    }
                }
                if (hit.collider != null)
                {
                    // Pressing the balance always sets isDecide, even if BalanceDecide refuses to
                    // weigh.
                    if (hit.collider.name == "Balance")
                    {
                        isDecide = true;
                        BalanceDecide();
                    }
                    if (isDecide)
                    {
                        if (hit.collider.name == "BalanceLeft")
                        {
                            if (BalanceLeft.childCount > 0)
                            {
                                int j = 0;
                                // Each pass sends child 0 back to the bank in its balanceType,
                                // which removes it from the pan, so childCount shrinks until the
                                // pan is empty. This relies on pan weights still carrying LeftBank
                                // or RightBank as their type.
                                while (j < BalanceLeft.childCount)
                                {
                                    TypeToWeighPos(BalanceLeft.GetChild(j));
                                }
                            }
                            // Only when both pans are empty do they return to the level height of
                            // 2 and the pointer to 0 degrees over 3 seconds.
                            if (BalanceLeft.childCount == 0 && BalanceRight.childCount == 0)
                            {
                                isDecide = false;
                                BalanceLeft.parent.DOLocalMoveY(2, 3);
                                BalanceRight.parent.DOLocalMoveY(2, 3);
                                BalancePointer.DOLocalRotate(new Vector3(0, 0, 0), 3);
                                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, BalancePointer, "BalanceMove");
                            }
                        }
                        if (hit.collider.name == "BalanceRight")
                        {
                            if (BalanceRight.childCount > 0)
                            {
                                int j = 0;
                                while (j < BalanceRight.childCount)
                                {
                                    TypeToWeighPos(BalanceRight.GetChild(j));
                                }
                            }
                            if (BalanceLeft.childCount == 0 && BalanceRight.childCount == 0)
                            {
                                isDecide = false;
                                BalanceLeft.parent.DOLocalMoveY(2, 3);
                                BalanceRight.parent.DOLocalMoveY(2, 3);
                                BalancePointer.DOLocalRotate(new Vector3(0, 0, 0), 3);
                                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, BalancePointer, "BalanceMove");
                            }
                        }
                    }
                }

            }
            else if (Input.GetMouseButton(0))
            {
                // Ignores drags that did not start on a weight.
                if (tempObj != null)
                {
                    Vector3 delta = Input.mousePosition - lastDeltaV;
                    lastDeltaV = Input.mousePosition;
                    // Movement must reach 5 pixels on one axis in a single frame to start the
                    // drag; after that it keeps following the cursor until release.
                    if (Mathf.Abs(delta.x) >= Mindelta || Mathf.Abs(delta.y) >= Mindelta)
                    {
                        isCanMove = true;
                    }
                    if (isCanMove)
                    {
                        if (tempObj != null)
                        {
                            Vector3 objScreenPos = Camera.main.WorldToScreenPoint(this.transform.position);

                            Vector3 touchPos = Input.mousePosition;
                            touchPos.z = Mathf.Abs(Camera.main.transform.position.z);
                            Vector3 currWorldPos = Camera.main.ScreenToWorldPoint(touchPos);
                            RaycastHit2D hit = Physics2D.Raycast(currWorldPos, Vector2.zero, 1000);

                            Vector3 mousePosnew = Input.mousePosition;
                            mousePosnew.z = objScreenPos.z;
                            tempObj.transform.position = Camera.main.ScreenToWorldPoint(mousePosnew);

                            // White means the cursor is over a collider, grey means it is over
                            // empty space. EndWeight is untagged only while the cursor is over it
                            // and tagged InteractPoint again otherwise.
                            if (hit.collider != null)
                            {
                                tempObj.GetComponent<SpriteRenderer>().color = Color.white;
                                if (hit.collider.name == "EndWeight")
                                {
                                    EndWeight.tag = "Untagged";
                                }
                                else
                                {
                                    EndWeight.tag = "InteractPoint";
                                }
                            }
                            else
                            {
                                tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                                EndWeight.tag = "InteractPoint";
                            }
                        }
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Release decides where the held weight goes: a pan with room, EndWeight for
                // judging, or back to its bank for anything else.
                if (tempObj != null)
                {
                    Vector3 touchPos = Input.mousePosition;
                    touchPos.z = Mathf.Abs(Camera.main.transform.position.z);
                    Vector3 currWorldPos = Camera.main.ScreenToWorldPoint(touchPos);
                    RaycastHit2D hit = Physics2D.Raycast(currWorldPos, Vector2.zero, 1000);

                    if (hit.collider != null)
                    {
                        if (hit.collider.name == "BalanceLeft")
                        {
                            // Capacity is checked before reparenting; with BalanceMaxIndex 3, a
                            // pan already holding three weights rejects the drop.
                            if (BalanceLeft.childCount < BalanceMaxIndex)
                            {
                                tempObj.transform.parent = BalanceLeft;
                                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "DownTray");
                                // Re-lays out the whole pan so the new weight joins the row at the
                                // next slot.
                                BalancePos(BalanceLeft);
                            }
                            else
                            {
                                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["641"].getContent(DataManager.Instance.language), "");
                                TypeToWeighPos(tempObj.transform);
                            }
                        }
                        else if (hit.collider.name == "BalanceRight")
                        {
                            if (BalanceRight.childCount < BalanceMaxIndex)
                            {
                                tempObj.transform.parent = BalanceRight;
                                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "DownTray");
                                BalancePos(BalanceRight);
                            }
                            else
                            {
                                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["641"].getContent(DataManager.Instance.language), "");
                                TypeToWeighPos(tempObj.transform);
                            }
                        }
                        else if (hit.collider.name == "EndWeight")
                        {
                            // GameDecide reparents the weight to EndWeight and may end the round.
                            GameDecide(tempObj);
                        }
                        else
                        {
                            TypeToWeighPos(tempObj.transform);
                        }
                    }
                    else
                    {
                        TypeToWeighPos(tempObj.transform);
                        // Returning a weight when nothing is under the cursor can leave both pans
                        // empty after a weighing, so the balance is levelled and isDecide cleared,
                        // as when the pans are emptied by clicking.
                        if (isDecide && BalanceLeft.childCount == 0 && BalanceRight.childCount == 0)
                        {
                            isDecide = false;
                            BalanceLeft.parent.DOLocalMoveY(2, 3);
                            BalanceRight.parent.DOLocalMoveY(2, 3);
                            BalancePointer.DOLocalRotate(new Vector3(0, 0, 0), 3);
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, BalancePointer, "BalanceMove");
                        }
                    }
                    // Restores the collider and colour of the weight, wherever it was dropped, so
                    // it can be picked again, and clears the drag state.
                    if (tempObj != null)
                    {
                        tempObj.GetComponent<BoxCollider2D>().enabled = true;
                        tempObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1f);
                        isCanMove = false;
                        tempObj = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays the desk sound and puts a weight back at its home spot. The parent comes from
    /// balanceType and the position from Wpos saved by the last WeightPos.
    /// </summary>
    public void TypeToWeighPos(Transform TypeTransform)
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "DownDesk");
        switch (TypeTransform.GetComponent<Weight>().balanceType)
        {
            case ConstPara.BalanceType.LeftBank:
                TypeTransform.parent = LeftBank;
                break;
            case ConstPara.BalanceType.RightBank:
                TypeTransform.parent = RightBank;
                break;
            // For these types the parent is left unchanged, so Wpos is applied relative to
            // whatever the current parent is; for an unparented weight that is world space.
            case ConstPara.BalanceType.None:
                break;
            case ConstPara.BalanceType.BalanceLeft:
                break;
            case ConstPara.BalanceType.BalanceRight:
                break;
        }
        // A weight sent home without a later WeightPos keeps its old Wpos, so weights that moved
        // between banks can overlap until the next layout.
        TypeTransform.localPosition = TypeTransform.GetComponent<Weight>().Wpos;
    }

    /// <summary>
    /// Touch version of the mouse handling: Began picks a weight or presses the balance or a pan,
    /// Moved drags, and Ended drops. Unlike the mouse path, dragging starts on the first move
    /// without the Mindelta threshold.
    /// </summary>
    private void moblieInputUpdate(Touch touch)
    {
        if (touch.phase == TouchPhase.Began)
        {
            // The press is located through Input.mousePosition rather than touch.position, with no
            // upward offset.
            Vector3 touchPos = Input.mousePosition;
            touchPos.z = Mathf.Abs(Camera.main.transform.position.z);
            Vector3 currWorldPos = Camera.main.ScreenToWorldPoint(touchPos);

            RaycastHit2D hit = Physics2D.Raycast(currWorldPos, Vector2.zero, 1000);// 无视道具
            RaycastHit2D hit1 = Physics2D.Raycast(currWorldPos, Vector2.zero, 1000, layerMask);// 若指定层级
            if (hit1.collider != null)
            {
                if (hit1.collider.tag == "weight")
                {
                    tempObj = hit1.collider.gameObject;
                    tempObj.transform.parent = null;
                    tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                    tempObj.GetComponent<BoxCollider2D>().enabled = false;
                }
            }
            if (hit.collider != null)
            {
                if (hit.collider.name == "Balance")
                {
                    isDecide = true;
                    BalanceDecide();
                }
                if (isDecide)
                {
                    if (hit.collider.name == "BalanceLeft")
                    {
                        if (BalanceLeft.childCount > 0)
                        {
                            int j = 0;
                            while (j < BalanceLeft.childCount)
                            {
                                TypeToWeighPos(BalanceLeft.GetChild(j));
                            }
                        }
                        if (BalanceLeft.childCount == 0 && BalanceRight.childCount == 0)
                        {
                            isDecide = false;
                            BalanceLeft.parent.DOLocalMoveY(2, 3);
                            BalanceRight.parent.DOLocalMoveY(2, 3);
                            BalancePointer.DOLocalRotate(new Vector3(0, 0, 0), 3);
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, BalancePointer, "BalanceMove");
                        }
                    }
                    if (hit.collider.name == "BalanceRight")
                    {
                        if (BalanceRight.childCount > 0)
                        {
                            int j = 0;
                            while (j < BalanceRight.childCount)
                            {
                                TypeToWeighPos(BalanceRight.GetChild(j));
                            }
                        }
                        if (BalanceLeft.childCount == 0 && BalanceRight.childCount == 0)
                        {
                            isDecide = false;
                            BalanceLeft.parent.DOLocalMoveY(2, 3);
                            BalanceRight.parent.DOLocalMoveY(2, 3);
                            BalancePointer.DOLocalRotate(new Vector3(0, 0, 0), 3);
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, BalancePointer, "BalanceMove");
                        }
                    }
                }
            }

        }
        else if (touch.phase == TouchPhase.Moved)
        {
            if (tempObj != null)
            {
                Vector3 objScreenPos = Camera.main.WorldToScreenPoint(this.transform.position);

                // The weight is drawn 200 pixels above the finger so the finger does not cover it.
                Vector3 mousePosnew = new Vector3(touch.position.x, touch.position.y + 200);
                mousePosnew.z = objScreenPos.z;
                tempObj.transform.position = Camera.main.ScreenToWorldPoint(mousePosnew);

                // The hover raycast uses the same raised point, so the highlight and the drop
                // target match where the weight is drawn rather than where the finger is.
                Vector3 touchPos1 = new Vector3(touch.position.x, touch.position.y + 200);
                touchPos1.z = Mathf.Abs(Camera.main.transform.position.z);
                Vector3 currWorldPos1 = Camera.main.ScreenToWorldPoint(touchPos1);
                RaycastHit2D hit = Physics2D.Raycast(currWorldPos1, Vector2.zero, 1000);

                if (hit.collider != null)
                {
                    tempObj.GetComponent<SpriteRenderer>().color = Color.white;
                    if (hit.collider.name == "EndWeight")
                    {
                        EndWeight.tag = "Untagged";
                    }
                    else
                    {
                        EndWeight.tag = "InteractPoint";
                    }
                }
                else
                {
                    tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                    EndWeight.tag = "InteractPoint";
                }

            }
        }
        else if (touch.phase == TouchPhase.Ended)
        {
            if (tempObj != null)
            {
                // The drop is resolved at the raised point too, matching the hover feedback from
                // the Moved phase.
                Vector3 touchPos = new Vector3(touch.position.x, touch.position.y + 200);
                touchPos.z = Mathf.Abs(Camera.main.transform.position.z);
                Vector3 currWorldPos = Camera.main.ScreenToWorldPoint(touchPos);
                RaycastHit2D hit = Physics2D.Raycast(currWorldPos, Vector2.zero, 1000);

                if (hit.collider != null)
                {
                    if (hit.collider.name == "BalanceLeft")
                    {
                        if (BalanceLeft.childCount < BalanceMaxIndex)
                        {
                            tempObj.transform.parent = BalanceLeft;
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "DownTray");
                            BalancePos(BalanceLeft);
                        }
                        else
                        {
                            Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["641"].getContent(DataManager.Instance.language), "");
                            TypeToWeighPos(tempObj.transform);
                        }
                    }
                    else if (hit.collider.name == "BalanceRight")
                    {
                        if (BalanceRight.childCount < BalanceMaxIndex)
                        {
                            tempObj.transform.parent = BalanceRight;
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "DownTray");
                            BalancePos(BalanceRight);
                        }
                        else
                        {
                            Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["641"].getContent(DataManager.Instance.language), "");
                            TypeToWeighPos(tempObj.transform);
                        }
                    }
                    else if (hit.collider.name == "EndWeight")
                    {
                        GameDecide(tempObj);
                    }
                    else
                    {
                        TypeToWeighPos(tempObj.transform);
                    }
                }
                else
                {
                    TypeToWeighPos(tempObj.transform);
                    // Levels the balance when returning a weight leaves both pans empty after a
                    // weighing, as in the mouse path.
                    if (isDecide && BalanceLeft.childCount == 0 && BalanceRight.childCount == 0)
                    {
                        isDecide = false;
                        BalanceLeft.parent.DOLocalMoveY(2, 3);
                        BalanceRight.parent.DOLocalMoveY(2, 3);
                        BalancePointer.DOLocalRotate(new Vector3(0, 0, 0), 3);
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, BalancePointer, "BalanceMove");
                    }
                }
                if (tempObj != null)
                {
                    tempObj.GetComponent<BoxCollider2D>().enabled = true;
                    tempObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1f);
                    isCanMove = false;
                    tempObj = null;
                }
            }
        }
    }

    /// <summary>
    /// Spends one weighing and, if weighings remain and both pans hold weights, tilts the pans
    /// toward the heavier summed kg and moves the counter indicator. Because the decrement comes
    /// first, a press with an empty pan also uses up a weighing.
    /// </summary>
    public void BalanceDecide()
    {
        BalanceCount--;
        // Starting from 4, the presses take the count to 3, 2 and 1, which are allowed; the next
        // press reaches 0, shows hint 643 and stays clamped at 0.
        if (BalanceCount >= 1)
        {
            if (BalanceLeft.childCount > 0 && BalanceRight.childCount > 0)
            {
                int BalanceLeftCount = 0;
                int BalanceRightCount = 0;
                for (int i = 0; i < BalanceLeft.childCount; i++)
                {
                    BalanceLeftCount += BalanceLeft.GetChild(i).GetComponent<Weight>().kg;
                }
                for (int i = 0; i < BalanceRight.childCount; i++)
                {
                    BalanceRightCount += BalanceRight.GetChild(i).GetComponent<Weight>().kg;
                }

                // The heavier side drops to 1.5 and the lighter rises to 2.5, with the pointer
                // turning 5 degrees toward the heavier side over 3 seconds. For example, two
                // normal weights (2+2=4) against one normal and the odd one (2+3=5) tips right.
                if (BalanceLeftCount > BalanceRightCount)
                {
                    BalanceLeft.parent.DOLocalMoveY(1.5f, 3);
                    BalanceRight.parent.DOLocalMoveY(2.5f, 3);
                    BalancePointer.DOLocalRotate(new Vector3(0, 0, 5f), 3);
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, BalancePointer, "BalanceMove");
                }
                else if (BalanceLeftCount < BalanceRightCount)
                {
                    BalanceLeft.parent.DOLocalMoveY(2.5f, 3);
                    BalanceRight.parent.DOLocalMoveY(1.5f, 3);
                    BalancePointer.DOLocalRotate(new Vector3(0, 0, -5f), 3);
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, BalancePointer, "BalanceMove");
                }
                else if (BalanceLeftCount == BalanceRightCount)
                {
                    BalanceLeft.parent.DOLocalMoveY(2f, 3);
                    BalanceRight.parent.DOLocalMoveY(2f, 3);
                    BalancePointer.DOLocalRotate(new Vector3(0, 0, 0), 3);
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, BalancePointer, "BalanceMove");
                }
                // Indicator index is the remaining count minus one, so with 2 weighings left it
                // moves to EndWeight_X[1].
                EndWeightCount.DOLocalMoveX(EndWeight_X[BalanceCount - 1], 1f);
            }
            else
            {
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["642"].getContent(DataManager.Instance.language), "");
            }
        }
        else
        {
            Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["643"].getContent(DataManager.Instance.language), "");
            BalanceCount = 0;
        }
    }

    /// <summary>
    /// Sends the children of the given transform whose balanceType is BalanceLeft or BalanceRight
    /// to LeftBank or RightBank, retagging them as bank weights. Once the transform is empty, both
    /// banks are laid out again.
    /// </summary>
    public void WeightEmpty(Transform Weight)
    {
        if (Weight.childCount > 0)
        {
            int i = 0;
            while (i < Weight.childCount)
            {
                switch (Weight.GetChild(i).GetComponent<Weight>().balanceType)
                {
                    case ConstPara.BalanceType.BalanceLeft:
                        Weight.GetChild(i).GetComponent<Weight>().balanceType = ConstPara.BalanceType.LeftBank;
                        Weight.GetChild(i).parent = LeftBank;
                        break;
                    case ConstPara.BalanceType.BalanceRight:
                        Weight.GetChild(i).GetComponent<Weight>().balanceType = ConstPara.BalanceType.RightBank;
                        Weight.GetChild(i).parent = RightBank;
                        break;
                }
            }
            if (Weight.childCount == 0)
            {
                WeightPos(LeftBank);
                WeightPos(RightBank);
            }
        }
    }

    /// <summary>
    /// Places the dropped weight 0.6 above EndWeight and judges it by kg. The odd weight starts the
    /// reveal through GameEnd; a normal weight shows text 644 on the game-over panel and stays on
    /// EndWeight until a reset or skip.
    /// </summary>
    public void GameDecide(GameObject endWeight)
    {
        endWeight.transform.parent = EndWeight;

        endWeight.transform.position = EndWeight.position + new Vector3(0, 0.6f, 0);
        if (endWeight.GetComponent<Weight>().kg != WeightKG)
        {
            GameEnd();
        }
        else
        {
            OverText.text = DataManager.Instance.languageModles["644"].getContent(DataManager.Instance.language);
            GameOverUI.SetActive(true);
        }
    }

    /// <summary>
    /// Hides skip and shows the EndWeightBK reveal. Its EndWeight child scales to full size over 1
    /// second, then the cap slides and tilts open over 3 seconds.
    /// </summary>
    public void GameEnd()
    {
        SkipBut.gameObject.SetActive(false);
        EndWeightBK.gameObject.SetActive(true);
        EndWeightBK.Find("EndWeight").DOScale(new Vector3(1f, 1f, 1f), 1f).OnComplete(() =>
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, EndWeightBK, "OpenCap");
            EndWeightBK.Find("EndWeight/Cap").DOLocalMove(new Vector3(1, 2.6f, 0), 3);
            // The result is reported only after the cap rotation completes, with true as the
            // second argument; disabling the component then stops all further input.
            EndWeightBK.Find("EndWeight/Cap").DOLocalRotate(new Vector3(0f, 0f, -20f), 3).OnComplete(() =>
            {
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["645"].getContent(DataManager.Instance.language), "");
                GameManager.instance().FinishGame(firstPersonScene.sgid, true);
                this.enabled = false;
            });
        });
    }

    /// <summary>
    /// Clears the pans, the WeightLeft and WeightRight holders and any weight on EndWeight, then
    /// levels the balance and spawns a fresh set of weights with a new odd one. Also called from
    /// Start to rebuild a finished game.
    /// </summary>
    public void ResetDown()
    {
        if (BalanceLeft.childCount > 0)
        {
            for (int i = 0; i < BalanceLeft.childCount; i++)
            {
                Destroy(BalanceLeft.GetChild(i).gameObject);
            }
        }
        if (BalanceRight.childCount > 0)
        {
            for (int i = 0; i < BalanceRight.childCount; i++)
            {
                Destroy(BalanceRight.GetChild(i).gameObject);
            }
        }
        if (WeightLeft.childCount > 0)
        {
            for (int i = 0; i < WeightLeft.childCount; i++)
            {
                Destroy(WeightLeft.GetChild(i).gameObject);
            }
        }
        if (WeightRight.childCount > 0)
        {
            for (int i = 0; i < WeightRight.childCount; i++)
            {
                Destroy(WeightRight.GetChild(i).gameObject);
            }
        }
        // Only the first EndWeight child is destroyed.
        if (EndWeight.childCount > 0)
        {
            Destroy(EndWeight.GetChild(0).gameObject);
        }
        // Puts back the tag that dragging over EndWeight may have removed.
        EndWeight.tag = "InteractPoint";

        isDecide = false;
        BalanceLeft.parent.DOLocalMoveY(2, 3);
        BalanceRight.parent.DOLocalMoveY(2, 3);
        BalancePointer.DOLocalRotate(new Vector3(0, 0, 0), 3);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, BalancePointer, "BalanceMove");
        // InsProfab clears the banks itself and restarts the round, including BalanceCount and the
        // indicator position, after its delay.
        InsProfab();

        GameOverUI.SetActive(false);
    }

    /// <summary>
    /// Finishes the puzzle without solving it: a wrong weight left on EndWeight is put back on a
    /// bank, and the odd weight is placed on EndWeight. Then the same cap-opening reveal as GameEnd
    /// plays, reporting false instead of true.
    /// </summary>
    public void GameSkip()
    {
        GameOverUI.SetActive(false);
        if (EndWeight.childCount > 0)
        {
            // A returned weight goes to RightBank when LeftBank has more than five weights,
            // otherwise to LeftBank, and both banks are then laid out again.
            if (LeftBank.childCount > 5)
            {
                EndWeight.GetChild(0).transform.parent = RightBank;
            }
            else
            {
                EndWeight.GetChild(0).transform.parent = LeftBank;
            }
            WeightPos(LeftBank);
            WeightPos(RightBank);
        }

        // Searches every Weight under this object for kg other than WeightKG and seats each one
        // found 0.6 above EndWeight, matching where GameDecide puts a dropped weight.
        Weight[] endWeight = transform.GetComponentsInChildren<Weight>();
        foreach (Weight endWeightKG in endWeight)
        {
            //修改称盘建筑物的父物体为 称盘
            if (endWeightKG.kg != WeightKG)
            {
                endWeightKG.transform.parent = EndWeight;
                endWeightKG.transform.position = EndWeight.position + new Vector3(0, 0.6f, 0);
            }
        }
        SkipBut.gameObject.SetActive(false);
        EndWeightBK.gameObject.SetActive(true);
        EndWeightBK.Find("EndWeight").DOScale(new Vector3(1f, 1f, 1f), 1f).OnComplete(() =>
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, EndWeightBK, "OpenCap");
            EndWeightBK.Find("EndWeight/Cap").DOLocalMove(new Vector3(1, 2.6f, 0), 3);
            EndWeightBK.Find("EndWeight/Cap").DOLocalRotate(new Vector3(0f, 0f, -20f), 3).OnComplete(() =>
            {
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["645"].getContent(DataManager.Instance.language), "");
                GameManager.instance().FinishGame(firstPersonScene.sgid, false);
                this.enabled = false;
            });
        });
    }

    /// <summary>
    /// On Windows the skip works only in the juqing story difficulty and otherwise does nothing. On
    /// Android and iOS it requests a rewarded video with the skip award type and this game's sgid
    /// instead of skipping directly.
    /// </summary>
    public void SkipDown()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // 若游戏难度是剧情模式 就打开成功界面隐藏跳过按钮
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            List<System.Object> adParams = new List<System.Object>();
            adParams.Add(ConstPara.adAwardType.gameSkip);
            adParams.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(adParams);
        }
    }

    /// <summary>
    /// Restores the camera's field of view changed in Start, skipping it when no main camera
    /// remains during teardown.
    /// </summary>
    void OnDestroy()
    {
        if (Camera.main != null)
        {
            Camera.main.fieldOfView = 60f;
        }
    }
}
