/*
 * Holds one dialogue line's speaker, portrait position and emoji read from JSON; in both enums -1
 * means none. dubFileName is copied from the languageModles entry for languageID during
 * construction, so that entry must already exist when a TalkModle is built.
 */
using Game.Util;

public class TalkModle
{
    public enum ImagePos
    {
        none = -1, left, right
    }

    public enum ImageEmoji
    {
        none = -1, nor, happy, sad, scare, anger
    }

    public string id;
    public string languageID;
    public string name;
    public string imageName;

    public ImagePos imagePos;
    public ImageEmoji imageEmoji;

    public string dubFileName;

    public TalkModle(JSONObject json)
    {
        id = json.GetString("id");
        this.languageID = json.GetString("languageID");
        this.name = json.GetString("name");
        this.imageName = json.GetString("imageName");

        this.imagePos = (ImagePos)json.GetInt("imagePos");
        this.imageEmoji = (ImageEmoji)json.GetInt("imageEmoji");
        this.dubFileName = Singleton<DataManager>.Instance.languageModles[this.languageID].dubFileName;
    }

}
