/*
 * Loads one scene item's ID, name, related item IDs and list of states from JSON. Each element of
 * the relatedIIDs and itemStates arrays is an object read by its "relatedIID" or "itemState" key,
 * and a missing array leaves the list empty rather than null.
 */
using System.Collections.Generic;

//只有场景中有相互关联的东西，才撰写上一个东西状态改变影响下一个的逻辑，所以总体不算多，好处就是有连贯性会不会只能做死
public class SceneItemModle
{
    public string id;
    public List<string> relatedIIDs;    //相关物品ID
    public List<string> itemStates;     //本身物品的当前状态
    public string name;                 //本物品名称

    public SceneItemModle(JSONObject json)
    {
        this.relatedIIDs = new List<string>();
        this.itemStates = new List<string>();
        this.id = json.GetString("id");
        this.name = json.GetString("name");
        var rids = json.GetArray("relatedIIDs");
        if (rids != null)
        {
            foreach (var item in rids)
            {
                this.relatedIIDs.Add(item.GetString("relatedIID"));
            }
        }
        var iss = json.GetArray("itemStates");
        if (iss != null)
        {
            foreach (var item in iss)
            {
                this.itemStates.Add(item.GetString("itemState"));
            }
        }
    }
}
