/*
 * Scene singleton holding the build's channel and analytics choice, set in the inspector or in
 * code. IsIos, IsAndroid, IsWeiXin, IsTiKTok, IsNoAd and isGravityEngine each compare the stored
 * enum with one value, so at most one channel check is true at a time.
 */
using JetBrains.Annotations;
using GarlaDex;

/**
* 包的相关配置信息需要改动时，统一在这修改
*/
public class GameSetting : SingletonMonoBehaviour<GameSetting>
{
    /**
     * 打包渠道
     */
    public ChannelType appChannelType = ChannelType.Android;


    /**
    * 0. 无
    * 1. 引力引擎
    */
    public AnalyticsType analyticsType = AnalyticsType.NoAnalytics;

    /**
     * 用于标识渠道包
     */
    public enum ChannelType
    {
        Android,
        Ios,
        WeiXin,
        TiKTok,
        NoAd,
    }
    
    public bool IsIos()
    {
        return appChannelType == ChannelType.Ios;
    }

    public bool IsAndroid()
    {
        return appChannelType == ChannelType.Android;
    }
    public bool IsWeiXin()
    {
        return appChannelType == ChannelType.WeiXin;
    }

    public bool IsTiKTok()
    {
        return appChannelType == ChannelType.TiKTok;
    }
    public bool IsNoAd()
    {
        return appChannelType == ChannelType.NoAd;
    }

    public enum AnalyticsType
    {
        /// <summary>
        /// The explicit values 0 and 1 match the numbered list in the analyticsType field comment.
        /// </summary>
        NoAnalytics=0,GravityEngine=1
    }

    /**
     * 当前项目使用了引力引擎
     */
    public bool isGravityEngine()
    {
        return AnalyticsType.GravityEngine == this.analyticsType;
    }


}
