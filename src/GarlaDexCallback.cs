/*
 * Receives native-side messages and forwards each one to a delegate on
 * GarlaDexManager._garlaDexInterface. InitCallback lazily creates one persistent GameObject
 * carrying this component and returns it on later calls. recieveMessageFromAndroid unpacks a JSON
 * envelope into an integer type and a string msg and hands both to Dowork. Dowork switches on
 * SDKCallbackType and updates GarlaDexManager.Instance.IsLogin for login and logout. For pay,
 * redeem, blocked-word and ad messages it parses msg further before calling an On* method. Every
 * On* method invokes its delegate only when that delegate is set.
 */
using GarlaDex;
using UnityEngine;
using JetBrains.Annotations;
using LitJson;

/// <summary>
/// android 平台 对平台回调的处理
/// </summary>
public class GarlaDexCallback : MonoBehaviour
{
    /// <summary>
    /// Holds the single receiver, shared by all InitCallback calls, so repeated calls return the
    /// same component instead of creating more objects.
    /// </summary>
    private static GarlaDexCallback _instance;

    /// <summary>
    /// 初始化MarSdk 回调接口  
    /// </summary>
    /// <returns>GarlaDex 回调接口  </returns>
    public static GarlaDexCallback InitCallback()
    {
        if (_instance == null)
        {
            // Unity's UnitySendMessage finds a receiver by GameObject name and method name, so
            // this name and recieveMessageFromAndroid must match whatever sends to them.
            var obj = new GameObject("MarReceive");
            obj.AddComponent<GarlaDexCallback>();
            _instance = obj.GetComponent<GarlaDexCallback>();
            // Only the first call reaches here. DontDestroyOnLoad keeps the object alive across
            // scene loads, so messages arriving after a scene change still have a receiver.
            DontDestroyOnLoad(_instance);
        }

        return _instance;
    }

    //sdk接口回调
    public void recieveMessageFromAndroid(string data)
    {
        // Expects an envelope like {"type":N,"msg":"..."}. type is read as text and parsed, so a
        // non-numeric value makes int.Parse throw before Dowork runs.
        var jsonData = JsonMapper.ToObject(new JsonReader(data));
        var type = int.Parse(jsonData["type"].ToString());
        var msg = jsonData["msg"].ToString();
        Dowork(type, msg);
    }

    public void Dowork(int Type, string msg)
    {
        Debug.Log("Unity ======== MSRSDK ======== 回调  type" + Type + "  msg:" + msg);
        // A type with no matching case is only logged above and otherwise ignored.
        switch (Type)
        {
            case (int) SDKCallbackType.InitSuccess:
                OnInitSDKSuccessful();
                break;
            case (int) SDKCallbackType.InitFail:
                OnInitSDKFail();
                break;
            case (int) SDKCallbackType.LoginSuccess:
                // IsLogin is updated before the delegate runs, so a login handler already sees the
                // new state. LoginOut clears the flag in the same order.
                GarlaDexManager.Instance.IsLogin = true;
                OnLoginSuccess(msg);
                break;
            case (int) SDKCallbackType.LoginFail:
                OnLoginFail();
                break;
            case (int) SDKCallbackType.LoginOut:
                GarlaDexManager.Instance.IsLogin = false;
                OnLoginOut();
                break;
            case (int) SDKCallbackType.LoginSwitch:
                OnSwitchAccount();
                break;
            case (int) SDKCallbackType.PaySuccess:
                // For payments, msg is itself a JSON object with payResult, productId and orderId.
                // payResult goes through ToString and int.Parse, so it may arrive as a number or
                // as a numeric string.
                var jsonDatapay = JsonMapper.ToObject(new JsonReader(msg));

                //付费的结果
                var payResult = int.Parse(jsonDatapay["payResult"].ToString());
                var payProductId = jsonDatapay["productId"].ToString();
                var payOrderId = jsonDatapay["orderId"].ToString();
                OnPayResult(payResult, payProductId, payOrderId);
                break;

            case (int) SDKCallbackType.RedeemSuccess:
                // Redeem messages carry propNumber, propType and msg. propNumber is cast straight
                // from JsonData rather than parsed from text, so unlike payResult it must arrive
                // as a JSON integer.
                var jsonDataRedeem = JsonMapper.ToObject(new JsonReader(msg));

                //兑换成功的结果
                var redeemResult = (int) jsonDataRedeem["propNumber"];
                var propType = jsonDataRedeem["propType"].ToString();
                var rMsg = jsonDataRedeem["msg"].ToString();

                OnRedeemResult(redeemResult, propType, rMsg);
                break;
            case (int) SDKCallbackType.GetResourceZipSuccess:
                OnResourceResult(msg);
                break;
            case (int) SDKCallbackType.VideoSuccess:
                OnRewardVideo(msg);
                break;
            case (int) SDKCallbackType.GameArchive:
                Debug.Log("msg::::::::::存档" + msg);
                OnGetGameArchiveSuccessful(msg);
                break;
            case (int) SDKCallbackType.BlockedWords:
                // msg holds two booleans joined by an underscore: "True_False" gives reqSuccess
                // true and isContain false. bool.Parse ignores case but throws on other text, and
                // a msg without an underscore makes strings[1] throw.
                var strings = msg.Split('_');
                OnBlockedWordsResult(bool.Parse(strings[0]), bool.Parse(strings[1]));
                break;
            case (int) SDKCallbackType.ThirdParty:
                // Unlike the other branches, this one uses null-conditional access on both the
                // interface and the delegate, so it does nothing when either is unset.
                GarlaDexManager._garlaDexInterface?.OnThirdPartyResult?.Invoke(msg);
                break;
            case (int) SDKCallbackType.HiddenVideo:
                // Ad status JSON has optional keys, and each field is copied only when its key is
                // present. adCode and error are also skipped when empty, so missing values keep
                // the AdParams defaults, while platform is always android.
                var jsonDataa = JsonMapper.ToObject(new JsonReader(msg));

                //广告相关信息
                var paramsdata = new AdParams();
                paramsdata.platform = "android";
                if (jsonDataa.ContainsKey("adCode"))
                {
                    var adCode = jsonDataa["adCode"].ToString();
                    if (adCode != null && adCode != "")
                    {
                        paramsdata.adCode = adCode;
                    }
                }

                if (jsonDataa.ContainsKey("adSource"))
                {
                    paramsdata.adSource = jsonDataa["adSource"].ToString();
                }

                if (jsonDataa.ContainsKey("adType"))
                {
                    // adType and adStatus are parsed from their text, so they may be numbers or
                    // numeric strings. adType alone decides the routing in OnAdStatusResult.
                    paramsdata.adType = int.Parse(jsonDataa["adType"].ToString());
                }

                if (jsonDataa.ContainsKey("adStatus"))
                {
                    paramsdata.adStatus = int.Parse(jsonDataa["adStatus"].ToString());
                }

                if (jsonDataa.ContainsKey("error"))
                {
                    var error = jsonDataa["error"].ToString();
                    if (error != null && error != "")
                    {
                        paramsdata.error = error;
                    }
                }

                OnAdStatusResult(paramsdata);

                break;
        }
    }


    /// <summary>
    /// Routes by adType to one delegate per ad kind. An adType that matches none of the seven
    /// AdParams constants is dropped without notice.
    /// </summary>
    public void OnAdStatusResult([NotNull] AdParams adParams)
    {
        if (adParams.adType == AdParams.AD_TYPE_SPLASH)
        {
            GarlaDexManager._garlaDexInterface?.OnSplashResult?.Invoke(adParams);
        }
        else if (adParams.adType == AdParams.AD_TYPE_BANNER)
        {
            GarlaDexManager._garlaDexInterface?.OnBannerResult?.Invoke(adParams);
        }
        else if (adParams.adType == AdParams.AD_TYPE_INTERSTITIAL)
        {
            GarlaDexManager._garlaDexInterface?.OnIntersResult?.Invoke(adParams);
        }
        else if (adParams.adType == AdParams.AD_TYPE_VIDEO)
        {
            GarlaDexManager._garlaDexInterface?.OnVideoResult?.Invoke(adParams);
        }
        else if (adParams.adType == AdParams.AD_TYPE_NATIVEBIG)
        {
            GarlaDexManager._garlaDexInterface?.OnNativeResult?.Invoke(adParams);
        }
        else if (adParams.adType == AdParams.AD_TYPE_FLOAT_ICON)
        {
            GarlaDexManager._garlaDexInterface?.OnFloatIconResult?.Invoke(adParams);
        }
        else if (adParams.adType == AdParams.AD_TYPE_NATIVE_LUCENCY)
        {
            GarlaDexManager._garlaDexInterface?.OnNativeLucencyResult?.Invoke(adParams);
        }
    }


    /// <summary>
    /// These forwarders check the delegate but dereference GarlaDexManager._garlaDexInterface
    /// directly, so the interface must be assigned before any callback arrives or a
    /// NullReferenceException is thrown.
    /// </summary>
    public void OnBlockedWordsResult(bool reqSuccess, bool isContain)
    {
        if (GarlaDexManager._garlaDexInterface.OnBlockedWordsResult != null)
        {
            GarlaDexManager._garlaDexInterface.OnBlockedWordsResult(reqSuccess, isContain);
        }
    }

    public void OnGetGameArchiveSuccessful(string msg)
    {
        if (GarlaDexManager._garlaDexInterface.OnGameArchiveResult != null)
        {
            GarlaDexManager._garlaDexInterface.OnGameArchiveResult(msg);
        }
    }

    public void OnInitSDKSuccessful()
    {
        if (GarlaDexManager._garlaDexInterface.OnInitSDKSuccessful != null)
        {
            GarlaDexManager._garlaDexInterface.OnInitSDKSuccessful();
        }
    }

    public void OnInitSDKFail()
    {
        if (GarlaDexManager._garlaDexInterface.OnInitSDKFail != null)
        {
            GarlaDexManager._garlaDexInterface.OnInitSDKFail();
        }
    }

    public void OnRewardVideo(string code)
    {
        if (GarlaDexManager._garlaDexInterface.OnRewardVideo != null)
        {
            GarlaDexManager._garlaDexInterface.OnRewardVideo(code);
        }
    }

    public void OnRedeemResult(int propNumber, string propType, string msg)
    {
        if (GarlaDexManager._garlaDexInterface.OnRedeemResult != null)
        {
            GarlaDexManager._garlaDexInterface.OnRedeemResult(propNumber, propType, msg);
        }
    }

    public void OnLoginSuccess(string msg)
    {
        if (GarlaDexManager._garlaDexInterface.OnLoginSuccess != null)
        {
            GarlaDexManager._garlaDexInterface.OnLoginSuccess(msg);
        }
    }


    public void OnLoginFail()
    {
        if (GarlaDexManager._garlaDexInterface.OnLoginFail != null)
        {
            GarlaDexManager._garlaDexInterface.OnLoginFail();
        }
    }

    public void OnLoginOut()
    {
        if (GarlaDexManager._garlaDexInterface.OnLoginOut != null)
        {
            GarlaDexManager._garlaDexInterface.OnLoginOut();
        }
    }

    public void OnResourceResult(string msg)
    {
        if (GarlaDexManager._garlaDexInterface.OnResourceResult != null)
        {
            GarlaDexManager._garlaDexInterface.OnResourceResult(msg);
        }
    }

    public void OnSwitchAccount()
    {
        if (GarlaDexManager._garlaDexInterface.OnSwitchAccount != null)
        {
            GarlaDexManager._garlaDexInterface.OnSwitchAccount();
        }
    }

    public void OnPayResult(int code, string productId, string orderId)
    {
        if (GarlaDexManager._garlaDexInterface.OnPayResult != null)
        {
            GarlaDexManager._garlaDexInterface.OnPayResult(code, productId, orderId);
        }
    }
}
