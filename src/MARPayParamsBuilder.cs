using System;

/// <summary>
/// 参数构建类
/// </summary>
public class MARPayParamsBuilder : Builder<MARPayParams>
{
    /// <summary>
    /// 每次支付的唯一productId
    /// </summary>
    public string productId;

    /// <summary>
    /// 商品名称 
    /// </summary>
    public string productName;

    /// <summary>
    /// 商品描述
    /// </summary>
    public string productDesc;

    /// <summary>
    /// 支付金额 为了安全解析不要用字符串积分，用分钱来做单位
    /// 100积分 = 1元
    /// </summary>
    public int price;

    /// <summary>
    /// 额外数据
    /// </summary>
    public string extension;

    /// <summary>
    /// 购买数量
    /// </summary>
    public int buyNum;

    /// <summary>
    /// 兑换游戏币的数量
    /// </summary>
    public int coinNum;

    /// <summary>
    /// 玩家的服务器ID，貌似不是必须的
    /// </summary>
    public string serverId;

    /// <summary>
    /// 玩家的服务器名称，貌似不是必须的
    /// </summary>
    public string serverName;

    /// <summary>
    /// 玩家的角色Id，貌似不是必须的
    /// </summary>
    public string roleId;

    /// <summary>
    /// 玩家的角色名称，貌似不是必须的
    /// </summary>
    public string roleName;

    /// <summary>
    /// 角色等级
    /// </summary>
    public int roleLevel;

    /// <summary>
    /// 玩家的VIP等级，貌似不是必须的
    /// </summary>
    public string vip;

    /// <summary>
    /// 构造 支付参数类
    /// 1.构建参数，检查必须的参数
    /// 2.构建为MARPayParams
    /// return MARPayParams
    /// </summary>
    public override MARPayParams builder()
    {
        // Defaults are written back into this builder's fields, so calling builder() again reuses
        // the same generated extension.
        if (string.IsNullOrEmpty(extension))
        {
            // Ticks are 100 ns, so dividing by 10000 gives milliseconds since 1970. One second
            // past the epoch is 10,000,000 ticks, which gives "1000". DateTime.Now is local time,
            // so the value is shifted by the local zone offset.
            extension = (DateTime.Now.Ticks - new DateTime(1970, 1, 1, 0, 0, 0, 0).Ticks) / 10000 + "";
        }

        // Only 0 is replaced; negative counts pass through unchanged.
        if (buyNum == 0)
        {
            buyNum = 1;
        }

        // Null or empty server and role strings default to "1", and vip defaults to "0".
        if (string.IsNullOrEmpty(serverId))
        {
            serverId = "1";
        }

        if (string.IsNullOrEmpty(serverName))
        {
            serverName = "1";
        }

        if (string.IsNullOrEmpty(roleId))
        {
            roleId = "1";
        }

        if (string.IsNullOrEmpty(roleName))
        {
            roleName = "1";
        }

        if (roleLevel == 0)
        {
            roleLevel = 1;
        }

        if (string.IsNullOrEmpty(vip))
        {
            vip = "0";
        }

        // price, coinNum and the product fields get no default and are copied as set.
        return new MARPayParams
        {
            productId = productId,
            productName = productName,
            productDesc = productDesc,
            price = price,
            extension = extension,
            buyNum = buyNum,
            coinNum = coinNum,
            serverId = serverId,
            serverName = serverName,
            roleId = roleId,
            roleName = roleName,
            roleLevel = roleLevel,
            vip = vip
        };
    }
}
