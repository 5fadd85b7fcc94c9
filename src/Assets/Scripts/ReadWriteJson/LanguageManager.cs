/*
 * Shows the language table as UI rows and lets the user add blank entries. OnEnable rebuilds the
 * rows from ReadWriteJson's languageModles, looking up keys "0" to Count-1. The button adds one
 * row, and SavePlayerData adds a matching entry to both the dictionary and the JSON file, so the
 * row id, dictionary key and JSON id stay equal.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour
{
    public GameObject Prefab;
    public Transform Pretranform;
    public Button AddObject;
    // Start is called before the first frame update
    void Start()
    {
        AddObject.onClick.AddListener(AddLanguage);
    }

    private void OnEnable()
    {
        InsProfab();
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// 动态产生语言
    /// </summary>
    public void InsProfab()
    {
        // Destroy takes effect only at the end of the frame, so childCount and the child indexes
        // stay fixed while this loop runs.
        if (Pretranform.childCount > 0)
        {
            for (int i = 0; i < Pretranform.childCount; i++)
            {
                Destroy(Pretranform.GetChild(i).gameObject);
            }
        }

        if (ReadWriteJson.instance().languageModles.Count > 0)
        {
            // Keys are looked up as consecutive numbers, so config ids must run from "0" with no
            // gaps; a missing key throws.
            for (int i = 0; i < ReadWriteJson.instance().languageModles.Count; i++)
            {
                GameObject LanguageItem = Instantiate(Prefab, Pretranform);
                LanguageItem.transform.Find("id").GetComponent<Text>().text = i.ToString();
                LanguageItem.transform.Find("chinese").GetComponent<Text>().text = ReadWriteJson.instance()
                    .languageModles[i.ToString()].chinese;
                LanguageItem.transform.Find("english").GetComponent<Text>().text = ReadWriteJson.instance()
                    .languageModles[i.ToString()].english;
            }
        }
    }

    void AddLanguage()
    {
        GameObject LanguageItem = Instantiate(Prefab, Pretranform);
        // The new id is the count before saving. For example, with 3 entries the row shows "3",
        // SavePlayerData stores key "3" and the count becomes 4.
        LanguageItem.transform.Find("id").GetComponent<Text>().text =
            ReadWriteJson.instance().languageModles.Count.ToString();
        LanguageItem.transform.Find("chinese").GetComponent<Text>().text = "";
        LanguageItem.transform.Find("english").GetComponent<Text>().text = "none";
        SavePlayerData();
    }

    public void SavePlayerData()
    {
        string path = Application.dataPath + "/Resources/Config/LanguageConfig2";
        JSONObject home = new JSONObject(JSONObject.Type.OBJECT);
        home.AddField("id", ReadWriteJson.instance().languageModles.Count.ToString());
        home.AddField("chinese", "");
        home.AddField("english", "none");
        // The file is parsed again and the new object is appended to its array, so earlier entries
        // are written back along with it.
        var config = JSONParser.Parsing("Config/LanguageConfig2");
        config.GetArray().Add(home);
        LanguageModle talk = new LanguageModle(home);
        ReadWriteJson.instance().languageModles.Add( ReadWriteJson.instance().languageModles.Count.ToString(),talk);
        string json = config.ToString();
        ReadWriteJson.instance().Createfile(path,json);
    }
}
