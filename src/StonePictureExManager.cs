/*
 * Runs a picture-placement puzzle in the same pattern as ShuJiaOrderManager. Nothing is spawned
 * here: each grid under girdRoot holds pre-built picture children, and UpdateSpShow shows at most
 * one of them. Awake subscribes UseToolEnd and calls Init, which restores placements from the
 * save's setFuZiPos. Update feeds taps or clicks to UpdateInput until isGameOver is set.
 * UseToolEnd records each placement and calls GameOverCharge, which compares setFuZiPos with
 * ConstPara.spOrderAnser_gid and spOrderAnser_tid. GameSkip writes a fixed four-entry placement
 * into the save before finishing.
 */
using System.Collections.Generic;
using Game.Util;
using UnityEngine;

public class StonePictureExManager : MonoBehaviour
{
    /// <summary>
    /// Checked in Update before UpdateInput, so once it is set no input is read.
    /// </summary>
    bool isGameOver = false;
    /// <summary>
    /// Its direct children are the grids, each with a StonePictureGrid and picture children indexed
    /// as UpdateSpShow expects.
    /// </summary>
    public Transform girdRoot;
    void Awake()
    {
        MainManager.instance().useItemDelegate += UseToolEnd;
        Init();
    }
    private void OnDestroy()
    {
        MainManager.instance().useItemDelegate -= UseToolEnd;
    }
    // Update is called once per frame
    void Update()
    {
        if (isGameOver) return;
        UpdateInput();
    }
    void Init()
    {
        // Same finished check and Skip-button rule as ShuJiaOrderManager.Init, here with tool ids
        // 123 to 126 and the button at HUD/Skip; on Windows it appears only in juqing difficulty.
        if (Game.Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)gameObject.GetComponent<FirstPersonScene>().sgid).ToString()))
        {
            isGameOver = true;
        }
        else if (Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Contains("123") && Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Contains("124")
                                                                                          && Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Contains("125") && Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Contains("126"))
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                transform.Find("HUD").Find("Skip").gameObject.SetActive(true);
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                if(Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
                {
                    transform.Find("HUD").Find("Skip").gameObject.SetActive(true);
                }
            }
        }
        // Restoring runs before the game-over tagging here, the reverse of the shelf puzzle; both
        // steps only set "paiWei", so the final tags come out the same.
        foreach (var item in Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos)
        {
            GameObject g = getGridByGid(item.Key);
            if (g != null)
            {
                // Shows the saved picture on the matching grid; an entry whose gid has no grid is
                // only logged.
                UpdateSpShow(g.transform, item.Value);
                g.GetComponent<StonePictureGrid>().tid = item.Value;
                g.tag = "paiWei";
            }
            else
            {
                Debug.Log("无此壁画");
            }
        }
        if (isGameOver)
        {
            for (int i = 0; i < girdRoot.childCount; i++)
            {
                girdRoot.GetChild(i).gameObject.tag = "paiWei";
            }
        }
    }
    void UpdateInput()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
            {
                Vector3 ClickPos = Input.mousePosition;
                ClickPos.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(ClickPos), Vector2.zero, 1000);
                if (hit2D.collider != null && hit2D.collider.tag == "paiWei")
                {
                    StonePictureGrid spg = hit2D.collider.GetComponent<StonePictureGrid>();
                    // Same order as the shelf pickup: the ids are used before tid is cleared, then
                    // the grid is redrawn and the save entry goes last.
                    Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Remove(spg.tid);
                    Game.Util.Singleton<DataManager>.Instance.player.hasTools.Remove(spg.tid);
                    MainManager.instance().GainTool(spg.tid);
                    Canvas_Main.instance().OpenGainToolPanle(spg.tid);
                    spg.tid = "";
                    hit2D.collider.tag = "InteractPoint";
                    // With no spawned object to destroy, passing "" hides all of the grid's
                    // picture children.
                    UpdateSpShow(spg.transform, "");
                    Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos.Remove(spg.gid);
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Same pickup as the touch branch, on a left mouse click.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 ClickPos = Input.mousePosition;
                ClickPos.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(ClickPos), Vector2.zero, 1000);
                if (hit2D.collider != null && hit2D.collider.tag == "paiWei")
                {
                    StonePictureGrid spg = hit2D.collider.GetComponent<StonePictureGrid>();
                    Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Remove(spg.tid);
                    Game.Util.Singleton<DataManager>.Instance.player.hasTools.Remove(spg.tid);
                    MainManager.instance().GainTool(spg.tid);
                    Canvas_Main.instance().OpenGainToolPanle(spg.tid);
                    spg.tid = "";
                    hit2D.collider.tag = "InteractPoint";
                    UpdateSpShow(spg.transform, "");
                    Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos.Remove(spg.gid);
                }
            }
        }
    }
    /// <summary>
    /// Linear scan of girdRoot's direct children for the first StonePictureGrid with this gid, or
    /// null; every child must carry that component.
    /// </summary>
    GameObject getGridByGid(string gid)
    {
        for (int i = 0; i < girdRoot.childCount; i++)
        {
            if (girdRoot.GetChild(i).GetComponent<StonePictureGrid>().gid == gid)
            {
                return girdRoot.GetChild(i).gameObject;
            }
        }
        return null;
    }
    /// <summary>
    /// p[0] must be a key of DataManager.tools and p[1] a grid GameObject with a StonePictureGrid.
    /// The picture is shown, the grid tagged, the sound played, the gid added with Add, and
    /// completion checked.
    /// </summary>
    void UseToolEnd(List<object> p)
    {
        ToolModle tm = Game.Util.Singleton<DataManager>.Instance.tools[(string)p[0]];
        GameObject g = (GameObject)p[1];
        StonePictureGrid spg = g.GetComponent<StonePictureGrid>();
        spg.tid = tm.id;
        UpdateSpShow(spg.transform, tm.id);
        g.tag = "paiWei";
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_3D, Camera.main.transform, "DownDesk");
        Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos.Add(spg.gid, tm.id);
        GameOverCharge();
    }
    /// <summary>
    /// Hides every child of sp, then enables one by tool id. The mapping is not in id order: 123
    /// goes to child 0, 124 to child 1, 125 to child 3 and 126 to child 2. Any other id, such as
    /// the "" used on pickup, leaves all children hidden, and the four ids need sp to have at least
    /// four children.
    /// </summary>
    public void UpdateSpShow(Transform sp, string tid)
    {
        for (int i = 0; i < sp.childCount; i++)
        {
            sp.GetChild(i).gameObject.SetActive(false);
        }
        switch (tid)
        {
            case "123":
                sp.GetChild(0).gameObject.SetActive(true);
                break;
            case "124":
                sp.GetChild(1).gameObject.SetActive(true);
                break;
            case "125":
                sp.GetChild(3).gameObject.SetActive(true);
                break;
            case "126":
                sp.GetChild(2).gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }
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
    /// Unlike the shelf skip, this also rewrites the save: gids "0" to "3" are set to 123, 125, 124
    /// and 126, and then every entry in setFuZiPos, others included, is redrawn. By UpdateSpShow's
    /// mapping, grid "0" shows child 0, "1" child 3, "2" child 1 and "3" child 2. FinishGame gets
    /// false, as against true on solving.
    /// </summary>
    public void GameSkip()
    {
        for (int i = 0; i < girdRoot.childCount; i++)
        {
            girdRoot.GetChild(i).gameObject.tag = "paiWei";
        }
        StageManager.instance().mauUseTool("123");
        StageManager.instance().mauUseTool("124");
        StageManager.instance().mauUseTool("125");
        StageManager.instance().mauUseTool("126");
        isGameOver = true;
        transform.Find("HUD").Find("Skip").gameObject.SetActive(false);
        // The ContainsKey test picks the indexer or Add, so each write works whether or not that
        // gid already holds a picture.
        if (Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos.ContainsKey("0"))
        {
            Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos["0"] = "123";
        }
        else
        {
            Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos.Add("0", "123");
        }
        if (Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos.ContainsKey("1"))
        {
            Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos["1"] = "125";
        }
        else
        {
            Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos.Add("1", "125");
        }
        if (Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos.ContainsKey("2"))
        {
            Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos["2"] = "124";
        }
        else
        {
            Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos.Add("2", "124");
        }
        if (Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos.ContainsKey("3"))
        {
            Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos["3"] = "126";
        }
        else
        {
            Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos.Add("3", "126");
        }
        foreach (var item in Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos)
        {
            GameObject g = getGridByGid(item.Key);
            if (g != null)
            {
                UpdateSpShow(g.transform, item.Value);
                g.GetComponent<StonePictureGrid>().tid = item.Value;
                g.tag = "paiWei";
            }
            else
            {
                Debug.Log("无此壁画");
            }
        }
        GameManager.instance().FinishGame(gameObject.GetComponent<FirstPersonScene>().sgid, false);
    }
    /// <summary>
    /// Same parallel-array check as the shelf puzzle, returning early on a missing gid or a
    /// different id. On success it only sets isGameOver and finishes with true; grids are not
    /// re-tagged.
    /// </summary>
    void GameOverCharge()
    {
        for (int i = 0; i < ConstPara.spOrderAnser_gid.Length; i++)
        {
            if(Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos.ContainsKey(ConstPara.spOrderAnser_gid[i]))
            {
                if(Game.Util.Singleton<DataManager>.Instance.save.setFuZiPos[ConstPara.spOrderAnser_gid[i]] != ConstPara.spOrderAnser_tid[i])
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        isGameOver = true;
        GameManager.instance().FinishGame(gameObject.GetComponent<FirstPersonScene>().sgid, true);
    }
}
