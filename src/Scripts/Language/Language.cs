/*
 * Each toggle with this component stands for one language. Start forwards the Toggle's value
 * changes to OnToggleValueChange. When a toggle turns on, that method switches DataManager to the
 * matching language index and saves player data if a save is loaded. TextValue sets the label text
 * for a given language from DataManager's localized entries.
 */
using UnityEngine;
using UnityEngine.UI;


public class Language : MonoBehaviour {
    /// <summary>
    /// This is set per toggle and chooses which language index is applied.
    /// </summary>
    public ConstPara.Language languageType;
    void Start () {
        // A Toggle component is required on the same GameObject; otherwise GetComponent returns
        // null and this line throws.
        transform.GetComponent<Toggle>().onValueChanged.AddListener((ison) =>
        {
            OnToggleValueChange(ison);

        });
    }
	
	// Update is called once per frame
	void Update () {
    }

    public void OnToggleValueChange(bool ison)
    {
        // Turning a toggle off does nothing; only a toggle being switched on applies its language.
        if (ison)
        {
            switch (languageType)
            {
                // The index order differs from the case order: Simplified is 0, English is 1,
                // Traditional is 2.
                case ConstPara.Language.SimplifiedChinese:
                    Game.Util.Singleton<DataManager>.Instance.exchangeLanguage(0);
                    break;
                case ConstPara.Language.TraditionalChinese:
                    Game.Util.Singleton<DataManager>.Instance.exchangeLanguage(2);
                    break;
                case ConstPara.Language.English:
                    Game.Util.Singleton<DataManager>.Instance.exchangeLanguage(1);
                    break;
            }
            // Player data is persisted only when a save is loaded, under that save's saveName.
            if(Game.Util.Singleton<DataManager>.Instance.save != null)
            {
                Game.Util.Singleton<DataManager>.Instance.SavePlayerData(Game.Util.Singleton<DataManager>.Instance.save.saveName);
            }            

        }
       
    }

    /// <summary>
    /// The caller passes the language to display; this method ignores the languageType field.
    /// </summary>
    public void TextValue(ConstPara.Language type)
    {
        switch (type)
        {
            case ConstPara.Language.SimplifiedChinese:
                transform.Find("Label").GetComponent<Text>().text = Game.Util.Singleton<DataManager>.Instance.languageModles["996"]
                    .getContent(Game.Util.Singleton<DataManager>.Instance.language);
                break;
            case ConstPara.Language.TraditionalChinese:
                transform.Find("Label").GetComponent<Text>().text = Game.Util.Singleton<DataManager>.Instance.languageModles["997"]
                    .getContent(Game.Util.Singleton<DataManager>.Instance.language);
                // Grey 0.4 is applied only for Traditional and English. The Simplified case never
                // sets colors, so it does not restore a previous grey.
                transform.Find("Background").GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
                transform.Find("Label").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
                break;
            case ConstPara.Language.English:
                transform.Find("Label").GetComponent<Text>().text = Game.Util.Singleton<DataManager>.Instance.languageModles["998"]
                    .getContent(Game.Util.Singleton<DataManager>.Instance.language);
                transform.Find("Background").GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
                transform.Find("Label").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1.0f);
                break;
        }
    }
}
