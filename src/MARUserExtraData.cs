/*
 * Serializable role-data report. submitExtraData converts it to JSON, which the Android class
 * sends as the SubmitExtraData payload and the no-ad class only logs.
 */
using System;

/// <summary>
/// 角色数据上报类
/// </summary>
[Serializable]
public class MARUserExtraData
{
    public int dataType;
    public string roleID;
    public string roleName;
    public string roleLevel;
    public int serverID;
    public string serverName;
    public int moneyNum;
    public long roleCreateTime;
    public long roleLevelUpTime;
    public string vip;
    public int roleGender;
    public string professionID;
    public string professionName;
    public string power;
    public string partyID;
    public string partyName;
}
