/*
 * Runs a shelf-placement puzzle. Items are put on the grid children of girdRoot through the shared
 * use-item event, and a tap or click takes them back. Each grid's gid-to-tool-id pair is kept in
 * the save's setCiQiPos, so Init can rebuild the shelf when the object wakes. Awake subscribes
 * UseToolEnd and then calls Init, and OnDestroy unsubscribes. Each placement ends in
 * GameOverCharge, which compares setCiQiPos with the ConstPara answer arrays. A grid tagged
 * "paiWei" is one the input code takes an item from, and isGameOver turns that input off once the
 * game is finished or skipped.
 */
using System.Collections.Generic;
using Game.Util;
using UnityEngine;

public class ShuJiaOrderManager : MonoBehaviour
{
    /// <summary>
    /// Instantiated under a grid for each placed item; the pickup code destroys the grid's child 0,
    /// taking it to be this instance.
    /// </summary>
    public GameObject ciqiPrefab;
    /// <summary>
    /// Its direct children are the grids, each carrying a ShuJiaGrid; lookups and bulk re-tagging
    /// walk only these direct children.
    /// </summary>
    public Transform girdRoot;
    /// <summary>
    /// Set when the mini-game is already in finishedSmallGame, when GameOverCharge succeeds, or on
    /// skip; while true, UpdateInput returns at once.
    /// </summary>
    bool isGameOver = false;
    /// <summary>
    /// Must hold at least four sprites, since UpdateCiQiShow reads indexes 0 to 3.
    /// </summary>
    public Sprite[] ciqiSp;
    
    void Awake()
    {
        // Subscribed before Init runs; the handler does no filtering, so every use-item event
        // raised while this object lives is handled by UseToolEnd.
        MainManager.instance().useItemDelegate += UseToolEnd;
        Init();
    }
    private void OnDestroy()
    {
        MainManager.instance().useItemDelegate -= UseToolEnd;
    }
    void Init()
    {
        // finishedSmallGame holds ids as decimal strings, so sgid is cast to int before ToString;
        // an sgid whose value is 12 is looked up as "12".
        if(Game.Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)gameObject.GetComponent<FirstPersonScene>().sgid).ToString()))
        {
            isGameOver = true;
        }
        else if(Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Contains("83") && Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Contains("87") 
                                                                                          && Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Contains("91") && Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Contains("92"))
        {
            // With all four tool ids collected but the game unfinished, Skip is shown on Android
            // and iOS at any difficulty, and on Windows only in juqing difficulty.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                transform.Find("HUD").Find("EntryButton").Find("Skip").gameObject.SetActive(true);
            }
            else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                if(Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
                {
                    transform.Find("HUD").Find("EntryButton").Find("Skip").gameObject.SetActive(true);
                }
            }
        }
        if(isGameOver)
        {
            // A finished game tags every grid "paiWei", empty ones included.
            for (int i = 0; i < girdRoot.childCount; i++)
            {
                girdRoot.GetChild(i).gameObject.tag = "paiWei";
            }
        }
        // Each saved entry maps a grid gid to a tool id; a matching grid gets a fresh prefab
        // instance, the sprite for that id, its tid and the occupied tag, while an unmatched gid
        // is only logged.
        foreach (var item in Game.Util.Singleton<DataManager>.Instance.save.setCiQiPos)
        {
            GameObject g = getGridByGid(item.Key);
            if (g != null)
            {
                GameObject n = Instantiate(ciqiPrefab, g.transform);
                n.transform.localPosition = Vector3.zero;
                n.transform.localScale = Vector3.one;
                UpdateCiQiShow(n.GetComponent<SpriteRenderer>(), item.Value);
                g.GetComponent<ShuJiaGrid>().tid = item.Value;
                g.tag = "paiWei";
            }
            else
            {
                Debug.Log("无此牌位");
            }
        }
    }
    void Update()
    {
        UpdateInput();
    }
    void UpdateInput()
    {
        if (isGameOver) return;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
            {
                Vector3 ClickPos = Input.mousePosition;
                // Setting z to the camera's distance from z = 0 makes ScreenToWorldPoint land on
                // that plane for a camera facing along the z axis; the zero-direction raycast then
                // returns the collider under that point.
                ClickPos.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(ClickPos), Vector2.zero, 1000);
                if (hit2D.collider != null && hit2D.collider.tag == "paiWei")
                {
                    ShuJiaGrid sj = hit2D.collider.GetComponent<ShuJiaGrid>();
                    // Taking an item back: its id is removed from gainedTools and hasTools, then
                    // handed to GainTool and the gain panel. Those calls read sj.tid, so it is
                    // cleared only afterwards, and the save entry is removed by gid last.
                    Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Remove(sj.tid);
                    Game.Util.Singleton<DataManager>.Instance.player.hasTools.Remove(sj.tid);
                    MainManager.instance().GainTool(sj.tid);
                    Canvas_Main.instance().OpenGainToolPanle(sj.tid);
                    // Child 0 of the hit grid is taken to be the prefab instance added on
                    // placement.
                    Destroy(hit2D.transform.GetChild(0).gameObject);
                    sj.tid = "";
                    // Going back to "InteractPoint" means later taps on this grid no longer pass
                    // the "paiWei" check here.
                    hit2D.collider.tag = "InteractPoint";
                    Game.Util.Singleton<DataManager>.Instance.save.setCiQiPos.Remove(sj.gid);
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Same pickup sequence as the touch branch, driven by the left mouse button; platforms
            // other than these get no input from this method.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 ClickPos = Input.mousePosition;
                ClickPos.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(ClickPos), Vector2.zero, 1000);
                if (hit2D.collider != null && hit2D.collider.tag == "paiWei")
                {
                    ShuJiaGrid sj = hit2D.collider.GetComponent<ShuJiaGrid>();
                    Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Remove(sj.tid);
                    Game.Util.Singleton<DataManager>.Instance.player.hasTools.Remove(sj.tid);
                    MainManager.instance().GainTool(sj.tid);
                    Canvas_Main.instance().OpenGainToolPanle(sj.tid);
                    Destroy(hit2D.transform.GetChild(0).gameObject);
                    sj.tid = "";
                    hit2D.collider.tag = "InteractPoint";
                    Game.Util.Singleton<DataManager>.Instance.save.setCiQiPos.Remove(sj.gid);
                }
            }
        }
    }
    /// <summary>
    /// Called through useItemDelegate with p[0] a key of DataManager.tools and p[1] the target grid
    /// GameObject, which must carry a ShuJiaGrid. It places the item as Init does, plays the
    /// placement sound, records the gid and then checks for completion.
    /// </summary>
    void UseToolEnd(List<object> p)
    {
        ToolModle tm = Game.Util.Singleton<DataManager>.Instance.tools[(string)p[0]];
        GameObject g = (GameObject)p[1];
        ShuJiaGrid sj = g.GetComponent<ShuJiaGrid>();
        sj.tid = tm.id;
        GameObject n = Instantiate(ciqiPrefab, g.transform);
        n.transform.localPosition = Vector3.zero;
        n.transform.localScale = Vector3.one;
        UpdateCiQiShow(n.GetComponent<SpriteRenderer>(), tm.id);
        g.tag = "paiWei";
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, Camera.main.transform, "DownDesk");
        // Add, not the indexer, is used, so the gid is expected to be absent from setCiQiPos at
        // this point.
        Game.Util.Singleton<DataManager>.Instance.save.setCiQiPos.Add(sj.gid, tm.id);
        GameOverCharge();
    }
    /// <summary>
    /// The answer arrays are parallel: cqOrderAnser_gid[i] must map to cqOrderAnser_tid[i]. The
    /// first gid that is missing or holds another id returns with nothing changed, and entries for
    /// gids outside the answer list are never examined. For example, with answer gids {a, b} and
    /// tids {x, y}, a save of {a: x} stops at b.
    /// </summary>
    void GameOverCharge()
    {
        for (int i = 0; i < ConstPara.cqOrderAnser_gid.Length; i++)
        {
            if(Game.Util.Singleton<DataManager>.Instance.save.setCiQiPos.ContainsKey(ConstPara.cqOrderAnser_gid[i]))
            {
                if(Game.Util.Singleton<DataManager>.Instance.save.setCiQiPos[ConstPara.cqOrderAnser_gid[i]] != ConstPara.cqOrderAnser_tid[i])
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        for (int i = 0; i < girdRoot.childCount; i++)
        {
            girdRoot.GetChild(i).gameObject.tag = "paiWei";
        }
        isGameOver = true;
        // Solving passes true to FinishGame, while GameSkip passes false.
        GameManager.instance().FinishGame(gameObject.GetComponent<FirstPersonScene>().sgid, true);
    }
    /// <summary>
    /// On Windows the skip runs at once, but only in juqing difficulty. On Android and iOS,
    /// GameSkip isn't called here; the rewarded-video call receives adAwardType.gameSkip and this
    /// scene's sgid instead.
    /// </summary>
    public void OnClickGameSkip()
    {
        if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if(Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            List<object> p = new List<object>();
            p.Add(ConstPara.adAwardType.gameSkip);
            p.Add(gameObject.GetComponent<FirstPersonScene>().sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(p);
        }
    }
    /// <summary>
    /// Finishes without touching setCiQiPos: every grid is tagged, each of the four tool ids goes
    /// through mauUseTool, Skip is hidden and FinishGame gets false.
    /// </summary>
    public void GameSkip()
    {
        for (int i = 0; i < girdRoot.childCount; i++)
        {
            girdRoot.GetChild(i).gameObject.tag = "paiWei";
        }
        StageManager.instance().mauUseTool("83");
        StageManager.instance().mauUseTool("87");
        StageManager.instance().mauUseTool("91");
        StageManager.instance().mauUseTool("92");
        isGameOver = true;
        transform.Find("HUD").Find("EntryButton").Find("Skip").gameObject.SetActive(false);
        GameManager.instance().FinishGame(gameObject.GetComponent<FirstPersonScene>().sgid, false);
    }
    /// <summary>
    /// Linear scan of girdRoot's direct children that returns the first whose ShuJiaGrid.gid equals
    /// gid, or null; every child must carry a ShuJiaGrid for the .gid read.
    /// </summary>
    GameObject getGridByGid(string gid)
    {
        for (int i = 0; i < girdRoot.childCount; i++)
        {
            if (girdRoot.GetChild(i).GetComponent<ShuJiaGrid>().gid == gid)
            {
                return girdRoot.GetChild(i).gameObject;
            }
        }
        return null;
    }
    /// <summary>
    /// Maps tool ids 83, 87, 91 and 92 to ciqiSp[0] to [3]; any other id, "" included, leaves the
    /// renderer's sprite as it was.
    /// </summary>
    void UpdateCiQiShow(SpriteRenderer sp ,string tid)
    {
        switch (tid)
        {
            case "83":
                sp.sprite = ciqiSp[0];
                break;
            case "87":
                sp.sprite = ciqiSp[1];
                break;
            case "91":
                sp.sprite = ciqiSp[2];
                break;
            case "92":
                sp.sprite = ciqiSp[3];
                break;
            default:
                break;
        }
    }
}
