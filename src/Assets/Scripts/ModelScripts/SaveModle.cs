/*
 * Holds one save slot's game state and converts it to and from a JSONObject. The constructor reads
 * each field and fills a default where a key is missing from the JSON. saveDatas writes the fields
 * back under the same keys. Most collections are flattened into strings where '%' separates
 * entries and '*' separates parts within an entry, so keys and values stored that way must not
 * contain either character. Play time is kept as an "HH:MM:SS" string that the constructor turns
 * into seconds in timeInt and saveDatas rebuilds from timeInt. GetPlayerPos works out where the
 * player appears in a scene from the stored positions, the scene's origin point and the player
 * manager's confines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances are built only through the JSON constructor, since no parameterless constructor is
/// declared, so every collection field is created there.
/// </summary>
public class SaveModle
{
    /// <summary>
    /// pos holds "x*y*z" as written by SetPlayerPos, and GetPlayerPos reads only its x.
    /// lastScenePos is the serialized form of allSceneLastPos and is rewritten by saveDatas on
    /// every save.
    /// </summary>
    public string saveName, chacpter, chacpterName, sceneID, playerSkin = "role1skin1", lastSceneID = "", pos, lastScenePos = "";
    /// <summary>
    /// Written to the save only while a BossManager instance exists; otherwise a later load leaves
    /// it at zero.
    /// </summary>
    public Vector3 bossPos = Vector3.zero;
    public bool isShowBoss = false, isBossStillActive = false;
    public float bossStillTime = 0;
    public int shehunLightCurentPower = 90;
    /// <summary>
    /// Scene ID to last player position, parsed from lastScenePos records of the form
    /// "sceneID*x*y*z".
    /// </summary>
    public Dictionary<string, UnityEngine.Vector3> allSceneLastPos;
    public List<string> extendSceneIDs;        //延展场景要保存 避免场景和角色内容层级过多，出现遮挡问题
    /// <summary>
    /// Stays at the enum's zero value when the save has no difficulty key.
    /// </summary>
    public ConstPara.difficultyMode difficulty; //游戏难度
    public ConstPara.GameMode sceneType;        //场景类型以及是否启动基础事件流程

    /// <summary>
    /// time must have three ':'-separated integer parts, because the constructor parses them into
    /// timeInt.
    /// </summary>
    public string time, checkPointID = "", weatherData, camEffect, BGM;
    /// <summary>
    /// Total seconds; saveDatas regenerates time from this value, so changing timeInt is what
    /// changes the saved time.
    /// </summary>
    public int timeInt;     //游戏者当前游戏时间

    //制作组
    public bool isHaveNewNote = false;
    public ConstPara.TalkingAudioType talkingAudioType = ConstPara.TalkingAudioType.PersonAudio;   //对话音是为人物声音，还是独立的文本语音

    /// <summary>
    /// Each currency starts at 0 and is replaced through setValue only when the save has the
    /// matching key.
    /// </summary>
    public BaseAttribute<Single> daoCurrency = new BaseAttribute<float>(0f);
    public BaseAttribute<Single> tongCurrency = new BaseAttribute<float>(0f);
    public BaseAttribute<Single> oldDianCurrency = new BaseAttribute<float>(0f);
    public BaseAttribute<Single> newDianCurrency = new BaseAttribute<float>(0f);

    public BaseAttribute<int> virtuallyGameTimeMinite = new BaseAttribute<int>(0);

    //对话限制类 重制检测对话器是否已对话过结构
    public Dictionary<string, List<string>> NPCTalkedList;

    //广告
    public Dictionary<ConstPara.adAwardType, List<string>> watchedADs;
    public int freeAdTimes;     //特殊事件免费广告

    //主角自言自语
    public List<string> thinkTalks;

    //OL活动
    public Dictionary<int, string> muyujitanGongPin;    //木玉组件
    /// <summary>
    /// Saved as integer "key*value" pairs; a save without this key gets four preset entries with
    /// keys 0 to 3.
    /// </summary>
    public Dictionary<int, int> tianmajitanSingle;      //天妈寄坛 0—3项

    /// <summary>
    /// Both gem strings stay null when absent from the save and are stored without any parsing.
    /// </summary>
    public string curentChargeGem;      //原神抽奖数据:当前保底数量，第一次常驻角色UP概率还是武器UP
    public string curentUsedGem;        //原神抽奖数据:已使用数量，每10次清空

    /// <summary>
    /// Saved as "towerID*count" records, with count parsed as an integer.
    /// </summary>
    public Dictionary<string, int> activeLightTower;     //启用的灯节点 灯塔编号 符合连入数量

    public Dictionary<string, string> setLinPaiPos;      //设置的指路牌 场景ID 指向节点Transform的String
    public Dictionary<string, string> setCiQiPos;        //设置的磁棋 节点ID 节点外层的空物体有位置信息
    public Dictionary<string, string> setFuZiPos;        //设置的斧子 场景ID 指向节点Transform的String

    /// <summary>
    /// Values stay strings here even though they hold numbers; the constructor does not parse them.
    /// </summary>
    public Dictionary<string, string> finishedYaoFang;   //完成了的泥鬼药方 进度物品ID 完成冷凝的针剂量（int，进度物品的curentValue）

    public bool isSplitWater;      //分水装置启用

    /// <summary>
    /// Saved as a '%'-joined list of IDs, and empty entries are dropped on load.
    /// </summary>
    public List<string> activeTransformPoint;       //全启用的传送点

    //灯梯力量保存
    public List<string> strengthenLightingPower;     //已加强火焰亮度的灯台 场景ID*灯台ID
    public List<string> activeStrengthenLightingPower;   //已激活的加强火焰亮度的灯台

    /// <summary>
    /// Created in the constructor rather than here, and stored in the JSON as the integer's string
    /// form.
    /// </summary>
    public BaseAttribute<int> MuYuCD;   //木玉冷却

    //检测是否惨遭毒手
    public bool isKilledByCY;

    public bool isPassKMQ_0;    //是否通过第0将克敏裘
    public bool isPassKMQ_1;    //是否通过第1关克敏裘
    public bool isPassKMQ_2;    //是否通过第2关克敏裘

    public bool isBuyAllMes;       //【八爪迷宫降临】通过音频购买死亡提示
    public bool isShowCashBag;          //显示现金红包
    public bool isExchangeDifficult;    //交换理论与常规难度

    /// <summary>
    /// sName does not come from the JSON; it becomes saveName, so the caller supplies the slot
    /// name. Keys read without a HasField check, such as chacpter, pos, time and sceneID, are
    /// expected in every save, and time in particular must parse, since the last step converts it
    /// to seconds.
    /// </summary>
    public SaveModle(JSONObject json, string sName)
    {
        this.chacpter = json.GetString("chacpter");
        this.chacpterName = json.GetString("chacpterName");
        this.pos = json.GetString("pos");
        if (json.HasField("lastScenePos"))
            this.lastScenePos = json.GetString("lastScenePos");

        allSceneLastPos = new Dictionary<string, UnityEngine.Vector3>();
        // With no lastScenePos key the field keeps its "" initializer; splitting "" yields one
        // empty entry, which the Length == 4 check skips.
        if (lastScenePos != null)
        {
            string[] poss = lastScenePos.Split(new char[] { '%' });
            foreach (var lp in poss)
            {
                string[] sp = lp.Split(new char[] { '*' });
                // Only records with exactly four parts are kept, e.g. "s1*1.5*0*2" maps s1 to
                // (1.5, 0, 2); a repeated scene ID makes Add throw.
                if (sp != null && sp.Length == 4)
                {
                    this.allSceneLastPos.Add(sp[0], new UnityEngine.Vector3(float.Parse(sp[1]), float.Parse(sp[2]), float.Parse(sp[3])));
                }
            }
        }

        if (json.HasField("playerSkin"))
            this.playerSkin = json.GetString("playerSkin");

        if (json.HasField("isShowBoss"))
            this.isShowBoss = json.GetBool("isShowBoss");

        if (json.HasField("isBossStillActive"))
            this.isBossStillActive = json.GetBool("isBossStillActive");

        if (json.HasField("bossStillTime"))
            this.bossStillTime = json.GetFloat("bossStillTime");

        if (json.HasField("shehunLightCurentPower"))
            this.shehunLightCurentPower = json.GetInt("shehunLightCurentPower");

        if (json.HasField("bossPos"))
        {
            string bp = json.GetString("bossPos");
            if (bp != null)
            {
                string[] bps = bp.Split(new char[] { '*' });
                // Any part count other than three leaves bossPos at zero.
                if (bps.Length == 3)
                    this.bossPos = new UnityEngine.Vector3(float.Parse(bps[0]), float.Parse(bps[1]), float.Parse(bps[2]));
            }
        }

        this.time = json.GetString("time");
        this.checkPointID = json.GetString("checkPointID");
        this.sceneID = json.GetString("sceneID");
        if (json.HasField("lastSceneID"))
            this.lastSceneID = json.GetString("lastSceneID");

        this.extendSceneIDs = new List<string>();
        // extendSceneIDs is a JSON array rather than a '%' string, and a missing array leaves the
        // list empty.
        var array = json.GetArray("extendSceneIDs");
        if (array != null)
        {
            foreach (var item in array)
            {
                this.extendSceneIDs.Add(item.GetString());
            }
        }
        // sceneType is read without a presence check, unlike difficulty just below.
        this.sceneType = (ConstPara.GameMode)json.GetInt("sceneType");
        if (json.HasField("difficulty"))
            this.difficulty = (ConstPara.difficultyMode)json.GetInt("difficulty");
        this.saveName = sName;
        this.weatherData = json.GetString("weatherData");

        // Split here but converted into timeInt only at the end of the constructor.
        string[] splitTime = time.Split(new char[] { ':' });

        // camEffect defaults to "0" and BGM to "Ambient_1" when the key is absent.
        this.camEffect = json.HasField("camEffect") ? json.GetString("camEffect", "0") : "0";
        this.BGM = json.HasField("BGM") ? json.GetString("BGM") : "Ambient_1";

        if (json.HasField("talkingAudioType"))
            talkingAudioType = (ConstPara.TalkingAudioType)json.GetInt("talkingAudioType");

        this.muyujitanGongPin = new Dictionary<int, string>();
        if (json.HasField("muyujitanGongPin"))
        {
            string mgp = json.GetString("muyujitanGongPin");
            string[] mgpSplit = mgp.Split(new char[] { '%' });
            foreach (string arr in mgpSplit)
            {
                // Empty entries come from an empty saved string. Each non-empty entry needs a '*'
                // and an integer key, e.g. "2*abc" maps 2 to "abc".
                if (arr != "")
                {
                    string[] ar = arr.Split(new char[] { '*' });
                    this.muyujitanGongPin.Add(int.Parse(ar[0]), ar[1]);
                }
            }
        }

        this.tianmajitanSingle = new Dictionary<int, int>();
        if (json.HasField("tianmajitanSingle"))
        {
            string mgjt = json.GetString("tianmajitanSingle");
            string[] mgpSplit = mgjt.Split(new char[] { '%' });
            foreach (string arr in mgpSplit)
            {
                if (arr != "")
                {
                    string[] ar = arr.Split(new char[] { '*' });
                    this.tianmajitanSingle.Add(int.Parse(ar[0]), int.Parse(ar[1]));
                }
            }
        }
        else
        {
            // These defaults apply only when the save has never stored this dictionary.
            this.tianmajitanSingle.Add(0, 3);   //三角旋钮3-3号
            this.tianmajitanSingle.Add(1, 1);   //三角旋钮1-3号
            this.tianmajitanSingle.Add(2, 4);   //正方体2-1号
            this.tianmajitanSingle.Add(3, 0);   //正方体1-3号
        }

        if (json.HasField("curentChargeGem"))
            this.curentChargeGem = json.GetString("curentChargeGem");

        if (json.HasField("curentUsedGem"))
            this.curentUsedGem = json.GetString("curentUsedGem");

        this.activeLightTower = new Dictionary<string, int>();
        if (json.HasField("activeLightTower"))
        {
            string al = json.GetString("activeLightTower");
            string[] alSplit = al.Split(new char[] { '%' });
            foreach (string arr in alSplit)
            {
                if (arr != "")
                {
                    string[] ar = arr.Split(new char[] { '*' });
                    this.activeLightTower.Add(ar[0], int.Parse(ar[1]));
                }
            }
        }

        // The three placement maps below share one format of "key*value" string records. Only the
        // text between the first and second '*' becomes the value, so values must not contain '*'.
        this.setLinPaiPos = new Dictionary<string, string>();
        if (json.HasField("setLinPaiPos"))
        {
            string slp = json.GetString("setLinPaiPos");
            string[] slpSplit = slp.Split(new char[] { '%' });
            foreach (string arr in slpSplit)
            {
                if (arr != "")
                {
                    string[] ar = arr.Split(new char[] { '*' });
                    this.setLinPaiPos.Add(ar[0], ar[1]);
                }
            }
        }

        this.setCiQiPos = new Dictionary<string, string>();
        if (json.HasField("setCiQiPos"))
        {
            string scq = json.GetString("setCiQiPos");
            string[] scqSplit = scq.Split(new char[] { '%' });
            foreach (string arr in scqSplit)
            {
                if (arr != "")
                {
                    string[] ar = arr.Split(new char[] { '*' });
                    this.setCiQiPos.Add(ar[0], ar[1]);
                }
            }
        }

        this.setFuZiPos = new Dictionary<string, string>();
        if (json.HasField("setFuZiPos"))
        {
            string sfz = json.GetString("setFuZiPos");
            string[] sfzSplit = sfz.Split(new char[] { '%' });
            foreach (string arr in sfzSplit)
            {
                if (arr != "")
                {
                    string[] ar = arr.Split(new char[] { '*' });
                    this.setFuZiPos.Add(ar[0], ar[1]);
                }
            }
        }

        this.finishedYaoFang = new Dictionary<string, string>();
        if (json.HasField("finishedYaoFang"))
        {
            string ie = json.GetString("finishedYaoFang");
            string[] ieSplit = ie.Split(new char[] { '%' });
            foreach (string arr in ieSplit)
            {
                if (arr != "")
                {
                    string[] ar = arr.Split(new char[] { '*' });
                    this.finishedYaoFang.Add(ar[0], ar[1]);
                }
            }
        }

        // Plain ID lists keep each non-empty '%' entry whole with any '*' inside, so a
        // strengthenLightingPower entry such as "sceneID*lampID" survives intact.
        this.activeTransformPoint = new List<string>();
        if (json.HasField("activeTransformPoint"))
        {
            string atp = json.GetString("activeTransformPoint");
            string[] atpSplit = atp.Split(new char[] { '%' });
            foreach (string arr in atpSplit)
            {
                if (arr != "")
                {
                    this.activeTransformPoint.Add(arr);
                }
            }
        }

        this.strengthenLightingPower = new List<string>();
        if (json.HasField("strengthenLightingPower"))
        {
            string slp = json.GetString("strengthenLightingPower");
            string[] slpSplit = slp.Split(new char[] { '%' });
            foreach (string arr in slpSplit)
            {
                if (arr != "")
                {
                    this.strengthenLightingPower.Add(arr);
                }
            }
        }

        this.activeStrengthenLightingPower = new List<string>();
        if (json.HasField("activeStrengthenLightingPower"))
        {
            string alp = json.GetString("activeStrengthenLightingPower");
            string[] alpSplit = alp.Split(new char[] { '%' });
            foreach (string arr in alpSplit)
            {
                if (arr != "")
                {
                    this.activeStrengthenLightingPower.Add(arr);
                }
            }
        }

        if (json.HasField("isSplitWater"))
            this.isSplitWater = json.GetBool("isSplitWater");

        if (json.HasField("isHaveNewNote"))
            this.isHaveNewNote = json.GetBool("isHaveNewNote");
        if (json.HasField("daoCurrency"))
            this.daoCurrency.setValue(json.GetFloat("daoCurrency"));
        if (json.HasField("tongCurrency"))
            this.tongCurrency.setValue(json.GetFloat("tongCurrency"));
        if (json.HasField("oldDianCurrency"))
            this.oldDianCurrency.setValue(json.GetFloat("oldDianCurrency"));
        if (json.HasField("newDianCurrency"))
            this.newDianCurrency.setValue(json.GetFloat("newDianCurrency"));

        if (json.HasField("virtuallyGameTimeMinite"))
            this.virtuallyGameTimeMinite.setValue(json.GetInt("virtuallyGameTimeMinite"));

        //npc对话情况
        NPCTalkedList = new Dictionary<string, List<string>>();
        // In the format "npcID*talk1*talk2" the first part is the key and all remaining parts form
        // the list, so "n1" alone gives n1 with an empty list.
        if (json.HasField("NPCTalkedList"))
        {
            string npcTalk = json.GetString("NPCTalkedList");
            string[] npcTalkSplit = npcTalk.Split(new char[] { '%' });
            foreach (string arr in npcTalkSplit)
            {
                if (arr != "")
                {
                    string[] npcTalkID = arr.Split(new char[] { '*' });
                    List<string> talkIDList = new List<string>();
                    for (int i = 1; i < npcTalkID.Length; i++)
                    {
                        talkIDList.Add(npcTalkID[i]);
                    }
                    this.NPCTalkedList.Add(npcTalkID[0], talkIDList);
                }
            }
        }

        //观看过的广告
        watchedADs = new Dictionary<ConstPara.adAwardType, List<string>>();
        if (json.HasField("watchedADs"))
        {
            string withADData = json.GetString("watchedADs");
            string[] watchedADsSplit = withADData.Split(new char[] { '%' });
            foreach (string arr in watchedADsSplit)
            {
                if (arr != "")
                {
                    string[] withADDataIDs = arr.Split(new char[] { '*' });
                    List<string> withADDataContent = new List<string>();
                    for (int i = 1; i < withADDataIDs.Length; i++)
                    {
                        withADDataContent.Add(withADDataIDs[i]);
                    }
                    // The key is the enum's integer value, matching the (int) cast in saveDatas.
                    this.watchedADs.Add((ConstPara.adAwardType)int.Parse(withADDataIDs[0]), withADDataContent);
                }
            }
        }

        //免费广告次数
        if (json.HasField("freeAdTimes"))
        {
            this.freeAdTimes = json.GetInt("freeAdTimes");
        }

        //主角想一想文字记录
        this.thinkTalks = new List<string>();
        // thinkTalks is read from a JSON array of strings; a missing array leaves the list empty.
        var array2 = json.GetArray("thinkTalks");
        if (array2 != null)
        {
            foreach (var item in array2)
            {
                this.thinkTalks.Add(item.GetString());
            }
        }

        // isFirstRandomTrans keeps its true initializer unless the save has the key; field
        // initializers run before this body even though the field is declared after the
        // constructor.
        if (json.HasField("isFirstRandomTrans"))
        {
            this.isFirstRandomTrans = json.GetBool("isFirstRandomTrans");
        }

        // Created before the presence check, so MuYuCD is never null after construction; the
        // stored value is a string parsed with int.Parse.
        this.MuYuCD = new BaseAttribute<int>(0);
        if (json.HasField("MuYuCD"))
        {
            this.MuYuCD.setValue(int.Parse(json.GetString("MuYuCD")));
        }

        if (json.HasField("isKilledByCY"))
            this.isKilledByCY = json.GetBool("isKilledByCY");

        if (json.HasField("isPassKMQ_0"))
            this.isPassKMQ_0 = json.GetBool("isPassKMQ_0");

        if (json.HasField("isPassKMQ_1"))
            this.isPassKMQ_1 = json.GetBool("isPassKMQ_1");

        if (json.HasField("isPassKMQ_2"))
            this.isPassKMQ_2 = json.GetBool("isPassKMQ_2");

        if (json.HasField("isBuyAllMes"))
            this.isBuyAllMes = json.GetBool("isBuyAllMes");

        if (json.HasField("isExchangeDifficult"))
            this.isExchangeDifficult = json.GetBool("isExchangeDifficult");

        if (json.HasField("isShowCashBag"))
            this.isShowCashBag = json.GetBool("isShowCashBag");

        // Converts "HH:MM:SS" to seconds, e.g. "01:02:03" gives 3600 + 120 + 3 = 3723; hours are
        // not limited to two digits.
        this.timeInt = int.Parse(splitTime[0]) * 3600 + int.Parse(splitTime[1]) * 60 + int.Parse(splitTime[2]);
    }

    /// <summary>
    /// saveDatas writes this field on every save, so later saves always carry the key.
    /// </summary>
    public bool isFirstRandomTrans = true;

    /// <summary>
    /// Stores only the text "x*y*z"; GetPlayerPos later uses just the x part and takes y and z from
    /// the scene origin.
    /// </summary>
    public void SetPlayerPos(UnityEngine.Vector3 p)
    {
        this.pos = p.x + "*" + p.y + "*" + p.z;
    }

    /// <summary>
    /// Returns the spawn point for scene sid. The saved pos is used only when a checkpoint's prefix
    /// before '_' matches the chapter and the saved sceneID equals sid; otherwise the per-scene
    /// last position is used, falling back to the scene's OrginPos. Both stored-position branches
    /// take y and z from OrginPos and move an x outside the player's confines to the scene middle.
    /// </summary>
    public UnityEngine.Vector3 GetPlayerPos(string sid)
    {
        var pos = MainManager.instance().Scene.transform.Find("Other").Find("OrginPos");
        string checkPID = chacpter;
        // Chapter "4" is compared as "3", so in chapter 4 a checkpoint ID such as "3_2" still
        // counts as matching.
        if (checkPID == "4")
        {
            checkPID = "3";
        }

        // Taken when there is no checkpoint, when the checkpoint's chapter prefix differs from
        // checkPID, or when the saved sceneID is not sid; e.g. checkPointID "2_1" in chapter "3"
        // takes this branch.
        if (this.checkPointID == "" || (this.checkPointID != "" && (this.checkPointID.Split(new char[] { '_' })[0] != checkPID || this.sceneID != sid)))
        {
            // A scene with no recorded entry returns the origin point, or Vector3.zero with a log
            // message when OrginPos is not found.
            if (!this.allSceneLastPos.ContainsKey(sid))
            {
                if (pos != null)
                {
                    return pos.position;
                }
                else
                {
                    Debug.Log("没有赋值初始点");
                    return UnityEngine.Vector3.zero;
                }

            }

            UnityEngine.Vector3 lp = this.allSceneLastPos[sid];
            // Stored y and z are replaced with OrginPos's values, so only the saved x carries
            // over.
            if (lp.y != pos.position.y)
            {
                lp.y = pos.position.y;
            }
            if (lp.z != pos.position.z)
            {
                lp.z = pos.position.z;
            }

            //单关窗口拉伸可能位置越界
            if (lp.x > PlayerManager.Instance.RightConfine.position.x || lp.x < PlayerManager.Instance.LeftConfine.position.x)
            {
                // The corrected x is also written back to allSceneLastPos, so the next save stores
                // it.
                lp.x = PlayerManager.Instance.calSceneMidPosX();
                this.allSceneLastPos[sid] = lp;
            }

            return lp;
        }

        // Only the x of the "x*y*z" string is parsed; an out-of-range x is replaced in the
        // returned value, but pos itself is not changed.
        float pox = float.Parse(this.pos.Split(new char[] { '*' })[0]);
        if (pox > PlayerManager.Instance.RightConfine.position.x || pox < PlayerManager.Instance.LeftConfine.position.x)
        {
            pox = PlayerManager.Instance.calSceneMidPosX();
        }

        return new UnityEngine.Vector3(pox, pos.position.y, pos.position.z);
    }

    /// <summary>
    /// Builds a new JSONObject from the current fields, under the same keys the constructor reads.
    /// It also updates lastScenePos and time as it goes, so after a save those fields match
    /// allSceneLastPos and timeInt.
    /// </summary>
    public JSONObject saveDatas()
    {
        var datas = new JSONObject();
        datas.AddField("chacpter", this.chacpter);
        datas.AddField("chacpterName", this.chacpterName);
        datas.AddField("pos", this.pos);

        int idx = 0;
        string lastScenePos = "";
        foreach (var item in this.allSceneLastPos)
        {
            lastScenePos += item.Key + "*" + item.Value.x + "*" + item.Value.y + "*" + item.Value.z;
            idx++;
            // The counter adds '%' only between entries, so an empty dictionary yields "" and two
            // entries yield "a*1*2*3%b*4*5*6".
            if (idx < this.allSceneLastPos.Count)
            {
                lastScenePos += "%";
            }
        }
        this.lastScenePos = lastScenePos;
        datas.AddField("lastScenePos", this.lastScenePos);
        datas.AddField("playerSkin", this.playerSkin);
        datas.AddField("isShowBoss", this.isShowBoss);
        datas.AddField("isBossStillActive", this.isBossStillActive);
        datas.AddField("bossStillTime", this.bossStillTime);
        datas.AddField("shehunLightCurentPower", this.shehunLightCurentPower);
        // Without a BossManager the bossPos key is absent, and the next load keeps bossPos at
        // zero.
        if (BossManager.instance() != null)
        {
            string bp = this.bossPos.x + "*" + this.bossPos.y + "*" + this.bossPos.z;
            datas.AddField("bossPos", bp);
        }

        string dt, eg, fg;
        // Rebuilds time from timeInt and pads each part to two digits, e.g. 3723 gives "01:02:03",
        // while 360000 gives "100:00:00", which the constructor still parses.
        int hr = timeInt / 3600;
        dt = "" + hr;
        if (dt.ToCharArray().Length == 1)
        {
            dt = "0" + dt;
        }
        hr = (timeInt % 3600) / 60;
        eg = "" + hr;
        if (eg.ToCharArray().Length == 1)
        {
            eg = "0" + eg;
        }
        hr = (timeInt % 3600) % 60;
        fg = "" + hr;
        if (fg.ToCharArray().Length == 1)
        {
            fg = "0" + fg;
        }
        this.time = dt + ":" + eg + ":" + fg;

        datas.AddField("time", this.time);
        datas.AddField("checkPointID", this.checkPointID);
        datas.AddField("sceneID", this.sceneID);
        datas.AddField("lastSceneID", this.lastSceneID);

        var array = new JSONObject();
        foreach (var item in this.extendSceneIDs)
        {
            array.Add(item);
        }
        datas.AddField("extendSceneIDs", array);
        datas.AddField("difficulty", (int)this.difficulty);
        datas.AddField("sceneType", (int)this.sceneType);
        datas.AddField("weatherData", this.weatherData);
        datas.AddField("camEffect", this.camEffect);
        datas.AddField("BGM", this.BGM);
        datas.AddField("talkingAudioType", (int)talkingAudioType);

        //存储小游戏进度
        int a = 0;
        // This loop and the ones that follow use the same join: "key*value" records separated by
        // '%' with no trailing '%'.
        string mgp = "";
        foreach (var item in this.muyujitanGongPin)
        {
            mgp += item.Key + "*" + item.Value;
            a++;
            if (a < this.muyujitanGongPin.Count)
            {
                mgp += "%";
            }
        }
        datas.AddField("muyujitanGongPin", mgp);

        int b = 0;
        string mgjt = "";
        foreach (var item in this.tianmajitanSingle)
        {
            mgjt += item.Key + "*" + item.Value;
            b++;
            if (b < this.tianmajitanSingle.Count)
            {
                mgjt += "%";
            }
        }
        datas.AddField("tianmajitanSingle", mgjt);

        datas.AddField("curentChargeGem", this.curentChargeGem);
        datas.AddField("curentUsedGem", this.curentUsedGem);

        int c = 0;
        string alt = "";
        foreach (var item in this.activeLightTower)
        {
            alt += item.Key + "*" + item.Value;
            c++;
            if (c < this.activeLightTower.Count)
            {
                alt += "%";
            }
        }
        datas.AddField("activeLightTower", alt);

        int d = 0;
        string slp = "";
        foreach (var item in this.setLinPaiPos)
        {
            slp += item.Key + "*" + item.Value;
            d++;
            if (d < this.setLinPaiPos.Count)
            {
                slp += "%";
            }
        }
        datas.AddField("setLinPaiPos", slp);

        int e = 0;
        string scq = "";
        foreach (var item in this.setCiQiPos)
        {
            scq += item.Key + "*" + item.Value;
            e++;
            if (e < this.setCiQiPos.Count)
            {
                scq += "%";
            }
        }
        datas.AddField("setCiQiPos", scq);

        int f = 0;
        string sfz = "";
        foreach (var item in this.setFuZiPos)
        {
            sfz += item.Key + "*" + item.Value;
            f++;
            if (f < this.setFuZiPos.Count)
            {
                sfz += "%";
            }
        }
        datas.AddField("setFuZiPos", sfz);

        int g = 0;
        string ie = "";
        foreach (var item in this.finishedYaoFang)
        {
            ie += item.Key + "*" + item.Value;
            g++;
            if (g < this.finishedYaoFang.Count)
            {
                ie += "%";
            }
        }
        datas.AddField("finishedYaoFang", ie);

        // List joins put no '*' around items; each ID is written as stored.
        int j = 0;
        string atp = "";
        foreach (var item in this.activeTransformPoint)
        {
            atp += item;
            j++;
            if (j < this.activeTransformPoint.Count)
            {
                atp += "%";
            }
        }
        datas.AddField("activeTransformPoint", atp);

        int k = 0;
        string slp2 = "";
        foreach (var item in this.strengthenLightingPower)
        {
            slp2 += item;
            k++;
            if (k < this.strengthenLightingPower.Count)
            {
                slp2 += "%";
            }
        }
        datas.AddField("strengthenLightingPower", slp2);

        int l = 0;
        string alp = "";
        foreach (var item in this.activeStrengthenLightingPower)
        {
            alp += item;
            l++;
            if (l < this.activeStrengthenLightingPower.Count)
            {
                alp += "%";
            }
        }
        datas.AddField("activeStrengthenLightingPower", alp);
        datas.AddField("isSplitWater", this.isSplitWater);

        datas.AddField("isHaveNewNote", this.isHaveNewNote);
        datas.AddField("daoCurrency", this.daoCurrency.getValue());
        datas.AddField("tongCurrency", this.tongCurrency.getValue());
        datas.AddField("oldDianCurrency", this.oldDianCurrency.getValue());
        datas.AddField("newDianCurrency", this.newDianCurrency.getValue());

        datas.AddField("virtuallyGameTimeMinite", this.virtuallyGameTimeMinite.getValue());

        // Writes the NPC ID and then "*talkID" for each entry, the inverse of the constructor's
        // parse; an NPC with no talks is written as its bare ID.
        int npcCount = 0;
        string npcTalkedData = "";
        foreach (KeyValuePair<string, List<string>> item in this.NPCTalkedList)
        {
            npcTalkedData += item.Key;

            for (int i = 0; i < item.Value.Count; i++)
            {
                npcTalkedData += "*" + item.Value[i];
            }
            npcCount++;

            if (npcCount < this.NPCTalkedList.Count)
            {
                npcTalkedData += "%";
            }
        }
        datas.AddField("NPCTalkedList", npcTalkedData);

        int adCount = 0;
        string adWatchedData = "";
        foreach (KeyValuePair<ConstPara.adAwardType, List<string>> item in this.watchedADs)
        {
            // The enum is written as its integer so the constructor can cast it back.
            adWatchedData += ((int)item.Key).ToString();

            for (int i = 0; i < item.Value.Count; i++)
            {
                adWatchedData += "*" + item.Value[i];
            }
            adCount++;

            if (adCount < this.watchedADs.Count)
            {
                adWatchedData += "%";
            }
        }
        datas.AddField("watchedADs", adWatchedData);

        datas.AddField("freeAdTimes", freeAdTimes);

        // Written as a JSON array, since the constructor reads thinkTalks with GetArray.
        var thinkDatas = new JSONObject();
        foreach (var item in this.thinkTalks)
        {
            thinkDatas.Add(item);
        }
        datas.AddField("thinkTalks", thinkDatas);

        datas.AddField("isFirstRandomTrans", this.isFirstRandomTrans);

        // Written as a string because the constructor reads MuYuCD with GetString and int.Parse.
        datas.AddField("MuYuCD", this.MuYuCD.getValue().ToString());

        datas.AddField("isKilledByCY", this.isKilledByCY);

        datas.AddField("isPassKMQ_0", isPassKMQ_0);
        datas.AddField("isPassKMQ_1", isPassKMQ_1);
        datas.AddField("isPassKMQ_2", isPassKMQ_2);

        datas.AddField("isBuyAllMes", isBuyAllMes);
        datas.AddField("isShowCashBag", isShowCashBag);
        datas.AddField("isExchangeDifficult", isExchangeDifficult);

        return datas;
    }
}
