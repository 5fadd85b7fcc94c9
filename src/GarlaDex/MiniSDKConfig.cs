/*
 * Static settings shared across the SDK code: game and channel identifiers, version info, and the
 * session values userId, token, nickName and openId. HttpRequest adds token as the Authorization
 * header on each request while it is not null.
 */
using UnityEngine;

namespace GarlaDex
{
public class MiniSDKConfig
{
    //渠道游戏的游戏信息，请参考文档的“渠道游戏游戏号配置流程”章节
    public static bool onlineGame=false;//true为上架页游站，false为原来的小游戏平台
    public static int gameType = 3;//项目游戏类型：1.安卓，2.IOS，3.WEBGL

    public static int gameId = 0;//项目游戏ID，每款游戏的游戏ID都不一样。（此字段必填）

    public static int AndroidchannelId = 0; //安卓包渠道号，向运营提供一个默认渠道号（此字段在后续平台申请包的时候需用到）

    public static int IOSchannelId = 0; //IOS包渠道号，没有IOS包填0

    //游戏信息也可以留空到官网的渠道管理处修改
    public static string gameVersion = "1.0.0"; // 游戏版本名

    public static int gameVersionCode = 1; // 游戏版本号

    //这个值可以在运行时修改的，其他字段建议不要修改。
    public static int channelId=0;
    //SDK版本号
    public static string sdkVersionCode = "0";

    //唯一标记
    public static string userId=null;
    public static string token=null;

    public static string nickName="";

    public static string openId=null;
    
}
}
