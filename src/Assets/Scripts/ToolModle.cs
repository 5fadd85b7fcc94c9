/*
 * Builds one tool definition from a JSON object and decides, from the player's progress, whether
 * the tool can be used. init copies the plain fields and resolves the text keys through
 * DataManager's language table. isUseItemEffect checks the useTerms strings against DataManager's
 * player records for an interaction id. checkToolIsStillCanUse reads the same strings and drops
 * the tool from the player's hasTools once an inp condition is met.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ToolModle{

    /// <summary>
    /// Kept as passed in; init reads from its argument, not from this field.
    /// </summary>
    public JSONObject _json;
    public string id;
    public string name;
    public string des;
    public string detailsDes;
    public string imageName;
    public string modleName;
    public string relatedToolID;
    public List<string> useTerms;
    public ConstPara.ToolType type;
    public bool onceUse;
    public string usePrompt;
    public ToolModle(JSONObject json) {
        _json = json;
        init(json);
    }

    public void init(JSONObject json) {
        id = json.GetString("id", "");
        imageName= json.GetString("imageName", "");
        // Text fields hold language keys. The key is looked up in languageModles, and the entry's
        // content for the current language is stored, so a key with no entry leaves the field
        // null.
        string nameKey = json.GetString("name", "") == null ? "" : json.GetString("name", "");
        if (Game.Util.Singleton<DataManager>.Instance.languageModles.ContainsKey(nameKey)) {
            name = Game.Util.Singleton<DataManager>.Instance.languageModles[nameKey].getContent(Game.Util.Singleton<DataManager>.Instance.language);
        }
        string desKey = json.GetString("des", "") == null ? "" : json.GetString("des", "");
        if (Game.Util.Singleton<DataManager>.Instance.languageModles.ContainsKey(desKey)) {
            des = Game.Util.Singleton<DataManager>.Instance.languageModles[desKey].getContent(Game.Util.Singleton<DataManager>.Instance.language);
        }
        string detailsDesKey = json.GetString("detailsDes", "") == null ? "" : json.GetString("detailsDes", "");
        if (Game.Util.Singleton<DataManager>.Instance.languageModles.ContainsKey(detailsDesKey)) {
            detailsDes = Game.Util.Singleton<DataManager>.Instance.languageModles[detailsDesKey].getContent(Game.Util.Singleton<DataManager>.Instance.language);
        }
        relatedToolID = json.GetString("relatedToolID", "");
        useTerms = new List<string>();
        // Each useTerms element is an object whose "term" string is parsed later by the term
        // checkers.
        foreach (var item in json.GetArray("useTerms")) {
            useTerms.Add(item.GetString("term", ""));
        }
        type = (ConstPara.ToolType)json.GetInt("type", 0);
        onceUse = json.GetBool("onceUse", false);
        string prompt = json.GetString("usePrompt", "") == null ? "" : json.GetString("usePrompt", "");
        if (Game.Util.Singleton<DataManager>.Instance.languageModles.ContainsKey(prompt)) {
            usePrompt = Game.Util.Singleton<DataManager>.Instance.languageModles[prompt].getContent(Game.Util.Singleton<DataManager>.Instance.language);
        }
    }

    /// <summary>
    /// Terms are ORed: the first term that passes makes the tool usable at iid. Non-Backpack tools
    /// and an empty useTerms list give false.
    /// </summary>
    public bool isUseItemEffect(string iid) {
       if (type != ConstPara.ToolType.Backpack) {
            return false;
        }
        bool isEffect = false;
        if (useTerms.Count > 0) {
            foreach (var item in useTerms) {
                isEffect=singleUseTermIsEffect(item,iid);
                if (isEffect) {
                    break;
                }
            }
        }

        return isEffect;
    }

    //使用道具时判断是否有效
    private bool singleUseTermIsEffect(string term,string iid) {

        // Within one term the '%'-separated conditions are ANDed, each written key*value. For
        // example, "iid*A%gaintool*T1" passes only when iid is A and T1 is in gainedTools. Every
        // part needs a '*' or arr[1] is out of range, and unknown keys are skipped, so they never
        // fail a term.
        var items = term.Split('%');

        foreach (var item in items) {
            var arr = item.Split('*');
            var key = arr[0];
            var value = arr[1];
            switch (key) {
                case "iid":
                    if (iid != value) {
                        return false;
                    }
                    break;
                case "gaintool":
                    if (!Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Contains(value)) {
                        return false;
                    }
                    break;
                case "usedTools":
                    if (!Game.Util.Singleton<DataManager>.Instance.player.usedTools.Contains(value)) {
                        return false;
                    }
                    break;
                case "notHasTools":
                    // Passes only when the tool named in value was gained and is no longer held.
                    if (Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Contains(value) && !Game.Util.Singleton<DataManager>.Instance.player.hasTools.Contains(value)) {
                        break;
                    }
                        return false;//return 出去是因为一个term里面只允许调一个这个选项
                case "fnp":
                    //fnp*iid*iid1#iid2
                    var iids = arr[2].Split('#');
                    if (Game.Util.Singleton<DataManager>.Instance.player.finishedInteractPoint.ContainsKey(value)) {
                        foreach (var item1 in iids) {
                            if (!Game.Util.Singleton<DataManager>.Instance.player.finishedInteractPoint[value].Contains(item1)) {
                                return false;
                            }
                        }
                    }
                    else {
                        return false;
                    }
                    break;
                case "utfs":
                    // Passes when arr[2] is among the entries recorded in usedToolFromIID for
                    // arr[1].
                    if (Game.Util.Singleton<DataManager>.Instance.player.usedToolFromIID.ContainsKey(arr[1])) {
                        if (!Game.Util.Singleton<DataManager>.Instance.player.usedToolFromIID[arr[1]].Contains(arr[2])) {
                            return false;
                        }
                    }
                    else {
                        //一次都没交互过
                        return false;
                    }
                    break;
            }
        }

        return true;
    }

    //游戏初始化时遍历所有工具，验证是否还能继续使用
    private bool singleSaveTermIsEffect(string term) {

        // Only "inp" is acted on. When the point in arr[2] is already finished under arr[1], this
        // tool's id is removed from hasTools and the rest of the term is skipped.
        var items = term.Split('%');

        foreach (var item in items) {
            var arr = item.Split('*');
            var key = arr[0];
            var value = arr[1];
            switch (key) {
                case "inp":
                    //inp*iid*iid2
                    if (Game.Util.Singleton<DataManager>.Instance.player.finishedInteractPoint.ContainsKey(arr[1]) && Game.Util.Singleton<DataManager>.Instance.player.finishedInteractPoint[arr[1]].Contains(arr[2])) {
                        Game.Util.Singleton<DataManager>.Instance.player.hasTools.Remove(this.id);
                        return false;
                    }
                    break;

            }
        }

        return true;
    }

    //游戏初始化时调用
    public void checkToolIsStillCanUse() {
        // Every term is checked, so any single matching inp condition removes the tool; the return
        // values are not combined.
        if (useTerms.Count > 0) {
            foreach (var item in useTerms) {
                singleSaveTermIsEffect(item);
            }
        }
    }
}
