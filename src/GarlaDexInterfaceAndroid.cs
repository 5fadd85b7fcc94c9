/*
 * Android implementation of the SDK interface, which bridges to Java through the current Unity
 * activity. Commands go through SendMessageToAndroid, which passes an SDKCallbackType code and a
 * string payload to one Java method, ReciveMessageFromUnity. That payload is empty, a plain value
 * or JSON built with LitJson. Flag and value queries instead call a named Java method directly
 * through SDKCall<T>. Both SDKCall overloads catch and log any exception, so a failed query yields
 * the type's default instead of throwing.
 */
using System;
using UnityEngine;
using LitJson;
using GarlaDex;

/// <summary>
/// android 平台 实现SDK2.0的接口
/// </summary>
public class GarlaDexInterfaceAndroid : GarlaDexInterface
{
    /// <summary>
    /// Java reference to the current activity, fetched once in the constructor; every SDK call is
    /// made on this object.
    /// </summary>
    private AndroidJavaObject jo;

    public GarlaDexInterfaceAndroid()
    {
        // The using block disposes the UnityPlayer class wrapper after currentActivity is read,
        // while the activity reference stays in jo. Construction only works in an Android player
        // where this Java class exists.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    /// <summary>
    /// Calls a Java method that returns T. Any exception, such as a missing method or a mismatched
    /// signature, is logged and default(T) is returned: false for bool, 0 for int and long.
    /// </summary>
    private T SDKCall<T>(string method, params object[] param)
    {
        try
        {
            return jo.Call<T>(method, param);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }

        return default(T);
    }

    /// <summary>
    /// Void form of the same call. Failures are logged and swallowed, so a command that never
    /// reaches Java gives the caller no signal.
    /// </summary>
    private void SDKCall(string method, params object[] param)
    {
        try
        {
            jo.Call(method, param);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }


    /// <summary>
    /// Single entry point for commands. Java receives an int code and a string whose meaning
    /// depends on the code, as the methods below show.
    /// </summary>
    public void SendMessageToAndroid(int Type, string msg)
    {
        SDKCall("ReciveMessageFromUnity", Type, msg);
    }


    /// <summary>
    /// 展示协议信息
    /// </summary>
    public override void showProtocol()
    {
        // Commands without data send an empty string rather than null.
        SendMessageToAndroid((int) SDKCallbackType.protocol, "");
    }


    /// <summary>
    /// 展示用户协议信息
    /// </summary>
    public override void showUserAgreement()
    {
        SendMessageToAndroid((int) SDKCallbackType.userAgreement, "");
    }

    /// <summary>
    /// Flag queries read a boolean straight from Java, so a failed call reads as false.
    /// </summary>
    public override bool getHiddenVideoFlag()
    {
        return this.SDKCall<bool>("getHiddenVideoFlag");
    }

    public override void ShowHiddenVideo()
    {
        SendMessageToAndroid((int) SDKCallbackType.ShowHiddenVideo, "");
    }

    /// <summary>
    /// 退出游戏，Android还需要自己控制页面跳转
    /// </summary>
    public override void Exit()
    {
        SendMessageToAndroid((int) SDKCallbackType.Exit, "");
    }

    /// <summary>
    /// 获得大原生广告是否激活
    /// </summary>
    public override bool getBigNativeFlag()
    {
        return this.SDKCall<bool>("getBigNativeFlag");
    }


    /// <summary>
    /// 获得插屏是否激活
    /// </summary>
    public override bool getIntersFlag()
    {
        return this.SDKCall<bool>("getIntersFlag");
    }

    /// <summary>
    /// 获得激励视频是否激活
    /// </summary>
    public override bool getVideoFlag()
    {
        return this.SDKCall<bool>("getVideoFlag");
    }

    /// <summary>
    /// 展示礼包页面
    /// 说明：显示礼包页面
    /// </summary>
    public override void Gift(string msg)
    {
        SendMessageToAndroid((int) SDKCallbackType.gift, msg);
    }

    /// <summary>
    /// 隐藏广告条
    /// </summary>
    public override void HideBanner()
    {
        SendMessageToAndroid((int) SDKCallbackType.HideBanner, "");
    }

    /// <summary>
    /// 隐藏原生广告
    /// </summary>
    public override void hideBigNative()
    {
        SendMessageToAndroid((int) SDKCallbackType.hideBigNative, "");
    }

    /// <summary>
    /// 是否支持退出功能
    /// </summary>
    public override bool isSupportExit()
    {
        return this.SDKCall<bool>("isSupportExit");
    }

    /// <summary>
    /// 登录
    /// 说明：渠道登录接口，需要异步等待
    /// </summary>
    public override void Login()
    {
        SendMessageToAndroid((int) SDKCallbackType.Login, "");
    }

    /// <summary>
    /// 论坛
    /// 打开论坛
    /// </summary>
    public override void Openforum()
    {
        SendMessageToAndroid((int) SDKCallbackType.openforum, "");
    }

    /// <summary>
    /// 展示游戏更多页面
    /// 说明：显示游戏更多的列表页面
    /// </summary>
    public override void OpenMoreGame()
    {
        SendMessageToAndroid((int) SDKCallbackType.openmoreGame, "");
    }

    /// <summary>
    /// 支付发货方法
    /// 说明：调用渠道支付接口，需要异步等待
    /// </summary>
    /// <param name="payParams">支付数据</param>
    public override void Pay(MARPayParams payParams)
    {
        // Both rejection paths report result code 1 through OnPayResult at once, without calling
        // the SDK. OnPayResult is invoked here without a null check, so a pay handler must be
        // registered.
        if (payParams == null)
        {
            Debug.Log("支付失败，支付的信息 MARPayParams 为空");
            GarlaDexManager._garlaDexInterface.OnPayResult(1, "", "");
            return;
        }

        // Only parameters accepted by checkPayParams are serialised. JsonMapper writes
        // MARPayParams' public fields, so the payload carries keys such as productId, price and
        // extension.
        if (checkPayParams(payParams))
        {
            //转换为Json格式的字符串，传给Android端
            var json = JsonMapper.ToJson(payParams);

            //调用SDK 进行支付
            SendMessageToAndroid((int) SDKCallbackType.Pay, json);
        }
        else
        {
            Debug.Log("支付失败，请检查必传参数是否正确");
            // The failure report echoes productId and extension, because no orderId exists yet at
            // this point.
            GarlaDexManager._garlaDexInterface.OnPayResult(1, payParams.productId, payParams.extension);
        }
    }


    /// <summary>
    /// 获取资源包
    /// </summary>
    /// <param name="version"></param>
    public override void getGameObbRes(string version)
    {
        SendMessageToAndroid((int) SDKCallbackType.GetResourceZip, version);
    }

    /// <summary>
    /// 补发订单 由前台处理
    /// </summary>
    /// <param name="orderId"></param>
    public override void SetPropDeliveredComplete(string orderId)
    {
        SendMessageToAndroid((int) SDKCallbackType.CallReserveOrder, orderId);
    }

    /// <summary>
    /// 展示广告条
    /// </summary>
    public override void ShowBanner(string msg)
    {
        SendMessageToAndroid((int) SDKCallbackType.ShowBanner, msg);
    }

    /// <summary>
    /// 展示全屏原生大广告
    /// </summary>
    public override void showBigNative()
    {
        SendMessageToAndroid((int) SDKCallbackType.showBigNative, "");
    }

    /// <summary>
    /// 展示插屏
    /// </summary>
    public override void ShowInters()
    {
        SendMessageToAndroid((int) SDKCallbackType.showInster, "");
    }

    /// <summary>
    /// 展示激励视频
    /// </summary>
    public override void ShowReward()
    {
        SendMessageToAndroid((int) SDKCallbackType.showRewardVideoAd, "");
    }

    /// <summary>
    /// 展示开屏广告
    /// </summary>
    public override void ShowSplash()
    {
        SendMessageToAndroid((int) SDKCallbackType.ShowSplash, "");
    }

    /**
     * 向U-APM服务器发送一个自定义事件
     * Event 的eventId和eventData会被存储到统计数据库中，
     * 在U-APM控制台“自定义事件”中查询
     * eventId:标识自定义事件ID，不能为空
     * eventData:标识自定义事件的Map数据，可以为空
     */
    public override void UmCustomEvent(string eventId, string eventData)
    {
        // Builds {"eventId":"e1","data":{"k":1}} for eventId "e1" and eventData {"k":1}. eventData
        // is parsed and nested rather than embedded as a string, so it must be valid JSON; when it
        // is null or empty the data key is left out.
        JsonData jsonData = new JsonData();
        jsonData["eventId"] = eventId;
        if (!string.IsNullOrEmpty(eventData))
        {
            jsonData["data"] = JsonMapper.ToObject(eventData);
        }

        var temp = jsonData.ToJson();

        SendMessageToAndroid((int) SDKCallbackType.UmCustomEvent, temp);
    }

    public override void setUserProperty(string param)
    {
        SendMessageToAndroid((int) SDKCallbackType.setUserProperty, param);
    }

    /// <summary>
    /// 切换账户
    /// </summary>
    public override void switchAccount()
    {
        SendMessageToAndroid((int) SDKCallbackType.SwitchAccount, "");
    }
    /// <summary>
    /// 手机震动开关
    /// </summary>
    public override void setVibrator(long vibratorTime)
    {
        // The duration crosses as decimal text, so 200 becomes "200".
        SendMessageToAndroid((int) SDKCallbackType.SetVibrate, vibratorTime.ToString());
    }

    public override void UmRegisterEvent(string eventName)
    {
        SendMessageToAndroid((int) SDKCallbackType.UmRegisterEvent, eventName);
    }

    /// <summary>
    /// 请求渠道值
    /// 调用此函数让礼包列表恢复初始逻辑，否则可能会导致变成默认值1
    /// </summary>
    /// <returns></returns>
    public override int requestChannelValue()
    {
        // Returns 0 if the Java call fails, since SDKCall<int> yields default(int).
        return this.SDKCall<int>("requestChannelValue");
    }

    public override void setGameArchive(string GameArchiveVersion, string data)
    {
        // Version and data are joined with an underscore, so version "v2" and data "abc" send
        // "v2_abc".
        SendMessageToAndroid((int) SDKCallbackType.SetGameArchive, GameArchiveVersion + "_" + data);
    }

    public override void getGameArchive(string GameArchiveVersion)
    {
        SendMessageToAndroid((int) SDKCallbackType.KGetGameArchive, GameArchiveVersion);
    }

    public override bool getFloatIconFlag()
    {
        return this.SDKCall<bool>("getFloatIconFlag");
    }


    public override void ShowFloatIcon(float posx, float posy)
    {
        // Position is sent as {"PosX":x,"PosY":y}. The floats are widened to doubles inside
        // JsonData.
        JsonData param = new JsonData();
        param["PosX"] = posx;
        param["PosY"] = posy;
        string s = param.ToJson();
        SendMessageToAndroid((int) SDKCallbackType.showFloatIcon, s);
    }

    public override void HideFloatIcon()
    {
        SendMessageToAndroid((int) SDKCallbackType.hideFloatIcon, "");
    }

    public override bool getNativeLucencyFlag()
    {
        return this.SDKCall<bool>("getNativeLucencyFlag");
    }

    public override void ShowNativeLucency(float posx, float posy)
    {
        // Same PosX and PosY JSON shape as ShowFloatIcon.
        JsonData param = new JsonData();
        param["PosX"] = posx;
        param["PosY"] = posy;
        string s = param.ToJson();
        SendMessageToAndroid((int) SDKCallbackType.ShowNativeLucency, s);
    }

    public override void HideNativeLucency()
    {
        SendMessageToAndroid((int) SDKCallbackType.HideNativeLucency, "");
    }

    /// <summary>
    /// 相互推游戏
    /// </summary>
    /// <param name="valueType"></param>
    public override void CentermutualPush(int valueType)
    {
        // valueType is sent as its decimal string; CrossPushAction does the same with type.
        SendMessageToAndroid((int) SDKCallbackType.CentermutualPush, valueType.ToString());
    }

    /// <summary>
    /// 登出
    /// </summary>
    public override void Logout()
    {
        SendMessageToAndroid((int) SDKCallbackType.LogOut, "");
    }

    public override void getBlockedWords(string words)
    {
        SendMessageToAndroid((int) SDKCallbackType.GetBlockedWords, words);
    }


    public override void ClearGameArchive(string gameArchiveVersion)
    {
        SendMessageToAndroid((int) SDKCallbackType.ClearGameArchive, gameArchiveVersion);
    }

    public override bool isSingleGame()
    {
        return this.SDKCall<bool>("isSingleGame");
    }


    /**
     * 提交游戏中角色数据
     * @param userExtraData
     */
    public override void submitExtraData(MARUserExtraData userExtraData)
    {
        //转换为Json格式的字符串，传给Android端
        var json = JsonMapper.ToJson(userExtraData);

        //调用SDK 提交角色数据
        SendMessageToAndroid((int) SDKCallbackType.SubmitExtraData, json);
    }

    public override bool getCustomSwitch()
    {
        return this.SDKCall<bool>("getCustomSwitch");
    }

    public override int checkDRM()
    {
        return this.SDKCall<int>("getCustomSwitch");
    }

    public override long getNewTime()
    {
        return this.SDKCall<long>("getNewTime");
    }

    public override void CrossPushAction(int type)
    {
        SendMessageToAndroid((int) SDKCallbackType.CrossPushAction, type.ToString());
    }
}
