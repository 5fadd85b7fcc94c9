/*
 * Holds one hint image's id, name and removal conditions, and checks them against the player's
 * saved progress to decide whether the hint should go away.
 */
using Game.Util;

/// <summary>
/// 笔记提示图配置：name为提示图名，满足desTerms后该提示不再出现在提示书里
/// </summary>
public class IntroductionSpriteModle
{
    public string id;
    public string name;
    public string desTerms;     //hasTool*道具ID、usedTools*道具ID、finishedGame*小游戏、iid*交互点*序号#序号，%连接，null为一直出现

    public IntroductionSpriteModle(JSONObject json)
    {
        id = json.GetString("id", "");
        name = json.GetString("name", "");
        desTerms = json.GetString("desTerms", null);
    }

    //条件全部满足时提示图消失
    public bool isDesSelf()
    {
        if (desTerms == null)
        {
            return false;
        }

        PlayerModle player = Singleton<DataManager>.Instance.player;
        // Conditions are combined with AND, and the first failed one returns false at once. Empty
        // pieces and unknown types are skipped, so a desTerms with nothing checkable returns true.
        foreach (string des in desTerms.Split('%'))
        {
            if (des == "")
                continue;

            string[] desList = des.Split('*');
            switch (desList[0])
            {
                case "hasTool":
                    if (!player.gainedTools.Contains(desList[1]))
                        return false;
                    break;
                case "usedTools":
                    if (!player.usedTools.Contains(desList[1]))
                        return false;
                    break;
                case "finishedGame":
                    if (!player.finishedSmallGame.Contains(desList[1]))
                        return false;
                    break;
                // For iid, the point must have a finished-index list that contains every
                // #-separated index. For example, iid*P*0#2 needs both index 0 and index 2 of P.
                case "iid":
                    if (!player.finishedInteractPoint.ContainsKey(desList[1]))
                        return false;
                    foreach (string index in desList[2].Split('#'))
                    {
                        if (!player.finishedInteractPoint[desList[1]].Contains(index))
                            return false;
                    }
                    break;
            }
        }

        return true;
    }
}
