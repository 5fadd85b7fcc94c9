/*
 * Sends GET, form POST and JSON POST requests from coroutines on a lazily created HttpRequest
 * GameObject, and holds the endpoint URLs of the SDK server and the tracking service. Each send
 * sets a five-second timeout and adds the stored token as the Authorization header when one
 * exists. It then waits for completion and hands the finished request to the callback whatever the
 * outcome. setDelayTime runs an action once immediately, or repeatedly on a timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace GarlaDex
{
public class HttpRequest : MonoBehaviour
{
    public static string Baseurl = "https://cloud.sdkservice.example";

    public static string trackBaseurl = "https://track.sdkservice.example";

    private static HttpRequest instance;

    /// <summary>
    /// Unlike GarlaDexManager, this GameObject is not marked to survive scene loads. A scene change
    /// destroys it and stops its running coroutines, and the next access builds a new one.
    /// </summary>
    public static HttpRequest Instance
    {
        get
        {
            if (instance == null)
            {
                var ev = new GameObject("HttpRequest");
                ev.AddComponent(typeof(HttpRequest));
                instance = ev.GetComponent<HttpRequest>();
            }

            return instance;
        }
    }






//接口列表
public string loginApi = Baseurl+ "/api/sdk-server/mobile/login/getMiniToken";//登录接口
/// <summary>
/// These are instance fields, built from the static base URLs when the component is created.
/// Changing Baseurl or trackBaseurl afterwards does not update an existing instance.
/// </summary>
public string refToeknApi = Baseurl+ "/api/sdk-server/mobile/login/loginMarToken";//验证token并换取新token
public string reportUser = Baseurl+ "/api/sdk-server/mobile/reportUserAscribeTrack";//上报用户渠道
public string payApi = Baseurl+ "/api/sdk-server/mobile/pay/getOrderId";//获取订单号接口
public string payQuery = Baseurl+ "/api/sdk-server/mobile/pay/payQuery";//查询订单发货状态
public string checkOrder = Baseurl+ "/api/sdk-server/mobile/pay/automaticResendOrder";//检查是否有未发货的订单
public string payComplete = Baseurl+ "/api/sdk-server/mobile/pay/propComplete";//告知服务器订单发货状态：已完成
public string exGift = Baseurl+ "/api/sdk-server/mobile/giftbag/exchangeGiftbag";//兑换礼包码

public string wxPay= Baseurl+ "/api/sdk-server/pay/callback/weixinminigame";//微信支付回调
public string tiktokPay= Baseurl+ "/api/sdk-server/pay/callback/tiktokminigamepay";//抖音支付回调

public string adConfig = Baseurl+ "/api/sdk-advert/mobile/advert/downAdConfigure";//获取广告配置接口

/// <summary>
/// Ends with a slash, so callers append the next path segment directly.
/// </summary>
public string trackLinkApi = trackBaseurl+ "/track/link/";//推广活动链接访问接口
public string trackActivateMultiApi = trackBaseurl+ "/track/mobile/activateMulti";//设备激活接口

    public void setDelayTime(float time, int count, Action action)
    {
        StartCoroutine(DelayTime(time, count, action));
    }

    /// <summary>
    /// With time 0, the action runs once, immediately. Otherwise each run follows one wait. With
    /// count 3 the counter reaches 1, 2, 3 and the loop stops after the third run. Count 0 or 1
    /// gives one run. A negative count repeats until the component is destroyed.
    /// </summary>
    IEnumerator DelayTime(float time, int count, Action action)
    {
        if (time != 0)
        {
            int ev = 0;
            var Value = true;
            while (Value)
            {
                yield return new WaitForSeconds(time);
                action();
                if (count >= 0)
                {
                    Value = (++ev < count);
                }
            }
        }
        else
        {
            action();
        }
    }


    public void HttpRequestGet(string url, Action<UnityWebRequest> callback = null)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);

        StartCoroutine(RequestGet(request, url, callback));
    }

    public IEnumerator RequestGet(UnityWebRequest request, string url, Action<UnityWebRequest> callback = null)
    {
        using (request)
        {
            // Timeout is in seconds.
            request.timeout = 5;
            // The token is sent as-is, with no scheme prefix added.
            if (MiniSDKConfig.token != null)
            {
                request.SetRequestHeader("Authorization", MiniSDKConfig.token);
            }

            yield return request.SendWebRequest();
            // The callback runs on success and on failure alike, so it must check the request
            // result itself. The request is disposed right after the callback returns, so the
            // callback must not keep the request for later use.
            if (callback != null)
            {
                callback(request);
            }
        }
    }

    public void HttpRequestPost(string url, WWWForm form, Action<UnityWebRequest> callback = null)
    {
        UnityWebRequest
            request = UnityWebRequest.Post(url, form);

        StartCoroutine(RequestPost(request, url, callback));
    }

    public IEnumerator RequestPost(UnityWebRequest request, string url, Action<UnityWebRequest> callback = null)
    {
        using (request)
        {
            request.timeout = 5;
            if (MiniSDKConfig.token != null)
            {
                request.SetRequestHeader("Authorization", MiniSDKConfig.token);
            }

            yield return request.SendWebRequest();

            if (callback != null)
            {
                callback(request);
            }
        }
    }

    public void HttpRequestPostJson(string url, String json, Action<UnityWebRequest> callback = null)
    {
        // The body is sent as raw UTF-8 bytes. DownloadHandlerBuffer keeps the reply so the
        // callback can read its text.
        byte[] jsonByte = System.Text.Encoding.UTF8.GetBytes(json);

        UnityWebRequest request = new UnityWebRequest(url, "POST");
        request.uploadHandler = new UploadHandlerRaw(jsonByte);
        request.downloadHandler = new DownloadHandlerBuffer();
        StartCoroutine(RequestPostJson(request, url, callback));
    }

    public IEnumerator RequestPostJson(UnityWebRequest request, string url, Action<UnityWebRequest> callback = null)
    {
        using (request)
        {
            request.timeout = 5;
            if (MiniSDKConfig.token != null)
            {
                request.SetRequestHeader("Authorization", MiniSDKConfig.token);
            }

            // Set here because the raw upload carries no form encoding of its own.
            request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
            yield return request.SendWebRequest();

            if (callback != null)
            {
                callback(request);
            }
        }
    }
}
}
