/*
 * Plain serializable purchase record. The Android interface turns its public fields into JSON with
 * JsonMapper and sends the result as the Pay payload.
 */
using System;

/// <summary>
/// 支付参数类
/// </summary>
[Serializable]
public class MARPayParams
{
    public string productId;
    public string productName;
    public string productDesc;
    public int price;
    public string extension;
    public int buyNum;
    public int coinNum;
    public string serverId;
    public string serverName;
    public string roleId;
    public string roleName;
    public int roleLevel;
    public string vip;
    public string orderId;
}
