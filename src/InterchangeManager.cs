/*
 * Runs the sliding-stone puzzle. Awake builds an invisible grid of cells from the prefab. Start
 * either locks the puzzle when its small game is already finished, or prepares each stone and
 * wires the skip and reset buttons. While isPlay is true, Update turns press, drag and release
 * into SelectFlagstone, DragFlagstone and DropFlagstone, which move one stone along one axis and
 * hand the drop to that stone. GameJudge compares PlayerGrids with each visible stone's EndRange
 * and wins through PlayEnd; GameSkip ends without a win, and both stop input, disable stone
 * colliders and report to GameManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Util;

/// <summary>
/// 石板互换(M33)：生成网格，拖动石板(Flagstone)，每块石板都落到自己的终点格即通关
/// </summary>
public class InterchangeManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and never cleared; with two managers alive, the later Awake wins.
    /// </summary>
    private static InterchangeManager _instance;

    public FirstPersonScene firstPersonScene;
    public MeshRange meshRange;                 //网格的宽高
    public Vector2 startPos;                    //起始格位置
    public Transform parentTran;                //网格父节点
    public GameObject groovePre;                //网格预设(Grid)
    public Transform Flagstones;                //石板父节点
    public Button SkipBut;
    public Button ResetBut;
    public List<string> FlagstoneID;            //不显示的石板(道具ID)
    [HideInInspector]
    public List<Vector2> PlayerGrids = new List<Vector2>();   //已有石板落位的终点格

    /// <summary>
    /// Indexed [x, y]: the first index runs over meshRange.widght along x, the second over height
    /// along y.
    /// </summary>
    private Grid[,] m_grids;
    /// <summary>
    /// The stone being dragged; null when no press hit a stone, and after a drop, reset or end.
    /// </summary>
    private GameObject hitObj;
    /// <summary>
    /// Screen position of the press in pixels; DragFlagstone measures its 25-pixel axis test from
    /// here.
    /// </summary>
    private Vector3 InputStartPOS;
    /// <summary>
    /// Gates both the per-frame input and GameJudge; false once the puzzle is won, skipped or found
    /// already finished.
    /// </summary>
    private bool isPlay;

    [System.Serializable]
    public class MeshRange
    {
        //网格的宽高
        public int widght;
        public int height;
    }

    //网格地图数据
    public Grid[,] MeshGridData
    {
        get { return m_grids; }
    }

    public static InterchangeManager instance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
        // Built in Awake so the cells exist before Start prepares the stones.
        CreateMesh();
    }

    void Start()
    {
        // Done means the decimal string of the sgid enum value is in finishedSmallGame; then the
        // stones stay as they are, both buttons are hidden and no listeners are added.
        if (Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            isPlay = false;
            SkipBut.gameObject.SetActive(false);
            ResetBut.gameObject.SetActive(false);
            return;
        }
        isPlay = true;
        // Enumerating a Transform visits every direct child of Flagstones, inactive ones included.
        foreach (Transform flagstone in Flagstones)
        {
            flagstone.GetComponent<Flagstone>().FlagstoneSet();
            flagstone.GetComponent<Flagstone>().EndRangeGroove();
        }
        SkipBut.onClick.AddListener(SkipDown);
        ResetBut.onClick.AddListener(ResetDown);
        // On Windows the hard (nandu) difficulty gets no skip button; SkipDown on Windows also
        // skips only under juqing.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.nandu)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        if (isPlay)
        {
            SliderMove();
        }
    }

    /// <summary>
    /// 创建网格
    /// </summary>
    public void CreateMesh()
    {
        // A zero dimension returns early and leaves any existing grid as it was.
        if (meshRange.widght == 0 || meshRange.height == 0)
        {
            return;
        }
        // Destroys the cells of an earlier build before the array is replaced.
        ClearMesh();
        m_grids = new Grid[meshRange.widght, meshRange.height];
        for (int row = 0; row < meshRange.widght; row++)
        {
            for (int column = 0; column < meshRange.height; column++)
            {
                CreateGrid(row, column);
            }
        }
    }

    public void ClearMesh()
    {
        if (m_grids == null || m_grids.Length == 0)
        {
            return;
        }
        foreach (Grid grid in m_grids)
        {
            if (grid != null && grid.gameObject != null)
            {
                Destroy(grid.gameObject);
            }
        }
        // Nulls the slots so no destroyed cell is reached through the old array.
        Array.Clear(m_grids, 0, m_grids.Length);
    }

    public void CreateGrid(int row, int column)
    {
        GameObject go = Instantiate(groovePre, parentTran);
        Grid grid = go.GetComponent<Grid>();
        // Cell (row, column) sits at startPos plus row cell widths on x and column cell heights on
        // y, in parentTran's local space: startPos (-2, -1) with 1 by 1.5 cells puts cell (2, 1)
        // at (0, 0.5).
        float x = startPos.x + grid.gridWidght * row;
        float y = startPos.y + grid.girdHeight * column;
        go.transform.localPosition = new Vector2(x, y);
        m_grids[row, column] = grid;
        grid.isHinder = false;
        // Alpha 0 keeps the cell in place but invisible.
        grid.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
    }

    /// <summary>
    /// 坐标所在的格子(不取整)
    /// </summary>
    public Vector2 V3OFGrid(Vector2 hand)
    {
        // Offsets are divided by the prefab's cell size, the one cells were spaced with:
        // startPos.x -2, width 1 and hand.x 0.5 give 2.5 before EqualityZero; a coordinate equal
        // to startPos gives 0 directly.
        float x = 0;
        float y = 0;
        if (!MainManager.instance().FloatEquality(hand.x, startPos.x))
        {
            x = MainManager.instance().EqualityZero((hand.x - startPos.x) / groovePre.GetComponent<Grid>().gridWidght);
        }
        if (!MainManager.instance().FloatEquality(hand.y, startPos.y))
        {
            y = MainManager.instance().EqualityZero((hand.y - startPos.y) / groovePre.GetComponent<Grid>().girdHeight);
        }
        return new Vector2(x, y);
    }

    /// <summary>
    /// 格子坐标转本地坐标
    /// </summary>
    public Vector2 GridTransform(float row, float column)
    {
        // Inverse of V3OFGrid and also takes fractions: row 2.5 with width 1 and startPos.x -2
        // gives x 0.5.
        float x = startPos.x + groovePre.GetComponent<Grid>().gridWidght * row;
        float y = startPos.y + groovePre.GetComponent<Grid>().girdHeight * column;
        return new Vector2(x, y);
    }

    /// <summary>
    /// 拖动石板：按下选中，横向或纵向拖动，松开落格
    /// </summary>
    public void SliderMove()
    {
        // iOS and Android read only a single-finger touch, the Windows editor and player read the
        // left mouse button, and other platforms get no input.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount == 1)
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    SelectFlagstone();
                }
                else if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    DragFlagstone();
                }
                else if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    DropFlagstone();
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Separate ifs: on the press frame DragFlagstone runs too, but with no movement yet
            // its 25-pixel test fails.
            if (Input.GetMouseButtonDown(0))
            {
                SelectFlagstone();
            }
            if (Input.GetMouseButton(0))
            {
                DragFlagstone();
            }
            if (Input.GetMouseButtonUp(0))
            {
                DropFlagstone();
            }
        }
    }

    private void SelectFlagstone()
    {
        Vector3 Inputpos = Input.mousePosition;
        // ScreenToWorldPoint needs a depth in front of the camera; the camera's distance from z =
        // 0 puts the point on that plane when the camera looks along z.
        Inputpos.z = Mathf.Abs(Camera.main.transform.position.z);
        // A zero direction makes the 2D raycast a point test that hits the collider under the
        // cursor.
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Inputpos), Vector2.zero, 1000);
        // Only colliders that are direct children of Flagstones can be picked, so other colliders
        // never start a drag.
        if (hit.collider != null && hit.collider.transform.parent == Flagstones)
        {
            hitObj = hit.collider.gameObject;
            InputStartPOS = Input.mousePosition;
        }
    }

    private void DragFlagstone()
    {
        if (hitObj == null)
        {
            return;
        }
        Vector3 Inputpos = Input.mousePosition;
        Inputpos.z = Mathf.Abs(Camera.main.transform.position.z);
        Vector3 InputWorldPos = Camera.main.ScreenToWorldPoint(Inputpos);
        // Both offsets are measured from the press, not the last frame: a press at (100, 100) with
        // the cursor at (140, 110) drags horizontally; beyond 25 pixels on both axes, or within 25
        // on both, the stone does not move.
        Flagstone flagstone = hitObj.GetComponent<Flagstone>();
        //横向拖动
        if (Mathf.Abs(Input.mousePosition.x - InputStartPOS.x) > 25.0f && Mathf.Abs(Input.mousePosition.y - InputStartPOS.y) < 25.0f)
        {
            Vector2 targetPosX = new Vector2(InputWorldPos.x, hitObj.transform.position.y);
            // ChessBoard checks the point in Flagstones' local space; a refused point leaves the
            // stone where it was, an accepted one puts the stone's pivot at the cursor's x and
            // keeps its y.
            if (flagstone.ChessBoard(hitObj.transform.parent.InverseTransformPoint(targetPosX)))
            {
                hitObj.transform.position = targetPosX;
            }
        }
        //纵向拖动
        if (Mathf.Abs(Input.mousePosition.y - InputStartPOS.y) > 25.0f && Mathf.Abs(Input.mousePosition.x - InputStartPOS.x) < 25.0f)
        {
            // Mirrors the horizontal case: y follows the cursor and x is kept.
            Vector2 targetPosY = new Vector2(hitObj.transform.position.x, InputWorldPos.y);
            if (flagstone.ChessBoard(hitObj.transform.parent.InverseTransformPoint(targetPosY)))
            {
                hitObj.transform.position = targetPosY;
            }
        }
    }

    private void DropFlagstone()
    {
        if (hitObj != null)
        {
            // The stone's own SliderMove decides where it settles; clearing hitObj afterwards ends
            // the drag.
            hitObj.GetComponent<Flagstone>().SliderMove();
            hitObj = null;
        }
    }

    /// <summary>
    /// 每块显示的石板都在自己的终点格即通关
    /// </summary>
    public void GameJudge()
    {
        if (!isPlay)
        {
            return;
        }
        // Inactive stones are left out, so with no active stone the game ends at once;
        // List.Contains matches cells by exact Vector2.Equals.
        foreach (Transform flagstone in Flagstones)
        {
            if (flagstone.gameObject.activeSelf && !PlayerGrids.Contains(flagstone.GetComponent<Flagstone>().EndRange))
            {
                return;
            }
        }
        PlayEnd();
    }

    public void PlayEnd()
    {
        isPlay = false;
        // Disabling the colliders means no later raycast can pick a stone.
        hitObj = null;
        SkipBut.gameObject.SetActive(false);
        ResetBut.gameObject.SetActive(false);
        foreach (Transform flagstone in Flagstones)
        {
            flagstone.GetComponent<BoxCollider2D>().enabled = false;
        }
        // true reports a win; GameSkip reports the same game with false.
        GameManager.instance().FinishGame(firstPersonScene.sgid, true);
    }

    public void GameSkip()
    {
        // Runs without checking isPlay; active stones run SkipGrid, while inactive ones only lose
        // their collider.
        isPlay = false;
        hitObj = null;
        foreach (Transform flagstone in Flagstones)
        {
            if (flagstone.gameObject.activeSelf)
            {
                flagstone.GetComponent<Flagstone>().SkipGrid();
            }
            flagstone.GetComponent<BoxCollider2D>().enabled = false;
        }
        SkipBut.gameObject.SetActive(false);
        ResetBut.gameObject.SetActive(false);
        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
    }

    public void SkipDown()
    {
        // On Windows the skip happens at once only under juqing; other difficulties do nothing
        // here.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // The list carries the reward type and the game id to the rewarded-video call; this
            // method itself does not skip.
            List<object> theAdList = new List<object>();
            theAdList.Add(ConstPara.adAwardType.gameSkip);
            theAdList.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(theAdList);
        }
    }

    public void ResetDown()
    {
        // Clears the recorded landings before each visible stone runs ResetGrid.
        hitObj = null;
        PlayerGrids.Clear();
        foreach (Transform flagstone in Flagstones)
        {
            if (flagstone.gameObject.activeSelf)
            {
                flagstone.GetComponent<Flagstone>().ResetGrid();
            }
        }
    }
}
