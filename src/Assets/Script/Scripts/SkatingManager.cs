/*
 * Runs a sliding-grid mini game in which a Skater is swiped across a board towards an end cell.
 * Awake builds a width-by-height array of invisible Grid cells and marks blocked ones. Start picks
 * stage 0 or 1 from the player's tools, places that stage's obstacles and end cell, and wires the
 * reset and skip buttons. Each frame, SkatingPlayerMove turns mouse drags into Skater moves while
 * isPlay is true. GameSkip advances from stage 0 to 1 or finishes the game, and PlayEnd finishes
 * it as a success.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class SkatingManager : MonoBehaviour
{
    [System.Serializable]
    public class MeshRange
    {
        /// <summary>
        /// widght is the first array index (row) and height the second (column); if either is 0,
        /// CreateMesh builds nothing.
        /// </summary>
        public int widght;
        public int height;
    }

    public FirstPersonScene firstPersonScene;

    public MeshRange meshRange;

    public Transform SkatingPlayer;
    public Transform parentTran;

    public GameObject groovePre;

    public Button Reset;

    public Vector2 startPos;

    public Vector2[] StartRange;
    /// <summary>
    /// EndRange holds one end cell per stage and is indexed by Customs, so it needs at least two
    /// entries once stage 1 is reached.
    /// </summary>
    public Vector2[] EndRange;
    public Transform ObstacleParent;

    private GameObject hitObj;

    private Vector3 InputStartPOS;

    /// <summary>
    /// Cells to mark isHinder after the mesh is built; each entry must lie inside the mesh.
    /// </summary>
    public List<Vector2> HinderGrids;
    public GameObject[] ObstacleSprites;
    /// <summary>
    /// In each entry, x and y are the obstacle's cell and z is the index of its prefab in
    /// ObstacleSprites.
    /// </summary>
    public List<Vector3> Obstacles_One;
    public List<Vector3> Obstacles_Two;
    /// <summary>
    /// While this is true, drags issue no new Skater moves.
    /// </summary>
    [HideInInspector] public bool ismove;
    /// <summary>
    /// Current stage: 0 uses Obstacles_One and 1 uses Obstacles_Two.
    /// </summary>
    public int Customs;
    private bool isPlay;
    public Button SkipBut;

    public Grid[,] MeshGridData
    {
        get
        {
            return m_grids;
        }
    }

    private Grid[,] m_grids;
    private static SkatingManager _instance;
    public static SkatingManager instance()
    {
        return _instance;
    }
    void Awake()
    {
        // The mesh is built in Awake so that MeshGridData exists before Start and EndRangeGroove
        // use it.
        _instance = this;
        CreateMesh();
    }
    void Start()
    {
        // A small game already listed as finished starts with input off and both buttons hidden,
        // and skips stage setup.
        if (Game.Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            isPlay = false;
            Reset.gameObject.SetActive(false);
            SkipBut.gameObject.SetActive(false);
            return;
        }
        else
        {
            Reset.gameObject.SetActive(true);
            isPlay = true;
        }
        // Owning tool "68" starts the player at stage 1.
        if (!Game.Util.Singleton<DataManager>.Instance.player.hasTools.Contains("68"))
        {
            Customs = 0;
            EndRangeGroove();
            InprofadObstacle(Obstacles_One);
        }
        else
        {
            Customs = 1;
            EndRangeGroove();
            InprofadObstacle(Obstacles_Two);
        }
        Reset.onClick.AddListener(
            () =>
            {
                SkatingPlayer.GetComponent<Skater>().ResetGrid();
            }
        );
        SkipBut.onClick.AddListener(SkipDown);
        SkipBut.gameObject.SetActive(true);
        // On Windows in simple difficulty, the skip button stays hidden.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.simple)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }
    public void InprofadObstacle(List<Vector3> Obstacles)
    {
        // CancelObstacleGrid runs before each Destroy so the old obstacle releases its cells;
        // Destroy itself only takes effect at the end of the frame.
        if (ObstacleParent.childCount > 0)
        {
            foreach (Transform ch in ObstacleParent)
            {
                ch.GetComponent<Obstacle>().CancelObstacleGrid();
                Destroy(ch.gameObject);
            }
        }
        if (Obstacles.Count > 0)
        {
            
            for (int a = 0; a < Obstacles.Count; a++)
            {
                // Example: entry (3, 5, 1) spawns ObstacleSprites[1] and registers it at cell (3,
                // 5).
                GameObject O = Instantiate(ObstacleSprites[(int)Obstacles[a].z], ObstacleParent);
                O.GetComponent<Obstacle>().ObstacleGrid((int)Obstacles[a].x,(int)Obstacles[a].y);
            }
        }
    }
    void Update()
    {
        if (isPlay)
        {
          
            SkatingPlayerMove();
        }

        // isSkip, set by GameSkip, fires interactive point "245" once on the next Update.
        if (isSkip)
        {
            MainManager.instance().additiveTriggerInteractivePoint("245");
            isSkip = false;
        }
    }
    /// <summary>
    /// 创建网格
    /// </summary>
    public void CreateMesh()
    {
        if (meshRange.widght == 0 || meshRange.height == 0)
        {
            return;
        }
        // Old cells are destroyed before the array is replaced.
        ClearMesh();
        //开辟格子存储二维数组
        m_grids = new Grid[meshRange.widght, meshRange.height];
        //创建格子
        for (int row = 0; row < meshRange.widght; row++)
        {
            for (int column = 0; column < meshRange.height; column++)
            {
                CreateGrid(row, column);
            }
        }
        HinderGrid();
    }
    /// <summary>
    /// 销毁网格
    /// </summary>
    public void ClearMesh()
    {
        if (m_grids == null || m_grids.Length <= 0)
        {
            return;
        }
        //循环删除格子
        foreach (var grid in m_grids)
        {
            if (grid.gameObject != null)
            {
                Destroy(grid.gameObject);
            }
        }
        // Entries are reset to null after their objects are destroyed.
        System.Array.Clear(m_grids, 0, m_grids.Length);
    }

    /// <summary>
    /// 创建一个格子
    /// </summary>
    /// <param name="row">row.</param>
    /// <param name="column">Column.</param>
    public void CreateGrid(int row, int column)
    {
        //实例化一个格子对象，设置父模型 
        GameObject go = Instantiate(groovePre, parentTran);
        //在二维坐标的上进行屏幕适配
        Grid gride = go.GetComponent<Grid>();
        // Example: startPos (-2, -3), a cell size of 1 by 1, row 2 and column 4 give local
        // position (0, 1).
        float grideX = startPos.x + gride.gridWidght * row;
        float grideZ = startPos.y + gride.girdHeight * column;
        //设置格子的位置
        go.transform.localPosition = new Vector2(grideX, grideZ);
        //存储进格子数组
        m_grids[row, column] = gride;
        gride.isHinder = false;
        // Alpha 0 keeps the cell sprite invisible, and every cell starts unblocked.
        gride.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
    }

    public void HinderGrid()
    {
        if (HinderGrids.Count <= 0)
        {
            return;
        }
        else
        {
            for (int a = 0; a < HinderGrids.Count; a++)
            {
                // Vector2 components are truncated to ints; an entry outside the mesh throws
                // IndexOutOfRangeException.
                m_grids[(int)HinderGrids[a].x, (int)HinderGrids[a].y].isHinder = true;
            }
        }
    }
    public void EndRangeGroove()
    {
        Vector2 endRange;
        endRange = EndRange[Customs];
        // The Skater's EndPos comes from its own GridTransform, and the matching cell is flagged
        // isEnd.
        SkatingPlayer.GetComponent<Skater>().EndPos = SkatingPlayer.GetComponent<Skater>().GridTransform(endRange.x, endRange.y);
        //设置当前阶段终点单元格
        if (MeshGridData[(int)endRange.x, (int)endRange.y] != null)
        {
            MeshGridData[(int)endRange.x, (int)endRange.y].isEnd = true;
        }
    }

    public void SkatingPlayerMove()
    {    
        if (MainManager.instance().UITest(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
        {
            return;
        }
        if (MainManager.instance().UITest(Input.mousePosition, Input.mousePosition))
        {
            return;
        }
        // The press position is the origin for every drag measurement until the next press.
        if (Input.GetMouseButtonDown(0))
        {
            InputStartPOS = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
            Vector3 DirVector = Input.mousePosition - InputStartPOS;
            // A drag counts once it passes 50 pixels on its dominant axis, and the signed distance
            // goes to the Skater, with ties going to x. For example, (80, 30) calls
            // SkatingPlayerXMove(80), (40, -90) calls SkatingPlayerYMove(-90), and (30, 20) does
            // nothing.
            if (Mathf.Abs(DirVector.x) > 50 && Mathf.Abs(DirVector.x) >= Mathf.Abs(DirVector.y))
            {
                if (!ismove)
                {
                    SkatingPlayer.GetComponent<Skater>().SkatingPlayerXMove(DirVector.x);
                }

            }
            else if (Mathf.Abs(DirVector.y) > 50 && Mathf.Abs(DirVector.x) < Mathf.Abs(DirVector.y))
            {
                if (!ismove)
                {
                    SkatingPlayer.GetComponent<Skater>().SkatingPlayerYMove(DirVector.y);
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            // Releasing the button hands over to the Skater's SliderMove.
            SkatingPlayer.GetComponent<Skater>().SliderMove();
        }
    }
    public void SliderMove()
    {
        if (MainManager.instance().UITest(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
        {
            return;
        }
        // On touch devices the piece is dragged directly; the Windows branch uses the same swipe
        // handling as SkatingPlayerMove.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 1)
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    Vector3 P = Input.mousePosition;
                    P.z = Mathf.Abs(Camera.main.transform.position.z);
                    // A zero-direction 2D raycast picks the collider under the touch point; only
                    // colliders named SkatingPlayer or Reset react.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(P), Vector2.zero, 1000);
                    if (hit.collider != null && hit.collider.name == "SkatingPlayer")
                    {
                        hitObj = hit.collider.gameObject;
                    }
                    if (hit.collider != null && hit.collider.name == "Reset")
                    {
                        SkatingPlayer.GetComponent<Skater>().ResetGrid();
                    }
                    InputStartPOS = Input.mousePosition;
                }
                else if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    if (hitObj != null)
                    {

                        Vector3 HandP = Input.mousePosition;
                        HandP.z = Mathf.Abs(Camera.main.transform.position.z);
                        Vector3 p = Camera.main.ScreenToWorldPoint(HandP);

                        // Movement is locked to one axis: more than 25 px along it and under 25 px
                        // across it. The target keeps the piece's other world coordinate and is
                        // converted into its parent's local space.
                        if (Mathf.Abs(Input.mousePosition.x - InputStartPOS.x) > 25f && Mathf.Abs(Input.mousePosition.y - InputStartPOS.y) < 25f)
                        {
                            //水平拖动
                            Vector2 PN = new Vector2(p.x, hitObj.transform.position.y);
                            hitObj.GetComponent<Skater>().SkatingPlayerMove(hitObj.transform.parent.InverseTransformPoint(PN));
                        }
                        else if (Mathf.Abs(Input.mousePosition.y - InputStartPOS.y) > 25f && Mathf.Abs(Input.mousePosition.x - InputStartPOS.x) < 25f)
                        {
                            //垂直拖动
                            Vector2 PN = new Vector2(hitObj.transform.position.x, p.y);
                            hitObj.GetComponent<Skater>().SkatingPlayerMove(hitObj.transform.parent.InverseTransformPoint(PN));
                        }

                    }
                }
                else if (Input.touches[0].phase == TouchPhase.Ended && Input.touches[0].phase != TouchPhase.Canceled)
                {
                    if (hitObj != null)
                    {

                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, hitObj.transform, "slideBlock", false, 1f);
                        hitObj.GetComponent<Skater>().SliderMove();
                        hitObj = null;
                    }
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Input.GetMouseButtonDown(0))
            {
                InputStartPOS = Input.mousePosition;
            }
            if (Input.GetMouseButton(0))
            {
                Vector3 DirVector = Input.mousePosition - InputStartPOS;
                if (Mathf.Abs(DirVector.x) > 50 && Mathf.Abs(DirVector.x) >= Mathf.Abs(DirVector.y))
                {
                    if (!ismove)
                    {
                        SkatingPlayer.GetComponent<Skater>().SkatingPlayerXMove(DirVector.x);
                    }
                }
                else if (Mathf.Abs(DirVector.y) > 50 && Mathf.Abs(DirVector.x) < Mathf.Abs(DirVector.y))
                {
                    if (!ismove)
                    {
                        SkatingPlayer.GetComponent<Skater>().SkatingPlayerYMove(DirVector.y);
                    }
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                // Here the two-point UI test is applied only on release, so a drag that ends over
                // UI does not slide.
                if (MainManager.instance().UITest(Input.mousePosition, Input.mousePosition))
                {
                    return;
                }
                SkatingPlayer.GetComponent<Skater>().SliderMove();

            }

        }
    }
    public Vector2 GridTransform(float row, float column)
    {
        // Same layout formula as CreateGrid, but using the prefab's cell size.
        float gridX = startPos.x + groovePre.GetComponent<Grid>().gridWidght * row;
        float gridY = startPos.y + groovePre.GetComponent<Grid>().girdHeight * column;
        return new Vector2(gridX, gridY);
    }
    public Vector2 V3OFGrid(Vector2 hand)
    {
        float cloumn;
        // Offsets equal to startPos map to 0; others are divided by the cell size, passed through
        // EqualityZero and rounded to the nearest int. The x offset gives the first component and
        // y the second, matching GridTransform's argument order.
        if (MainManager.instance().FloatEquality(hand.x, startPos.x))
        {
            cloumn = 0;
        }
        else
        {
            cloumn = MainManager.instance().EqualityZero((hand.x - startPos.x) / groovePre.GetComponent<Grid>().gridWidght);
        }
        float row;
        if (MainManager.instance().FloatEquality(hand.y, startPos.y))
        {
            row = 0;
        }
        else
        {
            row = MainManager.instance().EqualityZero((hand.y - startPos.y) / groovePre.GetComponent<Grid>().girdHeight);
        }
        return new Vector2(Mathf.RoundToInt(cloumn), Mathf.RoundToInt(row));

    }

    public void PlayEnd()
    {
        //游戏成功
        SkipBut.gameObject.SetActive(false);
        isPlay = false;
        Reset.gameObject.SetActive(false);
        // Finishing with true marks a played win, whereas GameSkip's finish passes false.
        GameManager.instance().FinishGame(firstPersonScene.sgid, true);
    }
    public void GameSkip()
    {
        SkatingPlayer.GetComponent<Skater>().SkipGrid();
        // Skipping stage 0 moves to stage 1 with its obstacles and end cell; skipping stage 1 ends
        // the small game.
        switch (Customs)
        {
            case 0:
                Customs += 1;
                InprofadObstacle(Obstacles_Two);
                EndRangeGroove();
                break;
            case 1:
                SkipBut.gameObject.SetActive(false);
                isPlay = false;
                Reset.gameObject.SetActive(false);
                GameManager.instance().FinishGame(firstPersonScene.sgid, false);
                break;
        }
        isSkip = true;
    }
    bool isSkip;
    public void SkipDown()
    {
        // On Windows, skip only works in juqing difficulty. On mobile it does not call GameSkip;
        // instead it requests a reward video with the gameSkip award and this game's sgid.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }

        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            List<object> content = new List<object> { ConstPara.adAwardType.gameSkip, firstPersonScene.sgid };
            AdvertisingManager.instance().OnClickRewardVideoAD(content);
        }
    }
}
