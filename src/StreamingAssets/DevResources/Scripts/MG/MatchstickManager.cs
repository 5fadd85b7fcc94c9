/*
 * Runs a matchstick-equation puzzle: each level's strings are drawn as seven-segment digit glyphs
 * and sign glyphs under MatchstickParent, and the player moves lit sticks into empty slots. Update
 * passes clicks or taps to MatchDownManager, which holds the picked-up stick in oldObj and starts
 * InvokeGameDecide after each move. Once the allowed number of moves is made, GameDecide reads the
 * board back into strings and compares them with the target lists. A correct answer advances
 * GameIndex and rebuilds the board; a wrong one shows a hint and rebuilds the same level. The last
 * level accepts several answers and reports the mini game finished to GameManager, while the skip
 * button ends it unsolved, at once on Windows in juqing difficulty or through a rewarded ad on
 * mobile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Security.Cryptography;


public class MatchstickManager : MonoBehaviour
{
    /// <summary>
    /// Moves allowed before the board is judged; InsMatchstick sets it to 2 for level index 2 and 1
    /// otherwise, and the prompt text shows it.
    /// </summary>
    int MatchstickIndex = 1;
    /// <summary>
    /// World-space gap between neighbouring glyphs, applied before MatchstickFigurePos rescales the
    /// parent.
    /// </summary>
    public float MatchstickPos=1;
    /// <summary>
    /// Levels indexed by GameIndex; Awake fills it from GameLevel_0 to GameLevel_2.
    /// </summary>
    public List<List<string>> GameLevel = new List<List<string>>();
    /// <summary>
    /// Accepted final boards for the last level only; isEndGame passes if any one of them matches.
    /// </summary>
    public List<List<string>> GameLevelEnds = new List<List<string>>();

    private static MatchstickManager _instance;
    private FirstPersonScene firstPersonScene;
    /// <summary>
    /// Current level, 0 to 2; GameDecide raises it on a correct answer, and it has no case for
    /// values above 2.
    /// </summary>
    public int GameIndex;
    /// <summary>
    /// 火柴游戏提示文字
    /// </summary>
    public Text MatchstickIndexText;
    public static MatchstickManager instance()
    {
        return _instance;
    }
    /// <summary>
    /// Moves made on the current board; InvokeGameDecide counts it up and ReturnGame resets it to
    /// 0.
    /// </summary>
    private int StepIndex = 0;

    /// <summary>
    /// Finger filter for touch input; while it is -1, every touch passes the check in
    /// MatchstickMove.
    /// </summary>
    private int moveTocID = -1;
    void Awake()
    {
        _instance = this;
        // GameDecide compares GameLevelEnd_0 and GameLevelEnd_1 directly, so only End_2 to End_4
        // go into GameLevelEnds.
        GameLevel.Add(GameLevel_0);
        GameLevel.Add(GameLevel_1);
        GameLevel.Add(GameLevel_2);

        GameLevelEnds.Add(GameLevelEnd_2);
        GameLevelEnds.Add(GameLevelEnd_3);
        GameLevelEnds.Add(GameLevelEnd_4);
    }

    /// <summary>
    /// 火柴游戏火柴
    /// </summary>
    public Transform MatchstickParent;
    /// <summary>
    /// 火柴游戏数字预制体
    /// </summary>
    public GameObject FigureProfad;
    /// <summary>
    /// 火柴游戏符号预制体
    /// </summary>
    public GameObject SignProfad;

    /// <summary>
    /// Each entry is either a single glyph key ("0" to "9", "+", "-", "=", "-1") or a run of
    /// characters that InsMatchstick splits into one glyph per character.
    /// </summary>
    public List<string> GameLevel_0;
    public List<string> GameLevel_1;
    public List<string> GameLevel_2;

    /// <summary>
    /// Target boards hold one string per glyph in child order, as MatchstickToString reads them, so
    /// spacers appear as "-1"; for example, a level entry "12" must be written here as "1", "-1",
    /// "2".
    /// </summary>
    public List<string> GameLevelEnd_0;
    public List<string> GameLevelEnd_1;
    public List<string> GameLevelEnd_2;
    public List<string> GameLevelEnd_3;
    public List<string> GameLevelEnd_4;

    void Start()
    {
        firstPersonScene = transform.GetComponent<FirstPersonScene>();
        // A mini game already recorded as finished builds no board and wires no buttons.
        if (Game.Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            SkipBut.gameObject.SetActive(false);
            return;
        }
        InsMatchstick(GameLevel, GameIndex);

        Reset.onClick.AddListener(ReturnGame);
        SkipBut.onClick.AddListener(SkipDown);
        // On Windows the skip button is hidden in jiandan difficulty, and SkipDown acts only in
        // juqing.
        if(Application.platform == RuntimePlatform.WindowsEditor||Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if(Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.jiandan)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }


    // Update is called once per frame
    void Update()
    {
        MatchstickMove();
    }

    /// <summary>
    /// 动态生成火柴
    /// </summary>
    /// <param name="GameLevel"></param>
    /// <param name="index"></param>
    public void InsMatchstick(List<List<string>> GameLevel, int index)
    {
        if(index==2)
        {
            MatchstickIndex = 2;
        }else
        {
            MatchstickIndex = 1;
        }
        if(MatchstickParent.childCount>0)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // this loop and every old glyph is removed.
            for (int i = 0; i < MatchstickParent.childCount; i++)
            {
                Destroy(MatchstickParent.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < GameLevel[index].Count; i++)
        {
            // A multi-character entry becomes one glyph per character, with a blank "-1" glyph
            // between them; for example, "12" yields the glyphs 1, blank, 2.
            if (GameLevel[index][i].Length > 1)
            {
                //包含符号
                char[] ss = GameLevel[index][i].ToCharArray();
                for (int j = 0; j < ss.Length; j++)
                {
                    StringToMatchstick(ss[j].ToString());
                    if (j < (ss.Length - 1))
                        StringToMatchstick("-1");
                }
            }
            else
            {
                StringToMatchstick(GameLevel[index][i]);
            }
        }
        StartCoroutine(MatchstickFigurePos());


    }

    /// <summary>
    /// 数字和符号统一重新排列位置
    /// </summary>
    public IEnumerator MatchstickFigurePos()
    {

        // Waits so that glyphs destroyed by InsMatchstick are gone and childCount counts only the
        // new board.
        yield return new WaitForSeconds(0.1f);
        if (MatchstickParent.childCount>0)
        {
            for (int i = 0; i < MatchstickParent.childCount; i++)
            {
                // Glyph i goes MatchstickPos*i to the right of the parent; with MatchstickPos 1,
                // the fifth glyph sits 4 units right.
                float fuc = (MatchstickPos * i);
                MatchstickParent.GetChild(i).position = new Vector3(MatchstickParent.position.x + fuc, MatchstickParent.position.y, MatchstickParent.position.z);
            }
        }
        // Shrinks the row to fit: 8 glyphs give scale 0.5, while 4 glyphs keep scale 1. ReturnGame
        // resets the scale to 1 before rebuilding, so the spacing is always set at unit scale.
        float fu = (4f / MatchstickParent.childCount);
        MatchstickParent.localScale = new Vector3(fu, fu, 1);


        // The prompt is the move count placed between two localized strings.
        MatchstickIndexText.text = Game.Util.Singleton<DataManager>.Instance.languageModles["1735"].getContent(Game.Util.Singleton<DataManager>.Instance.language) + MatchstickIndex.ToString() + Game.Util.Singleton<DataManager>.Instance.languageModles["1736"].getContent(Game.Util.Singleton<DataManager>.Instance.language);
    }

    /// <summary>
    /// 数字 或  符号
    /// </summary>
    /// <param name="index"></param>
    public void StringToMatchstick(string index)
    {
        GameObject tmp = null;
        List<int> MatchList = new List<int>();
        // Digit keys use the figure prefab, whose child slots 0 to 6 are the seven segments, and
        // sign keys use the sign prefab. The key "-1" is an unlit sign prefab used as a spacer,
        // and any other key leaves tmp null. These lists must match PosIndex cases 0 to 13 so that
        // boards read back as they were drawn.
        switch (index)
        {
            case "0":
                tmp = Instantiate(FigureProfad, MatchstickParent);
                MatchList = new List<int>() { 1, 2, 3, 4, 5, 6 };
                break;
            case "1":
                tmp = Instantiate(FigureProfad, MatchstickParent);
                MatchList = new List<int>() {3,6 };
                break;
            case "2":
                tmp = Instantiate(FigureProfad, MatchstickParent);
                MatchList = new List<int>() { 0,2, 3, 4, 5 };
                break;
            case "3":
                tmp = Instantiate(FigureProfad, MatchstickParent);
                MatchList = new List<int>() { 0, 2, 3, 5, 6 };
                break;
            case "4":
                tmp = Instantiate(FigureProfad, MatchstickParent);
                MatchList = new List<int>() {  0,1, 3,6 };
                break;
            case "5":
                tmp = Instantiate(FigureProfad, MatchstickParent);
                MatchList = new List<int>() { 0, 1, 2, 5, 6 };
                break;
            case "6":
                tmp = Instantiate(FigureProfad, MatchstickParent);
                MatchList = new List<int>() { 0, 1, 2,4, 5, 6 };
                break;
            case "7":
                tmp = Instantiate(FigureProfad, MatchstickParent);
                MatchList = new List<int>() {  2, 3, 6 };
                break;
            case "8":
                tmp = Instantiate(FigureProfad, MatchstickParent);
                MatchList = new List<int>() { 0, 1, 2, 3, 4, 5, 6};
                break;
            case "9":
                tmp = Instantiate(FigureProfad, MatchstickParent);
                MatchList = new List<int>() { 0,1, 2, 3, 5, 6 };
                break;
            case "+":
                tmp = Instantiate(SignProfad, MatchstickParent);
                MatchList = new List<int>() { 0, 1 };
                break;
            case "-":
                tmp = Instantiate(SignProfad, MatchstickParent);
                MatchList = new List<int>() {1 };
                break;
            case "=":
                tmp = Instantiate(SignProfad, MatchstickParent);
                MatchList = new List<int>() {1,2 };
                break;
            case "-1":
                tmp = Instantiate(SignProfad, MatchstickParent);
                MatchList = new List<int>() {  };
                break;
        }
        ListToFigure(tmp.transform, MatchList);
        tmp.name = index;
    }

    /// <summary>
    /// 列表转图
    /// </summary>
    public void ListToFigure(Transform matchstick, List<int> index)
    {
        // Lights child slot i when i is in the list, marking it used and fully opaque; slots not
        // in the list keep the prefab's own state.
        for (int i = 0; i < matchstick.childCount; i++)
        {
            for (int ii = 0; ii < index.Count; ii++)
            {
                if (i == index[ii])
                {
                    matchstick.GetChild(i).GetComponent<Matchstick>().isUse = true;
                    matchstick.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
                }
            }
        }
    }
    


    /// <summary>
    /// 火柴图形转换成String
    /// </summary>
    /// <param name="matchstick"></param>
    public string MatchstickToString(Transform matchstick)
    {
        List<int> index = new List<int>();
        string fuc = "";
        // Collects used slot indices in ascending child order, which ContainsAll relies on because
        // it compares lists position by position.
        for (int i = 0; i < matchstick.childCount; i++)
        {
            if (matchstick.GetChild(i).GetComponent<Matchstick>().isUse == true)
            {
                index.Add(i);
            }
        }
        // Tries patterns 0 to 15 and returns the first exact match; 14 and 15 are a second stroke
        // layout that also reads as "+" and "-". Matching ignores the prefab type, so a digit
        // glyph with only slot 1 lit reads as "-". If nothing matches, the result is an empty
        // string, which fails every target comparison.
        for (int i = 0; i <= 15; i++)
        {
            if (ContainsAll(index, PosIndex(i)))
            {
                switch(i)
                {
                    case 10:
                        return fuc = "+";
                    case 11:
                        return fuc = "-";
                    case 12:
                        return fuc = "=";
                    case 13:
                        return fuc = "-1";
                    case 14:
                        return fuc = "+";
                    case 15:
                        return fuc = "-";
                    default:
                        return fuc = i.ToString();
                }
                
            }
        }
        return fuc;
    }

    /// <summary>
    /// 图形数字是否等于列表数字
    /// </summary>
    /// <param name="figure"></param>
    /// <param name="posindex"></param>
    /// <returns></returns>
    public bool ContainsAll(List<int> figure,List<int> posindex)
    {
        // Tests exact ordered equality, not a subset: {0,1,3,6} matches pattern 4, but {0,1,3}
        // matches no pattern.
        if (figure.Count != posindex.Count)
        {
            return false;
        }
        for (int i = 0; i < figure.Count; i++)
        {
            if (figure[i] != posindex[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 数字对应图形
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public List<int> PosIndex(int index)
    {
        List<int> Pos = new List<int>();
        switch (index)
        {
            case 0:
                Pos = new List<int>() { 1, 2, 3, 4, 5, 6 };
                break;
            case 1:
                Pos = new List<int>() { 3, 6 };
                break;
            case 2:
                Pos = new List<int>() { 0, 2, 3, 4, 5 };
                break;
            case 3:
                Pos = new List<int>() { 0, 2, 3, 5, 6 };
                break;
            case 4:
                Pos = new List<int>() {  0, 1, 3, 6 };
                break;
            case 5:
                Pos = new List<int>() { 0, 1, 2, 5, 6 };
                break;
            case 6:
                Pos = new List<int>() { 0, 1, 2, 4, 5, 6 };
                break;
            case 7:
                Pos = new List<int>() { 2, 3, 6 };
                break;
            case 8:
                Pos = new List<int>() { 0, 1, 2, 3, 4, 5, 6 };
                break;
            case 9:
                Pos = new List<int>() { 0, 1, 2, 3, 5, 6 };
                break;
            case 10:
                Pos = new List<int>() { 0, 1 };
                break;
            case 11:
                Pos = new List<int>() { 1 };
                break;
            case 12:
                Pos = new List<int>() { 1, 2 };
                break;
            case 13:
                Pos = new List<int>() { };
                break;
            case 14:
                Pos = new List<int>() { 0, 2 };
                break;
            case 15:
                Pos = new List<int>() { 2 };
                break;
        }
        return Pos;
    }




    /// <summary>
    /// 提示火柴
    /// </summary>
    public void Reminder()
    {
        // Fades every unlit slot across all glyphs to 0.3 alpha, showing where the selected stick
        // may be placed.
        Matchstick[] MatchstickArr = MatchstickParent.GetComponentsInChildren<Matchstick>();
        foreach (Matchstick tmp in MatchstickArr)
        {
            if (tmp.isUse == false)
            {
                tmp.Reminder();
            }
        }
    }

    /// <summary>
    /// 提示火柴结束
    /// </summary>
    public void ReminderEnd()
    {
        // Hides the unlit slots again; lit sticks are left as they are.
        Matchstick[] MatchstickArr = MatchstickParent.GetComponentsInChildren<Matchstick>();
        foreach (Matchstick tmp in MatchstickArr)
        {
            if (tmp.isUse == false)
            {
                tmp.ReminderEnd();
            }
        }
    }


    /// <summary>
    /// 火柴移动
    /// </summary>
    public void MatchstickMove()
    {
        // Android and iOS react to any touch that begins, the Windows editor and player react to a
        // left click, and other platforms get no input here.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount >= 1)
            {
                Touch[] touches = Input.touches;
                foreach (Touch touch in touches)
                {
                    if (moveTocID != -1 && moveTocID == touch.fingerId || moveTocID == -1)
                    {
                        //移动触碰
                        if (touch.phase == TouchPhase.Began)
                        {
                            MatchDownManager();

                        }
                    }
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Input.GetMouseButtonDown(0))
            {
                MatchDownManager();
            }
        }
    }


    public IEnumerator InvokeGameDecide()
    {
        // Judging waits one second after each move. With MatchstickIndex 2, the first move only
        // raises StepIndex to 1, and the second move triggers GameDecide.
        yield return new WaitForSeconds(1f);
        StepIndex++;
        if (StepIndex>=MatchstickIndex)
        {
            GameDecide();
        }

    }

    /// <summary>
    /// Stick picked up by the first click, or null when nothing is selected.
    /// </summary>
    GameObject oldObj;

    public void MatchDownManager()
    {
        Vector3 ob = Camera.main.WorldToScreenPoint(this.transform.position);
        Vector3 v3 = Input.mousePosition;
        v3.z = ob.z;

        // Reads the mouse position on touch devices too, relying on Unity mirroring touches to the
        // mouse. Setting z to the camera's distance projects the point onto the z=0 plane, and a
        // zero-direction 2D raycast returns the collider under that point.
        Vector3 pos = Input.mousePosition;
        pos.z = Mathf.Abs(Camera.main.transform.position.z);
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);
        // A move takes two clicks: a lit stick to pick it up, then an unlit slot to place it.
        // Clicking another lit stick while one is picked up keeps the current selection.
        if (hit.collider != null && hit.collider.tag == "match")
        {
            if (oldObj != null)
            {
                //如果已经存在,且不是之前已经激活的
                if (hit.transform.GetComponent<Matchstick>().isUse == false)
                {
                    // The source slot is turned off as the target lights up, so the number of lit
                    // sticks stays the same.
                    oldObj.GetComponent<Matchstick>().isUse = false;
                    oldObj.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                    oldObj = null;
                    ReminderEnd();
                    hit.transform.GetComponent<Matchstick>().Adsorb();
                    StartCoroutine(InvokeGameDecide());
                }
            }
            else
            {
                if (hit.transform.GetComponent<Matchstick>().isUse == true)
                {
                    //如果没有存在，且写入
                    oldObj = hit.collider.gameObject; //原
                    oldObj.GetComponent<SpriteRenderer>().color = Color.green;
                    Reminder();
                }
            }
        }
        else
        {
            // A click on anything other than a stick drops the selection, turning it white again
            // and hiding the hints.
            if (oldObj != null)
            {
                oldObj.GetComponent<SpriteRenderer>().color = Color.white;
                oldObj = null;
                ReminderEnd();
            }
        }
    }

    public IEnumerator AdReturnGame()
    {
        // Gives the player a second to see the result before the board is rebuilt.
        yield return new WaitForSeconds(1f);
        ReturnGame();
    }

    public void ReturnGame()
    {
        // Rebuilds the current GameIndex from scratch; the Reset button also calls this, which
        // undoes every move made on the level.
        StepIndex = 0;
        PlayerGameLevel.Clear();
        MatchstickParent.localScale = new Vector3(1f, 1f, 1f);
        InsMatchstick(GameLevel, GameIndex);
    }
    public void GameDecide()
    {
        PlayerGameLevel.Clear();
        // Reads each glyph, spacers included, into one string per child, the same format as the
        // target lists.
        for (int i = 0; i < MatchstickParent.childCount; i++)
        {
            PlayerGameLevel.Add(MatchstickToString(MatchstickParent.GetChild(i)));
        }
        switch (GameIndex)
        {
            case 0:
                if (GameLevelContainsAll(PlayerGameLevel, GameLevelEnd_0))
                {
                    // Raises GameIndex first, so the delayed rebuild loads the next level.
                    GameIndex++;
                    StartCoroutine(AdReturnGame());
                }
                else
                {
                    Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1726"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                    StartCoroutine(AdReturnGame());
                }
                break;
            case 1:
                if (GameLevelContainsAll(PlayerGameLevel, GameLevelEnd_1))
                {
                    GameIndex++;
                    StartCoroutine(AdReturnGame());
                }
                else
                {
                    Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1726"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                    StartCoroutine(AdReturnGame());

                }
                break;
            case 2:
                // The last level accepts any list in GameLevelEnds and ends the mini game instead
                // of rebuilding the board.
                if (isEndGame())
                {
                    GameIndex++;
                    GameEnd();
                }
                else
                {
                    Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1726"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                    StartCoroutine(AdReturnGame());
                }
                break;
        }
    }


    public bool isEndGame()
    {
        for (int i = 0; i < GameLevelEnds.Count; i++)
        {
            if (GameLevelContainsAll(PlayerGameLevel, GameLevelEnds[i]))
            {
                return true;
            }
        }
        return false;
    }


    public List<string> PlayerGameLevel = new List<string>();

    public bool GameLevelContainsAll(List<string> Player, List<string> GameLevelEnd)
    {
        // Equal only with the same length and the same string at every index.
        if (Player.Count != GameLevelEnd.Count)
        {
            return false;
        }
        for (int i = 0; i < Player.Count; i++)
        {
            if (Player[i] != GameLevelEnd[i])
            {
                return false;
            }
        }
        return true;
    }
    public Button Reset;
    public Button SkipBut;

    public void GameEnd()
    {
        SkipBut.gameObject.SetActive(false);
        Reset.gameObject.SetActive(false);
        // Disabling the colliders stops raycasts from hitting sticks, which freezes the board;
        // FinishGame's second argument is true here, for solved.
        UnityEngine.BoxCollider2D[] box = MatchstickParent.GetComponentsInChildren<UnityEngine.BoxCollider2D>();
        foreach (UnityEngine.BoxCollider2D tmp in box)
        {
            tmp.enabled = false;
        }
        GameManager.instance().FinishGame(firstPersonScene.sgid, true);
    }
    public void GameSkip()
    {
        SkipBut.gameObject.SetActive(false);
        Reset.gameObject.SetActive(false);
        UnityEngine.BoxCollider2D[] box = MatchstickParent.GetComponentsInChildren<UnityEngine.BoxCollider2D>();
        foreach (UnityEngine.BoxCollider2D tmp in box)
        {
            tmp.enabled = false;
        }
        // Same freeze as GameEnd, but FinishGame is passed false because the puzzle was skipped.
        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
    }

    public IEnumerator InvokeDecide()
    {
        yield return new WaitForSeconds(0.2f);
        GameDecide();
    }

    public void SkipDown()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if(Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // On mobile this method does not skip the game itself; it hands the ad manager the
            // award type and the mini game id.
            List<object> os = new List<object>();
            os.Add(ConstPara.adAwardType.gameSkip);
            os.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(os);
        }
        
    }
}
