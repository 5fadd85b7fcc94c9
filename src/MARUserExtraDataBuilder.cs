using System;


/// <summary>
/// Builder that fills fallbacks for unset fields and then copies every field into a new
/// MARUserExtraData. The fallbacks are written back into this builder's own fields, so a second
/// builder() call reuses them.
/// </summary>
public class MARUserExtraDataBuilder : Builder<MARUserExtraData>
{
    /// <summary>
    /// 0、游戏登录成功时提交
    /// 1、创建角色上传
    /// 2、升级或增加游戏币上传
    /// </summary>
    public int dataType;

    /// <summary>
    /// 角色Id，玩家如果没有角色Id，传入一个唯一ID也可以
    /// </summary>
    public string roleID;

    /// <summary>
    /// 角色名称
    /// </summary>
    public string roleName;

    /// <summary>
    /// 角色等级
    /// </summary>
    public string roleLevel;

    /// <summary>
    /// 玩家的服务器ID(MAR平台只支持数字)
    /// </summary>
    public int serverID;

    /// <summary>
    /// 玩家的服务器名称
    /// </summary>
    public string serverName;

    /// <summary>
    /// 货币数量
    /// </summary>
    public int moneyNum;

    /// <summary>
    /// 角色创建时间
    /// 创建角色时必传
    /// 时间为毫秒数,
    /// 转换方式参考:long createTime = System.currentTimeMillis() - 1000 * 60 * 60 * 24;
    /// </summary>
    public long roleCreateTime;

    /// <summary>
    /// 角色等级变化时间
    /// 角色升级时必传
    /// 时间为毫秒数,
    /// 转换方式参考:long createTime = System.currentTimeMillis() - 1000 * 60 * 60 * 24;
    /// </summary>
    public long roleLevelUpTime;

    /// <summary>
    /// 玩家的VIP等级，貌似不是必须的
    /// </summary>
    public string vip;

    /// <summary>
    /// 角色性别 0-男 1-女
    /// 非创建角色时 可以不传
    /// </summary>
    public int roleGender;

    /// <summary>
    /// 角色职业ID
    /// 非创建角色时 可以不传
    /// </summary>
    public string professionID;

    /// <summary>
    /// 角色职业名称
    /// 非创建角色时 可以不传
    /// </summary>
    public string professionName;

    /// <summary>
    /// 角色战力
    /// 非创建角色时 可以不传
    /// </summary>
    public string power;

    /// <summary>
    /// 角色帮派ID
    /// 非创建角色时 可以不传
    /// </summary>
    public string partyID;

    /// <summary>
    /// 角色帮派名称
    /// 非创建角色时 可以不传
    /// </summary>
    public string partyName;

    /// <summary>
    /// 构造 MARUserExtraDataBuilder 数据上报类
    /// 1.构建参数，检查必须的参数
    /// 2.构建为MARUserExtraData数据上报类
    /// return MARUserExtraData
    /// </summary>
    public override MARUserExtraData builder()
    {
        // Zero means unset, so a time deliberately passed as 0 is replaced with the current time.
        if (roleCreateTime == 0)
        {
            // Unix time in milliseconds. A tick is 100 ns, so dividing by 10000 gives ms; for
            // example, 10,000,000 ticks (1 s) becomes 1000.
            roleCreateTime = (DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1, 0, 0, 0, 0).Ticks) / 10000;
        }

        if (roleLevelUpTime == 0)
        {
            roleLevelUpTime = (DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1, 0, 0, 0, 0).Ticks) / 10000;
        }


        // Null or empty strings get a fixed placeholder, so these six fields never reach
        // MARUserExtraData as null or empty.
        if (string.IsNullOrEmpty(vip))
        {
            vip = "0";
        }

        if (string.IsNullOrEmpty(professionID))
        {
            professionID = "1";
        }

        if (string.IsNullOrEmpty(professionName))
        {
            professionName = "1";
        }

        if (string.IsNullOrEmpty(power))
        {
            power = "1";
        }

        if (string.IsNullOrEmpty(partyID))
        {
            partyID = "1";
        }

        if (string.IsNullOrEmpty(partyName))
        {
            partyName = "1";
        }

        return new MARUserExtraData
        {
            dataType = dataType,
            roleID = roleID,
            roleName = roleName,
            roleLevel = roleLevel,
            serverID = serverID,
            serverName = serverName,
            moneyNum = moneyNum,
            roleCreateTime = roleCreateTime,
            roleLevelUpTime = roleLevelUpTime,
            vip = vip,
            roleGender = roleGender,
            professionID = professionID,
            professionName = professionName,
            power = power,
            partyID = partyID,
            partyName = partyName,
        };
    }
}
