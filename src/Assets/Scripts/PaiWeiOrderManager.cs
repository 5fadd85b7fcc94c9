/*
 * Runs a tablet-ordering puzzle: the player places tablet tools onto grid cells under girdRoot,
 * and clicking a filled cell takes that tablet back. Placements persist in
 * DataManager.Instance.save.setLinPaiPos as grid id to tool id. Init replays that record on load,
 * and GameOverCharge compares it with the ConstPara answer arrays after every placement. Placement
 * arrives through MainManager's useItemDelegate, and removal is read in Update by a 2D raycast.
 * Cell tags carry the state: "paiWei" marks a filled or locked cell, "InteractPoint" an emptied
 * one, and finishing sets isGameOver, which stops input.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 牌位排序器
/// </summary>
public class PaiWeiOrderManager : MonoBehaviour
{
    /// <summary>
    /// 牌位预制
    /// </summary>
    public GameObject paiWeiPrefab;
    /// <summary>
    /// 网格根节点
    /// </summary>
    public Transform girdRoot;

    /// <summary>
    /// 牌位缩放
    /// </summary>
    public Vector3 paiWeiScale;

    /// <summary>
    /// 游戏结束
    /// </summary>
    private bool isGameOver;

    /// <summary>
    /// 初始化
    /// </summary>
    void Awake()
    {
        // Subscribing before Init means placements are handled as soon as this object exists.
        // UseToolEnd expects the item list to hold the tool id string at index 0 and the target
        // grid GameObject at index 1.
        MainManager.instance().useItemDelegate += UseToolEnd;
        Init();
    }

    /// <summary>
    /// Removes the handler again, so the MainManager delegate no longer calls into this object
    /// after it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        MainManager.instance().useItemDelegate -= UseToolEnd;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        // The scene's sgid is cast to int and then turned into a string, because finishedSmallGame
        // holds ids in that string form; a match marks the puzzle as already solved.
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)gameObject.GetComponent<FirstPersonScene>().sgid).ToString()))
        {
            isGameOver = true;
        }
        else
        {
            // The skip button is offered only when all seven tablet tool ids have been gained, the
            // same seven that GameSkip consumes and places.
            if(DataManager.Instance.player.gainedTools.Contains("82") && DataManager.Instance.player.gainedTools.Contains("85") &&
                DataManager.Instance.player.gainedTools.Contains("90") && DataManager.Instance.player.gainedTools.Contains("95") &&
                DataManager.Instance.player.gainedTools.Contains("99") && DataManager.Instance.player.gainedTools.Contains("104") && 
                DataManager.Instance.player.gainedTools.Contains("105"))
            {
                //跳过小游戏显示   Iphone  支持
                if ((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) )
                {
                    // On mobile the button shows in every difficulty, because the mobile skip path
                    // goes through a reward video in OnClickGameSkip.
                    transform.Find("HUD").Find("Skip").gameObject.SetActive(true);
                }
                //跳过小游戏显示   PC
                else if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor))
                {
                    // On Windows the button shows only in the juqing difficulty, the same
                    // condition OnClickGameSkip checks before it skips directly.
                    if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
                    {
                        transform.Find("HUD").Find("Skip").gameObject.SetActive(true);
                    }
                }
            }
        }

        //更新牌位位置
        
        foreach (KeyValuePair<string, string> item in DataManager.Instance.save.setLinPaiPos)
        {
            //生成牌位
            GameObject grid = getGridByGid(item.Key);
            // A saved grid id with no matching child under girdRoot is only logged, and its entry
            // stays in the save.
            if (grid != null)
            {
                // The tablet becomes child 0 of the grid, which is the child the click handler
                // later destroys when it takes the tablet back.
                GameObject pw = GameObject.Instantiate(paiWeiPrefab, grid.transform);
                pw.transform.localPosition = Vector3.zero;
                pw.transform.localScale = paiWeiScale;
                UpdatePaiWeiTextShow(pw.transform.Find("paiWeiHud/Text").GetComponent<Text>(), item.Value);
                // The grid's tid must match the saved value, because a click reads it to know
                // which tool to return.
                grid.GetComponent<PaiWeiGrid>().tid = item.Value;
                grid.tag = "paiWei";
            }
            else
            {
                Debug.Log("无此牌位");
            }
        }

        // A solved puzzle tags every cell, empty ones included, so no cell keeps the InteractPoint
        // tag that an emptied cell receives.
        if(isGameOver)
        {
            for (int i = 0; i < girdRoot.childCount; i++)
            {
                girdRoot.GetChild(i).gameObject.tag = "paiWei";
            }
        }
        
    }

    /// <summary>
    /// 帧更新
    /// </summary>
    void Update()
    {
        // Once the game is over, clicks are ignored, so solved tablets can no longer be taken
        // back.
        if(isGameOver)
        {
            return;
        }
        UpdateInput();
    }

    /// <summary>
    /// 更新输入
    /// </summary>
    private void UpdateInput()
    {
        //移动端输入
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Only a single-finger touch in its Began phase counts, so a multi-touch gesture or a
            // held finger takes nothing.
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
            {
                // Reads the mouse position, relying on Unity reporting a touch as a mouse position
                // by default.
                Vector3 pos = Input.mousePosition;
                // Setting z to the camera's distance makes ScreenToWorldPoint land on the z = 0
                // plane when the camera sits on the z axis; a camera at z = -10, for example,
                // gives z = 10.
                pos.z = Mathf.Abs(Camera.main.transform.position.z);
                // With a zero direction the cast hits only a collider that overlaps the touched
                // point, so the 1000 distance has no effect.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);
                
                if (hit.collider != null)
                {
                    if (hit.collider.tag == "paiWei")
                    {
                        PaiWeiGrid pwg = hit.collider.GetComponent<PaiWeiGrid>();
                        // The tool id is cleared from both player lists before the GainTool call
                        // with the same id, and the gain panel then shows it.
                        DataManager.Instance.player.gainedTools.Remove(pwg.tid);
                        DataManager.Instance.player.hasTools.Remove(pwg.tid);
                        MainManager.instance().GainTool(pwg.tid);
                        Canvas_Main.instance().OpenGainToolPanle(pwg.tid);
                        // Destroys the tablet instance placed as child 0. The cell then goes back
                        // to InteractPoint with an empty tid, and its save entry is removed by
                        // gid, so Init will not rebuild it.
                        Destroy(hit.transform.GetChild(0).gameObject);
                        pwg.tid = "";
                        hit.collider.tag = "InteractPoint";
                        DataManager.Instance.save.setLinPaiPos.Remove(pwg.gid);
                    }
                }
            }
        }
        //PC端输入
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Same removal steps as the mobile branch, triggered here by the left mouse button.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 pos = Input.mousePosition;
                pos.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);

                if (hit.collider != null)
                {
                    if (hit.collider.tag == "paiWei")
                    {
                        PaiWeiGrid pwg = hit.collider.GetComponent<PaiWeiGrid>();
                        DataManager.Instance.player.gainedTools.Remove(pwg.tid);
                        DataManager.Instance.player.hasTools.Remove(pwg.tid);
                        MainManager.instance().GainTool(pwg.tid);
                        Canvas_Main.instance().OpenGainToolPanle(pwg.tid);
                        Destroy(hit.transform.GetChild(0).gameObject);
                        pwg.tid = "";
                        hit.collider.tag = "InteractPoint";
                        DataManager.Instance.save.setLinPaiPos.Remove(pwg.gid);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 物品使用完毕
    /// </summary>
    private void UseToolEnd(List<object> p)
    {
        // p[0] must be a tool id present in DataManager.Instance.tools, and p[1] the grid object
        // that carries PaiWeiGrid.
        string tid = (string)p[0];
        ToolModle tm = DataManager.Instance.tools[tid];
        GameObject obj = (GameObject)p[1];
        PaiWeiGrid pwg = obj.GetComponent<PaiWeiGrid>();
        // The grid stores tm.id, the id from the tool model, and that id is also what gets saved
        // and shown.
        pwg.tid = tm.id;
        GameObject pw = GameObject.Instantiate(paiWeiPrefab, obj.transform);
        pw.transform.localPosition = Vector3.zero;
        pw.transform.localScale = paiWeiScale;
        UpdatePaiWeiTextShow(pw.transform.Find("paiWeiHud/Text").GetComponent<Text>(), tm.id);
        obj.tag = "paiWei";
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, Camera.main.transform, "DownDesk");
        // The grid id is added as a new key. A grid that still holds an entry never reaches this
        // line through a click, because a filled cell is tagged paiWei and its entry is removed
        // when it is emptied.
        DataManager.Instance.save.setLinPaiPos.Add(pwg.gid, tm.id);
        // Checks for a win after every placement; a wrong or incomplete order just leaves the
        // puzzle running.
        GameOverCharge();
    }

    /// <summary>
    /// 游戏结算
    /// </summary>
    private void GameOverCharge()
    {
        // The puzzle is solved only if every answer grid id is present and holds the tool id at
        // the same index of lwOrderAnser_tid. Save entries for grids outside the answer are
        // ignored.
        for (int i = 0; i < ConstPara.lwOrderAnser_gid.Length; i++)
        {
            if (DataManager.Instance.save.setLinPaiPos.ContainsKey(ConstPara.lwOrderAnser_gid[i]))
            {
                if (DataManager.Instance.save.setLinPaiPos[ConstPara.lwOrderAnser_gid[i]] != ConstPara.lwOrderAnser_tid[i])
                {
                    // One wrong tablet ends the check: if the first answer grid holds a different
                    // tool id, the method returns and nothing is finished.
                    return;
                }
            }
            else
            {
                return;
            }
        }
        // With the order correct, every cell is locked by tag before the game is reported
        // finished.
        for (int i = 0; i < girdRoot.childCount; i++)
        {
            girdRoot.GetChild(i).gameObject.tag = "paiWei";
        }
        isGameOver = true;
        GameManager.instance().FinishGame(gameObject.GetComponent<FirstPersonScene>().sgid);
    }

    /// <summary>
    /// 游戏跳过(广告)
    /// </summary>
    public void OnClickGameSkip()
    {
        // Windows skips directly, and only in juqing difficulty; any other difficulty or platform
        // does nothing here.
        if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Mobile passes the reward type and the scene's sgid to the rewarded video ad instead
            // of skipping at once.
            List<object> list = new List<object>();
            list.Add(ConstPara.adAwardType.gameSkip);
            list.Add(gameObject.GetComponent<FirstPersonScene>().sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(list);
        }
        
    }

    /// <summary>
    /// 游戏跳过
    /// </summary>
    public void GameSkip()
    {
        // Cells are locked first, then each of the seven tools is used through StageManager before
        // the fixed layout is written.
        for (int i = 0; i < girdRoot.childCount; i++)
        {
            girdRoot.GetChild(i).gameObject.tag = "paiWei";
        }
        StageManager.instance().mauUseTool("82");
        StageManager.instance().mauUseTool("85");
        StageManager.instance().mauUseTool("90");
        StageManager.instance().mauUseTool("95");
        StageManager.instance().mauUseTool("99");
        StageManager.instance().mauUseTool("104");
        StageManager.instance().mauUseTool("105");
        // Each of the seven grid ids is overwritten if present or added if missing, giving one
        // fixed grid-to-tool layout whatever the player had placed.
        if (DataManager.Instance.save.setLinPaiPos.ContainsKey("14"))
        {
            DataManager.Instance.save.setLinPaiPos["14"] = "90";
        }
        else
        {
            DataManager.Instance.save.setLinPaiPos.Add("14", "90");
        }
        if (DataManager.Instance.save.setLinPaiPos.ContainsKey("15"))
        {
            DataManager.Instance.save.setLinPaiPos["15"] = "104";
        }
        else
        {
            DataManager.Instance.save.setLinPaiPos.Add("15", "104");
        }
        if (DataManager.Instance.save.setLinPaiPos.ContainsKey("5"))
        {
            DataManager.Instance.save.setLinPaiPos["5"] = "82";
        }
        else
        {
            DataManager.Instance.save.setLinPaiPos.Add("5", "82");
        }
        if (DataManager.Instance.save.setLinPaiPos.ContainsKey("4"))
        {
            DataManager.Instance.save.setLinPaiPos["4"] = "95";
        }
        else
        {
            DataManager.Instance.save.setLinPaiPos.Add("4", "95");
        }
        if (DataManager.Instance.save.setLinPaiPos.ContainsKey("3"))
        {
            DataManager.Instance.save.setLinPaiPos["3"] = "99";
        }
        else
        {
            DataManager.Instance.save.setLinPaiPos.Add("3", "99");
        }
        if (DataManager.Instance.save.setLinPaiPos.ContainsKey("9"))
        {
            DataManager.Instance.save.setLinPaiPos["9"] = "85";
        }
        else
        {
            DataManager.Instance.save.setLinPaiPos.Add("9", "85");
        }
        if (DataManager.Instance.save.setLinPaiPos.ContainsKey("17"))
        {
            DataManager.Instance.save.setLinPaiPos["17"] = "105";
        }
        else
        {
            DataManager.Instance.save.setLinPaiPos.Add("17", "105");
        }

        //更新牌位位置

        foreach (KeyValuePair<string, string> item in DataManager.Instance.save.setLinPaiPos)
        {
            //生成牌位
            GameObject grid = getGridByGid(item.Key);
            if (grid != null)
            {
                // A grid that already shows a tablet loses its old instance first, so a redrawn
                // cell does not end up with two tablets.
                if (!string.IsNullOrEmpty(grid.GetComponent<PaiWeiGrid>().tid) && grid.transform.childCount > 0)
                {
                    Destroy(grid.transform.GetChild(0).gameObject);
                }
                GameObject pw = GameObject.Instantiate(paiWeiPrefab, grid.transform);
                pw.transform.localPosition = Vector3.zero;
                pw.transform.localScale = paiWeiScale;
                UpdatePaiWeiTextShow(pw.transform.Find("paiWeiHud/Text").GetComponent<Text>(), item.Value);
                grid.GetComponent<PaiWeiGrid>().tid = item.Value;
                grid.tag = "paiWei";
            }
            else
            {
                Debug.Log("无此牌位");
            }
        }
        isGameOver = true;
        // Hides the skip button and passes false as the second FinishGame argument, unlike the
        // normal finish in GameOverCharge.
        transform.Find("HUD").Find("Skip").gameObject.SetActive(false);
        GameManager.instance().FinishGame(gameObject.GetComponent<FirstPersonScene>().sgid, false);
    }

    /// <summary>
    /// 通过网格gid获取网格对象
    /// </summary>
    private GameObject getGridByGid(string gid)
    {
        // Linear search over the direct children of girdRoot that returns the first with a
        // matching gid, or null. It expects every child to carry PaiWeiGrid.
        for (int i = 0; i < girdRoot.childCount; i++)
        {
            if (girdRoot.GetChild(i).GetComponent<PaiWeiGrid>().gid == gid)
            {
                return girdRoot.GetChild(i).gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// 更新牌位文字显示
    /// </summary>
    private void UpdatePaiWeiTextShow(Text text, string tid)
    {
        // Maps the seven tablet tool ids to their language entries in the current language. Any
        // other id leaves the prefab's text as it is.
        switch (tid)
        {
            case "82":
                text.text= DataManager.Instance.languageModles["1812"].getContent(DataManager.Instance.language);
                break;
            case "85":
                text.text = DataManager.Instance.languageModles["1813"].getContent(DataManager.Instance.language);
                break;
            case "90":
                text.text = DataManager.Instance.languageModles["1814"].getContent(DataManager.Instance.language);
                break;
            case "95":
                text.text = DataManager.Instance.languageModles["1815"].getContent(DataManager.Instance.language);
                break;
            case "99":
                text.text = DataManager.Instance.languageModles["1816"].getContent(DataManager.Instance.language);
                break;
            case "104":
                text.text = DataManager.Instance.languageModles["1817"].getContent(DataManager.Instance.language);
                break;
            case "105":
                text.text = DataManager.Instance.languageModles["1818"].getContent(DataManager.Instance.language);
                break;
            default:
                break;
        }
        // Turns the text into UTF-8 bytes and decodes them back, so the label keeps its current
        // characters.
        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(text.text.ToCharArray());
        text.text = System.Text.Encoding.UTF8.GetString(buffer);
    }
}
