/*
 * Runs the river-crossing puzzle, where each piece's parent (left bank, right bank or ship) is the
 * game state. Update passes clicks to PlayManager, which hands ship clicks to Ship.shipMove and
 * piece clicks to Chess.DownChess. ChessPos, ShipChessPos and GameDecide are public entry points
 * that lay out pieces and judge the state. A real win ends in PlayEnd and a skip ends in GameSkip,
 * and both report to GameManager.FinishGame. A save that already lists this game shows the solved
 * layout and registers no buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 过河(M8)：和尚与妖怪
/// 棋子在左岸、右岸或船上(各为其子节点)，船一次最多载ShipMaxIndex个，有棋子才能开船；
/// 开船与靠岸时判定：任一岸上有和尚且妖怪多于和尚即失败，全部棋子到右岸即通关
/// </summary>
public class RiverCrossingManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;

    public Transform LeftBank;      //左岸(岸上棋子的父节点)
    public Transform RightBank;     //右岸
    public Transform Ship;          //船(船上棋子的父节点)
    public Transform LeftShip;      //船靠左岸的位置
    public Transform RightShip;     //船靠右岸的位置
    public GameObject GameOverUI;   //失败界面
    public Button ResetBut;         //失败界面上的重来按钮
    public Button SkipBut;

    public float ChessSpace = 1f;   //棋子间距

    [HideInInspector]
    public int ShipIndex;           //船上棋子数
    public int ShipMaxIndex = 2;

    private List<Chess> chesses = new List<Chess>();
    private bool isPlay;
    /// <summary>
    /// Once set, isFail stays true until Init clears it.
    /// </summary>
    private bool isFail;

    /// <summary>
    /// Set in Awake, so instance() returns whichever manager ran Awake last, and null before any
    /// has.
    /// </summary>
    private static RiverCrossingManager _instance;

    public static RiverCrossingManager instance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
        // The true argument includes inactive pieces, so the list covers every piece whichever
        // parent it starts under. Its count is the total that a win compares against.
        chesses.AddRange(LeftBank.GetComponentsInChildren<Chess>(true));
        chesses.AddRange(Ship.GetComponentsInChildren<Chess>(true));
        chesses.AddRange(RightBank.GetComponentsInChildren<Chess>(true));
    }

    void Start()
    {
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            isPlay = false;
            GameOverUI.SetActive(false);
            SetAllChess(RightBank, ConstPara.BankType.RightBank, false);
            SkipBut.gameObject.SetActive(false);
            // Returns before the listeners are added, so the reset and skip buttons do nothing in
            // an already solved game.
            return;
        }
        Init();
        ResetBut.onClick.AddListener(ResetDown);
        SkipBut.onClick.AddListener(SkipDown);
        // On Windows, hard mode (nandu) hides skipping entirely. Mobile keeps the button for the
        // ad route in SkipDown.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.nandu)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        if (isPlay)
        {
            PlayManager();
        }
    }

    /// <summary>
    /// 开局：棋子全在左岸，船靠左岸
    /// </summary>
    public void Init()
    {
        GameOverUI.SetActive(false);
        // Moving every piece to the left bank also docks the ship on the left and resets ShipIndex
        // to 0.
        SetAllChess(LeftBank, ConstPara.BankType.LeftBank, true);
        isFail = false;
        isPlay = true;
    }

    private void SetAllChess(Transform bank, ConstPara.BankType bankType, bool canClick)
    {
        foreach (Chess chess in chesses)
        {
            chess.transform.parent = bank;
            chess.bank = bankType;
            // canClick switches both the piece and ship colliders, which are what the raycast in
            // PlayManager hits. Passing false freezes the board.
            chess.GetComponent<CircleCollider2D>().enabled = canClick;
        }
        ChessPos(bank);
        ShipIndex = 0;
        Ship.position = bankType == ConstPara.BankType.LeftBank ? LeftShip.position : RightShip.position;
        Ship.GetComponent<Ship>().Shipbank = bankType;
        Ship.GetComponent<BoxCollider2D>().enabled = canClick;
    }

    //点击操作：点棋子上下船，点船开船
    public void PlayManager()
    {
        // Clicks are ignored unless the ship sits at a dock, so pieces cannot board or leave
        // mid-crossing.
        if (Ship.position != LeftShip.position && Ship.position != RightShip.position)
        {
            return;     //船在渡河
        }
        bool isClick = false;
        // Only mobile touches and Windows mouse clicks are detected. On other platforms isClick
        // stays false.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            isClick = Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            isClick = Input.GetMouseButtonDown(0);
        }
        if (!isClick)
        {
            return;
        }
        Vector3 Postion = Input.mousePosition;
        Postion.z = Mathf.Abs(Camera.main.transform.position.z);
        // A 2D ray with a zero direction works as a point query and returns the collider under the
        // clicked world point.
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Postion), Vector2.zero, 1000f);
        if (hit.collider != null)
        {
            if (hit.collider.transform == Ship)
            {
                Ship.GetComponent<Ship>().shipMove();
            }
            else if (hit.collider.GetComponent<Chess>() != null)
            {
                hit.collider.GetComponent<Chess>().DownChess();
            }
        }
    }

    /// <summary>
    /// 岸上棋子排位
    /// </summary>
    public void ChessPos(Transform bank)
    {
        for (int i = 0; i < bank.childCount; i++)
        {
            // Lays pieces out left to right from the bank origin. With ChessSpace 1 and three
            // pieces, they sit at x 0, 1 and 2.
            bank.GetChild(i).localPosition = new Vector3(ChessSpace * i, 0, 0);
        }
    }

    /// <summary>
    /// 船上棋子排位(在船前面)
    /// </summary>
    public void ShipChessPos()
    {
        for (int i = 0; i < Ship.childCount; i++)
        {
            // Centres the pieces on the ship and sets z to -1 so they appear in front of it. With
            // ChessSpace 1, two pieces sit at x -0.5 and 0.5, and a single piece sits at 0.
            Ship.GetChild(i).localPosition = new Vector3(ChessSpace * (i - (Ship.childCount - 1) / 2f), 0, -1);
        }
    }

    //岸上没有和尚，或和尚不少于妖怪
    private bool BankSafe(Transform bank)
    {
        int heShang = 0;
        int yaoGuai = 0;
        foreach (Transform chess in bank)
        {
            if (chess.GetComponent<Chess>().chessType == ConstPara.ChessType.heShang)
            {
                heShang++;
            }
            else
            {
                yaoGuai++;
            }
        }
        // Any piece that is not heShang counts as yaoGuai. One heShang with two yaoGuai is unsafe,
        // while zero heShang with three yaoGuai is safe.
        return heShang == 0 || heShang >= yaoGuai;
    }

    /// <summary>
    /// 开船(船上有棋子)与靠岸(已下船)时判定，失败在靠岸后显示
    /// </summary>
    public void GameDecide()
    {
        if (!isPlay)
        {
            return;
        }
        // Because isFail is cleared only by Init, an unsafe state seen while pieces are aboard
        // still fails the round once the ship empties.
        if (!BankSafe(LeftBank) || !BankSafe(RightBank))
        {
            isFail = true;
        }
        // While any piece is still aboard, the verdict waits. Failure or a win is decided only
        // when the ship is empty.
        if (Ship.childCount > 0)
        {
            return;
        }
        if (isFail)
        {
            isPlay = false;
            GameOverUI.SetActive(true);
        }
        else if (RightBank.childCount == chesses.Count)
        {
            PlayEnd();
        }
    }

    public void PlayEnd()
    {
        isPlay = false;
        SkipBut.gameObject.SetActive(false);
        foreach (Chess chess in chesses)
        {
            chess.GetComponent<CircleCollider2D>().enabled = false;
        }
        Ship.GetComponent<BoxCollider2D>().enabled = false;
        // Passing true marks a genuine solve, unlike the false that GameSkip passes.
        GameManager.instance().FinishGame(firstPersonScene.sgid, true);
    }

    public void ResetDown()
    {
        // Starting over restores the left-bank layout and clears isFail.
        Init();
    }

    public void GameSkip()
    {
        isPlay = false;
        GameOverUI.SetActive(false);
        // Shows the solved layout with colliders off, the same state Start uses for finished
        // games, then reports completion with false.
        SetAllChess(RightBank, ConstPara.BankType.RightBank, false);
        SkipBut.gameObject.SetActive(false);
        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
    }

    public void SkipDown()
    {
        // On Windows, skipping works only in juqing difficulty. On mobile it requests a reward
        // video with the skip type and this game's id instead of skipping directly. Other
        // platforms do nothing.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            List<object> para = new List<object>();
            para.Add(ConstPara.adAwardType.gameSkip);
            para.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(para);
        }
    }
}
