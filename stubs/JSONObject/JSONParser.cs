// Replacement for JSONParser, the loader that comes with the JSONObject class the game uses:
// JSONParser.Parsing(path) reads the text asset at a Resources path ("Config/TalkConfig") and parses it.
// Not the original library's code: written from the game's calls (ReadWriteJson, LanguageManager, ShopingManager).
using UnityEngine;

public static class JSONParser
{
    // Each call reads and parses the file anew. A missing asset is logged and gives a NULL object.
    public static JSONObject Parsing(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            Debug.LogError("JSONParser: no text asset at Resources/" + path);
            return new JSONObject();
        }
        return new JSONObject(asset.text);
    }
}
