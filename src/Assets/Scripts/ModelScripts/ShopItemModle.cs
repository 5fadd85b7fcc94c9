/*
 * Describes one shop entry: the tool it sells, looked up in DataManager's tools by tid during
 * construction, and its cost, stored in JSON as a string and parsed to int. isShow and isBuyItem
 * decide visibility and ownership from the player's progress in DataManager.
 */
using Game.Util;

public class ShopItemModle
{
    public string id;
    public string showTerm;     //展示条件 tool*交互点编号*对话序号#对话序号
    public string tid;          //道具ID
    public ToolModle tModle;
    public int cost;

    public ShopItemModle(JSONObject json)
    {
        id = json.GetString("id");
        showTerm = json.GetString("showTerm");
        tid = json.GetString("tid");
        tModle = Singleton<DataManager>.Instance.tools[tid];
        cost = int.Parse(json.GetString("cost"));
    }

    /// <summary>
    /// "none" always shows. Otherwise "tool*12*3#5" shows only when interact point "12" has both
    /// "3" and "5" finished; the first part is not checked.
    /// </summary>
    public bool isShow()
    {
        if (showTerm == "none")
            return true;

        string[] sts = showTerm.Split('*');
        string[] spid = sts[2].Split('#');
        if (Singleton<DataManager>.Instance.player.finishedInteractPoint.ContainsKey(sts[1]))
        {
            foreach (string i in spid)
            {
                if (!Singleton<DataManager>.Instance.player.finishedInteractPoint[sts[1]].Contains(i))
                    return false;
            }
        }
        else
        {
            //没有这个交互本身无需差下面道具交互点编号
            return false;
        }
        return true;
    }

    public bool isBuyItem()
    {
        if (Singleton<DataManager>.Instance.player.gainedTools.Contains(tid))
            return true;
        return false;
    }
}
