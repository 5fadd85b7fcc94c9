/// <summary>
/// 多语言文字：同一id的简体、英文、繁体文字，以及对白的配音文件名
/// </summary>
public class LanguageModle
{
    public string id;
    public string chinese;
    public string english;
    public string traditionalChinese;
    public string dubFileName;      //配音文件名，没有配音为""

    public LanguageModle(JSONObject json)
    {
        id = json.GetString("id", "");
        chinese = json.GetString("chinese", "");
        english = json.GetString("english", "");
        traditionalChinese = json.GetString("traditionalChinese", "");
        // Each missing key falls back to an empty string instead of null.
        dubFileName = json.GetString("dubFileName", "");
    }

    /// <summary>
    /// English and TraditionalChinese map to their own fields. Every other value, including the
    /// simplified case, falls back to chinese.
    /// </summary>
    public string getContent(ConstPara.Language language)
    {
        switch (language)
        {
            case ConstPara.Language.English:
                return english;
            case ConstPara.Language.TraditionalChinese:
                return traditionalChinese;
            default:
                return chinese;
        }
    }
}
