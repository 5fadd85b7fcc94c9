/*
 * Builds a sliding-block puzzle board and lets the player drag blocks across it. CreateMesh fills
 * m_grids with Grid cells made from gridPre, then adds EndGridW extra columns on the right. These
 * cells are obstacles except the one in row EndPos, which is the exit. Each frame, Update runs
 * SliderMove: a press picks a block tagged "slider", a drag moves it along its sliderDirection
 * wherever its slideBlock.ChessBoard allows, and a release hands it back to slideBlock.SliderMove.
 * V3OFGrid and GridTransform convert between local positions and cell coordinates using the
 * prefab's cell size. The skip, reset and finish paths disable the block colliders and report to
 * GameManager.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using Game.Util;

public class HuarongRoadManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; instance() returns null before that.
    /// </summary>
    private static HuarongRoadManager _instance;
    
    public FirstPersonScene firstPersonScene;
    /// <summary>
    /// The size of the playable area only; CreateMesh adds EndGridW columns on top of this width.
    /// </summary>
    public MeshRange         meshRange;                      //地图的宽高
    /// <summary>
    /// Local position of cell (0,0); cells step right and up from here.
    /// </summary>
    public Vector2           startPos;                       //起始点位置
    public Transform         SlideBlocks;                    
    public Transform         parentTran;
    public GameObject        gridPre;
    public Button      SkipBut;
    public Button      ResetBut;
    /// <summary>
    /// EndGridW is the number of extra columns, and EndPos is the row index of the exit within
    /// them.
    /// </summary>
    public int EndGridW = 1;
    public int EndPos;
    [HideInInspector]
    public List<Vector2>     EndGridPos;

    /// <summary>
    /// Indexed [column, row], that is [x, y].
    /// </summary>
    private Grid[,]          m_grids;
    /// <summary>
    /// The block being dragged, or null when no drag is active.
    /// </summary>
    private GameObject        hitObj;
    /// <summary>
    /// Screen position at the press, used for the 25-pixel thresholds of two-way blocks.
    /// </summary>
    private Vector3 InputStartPOS;
    /// <summary>
    /// Invoked for every cell created, playable and end cells alike.
    /// </summary>
    public System.Action<Grid> gridEvent;
    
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

    public static HuarongRoadManager instance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
        // Building the grid in Awake makes MeshGridData available to other components by the time
        // their Start runs.
        CreateMesh();
    }

    void Start()
    {
        // A finished game only hides skip; neither the skip nor the reset listener is added.
        if (Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            SkipBut.gameObject.SetActive(false);
        }
        else
        {
            SkipBut.onClick.AddListener(SkipDown);
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.nandu)
                {
                    SkipBut.gameObject.SetActive(false);
                }
            }
            ResetBut.onClick.AddListener(ResetDown);
        }
    }
  

    void Update()
    {
       SliderMove();
    }


    /// <summary>
    /// 创建网格
    /// </summary>
    public void CreateMesh()
    {
        // A zero size returns early and leaves any existing grid in place.
        if (meshRange.widght == 0 || meshRange.height == 0)
        {
            return;
        }
        ClearMesh();
        // Example: width 4, height 5 and EndGridW 1 give a 5×5 array, in which columns 0–3 are
        // playable and column 4 holds the end cells.
        m_grids = new Grid[meshRange.widght+EndGridW, meshRange.height];
        for (int i = 0; i < meshRange.widght; i++)
        {
            for (int j = 0; j < meshRange.height; j++)
            {
                CreateGrid(i, j);
            }
        }
        EndGrid(meshRange.widght, meshRange.height);
    }

    /// <summary>
    /// This overload takes height first, adds no end columns and calls no EndGrid.
    /// </summary>
    public void CreateMesh(int height,int widght)
    {
        if (widght == 0 || height == 0)
        {
            return;
        }
        ClearMesh();
        m_grids = new Grid[widght, height];
        for (int i = 0; i < widght; i++)
        {
            for (int j = 0; j < height; j++)
            {
                CreateGrid(i, j);
            }
        }
    }
    /// <summary>
    /// 根据网格创建Grid
    /// </summary>

    public void CreateGrid(int row, int column)
    {
        // Here row is the horizontal index. With startPos (0,0) and a cell width of 1, row 2 lands
        // at x = 2.
        GameObject go = Instantiate(gridPre, parentTran) as GameObject;
        Grid girdObjs = go.GetComponent<Grid>();
        //起始grid生成位置
        float gridPositionX = startPos.x + girdObjs.gridWidght * row;
        //起始grid生成位置
        float gridPositionY = startPos.y + girdObjs.girdHeight * column;

        go.transform.localPosition = new Vector2(gridPositionX, gridPositionY);
        m_grids[row, column] = girdObjs;
        girdObjs.isHinder = false;
        gridEvent?.Invoke(girdObjs);
    }

    /// <summary>
    /// 次底板
    /// </summary>
    public void EndGrid(int widght, int height)
    {
        // End cells are tinted yellow and marked isHinder. Example: width 4, EndGridW 1 and EndPos
        // 2 make cell (4,2) the exit.
        for (int i = widght; i < widght + EndGridW; i++)
        {
            for (int j = 0; j < height; j++)
            {
                GameObject go = Instantiate(gridPre, parentTran) as GameObject;
                Grid girdObjs = go.GetComponent<Grid>();
                go.GetComponent<SpriteRenderer>().color = Color.yellow;
                //起始grid生成位置
                float gridPositionX = startPos.x + girdObjs.gridWidght * i;
                //起始grid生成位置
                float gridPositionY = startPos.y + girdObjs.girdHeight * j;

                go.transform.localPosition = new Vector2(gridPositionX, gridPositionY);
                m_grids[i, j] = girdObjs;
                girdObjs.isHinder = true;
                gridEvent?.Invoke(girdObjs);
                // The exit cell is named "ZD", tinted green, made passable, flagged isEnd and
                // recorded in EndGridPos.
                if (j == EndPos)
                {
                    go.name = "ZD";
                    go.GetComponent<SpriteRenderer>().color = Color.green;
                    Vector2 _EndGridPos = new Vector2(i, EndPos);
                    EndGridPos.Add(_EndGridPos);
                    girdObjs.isHinder = false;
                    girdObjs.isEnd = true;
                }
            }

        }
    }

    /// <summary>
    /// 清除所有网格
    /// </summary>
    public void ClearMesh()
    {
        // Destroys every cell object and nulls the entries, but keeps the array and its size.
        if (m_grids == null || m_grids.Length == 0)
        {
            return;
        }
        foreach (Grid grid in m_grids)
        {
            if (null != grid.gameObject)
            {
                Destroy(grid.gameObject);
            }
        }
        Array.Clear(m_grids, 0, m_grids.Length);
    }

    /// <summary>
    /// 屏幕中点选中的位置所在的格子坐标
    /// </summary>
    public Vector2 V3OFGrid(Vector2 hand)
    {
        float x = 0;
        float y = 0;
        // A coordinate equal to startPos under FloatEquality stays 0. Otherwise its offset is
        // divided by the prefab's cell size and passed to EqualityZero; for example, x = 3 with
        // startPos.x = 1 and width 1 gives 2 before that call.
        if (!MainManager.instance().FloatEquality(hand.x, startPos.x))
        {
            x = MainManager.instance().EqualityZero((hand.x - startPos.x) / gridPre.GetComponent<Grid>().gridWidght);
        }
        if (!MainManager.instance().FloatEquality(hand.y, startPos.y))
        {
            y = MainManager.instance().EqualityZero((hand.y - startPos.y) / gridPre.GetComponent<Grid>().girdHeight);
        }
        return new Vector2(x, y);
    }

    /// <summary>
    /// The reverse of V3OFGrid. It accepts fractional cells and uses the prefab's cell size rather
    /// than that of a placed cell.
    /// </summary>
    public Vector2 GridTransform(float row, float column)
    {
        //起始grid生成位置
        float gridPositionX = startPos.x + gridPre.GetComponent<Grid>().gridWidght * row;
        //起始grid生成位置
        float gridPositionY = startPos.y + gridPre.GetComponent<Grid>().girdHeight * column;
        return new Vector2(gridPositionX, gridPositionY);
    }


    public void SliderMove()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // Only single-finger input is handled; a second finger stops all dragging input.
            if (Input.touchCount == 1)
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    Vector3 Inputpos = Input.mousePosition;
                    Inputpos.z = Mathf.Abs(Camera.main.transform.position.z);
                    // A zero-direction raycast returns the collider under the point, and only
                    // objects tagged "slider" start a drag.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Inputpos), Vector2.zero, 1000);
                    if (hit.collider != null)
                    {
                        if (hit.collider.tag == "slider")
                        {
                            hitObj = hit.collider.gameObject;
                            InputStartPOS = Input.mousePosition;
                            return;
                        }
                    }
                }
                else if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    if (hitObj != null)
                    {
                        Vector3 Inputpos = Input.mousePosition;
                        Inputpos.z = Mathf.Abs(Camera.main.transform.position.z);
                        Vector3 InputWorldPos = Camera.main.ScreenToWorldPoint(Inputpos);
                        Direction direction = hitObj.GetComponent<slideBlock>().sliderDirection;
                        switch (direction)
                        {
                            case Direction.None:
                                break;
                            case Direction.Horizontal:
                                Vector2 targetPos = new Vector2(InputWorldPos.x, hitObj.transform.position.y);
                                // ChessBoard receives the target in the block's parent space. The
                                // block moves only when it returns true, so a refused target
                                // leaves the block at its last accepted position.
                                bool IsChangePosH = hitObj.GetComponent<slideBlock>().ChessBoard(hitObj.transform.parent.InverseTransformPoint(targetPos));
                                if (IsChangePosH)
                                {
                                    hitObj.transform.position = targetPos;
                                }
                                break;
                            case Direction.Vertical:
                                Vector2 targetPosY = new Vector2(hitObj.transform.position.x, InputWorldPos.y);
                                bool IsChangePosY = hitObj.GetComponent<slideBlock>().ChessBoard(hitObj.transform.parent.InverseTransformPoint(targetPosY));
                                if (IsChangePosY)
                                {
                                    hitObj.transform.position = targetPosY;
                                }
                                break;
                            case Direction.Bothway:
                                // A two-way block moves horizontally only after more than 25 px of
                                // horizontal travel with less than 25 px vertical, and the reverse
                                // applies for vertical. Example: press at (100,100) and now at
                                // (140,110) moves horizontally. A drag past both thresholds moves
                                // nothing.
                                if (Mathf.Abs(Input.mousePosition.x - InputStartPOS.x) > 25.0f && Mathf.Abs(Input.mousePosition.y - InputStartPOS.y) < 25.0f)
                                {
                                    Vector2 targetPosB = new Vector2(InputWorldPos.x, hitObj.transform.position.y);
                                    bool _IsChangePosB = hitObj.GetComponent<slideBlock>().ChessBoard(hitObj.transform.parent.InverseTransformPoint(targetPosB));
                                    if (_IsChangePosB)
                                    {
                                        hitObj.transform.position = targetPosB;
                                    }
                                }
                                if (Mathf.Abs(Input.mousePosition.y - InputStartPOS.y) > 25.0f && Mathf.Abs(Input.mousePosition.x - InputStartPOS.x) < 25.0f)
                                {
                                    Vector2 targetPosYB = new Vector2(hitObj.transform.position.x, InputWorldPos.y);
                                    bool _IsChangePosY = hitObj.GetComponent<slideBlock>().ChessBoard(hitObj.transform.parent.InverseTransformPoint(targetPosYB));
                                    if (_IsChangePosY)
                                    {
                                        hitObj.transform.position = targetPosYB;
                                    }
                                }
                                break;
                        }
                    }
                }
                else if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    // On release, the slide sound plays, the block's own SliderMove runs, and the
                    // drag ends.
                    if (Input.touches[0].phase != TouchPhase.Canceled && hitObj != null)
                    {
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, hitObj.transform, "slideBlock");
                        hitObj.GetComponent<slideBlock>().SliderMove();
                        hitObj = null;
                    }

                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // The mouse branch runs all three checks in one frame, so a press and its first drag
            // step can happen in the same Update.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 Inputpos = Input.mousePosition;
                Inputpos.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Inputpos), Vector2.zero, 1000);
                if (hit.collider != null)
                {
                    if (hit.collider.tag == "slider")
                    {
                        hitObj = hit.collider.gameObject;
                        InputStartPOS = Input.mousePosition;
                    }
                }
            }
            if (Input.GetMouseButton(0))
            {
                if (hitObj != null)
                {
                    Vector3 Inputpos = Input.mousePosition;
                    Inputpos.z = Mathf.Abs(Camera.main.transform.position.z);
                    Vector3 InputWorldPos = Camera.main.ScreenToWorldPoint(Inputpos);
                    Direction direction = hitObj.GetComponent<slideBlock>().sliderDirection;
                    switch (direction)
                    {
                        case Direction.None:
                            break;
                        case Direction.Horizontal:
                            Vector2 targetPos = new Vector2(InputWorldPos.x, hitObj.transform.position.y);
                            bool IsChangePosH = hitObj.GetComponent<slideBlock>().ChessBoard(hitObj.transform.parent.InverseTransformPoint(targetPos));
                            if (IsChangePosH)
                            {
                                hitObj.transform.position = targetPos;
                            }
                            break;
                        case Direction.Vertical:
                            Vector2 targetPosY = new Vector2(hitObj.transform.position.x, InputWorldPos.y);
                            bool IsChangePosY = hitObj.GetComponent<slideBlock>().ChessBoard(hitObj.transform.parent.InverseTransformPoint(targetPosY));
                            if (IsChangePosY)
                            {
                                hitObj.transform.position = targetPosY;
                            }
                            break;
                        case Direction.Bothway:
                            if (Mathf.Abs(Input.mousePosition.x - InputStartPOS.x) > 25.0f && Mathf.Abs(Input.mousePosition.y - InputStartPOS.y) < 25.0f)
                            {
                                Vector2 targetPosB = new Vector2(InputWorldPos.x, hitObj.transform.position.y);
                                bool _IsChangePosB = hitObj.GetComponent<slideBlock>().ChessBoard(hitObj.transform.parent.InverseTransformPoint(targetPosB));
                                if (_IsChangePosB)
                                {
                                    hitObj.transform.position = targetPosB;
                                }
                            }
                            if (Mathf.Abs(Input.mousePosition.y - InputStartPOS.y) > 25.0f && Mathf.Abs(Input.mousePosition.x - InputStartPOS.x) < 25.0f)
                            {
                                Vector2 targetPosYB = new Vector2(hitObj.transform.position.x, InputWorldPos.y);
                                bool _IsChangePosY = hitObj.GetComponent<slideBlock>().ChessBoard(hitObj.transform.parent.InverseTransformPoint(targetPosYB));
                                if (_IsChangePosY)
                                {
                                    hitObj.transform.position = targetPosYB;
                                }
                            }
                            break;
                    }
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (hitObj != null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, hitObj.transform, "slideBlock");
                    hitObj.GetComponent<slideBlock>().SliderMove();
                    hitObj = null;
                }

            }
        }
    }

    /// <summary>
    /// Solved path: locks every block and both buttons, then finishes without the false flag that
    /// GameSkip passes.
    /// </summary>
    public void PlayEnd()
    {
        SkipBut.gameObject.SetActive(false);
        foreach (Transform slideBlock in SlideBlocks)
        {
            slideBlock.GetComponent<BoxCollider2D>().enabled = false;
        }
        ResetBut.gameObject.SetActive(false);
        GameManager.instance().FinishGame(firstPersonScene.sgid);
    }

    public void GameSkip()
    {

        // Each block is sent to its SkipGrid before its collider is disabled.
        foreach (Transform slideBlock in SlideBlocks)
        {
            slideBlock.GetComponent<slideBlock>().SkipGrid();
            slideBlock.GetComponent<BoxCollider2D>().enabled = false;
        }
        SkipBut.gameObject.SetActive(false);

        foreach (Transform slideBlock in SlideBlocks)
        {
            slideBlock.GetComponent<BoxCollider2D>().enabled = false;
        }
        ResetBut.gameObject.SetActive(false);

        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
    }
    public void SkipDown()
    {
        // On Windows the skip happens only in juqing difficulty; iPhone and Android request a
        // reward video carrying the award type and sgid. Other platforms do nothing.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            List<object> theAdList = new List<object>();
            theAdList.Add(ConstPara.adAwardType.gameSkip);
            theAdList.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(theAdList);
        }
    }
    public void ResetDown()
    {
        // Reset is delegated to each block under SlideBlocks through its ResetGrid.
        foreach (Transform slideBlock in SlideBlocks)
        {
            slideBlock.GetComponent<slideBlock>().ResetGrid();
        }
    }

}
