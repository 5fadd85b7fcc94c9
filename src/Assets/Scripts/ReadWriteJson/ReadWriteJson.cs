/*
 * Loads JSON config tables into dictionaries keyed by each entry's id, and writes JSON text back
 * to disk. Awake stores this component as the static instance that other scripts reach through
 * instance(), and Start then fills the dictionaries, so readers such as LanguageManager need both
 * steps done first. DesInitGameData empties the tables, and InitConfigerData builds new
 * dictionaries, so calling it afterwards rebuilds them.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Game.Util;

public class ReadWriteJson : MonoBehaviour
{
    /// <summary>
    /// 多语言存储器
    /// </summary>
    public Dictionary<string, LanguageModle> languageModles;

    /// <summary>
    /// 对白存储器
    /// </summary>
    public Dictionary<string, TalkModle> talks;
    
    /// <summary>
    /// 道具存储器
    /// </summary>
    public Dictionary<string, ToolModle> tools;

    /// <summary>
    /// 交互存储器
    /// </summary>
    public Dictionary<string, InteractiveModle> interacts;
    
    /// <summary>
    /// 场景物体存储器
    /// </summary>
    public Dictionary<string, SceneItemModle> sceneItems;


    /// <summary>
    /// Set in Awake, so instance() returns null until then, and a later instance replaces an
    /// earlier one.
    /// </summary>
    private static ReadWriteJson _instance;

    public static ReadWriteJson instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        InitConfigerData();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 销毁游戏配置数据
    /// </summary>
    public void DesInitGameData()
    {
        // Clearing keeps the same dictionary objects, so any code holding them sees them empty; it
        // throws if InitConfigerData has not created them yet.
        languageModles.Clear();
        talks.Clear();
        tools.Clear();
        interacts.Clear();
        sceneItems.Clear();
    }
    /// <summary>
    /// 初始化游戏配置数据
    /// </summary>
    public void InitConfigerData()
    {
        //多语言
        languageModles = new Dictionary<string, LanguageModle>();
        foreach (JSONObject LanguageObject in JSONParser.Parsing("Config/LanguageConfig2").GetArray())
        {
            LanguageModle tool = new LanguageModle(LanguageObject);
            // Dictionary.Add throws on a duplicate key, so ids must be unique within each table.
            languageModles.Add(LanguageObject.GetString("id", ""), tool);
        }

        //对白
        talks = new Dictionary<string, TalkModle>();
        foreach (JSONObject TalkObject in JSONParser.Parsing("Config/TalkConfig").GetArray())
        {
            TalkModle tool = new TalkModle(TalkObject);
            talks.Add(TalkObject.GetString("id", ""), tool);
        }

        // The tool table is created here but not filled from any file.
        tools = new Dictionary<string, ToolModle>();

        //交互
        interacts = new Dictionary<string, InteractiveModle>();
        foreach (JSONObject InteractObject in JSONParser.Parsing("Config/InteractiveConfig").GetArray())
        {
            InteractiveModle tool = new InteractiveModle(InteractObject);
            interacts.Add(InteractObject.GetString("id", ""), tool);
        }

        //场景物体
        sceneItems = new Dictionary<string, SceneItemModle>();
        foreach (JSONObject sceneItemObject in JSONParser.Parsing("Config/SceneItemConfig").GetArray())
        {
            SceneItemModle tool = new SceneItemModle(sceneItemObject);
            sceneItems.Add(sceneItemObject.GetString("id", ""), tool);
        }
        
        
    }

    /// <summary>
    /// 生成JSON文件
    /// </summary>
    /// <param name="path"></param>
    /// <param name="info"></param>
    public void Createfile(string path, string info)
    {
        // An existing file is deleted first, so AppendText starts from an empty file and the text
        // is written once, followed by a newline.
        FileInfo fileInfo = new FileInfo(path);
        if (fileInfo.Exists)
        {
            File.Delete(path);
        }

        //将字符串写入文件
        StreamWriter sw = fileInfo.AppendText();
        sw.WriteLine(info);
        sw.Close();
    }
}
