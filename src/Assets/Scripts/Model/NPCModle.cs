/*
 * Builds one NPC's dialogue data from a JSON record and checks it against the player progress that
 * DataManager holds. init splits star-separated strings into translated talks, per-talk
 * conditions, tool reactions and time windows. The constructor runs init once, and calling init
 * again refills the same collections. isCanInteract is the shared condition checker: isShowGameBtn
 * uses it for the mini-game button and getCanInterractTalks uses it for each talk. showItemEffect,
 * isTalked and isShowInMap read the parsed fields directly. Text comes from languageModles in the
 * current language, and entries missing there are skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Util;

public class NPCModle
{

    /// <summary>
    /// Raw record kept from construction; the constructor passes it to init.
    /// </summary>
    public JSONObject _json;
    public string id;
    public string name;
    public string relateGame;
    public string gTerm;
    /// <summary>
    /// Fallback replies shown when a used tool has no entry in toolTalks. There is at least one
    /// entry, because splitting an empty string still yields one element.
    /// </summary>
    public List<string> norToolTalks;
    //说话信息
    public Dictionary<string, string> talks;
    /// <summary>
    /// One condition string per kept talk, at the same position as its talk in talks;
    /// getCanInterractTalks depends on that alignment.
    /// </summary>
    public List<string> talksTerm;
    //特殊物件说话
    public Dictionary<string, string> toolTalks;
    public string updateTime;


    public NPCModle(JSONObject json)
    {
        _json = json;
        init(_json);
    }

    public void init(JSONObject json)
    {
        id = json.GetString("id", "");

        string languageID = json.GetString("name", "");

        // If the language id is missing, name is left unchanged, which is null on the first call.
        if (Singleton<DataManager>.Instance.languageModles.ContainsKey(languageID))
        {
            name = Singleton<DataManager>.Instance.languageModles[languageID].getContent(Singleton<DataManager>.Instance.language);
        }

        

        relateGame = json.GetString("relateGame", "");


        gTerm = json.GetString("gTerm", "");


        // Collections are cleared rather than replaced, so a repeat init call reuses them.
        if (norToolTalks == null)
        {
            norToolTalks = new List<string>();
        }
        else
        {
            norToolTalks.Clear();
        }
        foreach (string s in json.GetString("norToolTalks", "").Split('*'))
        {
            norToolTalks.Add(s);
        }

        if (talks == null)
        {
            talks = new Dictionary<string, string>();
        }
        else
        {
            talks.Clear();
        }

        // keptTalks records the source positions of the talks that survive, so talksTerm can be
        // filtered to the same positions below.
        List<int> keptTalks = new List<int>();
        int talkIndex = 0;
        foreach (JSONObject item in json.GetArray("talks"))
        {
            // Each talk is "translationId*pointId". The translated text becomes the key, and the
            // point id becomes the value that isTalked checks.
            string[] tsplit = item.GetString("talk", "").Split('*');
            string transID = tsplit[0];
            if (Singleton<DataManager>.Instance.languageModles.ContainsKey(transID))
            {
                string talk = Singleton<DataManager>.Instance.languageModles[transID].getContent(Singleton<DataManager>.Instance.language);
                // A translation of "none" drops the talk. For example, three talks where the
                // second translates to "none" leave keptTalks as [0, 2].
                if(talk!="none")
                {
                    // Add throws if two talks translate to the same text, since the text is the
                    // key.
                    talks.Add(talk, tsplit[1]);
                    keptTalks.Add(talkIndex);
                }
            }
            // Incremented for skipped talks too, so indices match positions in the source talks
            // array.
            talkIndex++;
            
            
        }

        if (talksTerm == null)
        {
            talksTerm = new List<string>();
        }
        else
        {
            talksTerm.Clear();
        }

        int termIndex = 0;
        // Copies only terms at kept positions; with keptTalks [0, 2], terms 0 and 2 are kept and
        // term 1 is dropped.
        foreach (JSONObject item in json.GetArray("talksTerm"))
        {
            if (keptTalks.Contains(termIndex))
                talksTerm.Add(item.GetString("talkTerm", ""));
            termIndex++;
        }



        if (toolTalks == null)
        {
            toolTalks = new Dictionary<string, string>();
        }
        else
        {
            toolTalks.Clear();
        }

        foreach (JSONObject item in json.GetArray("toolTalks"))
        {
            // Each entry is "toolId*pointId"; showItemEffect triggers that point when the tool is
            // used on this NPC.
            string[] tsplit = item.GetString("toolTalk", "").Split('*');
            toolTalks.Add(tsplit[0], tsplit[1]);
        }

        // Time windows read by isShowInMap.
        updateTime = json.GetString("updateTime", "");

    }
    
    //检查游戏按钮的开启状态
    public void isShowGameBtn(Button btn)
    {
        // An empty gTerm means there is no mini-game, so the button is hidden.
        if (gTerm == "")
        {
            btn.gameObject.SetActive(false);
        }
        else
        {
            if (isCanInteract(gTerm))
            {
                btn.gameObject.SetActive(true);

                // relateGame is "labelTranslationId*pointId": the first part labels the button and
                // the second is the interaction point the click triggers.
                string[] rGame = relateGame.Split('*');

                // Clearing listeners first keeps repeated calls from stacking several click
                // handlers on the same button.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(delegate
                {

                    DialogueManager.instance().GameDown();
                            MainManager.instance().additiveTriggerInteractivePoint(rGame[1]);
                });
                btn.transform.Find("Text").GetComponent<Text>().text = Singleton<DataManager>.Instance.languageModles[rGame[0]].getContent(Singleton<DataManager>.Instance.language);

            }
            else
            {
                btn.gameObject.SetActive(false);
            }

        }
    }

    //获取可以交互的对话
    public Dictionary<string, string> getCanInterractTalks()
    {
        // Walks talks in enumeration order and pairs the nth talk with talksTerm[n], the alignment
        // built in init.
        Dictionary<string, string> cTalks = new Dictionary<string, string>();
        int count = 0;
        foreach (KeyValuePair<string, string> item in talks)
        {
            
            if (isCanInteract(talksTerm[count]))
            {
                cTalks.Add(item.Key, item.Value);
            }
             
            count++;
        }

        return cTalks;
    }


    //检查该对话是否完成过
    public bool isTalked(string talkID)
    {

        // talkID is the translated text used as the key, and a key not in talks throws
        // KeyNotFoundException. The talk counts as done when its point's finished list contains
        // "0".
        string point = talks[talkID];

        if(Singleton<DataManager>.Instance.player.finishedInteractPoint.ContainsKey(point)&& Singleton<DataManager>.Instance.player.finishedInteractPoint[point].Contains("0"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Evaluates a condition string whose clauses are joined by '%', each written
    /// "type*value[*ids]"; every clause must pass. Example: "iid*P1*0#2%gaintool*T3" needs
    /// finishedInteractPoint["P1"] to contain both "0" and "2", and gainedTools to contain "T3".
    /// </summary>
    private bool isCanInteract(string term)
    {
        string[] cSplits = term.Split('%');

        foreach (string item in cSplits)
        {
            // A "none" clause returns true at once and skips any later clauses; earlier clauses
            // must already have passed.
            if(item == "none")
            {
                return true;
            }
            //判断条件类型
            string[] cst = item.Split('*');
            string ty = cst[0];
            string v = cst[1];

            switch (ty)
            {
                // iid: the point must be finished, and its list must contain every '#'-separated
                // id.
                case "iid":
                    string[] IIDs = cst[2].Split('#');
                    if (Singleton<DataManager>.Instance.player.finishedInteractPoint.ContainsKey(v))
                    {
                        foreach (string cv in IIDs)
                        {
                            if (!Singleton<DataManager>.Instance.player.finishedInteractPoint[v].Contains(cv))
                            {
                                return false;
                            }

                        }
                    }
                    else
                    {
                        
                        return false;
                    }

                    break;
                // opiid is the reverse. It fails if the point's list contains any listed id, and
                // it passes when the point has not been finished at all.
                case "opiid":
                    string[] opIIDs = cst[2].Split('#');
                    if (Singleton<DataManager>.Instance.player.finishedInteractPoint.ContainsKey(v))
                    {
                        foreach (string cv in opIIDs)
                        {
                            if (Singleton<DataManager>.Instance.player.finishedInteractPoint[v].Contains(cv))
                            {
                                return false;
                            }

                        }
                    }
                    else
                    {

                        // Moves on to the next clause, the same effect as break here.
                        continue;
                    }

                    break;

                case "gaintool":
                    if (!Singleton<DataManager>.Instance.player.gainedTools.Contains(v))
                    {
                        return false;
                    }
                    break;
                case "usedTools":
                    if (!Singleton<DataManager>.Instance.player.usedTools.Contains(v))
                    {
                        return false;
                    }
                    break;
                case "finishedGame":
                    if (!Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(v))
                    {
                        return false;
                    }
                    break;
                case "hastool":
                    if (!Singleton<DataManager>.Instance.player.hasTools.Contains(v))
                    {
                        return false;
                    }
                    break;
                // Unknown clause types pass.
                default:

                    break;
            }
        }

        return true;
    }

    public void showItemEffect(string tid)
    {
        //先看能不能得到专属音效交互
        if (toolTalks.ContainsKey(tid))
        {
            MainManager.instance().additiveTriggerInteractivePoint(toolTalks[tid]);
        }
        else
        {
            int count = norToolTalks.Count;
            // Random.Range with ints excludes the upper bound, so rInt runs from 0 to count-1;
            // count is at least 1 after init.
            int rInt = Random.Range(0, count);

            Canvas_Main.instance().OpenTalkingBoard(norToolTalks[rInt]);
        }
    }

    public bool isShowInMap()
    {
        // updateTime is "startHour*endHour" windows joined by '%'. Hours become minutes, and the
        // game clock must fall inside one window, ends included. Example: "8*12" shows the NPC
        // from minute 480 through 720.
        string [] updateSplit = updateTime.Split('%');

        foreach (string item in updateSplit)
        {
            string[] su = item.Split('*');
            // Both parts of every window must be integers, or int.Parse throws.
            int tmin = int.Parse(su[0]) * 60;
            int tmax = int.Parse(su[1]) * 60;


            if (Singleton<DataManager>.Instance.save.virtuallyGameTimeMinite.getValue() >= tmin
                    && Singleton<DataManager>.Instance.save.virtuallyGameTimeMinite.getValue() <= tmax)
            {
                return true;
            }
        }


        return false;
    }
}
