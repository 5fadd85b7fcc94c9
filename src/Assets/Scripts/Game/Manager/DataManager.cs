/*
 * Owns the game's data across two lifetimes. Config tables are loaded once by InitGameData and
 * kept until exit, while the loaded save (player and save) is filled by LoadPlayerData and dropped
 * by DesInitGameData. LoadPlayerData reads either the new-game template or a JSON file, writes a
 * new game straight to disk, remembers the save name in PlayerPrefs and hands off to MainManager's
 * chapter loading. SavePlayerData writes both parts back to one file per save name, and
 * exchangeLanguage rebuilds tool and NPC text before notifying listeners.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Game.Util;

/// <summary>
/// 游戏数据管理：启动时读入的配置表(多语言、道具、商店、NPC、对白、交互点、场景物体、笔记提示图)，
/// 当前存档的玩家进度(player)与存档数据(save)，以及当前语言。
/// DataManager.Instance 与 Singleton&lt;DataManager&gt;.Instance 是同一个对象。
/// </summary>
public class DataManager : Singleton<DataManager>
{
    /// <summary>
    /// Listener signature used by exchangeLanguageSuccess, where the list carries the new Language
    /// as its only element.
    /// </summary>
    public delegate void VoidFanction(List<object> p);

    public PlayerModle player;      //当前存档的玩家进度，未进入游戏时为null
    public SaveModle save;          //当前存档数据，未进入游戏时为null
    public string LastLoadSaveName = "";    //最后读取的存档名，重新开始时读回它

    public ConstPara.Language language = ConstPara.Language.SimplifiedChinese;
    public VoidFanction exchangeLanguageSuccess;    //切换语言后通知界面刷新文字

    public Dictionary<string, LanguageModle> languageModles = new Dictionary<string, LanguageModle>();
    public Dictionary<string, ToolModle> tools = new Dictionary<string, ToolModle>();
    public Dictionary<string, ShopItemModle> shopItems = new Dictionary<string, ShopItemModle>();
    public Dictionary<string, NPCModle> npcItems = new Dictionary<string, NPCModle>();
    public Dictionary<string, TalkModle> talks = new Dictionary<string, TalkModle>();
    public Dictionary<string, InteractiveModle> interacts = new Dictionary<string, InteractiveModle>();
    public Dictionary<string, SceneItemModle> sceneItems = new Dictionary<string, SceneItemModle>();
    public Dictionary<string, IntroductionSpriteModle> itdSpriteItems = new Dictionary<string, IntroductionSpriteModle>();

    public bool isLoadedAbRes;      //章节ab包资源是否已加载

    /// <summary>
    /// 初始化游戏配置数据（启动时调用一次）
    /// </summary>
    public void InitGameData()
    {
        // A stored int outside 0 to 2 is cast without a check and gives a Language value with no
        // name.
        language = (ConstPara.Language)PlayerPrefs.GetInt("language", 0);
        LastLoadSaveName = PlayerPrefs.GetString("LastLoadSaveName", "");

        //多语言要最先读，其余配置表用它取名字和描述
        languageModles = new Dictionary<string, LanguageModle>();
        foreach (JSONObject item in JSONParser.Parsing("Config/LanguageConfig").GetArray())
        {
            // A repeated id keeps the last row, and rows lacking an id all land on one shared key.
            // Every table below follows the same pattern and starts from a new dictionary, so
            // calling InitGameData again replaces the tables rather than merging into them.
            languageModles[item.GetString("id", "")] = new LanguageModle(item);
        }

        tools = new Dictionary<string, ToolModle>();
        foreach (JSONObject item in JSONParser.Parsing("Config/ToolConfig").GetArray())
        {
            tools[item.GetString("id", "")] = new ToolModle(item);
        }

        //商品引用道具
        shopItems = new Dictionary<string, ShopItemModle>();
        foreach (JSONObject item in JSONParser.Parsing("Config/ShopItemConfig").GetArray())
        {
            shopItems[item.GetString("id", "")] = new ShopItemModle(item);
        }

        npcItems = new Dictionary<string, NPCModle>();
        foreach (JSONObject item in JSONParser.Parsing("Config/NPCConfig").GetArray())
        {
            npcItems[item.GetString("id", "")] = new NPCModle(item);
        }

        talks = new Dictionary<string, TalkModle>();
        foreach (JSONObject item in JSONParser.Parsing("Config/TalkConfig").GetArray())
        {
            talks[item.GetString("id", "")] = new TalkModle(item);
        }

        interacts = new Dictionary<string, InteractiveModle>();
        foreach (JSONObject item in JSONParser.Parsing("Config/InteractiveConfig").GetArray())
        {
            interacts[item.GetString("id", "")] = new InteractiveModle(item);
        }

        sceneItems = new Dictionary<string, SceneItemModle>();
        foreach (JSONObject item in JSONParser.Parsing("Config/SceneItemConfig").GetArray())
        {
            sceneItems[item.GetString("id", "")] = new SceneItemModle(item);
        }

        itdSpriteItems = new Dictionary<string, IntroductionSpriteModle>();
        foreach (JSONObject item in JSONParser.Parsing("Config/IntroductionSpriteConfig").GetArray())
        {
            itdSpriteItems[item.GetString("id", "")] = new IntroductionSpriteModle(item);
        }
    }

    /// <summary>
    /// 销毁当前游戏数据（回到主菜单或游戏结束时），配置表保留
    /// </summary>
    public void DesInitGameData()
    {
        // Config tables stay in place, so a later LoadPlayerData needs no reload.
        player = null;
        save = null;
    }

    /// <summary>
    /// 读取存档并进入游戏：新游戏从配置的初始存档开始，否则读存档文件
    /// </summary>
    public void LoadPlayerData(string saveName, bool isNewGame)
    {
        JSONObject data;
        if (isNewGame)
        {
            data = JSONParser.Parsing("Config/NewGameConfig");
        }
        else
        {
            // For a saved game the file at getSavePath must exist. File.ReadAllText throws
            // otherwise, before player or save is touched.
            data = new JSONObject(File.ReadAllText(getSavePath(saveName)));
        }

        // Each part is fetched with GetString and parsed again into its own JSONObject. player is
        // assigned before save is built.
        player = new PlayerModle(new JSONObject(data.GetString("player")));
        save = new SaveModle(new JSONObject(data.GetString("save")), saveName);
        player.UpdateHasToolState();
        if (isNewGame)
        {
            SavePlayerData(saveName);   //新游戏先写出初始存档，记下的存档名才指向存在的存档
        }

        // Remembered only after loading succeeded and, for a new game, after the file was written.
        LastLoadSaveName = saveName;
        PlayerPrefs.SetString("LastLoadSaveName", saveName);
        PlayerPrefs.Save();

        //加载存档所在章节的资源并进入场景
        if (MainManager.instance() != null)
        {
            // The coroutine is started on MainManager, so that component owns it. Chapter loading
            // is skipped entirely if no MainManager exists.
            MainManager.instance().StartCoroutine(MainManager.instance().trueLoadAB(isNewGame, true, false));
        }
    }

    /// <summary>
    /// 把玩家进度和存档数据写入存档文件
    /// </summary>
    public void SavePlayerData(string saveName)
    {
        // Stamped before serialising, so save.saveName always matches the file just written.
        save.saveName = saveName;

        JSONObject data = new JSONObject();
        data.AddField("player", player.savePlayerData());
        data.AddField("save", save.saveDatas());
        // Overwrites any existing file of that name in a single call.
        File.WriteAllText(getSavePath(saveName), data.ToString());
    }

    string getSavePath(string saveName)
    {
        // For example, saveName "slot1" resolves to slot1.json inside persistentDataPath.
        return Path.Combine(Application.persistentDataPath, saveName + ".json");
    }

    /// <summary>
    /// 切换语言 0简体 1英文 2繁体，记住选择，刷新道具和NPC的文字后通知界面
    /// </summary>
    public void exchangeLanguage(int languageIndex)
    {
        language = (ConstPara.Language)languageIndex;
        PlayerPrefs.SetInt("language", languageIndex);
        PlayerPrefs.Save();

        // Only tools and NPCs are rebuilt from their stored JSON; other tables are not touched
        // here. getTextByLanguage reads language afresh on each call.
        foreach (ToolModle tool in tools.Values)
        {
            tool.init(tool._json);
        }
        foreach (NPCModle npc in npcItems.Values)
        {
            npc.init(npc._json);
        }

        // Null when nobody has subscribed.
        if (exchangeLanguageSuccess != null)
        {
            exchangeLanguageSuccess(new List<object> { language });
        }
    }

    /// <summary>
    /// 按当前语言取文字
    /// </summary>
    public string getTextByLanguage(string languageID)
    {
        // An unknown id throws KeyNotFoundException; there is no fallback text.
        return languageModles[languageID].getContent(language);
    }
}
