/*
 * Runs a grid board puzzle. On Awake it builds a two-dimensional array of Grid cells, marks corner
 * blocks of that array as blocked, and fills a rectangular area with CrossChess pieces, leaving
 * the board's center cell empty. Each frame it reads one touch or the left mouse button, picks a
 * piece with a 2D raycast, and passes the drag direction to that piece's CrossXMove or CrossYMove,
 * then calls CrossMove on release if the public isMove flag is set. StrideDes removes a piece by
 * its cell index, sets achievement flags from the piece count, and a frame later uses CrossisMove
 * to check whether any jump is left. The Grid flags isHinder and isCross are the state that every
 * board method reads or writes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Game.Util;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class CrossChessManager : MonoBehaviour
{
    /// <summary>
    /// Its sgid identifies this minigame: as an int string in finishedSmallGame, and as the id
    /// passed to FinishGame and to the skip ad request.
    /// </summary>
    public FirstPersonScene firstPersonScene;//GID

    [Serializable]
    public class MeshRange
    {
        /// <summary>
        /// Number of cells along x. CreateGrid calls this index "row", so the first array dimension
        /// is x.
        /// </summary>
        public int widght;
        public int height;
    }

    //构建网格
    public MeshRange meshRange;//网格大小

    /// <summary>
    /// Parent of every instantiated cell, so cell positions are local to it.
    /// </summary>
    public Transform parentTran;//网格父集

    public GameObject groovePre;

    public Vector2 startPos;

    /// <summary>
    /// Board index where the blocked corner blocks start; HinderGrid passes it with the full
    /// meshRange, so the corners are the board's own corners.
    /// </summary>
    private Vector2 meshStartGrid = new Vector2(0, 0); //网格起始网格
    /// <summary>
    /// Size in cells of each of the four blocked corner blocks. IndexToHinderGrid ignores it unless
    /// x &lt; widght/2 and y &lt; height/2.
    /// </summary>
    public Vector2 HinderMeshRange = new Vector2(5, 2); //阻挡条范围

    //构建棋子
    public GameObject CrossPre;

    public Transform CrossTran;//基类

    /// <summary>
    /// Size in cells of the area that InsProfabChess fills with pieces, counted from
    /// CrossStartGrid. It must fit inside meshRange or m_grids indexing throws.
    /// </summary>
    public MeshRange CrossRange;

    public Vector2 CrossStartGrid;//起始网格
    /// <summary>
    /// Size of the corner blocks cut out of the piece area, so those cells get no piece.
    /// </summary>
    public Vector2 CrossMeshRange = new Vector2(2, 2); //棋子占据范围
    //棋子移动

    private GameObject hitObj;

    /// <summary>
    /// Screen position in pixels at the press; drag distance is measured from it.
    /// </summary>
    private Vector3 InputStartPOS;

    /// <summary>
    /// Read here but never assigned in this class. While it is true, drag frames send no further
    /// direction calls, and release calls CrossMove.
    /// </summary>
    [HideInInspector]
    public bool isMove;

    /// <summary>
    /// Corner cells of the piece area, refilled by InsProfabChess; cells listed here get no piece.
    /// </summary>
    List<Vector2> CrossGrids = new List<Vector2>();

    /// <summary>
    /// Board corner cells marked isHinder by HinderGrid.
    /// </summary>
    List<Vector2> HinderGrids = new List<Vector2>();

    /// <summary>
    /// Each title flag makes its achievement fire at most once per manager instance, even though
    /// StrideDes runs after every removal.
    /// </summary>
    bool title_0;
    bool title_1;
    bool title_2;
    

    /// <summary>
    /// Wired to ResetCross in Start, but only while the game is not yet finished.
    /// </summary>
    public Button Reset;
    public Button SkipBut;

    /// <summary>
    /// Null until CreateMesh has run with a nonzero width and height.
    /// </summary>
    public Grid[,] MeshGridData {
        get {
            return m_grids;
        }
    }

    private static CrossChessManager _instance;

    public static CrossChessManager instance() {
        return _instance;
    }

    /// <summary>
    /// Awake runs before any Start, so the board and pieces exist before Start or other scripts use
    /// instance().
    /// </summary>
    private void Awake() {
        _instance = this;
        //创建 动态创建网格  只为方便修改网格
        CreateMesh();
    }

    private void Start() {
        // A finished game leaves both buttons unwired, so Reset does nothing and skipping is
        // hidden.
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString())) {
            SkipBut.gameObject.SetActive(false);
        } else {
            Reset.onClick.AddListener(ResetCross);
            SkipBut.onClick.AddListener(SkipDown);
            // On Windows the skip button shows only in the juqing difficulty, which matches the
            // check in SkipDown.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
                if (DataManager.Instance.save.difficulty != ConstPara.difficultyMode.juqing) {
                    SkipBut.gameObject.SetActive(false);
                }
            }
        }
    }

    void Update() {
        CrossChessMove();
    }

    public void CreateMesh() {
        // A zero size returns early and leaves the old array untouched, which is null on the first
        // call.
        if (meshRange.widght == 0 || meshRange.height == 0) {
            return;
        }
        ClearMesh();
        m_grids = new Grid[meshRange.widght, meshRange.height];
        for (int x = 0; x < meshRange.widght; x++) {
            for (int y = 0; y < meshRange.height; y++) {
                CreateGrid(x, y);
            }
        }
        // Corners must be marked after every cell exists, and pieces are placed after the corners.
        HinderGrid();//阻挡条
        InsProfabChess();
    }

    public void ClearMesh() {
        if (m_grids == null || m_grids.Length == 0)
            return;
        Grid[,] rows = m_grids;
        int rowMax = rows.GetUpperBound(0);
        int columnMax = rows.GetUpperBound(1);
        for (int row = rows.GetLowerBound(0); row <= rowMax; row++) {
            for (int column = rows.GetLowerBound(1); column <= columnMax; column++) {
                Grid grid = rows[row, column];
                if (grid.gameObject != null) {
                    Destroy(grid.gameObject);
                }
            }
        }
        // Nulls the destroyed references. CreateMesh then replaces the array with a new one.
        Array.Clear(m_grids, 0, m_grids.Length);
    }

    private Grid[,] m_grids;

    public void CreateGrid(int row, int column) {
        GameObject gridGo = Instantiate(groovePre, parentTran);
        var grid = gridGo.GetComponent<Grid>();
        // Example: startPos (-3, -3) and cell size 1 put cell (2, 0) at local (-1, -3).
        // GridTransform uses the same formula with the prefab's size.
        float x = startPos.x + grid.gridWidght * row;
        float y = startPos.y + grid.girdHeight * column;
        gridGo.transform.localPosition = new Vector2(x, y);
        m_grids[row, column] = grid;
        grid.isHinder = false;
        // Cells are invisible, so the red tint that HinderGrid sets has no visible effect while
        // the renderer stays disabled.
        gridGo.GetComponent<SpriteRenderer>().enabled = false;
    }

    public void HinderGrid() {
        IndexToHinderGrid(HinderMeshRange, meshStartGrid, meshRange, HinderGrids);
        if (HinderGrids.Count > 0) {
            for (int i = 0; i < HinderGrids.Count; i++) {
                m_grids[(int)HinderGrids[i].x, (int)HinderGrids[i].y].isHinder = true;
                m_grids[(int)HinderGrids[i].x, (int)HinderGrids[i].y].GetComponent<SpriteRenderer>().color = Color.red;
            }
        }
    }

    /// <summary>
    /// 设置网格中阻挡部分
    /// </summary>
    /// <param name="meshrange"></param> 阻挡条范围
    public void IndexToHinderGrid(Vector2 meshrange) {
        HinderGrids.Clear();
        int menux = (int)meshrange.x;
        int meshy = (int)meshrange.y;
        if (menux < meshRange.widght / 2 && meshy < meshRange.height / 2) {
            for (int i = 0; i < menux; i++) {
                for (int j = 0; j < meshy; j++) {
                    HinderGrids.Add(new Vector2(i, j));
                }
            }
            for (int i = 0; i < menux; i++) {
                for (int j = meshRange.height - meshy; j < meshRange.height; j++) {
                    HinderGrids.Add(new Vector2(i, j));
                }
            }
            for (int i = meshRange.widght - menux; i < meshRange.widght; i++) {
                for (int j = 0; j < meshy; j++) {
                    HinderGrids.Add(new Vector2(i, j));
                }
            }
            for (int i = meshRange.widght - menux; i < meshRange.widght; i++) {
                for (int j = meshRange.height - meshy; j < meshRange.height; j++) {
                    HinderGrids.Add(new Vector2(i, j));
                }
            }
        }
    }

    /// <summary>
    /// Fills Grids with four menux-by-meshy blocks at the corners of a widght-by-height area that
    /// starts at StartGrid. Example: a 7×7 area at (0,0) with hinderGrid (2,2): 7/2 = 3, so both
    /// checks pass, and the list gets x 0–1 or 5–6 by y 0–1 or 5–6, which is 16 cells. If either
    /// size is too large, Grids stays empty.
    /// </summary>
    public void IndexToHinderGrid(Vector2 hinderGrid, Vector2 StartGrid, MeshRange meshRange, List<Vector2> Grids) {
        Grids.Clear();
        int menux = (int)hinderGrid.x;
        int meshy = (int)hinderGrid.y;
        if (menux < meshRange.widght / 2 && meshy < meshRange.height / 2) {
            for (int i = (int)StartGrid.x; i < (int)StartGrid.x + menux; i++) {
                for (int j = (int)StartGrid.y; j < (int)StartGrid.y + meshy; j++) {
                    Grids.Add(new Vector2(i, j));
                }
            }
            for (int i = (int)StartGrid.x; i < (int)StartGrid.x + menux; i++) {
                for (int j = (int)StartGrid.y + meshRange.height - meshy; j < (int)StartGrid.y + meshRange.height; j++) {
                    Grids.Add(new Vector2(i, j));
                }
            }
            for (int i = (int)StartGrid.x + meshRange.widght - menux; i < (int)StartGrid.x + meshRange.widght; i++) {
                for (int j = (int)StartGrid.y; j < (int)StartGrid.y + meshy; j++) {
                    Grids.Add(new Vector2(i, j));
                }
            }
            for (int i = (int)StartGrid.x + meshRange.widght - menux; i < (int)StartGrid.x + meshRange.widght; i++) {
                for (int j = (int)StartGrid.y + meshRange.height - meshy; j < (int)StartGrid.y + meshRange.height; j++) {
                    Grids.Add(new Vector2(i, j));
                }
            }
        }
    }

    /// <summary>
    /// Every earlier piece frees its cell flags before the new layout is written.
    /// </summary>
    public void InsProfabChess() {
        //如果有存在的十字棋 清空
        if (CrossTran.childCount > 0) {
            // Destroy is deferred, so childCount stays the same during this loop and every old
            // child is visited once.
            for (int i = 0; i < CrossTran.childCount; i++) {
                Vector2 range = CrossTran.GetChild(i).GetComponent<CrossChess>().crossRange;
                m_grids[(int)range.x, (int)range.y].isHinder = false;
                m_grids[(int)range.x, (int)range.y].isCross = false;
                Destroy(CrossTran.GetChild(i).gameObject);
            }
        }
        IndexToHinderGrid(CrossMeshRange, CrossStartGrid, CrossRange, CrossGrids);
        for (int i = (int)CrossStartGrid.x; i < (int)CrossStartGrid.x + CrossRange.widght; i++) {
            for (int j = (int)CrossStartGrid.y; j < (int)CrossStartGrid.y + CrossRange.height; j++) {
                if (!CrossGrids.Contains(new Vector2(i, j))) {
                    // Skips the board's center cell by comparing Grid references. On a 7×7 board
                    // that is (3,3), no matter where the piece area starts.
                    if (m_grids[i, j] == m_grids[(meshRange.widght - 1) / 2, (meshRange.height - 1) / 2]) {
                    } else {
                        GameObject Cross = Instantiate(CrossPre, CrossTran);
                        Cross.transform.localPosition = m_grids[i, j].transform.localPosition;
                        // A piece makes its cell both blocked and occupied; CrossisHinder reads
                        // these flags to find jumps.
                        m_grids[i, j].isHinder = true;
                        m_grids[i, j].isCross = true;
                        Cross.GetComponent<CrossChess>().crossRange = new Vector2(i, j);
                    }
                }
            }
        }
    }

    public void CrossChessMove() {
        // Touch is read only on iOS and Android, and the mouse only on Windows builds and the
        // editor; other platforms get no input.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            if (Input.touchCount == 1) {
                if (Input.touches[0].phase == TouchPhase.Began) {
                    Vector3 tempPos = Input.GetTouch(0).position;
                    // Setting z to the camera's distance places the world point on the z = 0 plane
                    // when the camera sits on the z axis. A zero-direction raycast then tests only
                    // that point.
                    tempPos.z = Mathf.Abs(Camera.main.transform.position.z);
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(tempPos), Vector2.zero, 1000.0f);
                    if (hit.collider != null) {
                        if (hit.collider.tag == "chess") {
                            hitObj = hit.collider.gameObject;
                            InputStartPOS = Input.GetTouch(0).position;
                        }
                    }
                } else if (Input.touches[0].phase == TouchPhase.Moved) {
                    if (hitObj != null) {
                        Vector3 tempPos = Input.GetTouch(0).position;
                        tempPos.z = Mathf.Abs(Camera.main.transform.position.z);
                        Vector3 MoveStospos = Camera.main.ScreenToWorldPoint(tempPos);
                        Vector3 moveTar = (Vector3)Input.GetTouch(0).position - InputStartPOS;
                        // Horizontal wins: vertical is tested only when the x drag is below 3
                        // pixels. The rounded normalized component gives the direction, e.g. drag
                        // (10, 2) → 0.98 → 1, but drag (4, 20) → 0.196 → 0.
                        if (Mathf.Abs(moveTar.x) >= 3) {
                            if (!isMove) {
                                hitObj.GetComponent<CrossChess>().CrossXMove(Mathf.RoundToInt(moveTar.normalized.x));
                            }
                        } else {
                            if (Mathf.Abs(moveTar.y) >= 3) {
                                if (!isMove) {
                                    hitObj.GetComponent<CrossChess>().CrossYMove(Mathf.RoundToInt(moveTar.normalized.y));
                                }
                            }
                        }
                    }
                } else if (Input.touches[0].phase == TouchPhase.Ended) {
                    if (hitObj != null) {
                        if (isMove) {
                            // Releasing before isMove is set calls no move and only drops the
                            // selection.
                            hitObj.GetComponent<CrossChess>().CrossMove();
                        } 
                        hitObj = null;
                    }
                }
            }
        } else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
            if (Input.GetMouseButtonDown(0)) {
                Vector3 tempPos = Input.mousePosition;
                tempPos.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(tempPos), Vector2.zero, 1000.0f);
                if (hit.collider != null) {
                    if (hit.collider.tag == "chess") {
                        hitObj = hit.collider.gameObject;
                        InputStartPOS = Input.mousePosition;
                    }
                }
            }
            if (Input.GetMouseButton(0)) {
                if (hitObj != null) {
                    Vector3 tempPos = Input.mousePosition;
                    tempPos.z = Mathf.Abs(Camera.main.transform.position.z);
                    Vector3 MoveStospos = Camera.main.ScreenToWorldPoint(tempPos);
                    Vector3 moveTar = Input.mousePosition - InputStartPOS;
                    // The mouse uses a 5-pixel threshold instead of the touch threshold of 3;
                    // otherwise the logic matches the touch branch.
                    if (Mathf.Abs(moveTar.x) >= 5) {
                        if (!isMove) {
                            hitObj.GetComponent<CrossChess>().CrossXMove(Mathf.RoundToInt(moveTar.normalized.x));
                        }
                    } else {
                        if (Mathf.Abs(moveTar.y) >= 5) {
                            if (!isMove) {
                                hitObj.GetComponent<CrossChess>().CrossYMove(Mathf.RoundToInt(moveTar.normalized.y));
                            }
                        }
                    }
                }
            }
            if (Input.GetMouseButtonUp(0)) {
                if (hitObj != null) {
                    if (isMove) {
                        hitObj.GetComponent<CrossChess>().CrossMove();
                    } 
                    hitObj = null;
                }
            }
        }
    }

    /// <summary>
    /// Turns cell indices into a local position using the prefab's cell size, which the
    /// instantiated cells share.
    /// </summary>
    public Vector2 GridTransform(float row, float column) {
        float x = startPos.x + groovePre.GetComponent<Grid>().gridWidght * row;
        float y = startPos.y + groovePre.GetComponent<Grid>().girdHeight * column;
        return new Vector2(x, y);
    }

    /// <summary>
    /// Inverse of GridTransform: the offset from startPos is divided by the cell size and rounded.
    /// Example: startPos.x -3, width 1, hand.x -0.98 gives 2.02, which becomes column 2. A
    /// coordinate that FloatEquality matches to startPos gives index 0 directly.
    /// </summary>
    public Vector2 V3OFGrid(Vector2 hand) {
        float tempX, tempY;
        if (MainManager.instance().FloatEquality(hand.x, startPos.x)) {
            tempX = 0;
        } else {
            tempX = MainManager.instance().EqualityZero((hand.x - startPos.x) / groovePre.GetComponent<Grid>().gridWidght);
        }
        if (MainManager.instance().FloatEquality(hand.y, startPos.y)) {
            tempY = 0;
        } else {
            tempY = MainManager.instance().EqualityZero((hand.y - startPos.y) / groovePre.GetComponent<Grid>().girdHeight);
        }
        return new Vector2(Mathf.RoundToInt(tempX), Mathf.RoundToInt(tempY));
    }

    /// <summary>
    /// Removes the piece at the given cell and clears that cell's flags.
    /// </summary>
    public void StrideDes(Vector2 crossRange) {
        for (int i = 0; i < CrossTran.childCount; i++) {
            if (CrossTran.GetChild(i).GetComponent<CrossChess>().crossRange == crossRange) {
                m_grids[(int)crossRange.x, (int)crossRange.y].isHinder = false;
                m_grids[(int)crossRange.x, (int)crossRange.y].isCross = false;
                Transform piece = CrossTran.GetChild(i);
                // Detaching first makes childCount drop at once. Destroy alone would still count
                // the piece until the end of the frame, and the checks below would be off by one.
                piece.SetParent(null);
                Destroy(piece.gameObject);
                break;
            }
        }
        if (CrossTran.childCount <= 6) {
            // With 4 to 6 pieces left this sets isPassKMQ_0; with 3 or fewer it sets isPassKMQ_1;
            // a single piece on the board center sets isPassKMQ_2. Above 6 pieces nothing is
            // checked, not even the end of the game.
            if (CrossTran.childCount > 3 && !title_0) {
                Debug.Log("棋子小于5，获得成就一");
                title_0 = true;
                DataManager.Instance.save.isPassKMQ_0 = true;
            }
            if (CrossTran.childCount <= 3 && !title_1) {
                Debug.Log("棋子小于3，获得成就二");
                title_1 = true;
                DataManager.Instance.save.isPassKMQ_1 = true;
            }
            if (CrossTran.childCount == 1 && CrossTran.GetChild(0).GetComponent<CrossChess>().crossRange == new Vector2((meshRange.widght - 1) / 2, (meshRange.height - 1) / 2) && !title_2) {
                Debug.Log("棋子在中心,获得成就三");
                title_2 = true;
                DataManager.Instance.save.isPassKMQ_2 = true;
            }
            StartCoroutine(waitCharge());
        }
    }

    /// <summary>
    /// Waits one frame and then until the end of the next frame, and only then checks whether any
    /// jump is left.
    /// </summary>
    IEnumerator waitCharge() {
        yield return null;
        yield return new WaitForEndOfFrame();
        if (!CrossisMove()) {
            SkipBut.gameObject.SetActive(false);
            if (!DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString())) {
                // The game is reported finished only once per saved progress; a finished game just
                // hides the skip button.
                GameManager.instance().FinishGame(firstPersonScene.sgid, true);
            }
        }
    }

    public void ResetCross() {
        InsProfabChess();
        // Clears the center cell so the reset board has its one empty starting cell.
        m_grids[(meshRange.widght - 1) / 2, (meshRange.height - 1) / 2].isHinder = false;
        m_grids[(meshRange.widght - 1) / 2, (meshRange.height - 1) / 2].isCross = false;
    }

    /// <summary>
    /// True as soon as any piece has a jump available; false when no piece has one, including when
    /// there are no pieces.
    /// </summary>
    public bool CrossisMove() {
        foreach (Transform child in CrossTran) {
            if (CrossisHinder(child.GetComponent<CrossChess>().crossRange)) {
                return true;
            }
        }
        return false;
    }
    //判断棋子与棋子之间是否有空置空间
    public bool CrossisHinder(Vector2 Range) {
        int x = (int)Range.x;
        int y = (int)Range.y;
        int m_right = Mathf.Clamp(x + 1, 0, meshRange.widght - 1);
        int m_left = Mathf.Clamp(x - 1, 0, meshRange.widght - 1);
        int m_top = Mathf.Clamp(y + 1, 0, meshRange.height - 1);
        int m_bottom = Mathf.Clamp(y - 1, 0, meshRange.height - 1);


        // && binds tighter than ||, so each of the four directions is its own clause. A direction
        // counts when the cell two steps away is inside the board, the neighbor holds a piece, and
        // the far cell is not blocked. Example: a piece at (1,3), a piece at (2,3) and an empty
        // (3,3) give true.
        if ((x + 2 <= meshRange.widght - 1) && (MeshGridData[m_right, y].isCross) && !MeshGridData[x + 2, y].isHinder
            || ((x - 2 >= 0) && MeshGridData[m_left, y].isCross && !MeshGridData[x - 2, y].isHinder ||
             ((y + 2 <= meshRange.height - 1) && MeshGridData[x, m_top].isCross && !MeshGridData[x, y + 2].isHinder)
             || ((y - 2 >= 0) && (MeshGridData[x, m_bottom].isCross) && !MeshGridData[x, y - 2].isHinder))) {
            return true;
        } else {
            return false;
        }
    }

    public void SkipDown() {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            // On mobile the skip goes through a rewarded video ad, with the award type and game id
            // passed as data.
            List<object> data = new List<object>();
            data.Add(ConstPara.adAwardType.gameSkip);
            data.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(data);
        } else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing) {
                GameSkip();
            }
        }
    }

    /// <summary>
    /// Turning off the colliders stops the raycast in CrossChessMove from hitting pieces, so the
    /// board can't be played after a skip.
    /// </summary>
    public void GameSkip() {
        if (CrossTran.childCount > 0) {
            for (int i = 0; i < CrossTran.childCount; i++) {
                CrossTran.GetChild(i).GetComponent<CircleCollider2D>().enabled = false;
            }
        }
        SkipBut.gameObject.SetActive(false);
        Reset.gameObject.SetActive(false);
        // Skipping reports the game with false, while a board with no jumps left reports it with
        // true.
        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
    }

}
