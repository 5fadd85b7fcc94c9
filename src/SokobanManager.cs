/*
 * Runs a grid-based Sokoban puzzle. It builds a widght × height array of Grid cells from a prefab,
 * then marks the current level's goal cells, blocked cells, walls and boxes; Customs selects the
 * level in startPos and in the per-level lists filled in Awake. While the puzzle is unfinished,
 * each frame a mouse drag of more than 50 pixels is passed to the Sokoban player component as a
 * horizontal or vertical move. The cell flags isHinder and isEnd in m_grids are the shared state
 * exposed through MeshGridData, and each SokobanBox tracks its current cell in sliderRange. Reset,
 * skip and completion routines rewrite that state and report to GameManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SokobanManager : MonoBehaviour
{
    private FirstPersonScene firstPersonScene;

    /// <summary>
    /// Board size in cells; CreateMesh does nothing if either dimension is 0.
    /// </summary>
    public MeshRange meshRange;

    // 网格起点
    public Vector2[] startPos;
    // 选择关卡 
    public int Customs = 0;

    public Transform SokobanPlayer;

    public Button Reset;
    // 网格创建预设
    public Transform parentTran;
    public GameObject groovePre;
    // 操作墙体
    public Transform WallParent;
    public GameObject WallProfad;
    // 操作箱子
    public Transform BoxParent;
    public GameObject BoxProfad;

    /// <summary>
    /// Screen position where the current mouse press began; drags are measured from it.
    /// </summary>
    Vector3 InputStartPOS;

    /// <summary>
    /// Movement gate: while it is true, SokobanPlayerMove sends no swipes to the player.
    /// </summary>
    [HideInInspector]
    public bool ismove = false;

    // 起点集合
    public Vector2[] StartRange;
    //障碍物
    public Vector2[] HinderGrid_1;
    public Vector2[] HinderGrid_2;
    public Vector2[] HinderGrid_3;
    List<Vector2[]> HinderGrids = new List<Vector2[]>();
    //墙体
    public Vector2[] WallGrid_1;
    public Vector2[] WallGrid_2;
    public Vector2[] WallGrid_3;
    List<Vector2[]> WallGrids = new List<Vector2[]>();
    //箱子
    public Vector2[] BoxGrid_1;
    public Vector2[] BoxGrid_2;
    public Vector2[] BoxGrid_3;
    List<Vector2[]> BoxGrids = new List<Vector2[]>();

    /// <summary>
    /// Goal cells per level; BoxGridToEndGrid and InvokeEndpos index it with Customs.
    /// </summary>
    public List<List<Vector2>> EndRanges = new List<List<Vector2>>();
    //终点区域
    public List<Vector2> EndRange_1;
    public List<Vector2> EndRange_2;
    public List<Vector2> EndRange_3;

    public Button SkipBut;

    /// <summary>
    /// Once true, Update stops reading input. It is set when the game was already finished, on
    /// completion, or after a skip.
    /// </summary>
    private bool isEnd = false;

    public Grid[,] MeshGridData
    {
        get { return m_grids; }
    }

    /// <summary>
    /// Board cells indexed [row, column], which are the x and y of the levels' Vector2 entries.
    /// </summary>
    private Grid[,] m_grids;

    /// <summary>
    /// Set in Awake, so instance() returns null until a SokobanManager has awoken, and after that
    /// it returns the most recently awoken one.
    /// </summary>
    private static SokobanManager _instance;
    public static SokobanManager instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;

        // Levels are stored in reverse: index 0 holds the _3 arrays, 1 the _2 arrays and 2 the _1
        // arrays, so Customs = 0 uses HinderGrid_3, WallGrid_3, BoxGrid_3 and EndRange_3.
        HinderGrids.Add(HinderGrid_3);
        HinderGrids.Add(HinderGrid_2);
        HinderGrids.Add(HinderGrid_1);

        WallGrids.Add(WallGrid_3);
        WallGrids.Add(WallGrid_2);
        WallGrids.Add(WallGrid_1);

        BoxGrids.Add(BoxGrid_3);
        BoxGrids.Add(BoxGrid_2);
        BoxGrids.Add(BoxGrid_1);

        EndRanges.Add(EndRange_3);
        EndRanges.Add(EndRange_2);
        EndRanges.Add(EndRange_1);
    }

    private void Start()
    {
        firstPersonScene = transform.GetComponent<FirstPersonScene>();
        // If this small game's sgid, as an int in text form, is in the player's finished list, the
        // puzzle is locked: no board is built, no button listeners are added and Update never
        // moves.
        if (Game.Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            isEnd = true;
            Reset.gameObject.SetActive(false);
            SkipBut.gameObject.SetActive(false);
            return;
        }
        else
        {
            Reset.gameObject.SetActive(true);
        }

        // 初始化
        Customs = 0;
        // 生成方格
        CreateMesh();
        isEnd = false;

        Reset.onClick.AddListener(GameReset);
        SkipBut.onClick.AddListener(SkipDown);

        // On Windows the skip button stays visible only in juqing difficulty. On Android and
        // iPhone, SkipDown handles it through a rewarded video instead.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if ((int)Game.Util.Singleton<DataManager>.Instance.save.difficulty != (int)ConstPara.difficultyMode.juqing)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }

    private void Update()
    {
        // 移动
        if (!isEnd)
        {
            SokobanPlayerMove();
        }
    }

    // 生成网格数据
    public void CreateMesh()
    {
        if (meshRange.widght == 0 || meshRange.height == 0)
        {
            return;
        }
        // Destroys the previous board's cell objects before the array is replaced.
        ClearMesh();
        //创建网格
        m_grids = new Grid[meshRange.widght, meshRange.height];
        // Cells are created first, then the level steps after the loop run in order: goals,
        // blocked cells, walls, boxes. Boxes read isEnd to pick their colour, and a cell in both
        // the goal and blocked lists ends up transparent because HinderGrid runs later.
        for (int i = 0; i < meshRange.widght; i++)
        {
            for (int j = 0; j < meshRange.height; j++)
            {
                CreateGrid(i, j);
            }
        }
        // 关卡终点
        EndRangeGroove(Customs);
        // 隔断障碍
        HinderGrid(Customs);
        // 生成墙体
        InprofadWall(Customs);
        // 生成箱子
        InprofadBox(Customs);
    }

    // 清除网格数据
    public void ClearMesh()
    {
        if (m_grids == null || m_grids.Length == 0)
        {
            return;
        }

        Grid[,] tempMesgData = m_grids;
        // GetUpperBound is inclusive, hence <= in both loops.
        int maxRowCount = tempMesgData.GetUpperBound(0);
        int maxColumnCount = tempMesgData.GetUpperBound(1);

        for (int i = tempMesgData.GetLowerBound(0); i <= maxRowCount; i++)
        {
            for (int j = tempMesgData.GetLowerBound(1); j <= maxColumnCount; j++)
            {
                Grid grid = tempMesgData[i, j];
                if (grid.gameObject != null)
                {
                    Destroy(grid.gameObject);
                }
            }
        }
        // Sets every entry to null. The cell objects themselves are removed at the end of the
        // frame, because Unity's Destroy is deferred.
        Array.Clear(m_grids, 0, m_grids.Length);
    }

    //生成网格
    public void CreateGrid(int row, int column)
    {
        GameObject go = Instantiate(groovePre, parentTran);
        Grid grid = go.GetComponent<Grid>();

        // Cell position = level origin + index × cell size. For example, origin (−2, −1), size
        // 0.5, row 3 and column 1 give (−0.5, −0.5).
        float x = startPos[Customs].x + (grid.gridWidght) * row;
        float y = startPos[Customs].y + (grid.girdHeight) * column;
        go.transform.localPosition = new Vector2(x, y);
        //赋值
        m_grids[row, column] = grid;
        //初始化为未占用
        grid.isHinder = false;

        // Alpha 0 keeps the cell invisible unless EndRangeGroove colours it as a goal.
        grid.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
    }

    //生成障碍物
    public void HinderGrid(int Index)
    {
        // An empty list leaves every cell unblocked. Entries are truncated to int and must lie
        // inside the board.
        if (HinderGrids[Index].Length == 0)
        {
            return;
        }

        for (int i = 0; i < HinderGrids[Index].Length; i++)
        {
            m_grids[(int)HinderGrids[Index][i].x, (int)HinderGrids[Index][i].y].isHinder = true;
            // Blocked cells stay invisible, which also hides a goal colour set earlier on the same
            // cell.
            m_grids[(int)HinderGrids[Index][i].x, (int)HinderGrids[Index][i].y].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        }
    }

    //生成墙体
    public void InprofadWall(int Index)
    {
        //删除当前墙体
        if (WallParent.childCount > 0)
        {
            // Destroy is deferred, so removing children inside this foreach does not disturb the
            // iteration.
            foreach (Transform item in WallParent)
            {
                Destroy(item.gameObject);
            }
        }
        if (WallGrids[Index].Length == 0)
        {
            return;
        }

        for (int i = 0; i < WallGrids[Index].Length; i++)
        {
            GameObject wallgo = Instantiate(WallProfad, WallParent);
            wallgo.transform.localPosition = GridTransform((int)WallGrids[Index][i].x, (int)WallGrids[Index][i].y);
            // Wall cells are flagged both isHinder and isCross; box cells get only isHinder.
            m_grids[(int)WallGrids[Index][i].x, (int)WallGrids[Index][i].y].isHinder = true;

            m_grids[(int)WallGrids[Index][i].x, (int)WallGrids[Index][i].y].isCross = true;
        }
    }

    //生成箱子
    public void InprofadBox(int Index)
    {
        //删除当前箱子
        if (BoxParent.childCount > 0)
        {
            foreach (Transform item in BoxParent)
            {
                Destroy(item.gameObject);
            }
        }
        if (BoxGrids[Index].Length == 0)
        {
            return;
        }

        for (int i = 0; i < BoxGrids[Index].Length; i++)
        {
            GameObject boxgo = Instantiate(BoxProfad, BoxParent);
            boxgo.transform.localPosition = GridTransform((int)BoxGrids[Index][i].x, (int)BoxGrids[Index][i].y);
            m_grids[(int)BoxGrids[Index][i].x, (int)BoxGrids[Index][i].y].isHinder = true;

            // StartRange stays fixed for GameReset. sliderRange is the box's current cell, read by
            // GridToBox, BoxGridToEndGrid and the reset and skip routines.
            boxgo.GetComponent<SokobanBox>().StartRange = BoxGrids[Index][i];
            boxgo.GetComponent<SokobanBox>().sliderRange = BoxGrids[Index][i];

            // This relies on EndRangeGroove having already run on this board.
            if (m_grids[(int)BoxGrids[Index][i].x, (int)BoxGrids[Index][i].y].isEnd)
            {
                boxgo.GetComponent<SpriteRenderer>().color = Color.green;
            }
            else
            {
                boxgo.GetComponent<SpriteRenderer>().color = Color.white;
            }
        }
    }

    //生成终点区域
    public void EndRangeGroove(int Index)
    {
        if (EndRanges[Index].Count <= 0)
        {
            return;
        }

        for (int i = 0; i < EndRanges[Index].Count; i++)
        {
            m_grids[(int)EndRanges[Index][i].x, (int)EndRanges[Index][i].y].isEnd = true;
            m_grids[(int)EndRanges[Index][i].x, (int)EndRanges[Index][i].y].GetComponent<SpriteRenderer>().color = Color.green;
        }

    }

    //返回组件坐标
    public Vector2 GridTransform(int row, int column)
    {
        // Same formula as CreateGrid, except that the cell size is read from the prefab rather
        // than from an instance.
        float x = startPos[Customs].x + (groovePre.GetComponent<Grid>().gridWidght) * row;
        float y = startPos[Customs].y + (groovePre.GetComponent<Grid>().girdHeight) * column;

        return new Vector2(x, y);
    }

    //将坐标转为网格索引
    public Vector2 V3OFGrid(Vector2 hand)
    {
        // Inverse of GridTransform: the offset from the origin is divided by the cell size and
        // rounded to the nearest index. For example, origin x −2, width 0.5 and hand.x −1 give (−1
        // + 2) / 0.5 = 2. A coordinate equal to the origin, per FloatEquality, maps straight to 0.
        float x,y;
        if (MainManager.instance().FloatEquality(hand.x, startPos[Customs].x))
        {
            x = 0;
        }
        else
        {
            x = MainManager.instance().EqualityZero((hand.x - startPos[Customs].x) / groovePre.GetComponent<Grid>().gridWidght);
        }

        if (MainManager.instance().FloatEquality(hand.y, startPos[Customs].y))
        {
            y = 0;
        }
        else
        {
            y = MainManager.instance().EqualityZero((hand.y - startPos[Customs].y) / groovePre.GetComponent<Grid>().girdHeight);
        }
        return new Vector2(Mathf.RoundToInt(x), Mathf.RoundToInt(y));

    }

    public void SokobanPlayerMove()
    {
        // Input that MainManager.UITest reports as over UI is ignored.
        if (MainManager.instance().UITest((Vector2)Input.mousePosition))
        {
            return;
        }

        if (MainManager.instance().UITest(Input.mousePosition, Input.mousePosition))
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // The drag is measured from the press position, not frame to frame, and is re-checked
            // every frame while the button is held.
            InputStartPOS = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
            Vector3 MoveStartPOS = Input.mousePosition - InputStartPOS;

            // The dominant axis wins once it passes 50 pixels. A drag of (80, 30) moves along x
            // with 80, (30, 60) moves along y with 60, and (40, 40) does nothing. Ties beyond 50
            // go to x because of >=.
            if (Mathf.Abs(MoveStartPOS.x) > 50 && Mathf.Abs(MoveStartPOS.x) >= Mathf.Abs(MoveStartPOS.y))
            {
                if (ismove == false)
                {
                    SokobanPlayer.GetComponent<Sokoban>().SkatingPlayerXMove(MoveStartPOS.x);
                }
            }
            else if (Mathf.Abs(MoveStartPOS.y) > 50 && Mathf.Abs(MoveStartPOS.x) < Mathf.Abs(MoveStartPOS.y) && !ismove)
            {
                SokobanPlayer.GetComponent<Sokoban>().SkatingPlayerYMove(MoveStartPOS.y);
            }
        }
    }

    public Transform GridToBox(Vector2 grid)
    {
        foreach (Transform item in BoxParent)
        {
            // Returns the box whose current cell equals grid exactly, or null when no box is
            // there.
            if (item.GetComponent<SokobanBox>().sliderRange == grid)
            {
                return item;
            }
        }
        return null;
    }

    //初始化
    public void GameReset()
    {
        SokobanPlayer.GetComponent<Sokoban>().ResetGrid();

        // For each box: free its current cell, move it back to StartRange, and colour it by
        // whether the start cell is a goal.
        foreach (Transform item in BoxParent)
        {
            m_grids[(int)item.GetComponent<SokobanBox>().sliderRange.x, (int)item.GetComponent<SokobanBox>().sliderRange.y].isHinder = false;
            item.GetComponent<SokobanBox>().sliderRange = item.GetComponent<SokobanBox>().StartRange;
            item.localPosition = GridTransform((int)item.GetComponent<SokobanBox>().StartRange.x, (int)item.GetComponent<SokobanBox>().StartRange.y);
            // The start cell is re-blocked by the coroutine 0.1 s later, so it reads as free
            // during that interval.
            StartCoroutine(ResetGridEnd(item));

            if (m_grids[(int)item.GetComponent<SokobanBox>().StartRange.x, (int)item.GetComponent<SokobanBox>().StartRange.y].isEnd)
            {
                item.GetComponent<SpriteRenderer>().color = Color.green;
            }
            else
            {
                item.GetComponent<SpriteRenderer>().color = Color.white;
            }
        }
    }

    //延时添加障碍
    IEnumerator ResetGridEnd(Transform item)
    {
        yield return new WaitForSeconds(0.1f);
        m_grids[(int)item.GetComponent<SokobanBox>().StartRange.x, (int)item.GetComponent<SokobanBox>().StartRange.y].isHinder = true;
    }

    //箱子网格都有通过
    public bool BoxGridToEndGrid()
    {
        // True only when every box's current cell is in the level's goal list; with no boxes it
        // returns true.
        for (int i = 0; i < BoxParent.childCount; i++)
        {
            if (!EndRanges[Customs].Contains(BoxParent.GetChild(i).GetComponent<SokobanBox>().sliderRange))
            {
                return false;
            }
        }
        return true;
    }

    public void PlayEnd()
    {
        isEnd = true;
        SkipBut.gameObject.SetActive(false);
        Reset.gameObject.SetActive(false);

        // Completion through play reports true; the skip path reports false.
        GameManager.instance().FinishGame(firstPersonScene.sgid, true);
    }

    public void GameSkip()
    {
        // Skip rebuilds the board as level index 1, which Awake filled from the _2 arrays.
        Customs = 1;
        CreateMesh();
        StartCoroutine(InvokeEndpos());
    }

    public IEnumerator InvokeEndpos()
    {
        // After the wait, the boxes destroyed in CreateMesh are no longer children of BoxParent,
        // so the loop sees only the new ones.
        yield return new WaitForSeconds(0.1f);

        SokobanPlayer.GetComponent<Sokoban>().ResetGrid();
        for (int i = 0; i < BoxParent.childCount; i++)
        {
            int grix = (int)BoxParent.GetChild(i).GetComponent<SokobanBox>().sliderRange.x;
            int griy = (int)BoxParent.GetChild(i).GetComponent<SokobanBox>().sliderRange.y;
            m_grids[grix, griy].isHinder = false;

            // Box i goes onto goal i in list order, so the goal list needs at least as many
            // entries as there are boxes.
            BoxParent.GetChild(i).GetComponent<SokobanBox>().sliderRange = EndRanges[Customs][i];
            BoxParent.GetChild(i).localPosition = GridTransform((int)EndRanges[Customs][i].x, (int)EndRanges[Customs][i].y);
            m_grids[(int)EndRanges[Customs][i].x, (int)EndRanges[Customs][i].y].isHinder = true;
            BoxParent.GetChild(i).GetComponent<SpriteRenderer>().color = Color.green;
        }

        isEnd = true;
        SkipBut.gameObject.SetActive(false);
        Reset.gameObject.SetActive(false);

        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
    }

    public void SkipDown()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On Android and iPhone, the reward type and sgid are passed to the rewarded video ad
            // instead of skipping directly.
            List<System.Object> tempObjs = new List<System.Object>();
            tempObjs.Add(ConstPara.adAwardType.gameSkip);
            tempObjs.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(tempObjs);
        }
    }

    /// <summary>
    /// Board size, editable in the Inspector.
    /// </summary>
    [System.Serializable]
    public class MeshRange
    {
        public int widght;
        public int height;
    }
}
