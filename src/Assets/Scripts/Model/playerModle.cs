/*
 * Holds the player's progress (tools, note pages, finished interaction points, mini-games and
 * tutorials) and converts it to and from JSON. The constructor reads a saved record and
 * savePlayerData writes the same field names back. usedToolFromIID and finishedInteractPoint are
 * packed into delimited strings, and both methods must keep those formats in step. NPCModle's
 * condition checks read these lists through DataManager's player. UpdateHasToolState asks each
 * held tool's ToolModle to re-check itself.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Util;


public class PlayerModle
{

    //已拥有的道具
    public List<string> gainedTools;

    //已使用的道具
    public List<string> usedTools;

    //目前还拥有的道具
    public List<string> hasTools;

    //已获取的拓片书页 拓片都是这个
    public List<string> gainedNotePages;

    //在对应交互点使用的道具
    public Dictionary<string, List<string>> usedToolFromIID;

    //已完成过的交互
    public Dictionary<string, List<string>> finishedInteractPoint;

    //已完成过的小游戏
    public List<string> finishedSmallGame;

    //已完成过的微教程
    public List<string> finishedTeach;

    /// <summary>
    /// When GetArray returns null for an optional array, that list is left empty; gainedTools is
    /// read without that check.
    /// </summary>
    public PlayerModle(JSONObject json)
    {
        gainedTools = new List<string>();

        foreach (JSONObject item in json.GetArray("gainedTools"))
        {
            gainedTools.Add(item.GetString());
        }

        usedTools = new List<string>();
        List<JSONObject> utList = json.GetArray("usedTools");
        if (utList != null)
        {
            foreach (JSONObject item in utList)
            {
                usedTools.Add(item.GetString());
            }
        }

        hasTools = new List<string>();
        List<JSONObject> htList = json.GetArray("hasTools");
        if (htList != null)
        {
            foreach (JSONObject item in htList)
            {
                hasTools.Add(item.GetString());
            }
        }

        gainedNotePages = new List<string>();
        List<JSONObject> gnList = json.GetArray("gainedNotePages");
        if (gnList != null)
        {
            foreach (JSONObject item in gnList)
            {
                // The "_ch" suffix is stripped from each page id on load, so later saves write the
                // ids without it.
                string t = item.GetString().Replace("_ch", "");
                gainedNotePages.Add(t);
            }
        }

        usedToolFromIID = new Dictionary<string, List<string>>();
        if (json.HasField("usedToolFromIID"))
        {
            // Format "iid%tool*tool#iid%tool"; for example, "A%x*y#B%z" gives A → [x, y] and B →
            // [z]. A repeated iid makes Add throw.
            string uf = json.GetString("usedToolFromIID", "");
            if (uf != "")
            {
                foreach (string item in uf.Split('#'))
                {
                    string[] its = item.Split('%');
                    string iid = its[0];

                    string[] tools = its[1].Split('*');
                    List<string> toolsAtiid = new List<string>();
                    foreach (string s in tools)
                    {
                        toolsAtiid.Add(s);
                    }

                    usedToolFromIID.Add(iid, toolsAtiid);

                }
            }

        }

        finishedInteractPoint = new Dictionary<string, List<string>>();

        List<JSONObject> iList = json.GetArray("finishedInteractPoint");
        if (iList != null)
        {
            foreach (JSONObject item in iList)
            {
                // Each entry is "pointId*v%v"; "P1*0%2" gives P1 → ["0", "2"]. Values such as "0"
                // are what isTalked and the iid conditions look for.
                string[] t = item.GetString().Split('*');
                string[] times = t[1].Split('%');
                List<string> tl = new List<string>();
                foreach (string s in times)
                {
                    tl.Add(s);
                }

                finishedInteractPoint.Add(t[0], tl);
            }
        }

        finishedSmallGame = new List<string>();

        List<JSONObject> sList = json.GetArray("finishedSmallGame");
        if (sList != null)
        {
            foreach (JSONObject item in sList)
            {
                finishedSmallGame.Add(item.GetString());
            }
        }


        finishedTeach = new List<string>();

        List<JSONObject> fList = json.GetArray("finishedTeach");
        if (fList != null)
        {
            foreach (JSONObject item in fList)
            {
                finishedTeach.Add(item.GetString());
            }
        }
    }


    public void UpdateHasToolState()
    {
        // Tools are gathered first so hasTools is not being enumerated while each check runs, in
        // case a check changes it.
        List<ToolModle> tms = new List<ToolModle>();
        foreach (string item in hasTools)
        {
            
            tms.Add(Singleton<DataManager>.Instance.tools[item]);
        }

        foreach (ToolModle item in tms)
        {
            item.checkToolIsStillCanUse();
        }
    }


    /// <summary>
    /// Builds a record the constructor can read back, with the same field names and string formats.
    /// </summary>
    public JSONObject savePlayerData()
    {
        JSONObject _json = new JSONObject();

        //保存已获取道具

        JSONObject gainedT = new JSONObject();
        foreach (string item in gainedTools)
        {
            gainedT.Add(item);
        }
        _json.AddField("gainedTools", gainedT);

        JSONObject usedT = new JSONObject();
        foreach (string item in usedTools)
        {
            usedT.Add(item);
        }
        _json.AddField("usedTools", usedT);

        JSONObject hasT = new JSONObject();
        foreach (string item in hasTools)
        {
            hasT.Add(item);
        }
        _json.AddField("hasTools", hasT);

        //保存已获取页面 包括拓片和笔记
        JSONObject gainedPageT = new JSONObject();
        foreach (string item in gainedNotePages)
        {
            gainedPageT.Add(item);
        }
        _json.AddField("gainedNotePages", gainedPageT);


        // Rebuilds the "iid%tool*tool#..." string; traced, {A: [x, y], B: [z]} gives "A%x*y#B%z".
        string res = "";
        foreach (string key in usedToolFromIID.Keys)
        {
            res += key + "%";
            for (int i = 0; i < usedToolFromIID[key].Count; i++)
            {
                string item = usedToolFromIID[key][i];
                res += item;
                //不是数组的最后一个元素
                if (i != usedToolFromIID[key].Count - 1)
                {
                    res += "*";
                }
            }
            //不是usedToolFromIID的最后一组元素
            if (usedToolFromIID[key] != usedToolFromIID.Values.Last())
            {
                // Lists are compared by reference with the last dictionary value, so '#' is left
                // off only after the group whose list is that last value.
                res += "#";
            }
        }
        _json.AddField("usedToolFromIID", res);

        JSONObject finishedInteractPointT = new JSONObject();
        foreach (KeyValuePair<string, List<string>> item in finishedInteractPoint)
        {

            // Writes "key*v%v", the form the constructor splits; first suppresses a leading '%'.
            string t = item.Key + "*" ;
            bool first = true;
            foreach (string v in item.Value)
            {
                t = t + (first ? "" : "%") + v ;
                first = false;
            }
            finishedInteractPointT.Add(t);
        }

        _json.AddField("finishedInteractPoint", finishedInteractPointT);

        JSONObject finishedSmallGameT = new JSONObject();
        foreach (string item in finishedSmallGame)
        {
            finishedSmallGameT.Add(item);
        }

        _json.AddField("finishedSmallGame", finishedSmallGameT);

        JSONObject finishedTeachT = new JSONObject();
        foreach (string item in finishedTeach)
        {
            finishedTeachT.Add(item);
        }

        _json.AddField("finishedTeach", finishedTeachT);


        return _json;
    }
}
