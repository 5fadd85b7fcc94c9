/*
 * Interface implementation used when no ad SDK is present: nearly every command is empty and
 * queries return fixed values. Login and Logout update GarlaDexManager.Instance.IsLogin and fire
 * the login delegates immediately. ShowReward reports a reward at once, and submitExtraData only
 * logs its JSON. Code written for the Android flow can run unchanged, with login and reward
 * callbacks arriving synchronously inside the call.
 */
using UnityEngine;
using LitJson;
using GarlaDex;

/// <summary>
/// 无广告版本 实现SDK2.0的接口
/// </summary>
public class GarlaDexInterfaceNoAd : GarlaDexInterface
{
    /// <summary>
    /// 相互推游戏
    /// </summary>
    /// <param name="valueType"></param>
    public override void CentermutualPush(int valueType)
    {
    }

    public override void ClearGameArchive(string gameArchiveVersion)
    {
    }

    /// <summary>
    /// 退出游戏，Android还需要自己控制页面跳转
    /// </summary>
    public override void Exit()
    {
    }

    /// <summary>
    /// 获得大原生广告是否激活
    /// </summary>
    public override bool getBigNativeFlag()
    {
        // Big native, hidden video, interstitial, video, exit support and isSingleGame all report
        // true. Native lucency, float icon and the custom switch report false.
        return true;
    }

    public override void getBlockedWords(string words)
    {
    }

    public override void getGameArchive(string GameArchiveVersion)
    {
    }

    public override bool getHiddenVideoFlag()
    {
        return true;
    }

    /// <summary>
    /// 获得插屏是否激活
    /// </summary>
    public override bool getIntersFlag()
    {
        return true;
    }

    /// <summary>
    /// 获得激励视频是否激活
    /// </summary>
    public override bool getVideoFlag()
    {
        return true;
    }

    /// <summary>
    /// 展示礼包页面
    /// 说明：显示礼包页面
    /// </summary>
    public override void Gift(string msg)
    {
    }

    /// <summary>
    /// 隐藏广告条
    /// </summary>
    public override void HideBanner()
    {
    }

    public override void hideBigNative()
    {
    }

    public override void HideFloatIcon()
    {
    }

    public override void HideNativeLucency()
    {
    }

    /// <summary>
    /// 是否支持退出功能
    /// </summary>
    public override bool isSupportExit()
    {
        return true;
    }

    /// <summary>
    /// 登录
    /// 说明：渠道登录接口，需要异步等待
    /// </summary>
    public override void Login()
    {
        Debug.Log("登录");
        GarlaDexManager.Instance.IsLogin = true;
        // Fires synchronously with a null message after IsLogin is set. The null-conditional call
        // skips it when no handler is registered.
        OnLoginSuccess?.Invoke(null);
    }

    /// <summary>
    /// 登出
    /// </summary>
    public override void Logout()
    {
        Debug.Log("登出");
        GarlaDexManager.Instance.IsLogin = false;
        // Invoked without a null check, so a logout handler must be registered before Logout is
        // called.
        OnLoginOut.Invoke();
    }

    /// <summary>
    /// 论坛
    /// 打开论坛
    /// </summary>
    public override void Openforum()
    {
    }

    /// <summary>
    /// 展示游戏更多页面
    /// 说明：显示游戏更多的列表页面
    /// </summary>
    public override void OpenMoreGame()
    {
    }

    /// <summary>
    /// 支付发货方法
    /// 说明：调用渠道支付接口，需要异步等待
    /// </summary>
    /// <param name="payParams">支付数据</param>
    public override void Pay(MARPayParams payParams)
    {
    }

    /// <summary>
    /// 获取资源包
    /// </summary>
    /// <param name="version"></param>
    public override void getGameObbRes(string version)
    {
    }

    /// <summary>
    /// 请求渠道值
    /// 调用此函数让礼包列表恢复初始逻辑，否则可能会导致变成默认值1
    /// </summary>
    /// <returns></returns>
    public override int requestChannelValue()
    {
        return 0;
    }

    public override void setGameArchive(string GameArchiveVersion, string data)
    {
    }

    public override void SetPropDeliveredComplete(string orderId)
    {
    }
    /// <summary>
    /// 手机震动开关
    /// </summary>
    public override void setVibrator(long vibratorTime)
    {
        
    }

    public override void ShowBanner(string msg)
    {
    }

    public override void showBigNative()
    {
    }

    public override void ShowFloatIcon(float posx, float posy)
    {
    }

    public override bool getNativeLucencyFlag()
    {
        return false;
    }

    public override void ShowNativeLucency(float posx, float posy)
    {
    }

    public override void ShowHiddenVideo()
    {
    }

    public override void ShowInters()
    {
    }

    /// <summary>
    /// 展示激励视频
    /// </summary>
    public override void ShowReward()
    {
        // Reports the reward at once with code "1". It goes through
        // GarlaDexManager._garlaDexInterface, which must be set, and not through this instance
        // directly.
        GarlaDexManager._garlaDexInterface.OnRewardVideo("1");
    }

    public override void ShowSplash()
    {
    }

    /// <summary>
    /// 切换账户
    /// </summary>
    public override void switchAccount()
    {
    }

    public override void UmCustomEvent(string eventId, string eventData)
    {
    }

    public override void setUserProperty(string param)
    {
    }

    public override void UmRegisterEvent(string eventName)
    {
    }

    public override bool isSingleGame()
    {
        return true;
    }

    public override bool getCustomSwitch()
    {
        return false;
    }

    /// <summary>
    /// checkDRM and getNewTime both return 0, as requestChannelValue does.
    /// </summary>
    public override int checkDRM()
    {
        return 0;
    }

    public override void submitExtraData(MARUserExtraData userExtraData)
    {
        //转换为Json格式的字符串
        string json = JsonMapper.ToJson(userExtraData);

        // The JSON is only logged and is not sent anywhere.
        Debug.Log("提交游戏中角色数据：" + json);
    }

    /// <summary>
    /// The achievement and leaderboard overrides are empty as well.
    /// </summary>
    public override void ShowAchievementUI()
    {
    }

    public override void SetAchievementProgress(string achievementId, float progress)
    {
    }

    public override void HideAchievementUI()
    {
    }

    public override void ShowLeaderboards()
    {
    }

    public override void HideLeaderboards()
    {
    }

    public override void SetLeaderboardsProgress(string achievementId, float progress)
    {
    }

    public override void showProtocol()
    {
    }

    public override void showUserAgreement()
    {
    }

    public override bool getFloatIconFlag()
    {
        return false;
    }

    public override long getNewTime()
    {
        return 0;
    }

    public override void CrossPushAction(int type)
    {
    }
}
