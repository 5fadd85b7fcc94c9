/*
 * Builds an interaction point's configuration from one JSON object, reading parallel arrays of
 * condition and command strings.
 */
using System.Collections.Generic;

/// <summary>
/// 交互点配置：每个选项一条条件(terms)和一条指令(cmds)，下标一一对应，交互时从后往前取第一个满足条件的选项
/// </summary>
public class InteractiveModle
{
    public enum interactiveType
    {
        active,     //玩家按交互键触发
        passive     //进入范围(或被射魂灯照到)即触发
    }

    public string id;
    public interactiveType type;
    public List<string> terms;      //条件 类型*值%类型*值，如 times*1、iid*交互点*序号#序号、gaintool*道具ID，none为无条件
    public List<string> cmds;       //指令 指令$参数%指令$参数，由StageManager依次执行
    public string desTerms;         //交互后消失的条件，null为一直存在，""为无条件消失

    public InteractiveModle(JSONObject json)
    {
        id = json.GetString("id", "");
        // The integer is cast straight to the enum, so a missing type gives 0, which is active.
        type = (interactiveType)json.GetInt("type", 0);

        terms = new List<string>();
        List<JSONObject> tList = json.GetArray("terms");
        if (tList != null)
        {
            foreach (JSONObject item in tList)
            {
                // An entry with no term still adds "none", so each entry in the array yields
                // exactly one term.
                terms.Add(item.GetString("term", "none"));
            }
        }

        cmds = new List<string>();
        List<JSONObject> cList = json.GetArray("cmds");
        if (cList != null)
        {
            foreach (JSONObject item in cList)
            {
                cmds.Add(item.GetString("cmd", ""));
            }
        }

        // The default is null rather than empty, so an absent key and an empty string stay
        // distinct.
        desTerms = json.GetString("desTerms", null);
    }
}
