/*
 * Single entry point the game uses for the platform SDK: login, payment, cloud saves, event
 * statistics, ads and other platform features. A persistent GameObject hosts the manager, and a
 * platform-specific GarlaDexInterface, chosen on first use, receives every call. Results come back
 * asynchronously through delegate slots on that interface, such as OnPayResult,
 * OnGameArchiveResult and OnVideoResult. Each public method writes its callbacks into a slot just
 * before issuing the request, so a later call of the same kind replaces the earlier callbacks. The
 * IsLogin flag gates login-related calls and payment.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace GarlaDex
{
    public class GarlaDexManager : MonoBehaviour
    {
        /// <summary>
        /// Holds the component built by Instance. Unity's overloaded null check treats a destroyed
        /// component as null, so the next access after destruction builds a new one.
        /// </summary>
        private static GarlaDexManager _instance;
        /// <summary>
        /// Static cache for the chosen platform interface. It is not tied to the GameObject, so it
        /// outlives scene loads and any recreated manager.
        /// </summary>
        private static GarlaDexInterface _interface;

        /// <summary>
        /// First access builds a GameObject named GarlaDexManager and attaches this component. It
        /// then runs GarlaDexCallback.InitCallback and marks the object to survive scene loads, so
        /// later calls reach the same component.
        /// </summary>
        public static GarlaDexManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var ev = new GameObject("GarlaDexManager");
                    ev.AddComponent(typeof(GarlaDexManager));
                    _instance = ev.GetComponent<GarlaDexManager>();
                    GarlaDexCallback.InitCallback();
                    DontDestroyOnLoad(ev);
                }

                return _instance;
            }
        }

        /// <summary>
        /// Picks the implementation once, by platform. Android with GameSetting reporting no ads
        /// gets the no-ad variant, and other Android builds get the Android one. iOS players get
        /// the iOS one, and every other platform, including the editor, gets the default one. The
        /// choice is cached, so a later change to the no-ad setting has no effect while the process
        /// runs. On Android the first access also needs the GameSetting singleton.
        /// </summary>
        public static GarlaDexInterface _garlaDexInterface
        {
            get
            {
                if (_interface == null)
                {
                    if (Application.platform == RuntimePlatform.Android && SingletonMonoBehaviour<GameSetting>.Instance.IsNoAd())
                    {
                        _interface = new GarlaDexInterfaceNoAd();
                    }
                    else if (Application.platform == RuntimePlatform.Android)
                    {
                        _interface = new GarlaDexInterfaceAndroid();
                    }
                    else if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        _interface = new GarlaDexInterfaceIOS();
                    }
                    else
                    {
                        _interface = new GarlaDexInterfaceDefault();
                    }
                }
                var ev = _interface;

                // Runs on every access of this property, so each forwarded call writes a log line.
                Debug.Log("GarlaDexInterface:" + _instance);
                return _interface;
            }
        }

        /// <summary>
        /// Read by Login, LogOut, SwitchAccount, Pay and PayCall, but this class never assigns it.
        /// Until other code sets it to true, Pay and PayCall only start a login, and SwitchAccount
        /// and LogOut do nothing.
        /// </summary>
        public bool IsLogin = false;

        /// <summary>
        /// On Android, the Back key (reported as Escape) and the Menu key both route to Exit, which
        /// leaves the actual handling to the platform interface.
        /// </summary>
        private void Update()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    Exit();
                }
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKeyDown(KeyCode.Menu))
                {
                    Exit();
                }
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Input.GetKeyDown(KeyCode.P))
                {
                }
            }
        }

        void Start()
        {
        }

        /// <summary>
        /// The manager survives scene loads, so it is normally destroyed only at shutdown or by an
        /// explicit Destroy; in the explicit case this quits the application.
        /// </summary>
        void OnDestroy()
        {
            Application.Quit();
        }

        void OnApplicationPause(bool focus)
        {
        }


        /// <summary>
        /// Current screen size in pixels, read directly from Unity's Screen class on each call.
        /// </summary>
        public int getWidth()
        {
            return Screen.width;
        }

        public int getHeight()
        {
            return Screen.height;
        }

        #region 登录/退出登录

        /**
     * 登录接口
     * 会弹出登录弹框
     * 有登录UI的sdk需调用地方法，如有特殊登录地UI的sdk，无视该方法
     */
        public void Login()
        {
            Debug.Log("Nova UnitySDK版本号：1.4.0");
            // Skips the interface call when already logged in, so repeated login requests do not
            // open a second login prompt.
            if (!IsLogin)
            {
                _garlaDexInterface.Login();
            }
            else
            {
                Debug.Log("玩家已经登录");
            }
        }


        /**
     * 退出登录
     */
        public void LogOut()
        {
            // Logging out while not logged in does nothing and logs nothing.
            if (IsLogin)
            {
                _garlaDexInterface.Logout();
            }
        }


        /**
     * 切换账号
     * sdk是否有切换账号
     * 取决于SDK是否支持切换账号
     */
        public void SwitchAccount()
        {
            if (IsLogin)
            {
                _garlaDexInterface.switchAccount();
            }
            else
            {
                Debug.Log("玩家未登录，请直接登录账号，无需切换账号");
            }
        }

        #endregion

        #region 登录时和SDK进行信息的传递，服务器需要数据

        /// <summary>
        /// Passed straight through with no login check, so the caller decides when the data is
        /// ready to send.
        /// </summary>
        public void submitExtraData(MARUserExtraData userExtraData)
        {
            _garlaDexInterface.submitExtraData(userExtraData);
        }

        #endregion

        #region 退出游戏

        /**
     * 退出游戏
     * sdk是否有提供退出游戏的接口
     * 如sdk有就会调用sdk的退出方法
     * 如sdk没有就会调用sdk的方法弹出退出框，有确认和取消
     * 点击了确认调用Application.Quit()退出游戏
     */
        public void Exit()
        {
            // Whether a confirmation appears depends on the interface implementation. The Android
            // key handling in Update also lands here.
            _garlaDexInterface.Exit();
        }

        #endregion

        #region Pay 支付

        /// <summary>
        /// When not logged in, this starts a login and drops the payment; the caller has to call
        /// Pay again once login has completed.
        /// </summary>
        public void Pay(MARPayParams payParams)
        {
            if (!IsLogin)
            {
                _garlaDexInterface.Login();
            }
            else
            {
                _garlaDexInterface.Pay(payParams);
            }
        }

        /// <summary>
        /// Like Pay, a call made while not logged in only starts a login and never invokes Sucess
        /// or Fail.
        /// </summary>
        public void PayCall(MARPayParams payParams, Action<MARPayParams> Sucess = null,
            Action<MARPayParams> Fail = null)
        {
            if (!IsLogin)
            {
                _garlaDexInterface.Login();
            }
            else
            {
                // Overwrites the single OnPayResult slot, so only the most recent PayCall receives
                // a result. The handler first copies productId and orderId into the caller's
                // payParams object. Code 0 then calls Sucess, code 1 calls Fail, and any other
                // code updates payParams but calls neither. Example: a result of (0, "gem_100",
                // "A1") sets those two fields and passes the same object to Sucess.
                _garlaDexInterface.OnPayResult = (code, productId, orderId) =>
                {
                    payParams.productId = productId;
                    payParams.orderId = orderId;
                    if (code == 0)
                    {
                        Debug.Log("支付成功");
                        Debug.Log("Payment successful");
                        Sucess?.Invoke(payParams);
                    }
                    else if (code == 1)
                    {
                        Debug.Log("支付失败");
                        Debug.Log("Payment failed");
                        Fail?.Invoke(payParams);
                    }
                };

                _garlaDexInterface.Pay(payParams);
            }
        }

        /// <summary>
        /// Forwarded unchanged with no login check; orderId identifies which order is marked
        /// complete.
        /// </summary>
        public void SetPropDeliveredComplete(string orderId)
        {
            _garlaDexInterface.SetPropDeliveredComplete(orderId);
        }

        #endregion

        /// <summary>
        /// The code is forwarded unchanged, with no login or empty-string check.
        /// </summary>
        public void GetGift(string code)
        {
            _garlaDexInterface.Gift(code);
        }

        #region 游戏存档

        public void SetGameArchive(string id, string data, Action<string> callback = null)
        {
            // All three archive methods share OnGameArchiveResult. If save, load and clear
            // requests overlap, every result goes to whichever callback was set last. The reply is
            // expected to be a JSON object whose gameArchive field is turned into the string the
            // callback receives.
            _garlaDexInterface.OnGameArchiveResult = (msg) =>
            {
                JsonData obj = JsonMapper.ToObject(new JsonReader(msg));
                string result = obj["gameArchive"].ToString();
                // The callback is optional here. GetGameArchive and ClearGameArchive invoke theirs
                // without a null check, so callers of those two must pass one.
                callback?.Invoke(result);
            };
            _garlaDexInterface.setGameArchive(id, data);
        }

        public void GetGameArchive(string id, Action<string> callback)
        {
            // Uses the same reply format as saving; the value of the gameArchive field is what the
            // callback gets.
            _garlaDexInterface.OnGameArchiveResult = (msg) =>
            {
                JsonData obj = JsonMapper.ToObject(new JsonReader(msg));
                string result = obj["gameArchive"].ToString();
                callback(result);
            };
            _garlaDexInterface.getGameArchive(id);
        }

        public void ClearGameArchive(string id, Action<String> callback)
        {
            // Same reply parsing as GetGameArchive, through the same shared result slot.
            _garlaDexInterface.OnGameArchiveResult = (msg) =>
            {
                JsonData obj = JsonMapper.ToObject(new JsonReader(msg));
                string result = obj["gameArchive"].ToString();
                callback(result);
            };
            _garlaDexInterface.ClearGameArchive(id);
        }

        #endregion

        #region 统计自定义Event

        public void UmCustomeEvent(string eventId)
        {
            // Sends the event with null data, for events that carry no extra values.
            _garlaDexInterface.UmCustomEvent(eventId, null);
        }

        public void UmCustomeEvents(string eventId, string label)
        {
            // Wraps the label in a one-entry JSON object keyed by the event id. For eventId
            // "level_end" and label "win", the data sent is {"level_end":"win"}.
            JsonData json = new JsonData();
            json[eventId] = label;
            string eventData = json.ToJson();
            _garlaDexInterface.UmCustomEvent(eventId, eventData);
        }

        public void UmCustomeEventDictionary(string eventId, Dictionary<string, string> eventData)
        {
            // Serializes the whole dictionary as one flat JSON object of string values. For
            // example, two entries give {"stage":"3","mode":"hard"}.
            var data = JsonMapper.ToJson(eventData);
            _garlaDexInterface.UmCustomEvent(eventId, data);
        }

        #endregion

        #region 广告系统

        #region 开屏广告

        /**
         * 显示开屏广告
         */
        public void ShowSplash(Action onAdShowSuccess = null, Action onAdShowFailed = null, Action onAdClicked = null,
            Action OnAdClosed = null)
        {
            // Acts only on reports whose type is the splash type. A load failure and a show
            // failure both end in onAdShowFailed, so that callback can fire for either stage. Each
            // status is tested separately, and each call replaces the previous splash callbacks.
            _garlaDexInterface.OnSplashResult = (adparams) =>
            {
                if (adparams.adType == AdParams.AD_TYPE_SPLASH)
                {
                    if (adparams.adStatus == AdParams.AD_LOAD_FAILED)
                    {
                        onAdShowFailed?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_SHOW_SUCCESS)
                    {
                        onAdShowSuccess?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_SHOW_FAILED)
                    {
                        onAdShowFailed?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLICK)
                    {
                        onAdClicked?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLOSE)
                    {
                        OnAdClosed?.Invoke();
                    }
                }
            };
            // The splash is requested without a readiness check, unlike interstitial, video and
            // native ads.
            _garlaDexInterface.ShowSplash();
        }

        #endregion

        #region 横幅广告

        public void ShowBanner(string msg = "0", Action onAdShowSuccess = null, Action onAdShowFailed = null,
            Action onAdClicked = null, Action OnAdClosed = null)
        {
            // Same status mapping as the splash handler, filtered on the banner type. msg defaults
            // to "0" and is passed to the interface unchanged.
            _garlaDexInterface.OnBannerResult = (adparams) =>
            {
                if (adparams.adType == AdParams.AD_TYPE_BANNER)
                {
                    if (adparams.adStatus == AdParams.AD_LOAD_FAILED)
                    {
                        onAdShowFailed?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_SHOW_SUCCESS)
                    {
                        onAdShowSuccess?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_SHOW_FAILED)
                    {
                        onAdShowFailed?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLICK)
                    {
                        onAdClicked?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLOSE)
                    {
                        OnAdClosed?.Invoke();
                    }
                }
            };
            _garlaDexInterface.ShowBanner(msg);
        }

        /**
         * 隐藏横幅广告
         */
        public void HidenBanner()
        {
            // Hiding leaves OnBannerResult untouched, so the last banner callbacks stay in place.
            _garlaDexInterface.HideBanner();
        }

        #endregion

        #region 插屏

        public bool IsInterFlag()
        {
            return _garlaDexInterface.getIntersFlag();
        }

        /**
         * 显示插屏广告
         */
        public void ShowInters(Action onAdShowSuccess = null, Action onAdShowFailed = null, Action onAdClicked = null,
            Action OnAdClosed = null)
        {
            // This handler has no load-failure branch. An interstitial that is not ready is
            // reported by the flag check below instead.
            _garlaDexInterface.OnIntersResult = (adparams) =>
            {
                if (adparams.adType == AdParams.AD_TYPE_INTERSTITIAL)
                {
                    if (adparams.adStatus == AdParams.AD_SHOW_SUCCESS)
                    {
                        onAdShowSuccess?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_SHOW_FAILED)
                    {
                        onAdShowFailed?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLICK)
                    {
                        onAdClicked?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLOSE)
                    {
                        OnAdClosed?.Invoke();
                    }
                }
            };
            // Readiness is checked after the handler is installed. When no interstitial is ready,
            // onAdShowFailed runs at once and nothing is requested from the interface.
            if (IsInterFlag())
            {
                _garlaDexInterface.ShowInters();
            }
            else
            {
                onAdShowFailed?.Invoke();
            }
        }

        #endregion

        #region 视频广告

        public bool IsVideoFlag()
        {
            return _garlaDexInterface.getVideoFlag();
        }

        /**
         * 显示视频
         */
        public void ShowReward(Action success, Action fail = null, Action onAdShowSuccess = null,
            Action onAdShowFailed = null, Action onAdClicked = null, Action OnAdClosed = null)
        {
            // Shares OnVideoResult and OnRewardVideo with ShowHidenVideo, so starting either one
            // replaces the other's callbacks.
            _garlaDexInterface.OnVideoResult = (adparams) =>
            {
                if (adparams.adType == AdParams.AD_TYPE_VIDEO)
                {
                    if (adparams.adStatus == AdParams.AD_SHOW_SUCCESS)
                    {
                        onAdShowSuccess?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_SHOW_FAILED)
                    {
                        onAdShowFailed?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLICK)
                    {
                        onAdClicked?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLOSE)
                    {
                        OnAdClosed?.Invoke();
                    }
                }
            };
            // The reward outcome arrives as a string. "1" grants the reward through success, "0"
            // reports fail, and any other value calls neither. Time.timeScale is restored to 1 in
            // every case, ending the pause set before the ad is shown.
            _garlaDexInterface.OnRewardVideo = (code) =>
            {
                if (code == "1")
                {
                    success?.Invoke();
                }
                else if (code == "0")
                {
                    fail?.Invoke();
                }

                Time.timeScale = 1;
            };

            if (IsVideoFlag())
            {
                // Pauses game time before the ad opens. Only the OnRewardVideo reply resets it, so
                // game time stays frozen until that reply arrives.
                Time.timeScale = 0;
                _garlaDexInterface.ShowReward();
            }
            else
            {
                // With no ad ready, the caller gets onAdShowFailed, then a toast, then fail, in
                // that order. Time scale is left unchanged.
                onAdShowFailed?.Invoke();
                SingletonMonoBehaviour<ToastMgr>.Instance.Show("暂时没有广告！", null);
                fail?.Invoke();
            }
        }

        #endregion

        #region ShowHidenVideo 隐藏视频广告

        public bool IsHiddenVideoFlag()
        {
            return _garlaDexInterface.getHiddenVideoFlag();
        }

        /*
         * 显示隐藏视频
         */
        public void ShowHidenVideo(Action success, Action fail = null, Action onAdShowSuccess = null,
            Action onAdShowFailed = null, Action onAdClicked = null, Action OnAdClosed = null)
        {
            // Unlike ShowReward, this path never pauses game time, and its reward reply does not
            // touch Time.timeScale.
            _garlaDexInterface.OnVideoResult = (adparams) =>
            {
                if (adparams.adType == AdParams.AD_TYPE_VIDEO)
                {
                    if (adparams.adStatus == AdParams.AD_SHOW_SUCCESS)
                    {
                        onAdShowSuccess?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_SHOW_FAILED)
                    {
                        onAdShowFailed?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLICK)
                    {
                        onAdClicked?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLOSE)
                    {
                        OnAdClosed?.Invoke();
                    }
                }
            };
            _garlaDexInterface.OnRewardVideo = (code) =>
            {
                if (code == "1")
                {
                    success?.Invoke();
                }
                else if (code == "0")
                {
                    fail?.Invoke();
                }
            };
            // When not ready, this takes the same failure path as ShowReward: onAdShowFailed, then
            // the toast, then fail.
            if (IsHiddenVideoFlag())
            {
                _garlaDexInterface.ShowHiddenVideo();
            }
            else
            {
                onAdShowFailed?.Invoke();
                SingletonMonoBehaviour<ToastMgr>.Instance.Show("暂时没有广告！", null);
                fail?.Invoke();
            }
        }

        #endregion

        #region 原生广告

        #region 大原生AD_BIG_NATIVE

        /**
         * 大原生AD_BIG_NATIVE
         */
        public bool IsBigNativeFlag()
        {
            return _garlaDexInterface.getBigNativeFlag();
        }

        /*
         * 展示大原生
         */
        public void ShowBigNative(Action onAdShowSuccess = null, Action onAdShowFailed = null, Action onAdClicked = null,
            Action OnAdClosed = null)
        {
            // Big native results come through OnNativeResult, filtered on the big native type. The
            // ad is shown only when getBigNativeFlag is true; otherwise onAdShowFailed runs
            // immediately.
            _garlaDexInterface.OnNativeResult = (adparams) =>
            {
                if (adparams.adType == AdParams.AD_TYPE_NATIVEBIG)
                {
                    if (adparams.adStatus == AdParams.AD_SHOW_SUCCESS)
                    {
                        onAdShowSuccess?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_SHOW_FAILED)
                    {
                        onAdShowFailed?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLICK)
                    {
                        onAdClicked?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLOSE)
                    {
                        OnAdClosed?.Invoke();
                    }
                }
            };
            if (IsBigNativeFlag())
            {
                _garlaDexInterface.showBigNative();
            }
            else
            {
                onAdShowFailed?.Invoke();
            }
        }

        /*
         * 隐藏大原生
         */
        public void HidenBigNative()
        {
            _garlaDexInterface.hideBigNative();
        }

        #endregion

        #region Icon原生AD_ICON_NATIVE

        public bool getFloatIconFlag()
        {
            return _garlaDexInterface.getFloatIconFlag();
        }

        /*
         * 展示Icon原生
         */
        public void ShowFloatIcon(float x, float y, Action onAdShowSuccess = null, Action onAdShowFailed = null,
            Action onAdClicked = null, Action OnAdClosed = null)
        {
            // The float icon handler is installed before the readiness check. x and y are passed
            // to the interface unchanged.
            _garlaDexInterface.OnFloatIconResult = (adparams) =>
            {
                if (adparams.adType == AdParams.AD_TYPE_FLOAT_ICON)
                {
                    if (adparams.adStatus == AdParams.AD_SHOW_SUCCESS)
                    {
                        onAdShowSuccess?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_SHOW_FAILED)
                    {
                        onAdShowFailed?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLICK)
                    {
                        onAdClicked?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLOSE)
                    {
                        OnAdClosed?.Invoke();
                    }
                }
            };
            // The check is written inverted compared with the other ad types, but the effect is
            // the same: no icon ready means onAdShowFailed and no show request.
            if (!getFloatIconFlag())
            {
                onAdShowFailed?.Invoke();
            }
            else
            {
                _garlaDexInterface.ShowFloatIcon(x, y);
            }
        }

        /*
         * 隐藏Icon 的原生
         */
        public void HidenFloatIcon()
        {
            _garlaDexInterface.HideFloatIcon();
        }

        #endregion

        #region 半透明原生view类型:AD_NATIVE_LUCENCY

        public bool getNativeLucencyFlag()
        {
            return _garlaDexInterface.getNativeLucencyFlag();
        }

        /*
         * 展示原生半透明
         * @param x
         * @param y
         */
        public void ShowNativeLucency(float x, float y, Action onAdShowSuccess = null, Action onAdShowFailed = null,
            Action onAdClicked = null, Action OnAdClosed = null)
        {
            // Same pattern for the translucent native ad: the handler goes into
            // OnNativeLucencyResult, readiness comes from getNativeLucencyFlag, and the
            // coordinates are forwarded as given.
            _garlaDexInterface.OnNativeLucencyResult = (adparams) =>
            {
                if (adparams.adType == AdParams.AD_TYPE_NATIVE_LUCENCY)
                {
                    if (adparams.adStatus == AdParams.AD_SHOW_SUCCESS)
                    {
                        onAdShowSuccess?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_SHOW_FAILED)
                    {
                        onAdShowFailed?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLICK)
                    {
                        onAdClicked?.Invoke();
                    }

                    if (adparams.adStatus == AdParams.AD_CLOSE)
                    {
                        OnAdClosed?.Invoke();
                    }
                }
            };
            if (getNativeLucencyFlag())
            {
                _garlaDexInterface.ShowNativeLucency(x, y);
            }
            else
            {
                onAdShowFailed?.Invoke();
            }
        }

        /*
         * 隐藏原生半透明
         */
        public void HideNativeLucency()
        {
            _garlaDexInterface.HideNativeLucency();
        }

        #endregion

        #endregion

        #region 推出（插屏）广告

        /*
         * 显示互推
         */
        public void SelectmutualPush()
        {
            // The three cross-promotion methods differ only in the integer sent to
            // CentermutualPush: 2 here, 1 in CentermutualPush and 3 in HiddenMutualPush.
            _garlaDexInterface.CentermutualPush(2);
        }

        /**
         * 显示互推
         */
        public void CentermutualPush()
        {
            _garlaDexInterface.CentermutualPush(1);
        }

        /*
         * 隐藏/退出这个界面
         */
        public void HiddenMutualPush()
        {
            _garlaDexInterface.CentermutualPush(3);
        }

        /*
         * 横屏游戏展示互推广告
         */
        public void CrossPushAction(int type)
        {
            // type is forwarded without any range check.
            _garlaDexInterface.CrossPushAction(type);
        }

        #endregion

        public void showProtocol()
        {
            _garlaDexInterface.showProtocol();
        }

        /**
         * 显示用户协议
         */
        public void showUserAgreement()
        {
            _garlaDexInterface.showUserAgreement();
        }

        #endregion

        #region 补充接口

        public void getGameObbRes(string version, Action<string> callback)
        {
            _garlaDexInterface.OnResourceResult = (msg) => { callback.Invoke(msg); };
            // Only one resource request can be pending, because a second call replaces
            // OnResourceResult. callback is invoked without a null check, so it must be supplied.
            _garlaDexInterface.getGameObbRes(version);
        }

        /**
         * 获取敏感词
         * @param str 敏感词请求参数
         * @param callback 返回是否请求成功，是否包含敏感词
         */
        public void GetBlockedWords(string str, Action<bool, bool> callback)
        {
            // A second call before the reply replaces this callback, so only the latest caller
            // hears back.
            _garlaDexInterface.OnBlockedWordsResult = (reqSuccess, isContain) => { callback.Invoke(reqSuccess, isContain); };

            // Null or empty input is replaced by the literal "default", so the interface never
            // receives an empty request string.
            if (!string.IsNullOrEmpty(str))
                _garlaDexInterface.getBlockedWords(str);
            else
                _garlaDexInterface.getBlockedWords("default");
        }

        /*
         * 获取客服返回渠道所有请求状态
         * @return int：
         * 1 IP地域_电信(或联通)(AWS-USA)
         * 2 IP地域_电信(或联通)(Aliyun-Hk)
         * 3 IP地域_移动中国
         * 4 IP地域_移动非中国
         * 5 手机语言_中文
         * 6 手机语言_非中文
         * 7 从没有联网
         * 0 连接过,但不知道是哪种情况
         * 
         * */
        public int RequestChannelValue()
        {
            return _garlaDexInterface.requestChannelValue();
        }

        public void setOpenforum()
        {
            _garlaDexInterface.Openforum();
        }

        public bool isSingleGame()
        {
            return _garlaDexInterface.isSingleGame();
        }

        public bool getCustomSwitch()
        {
            return _garlaDexInterface.getCustomSwitch();
        }

        public long getNewTime()
        {
            return _garlaDexInterface.getNewTime();
        }

        public void OpenMoreGame()
        {
            _garlaDexInterface?.OpenMoreGame();
        }

        public bool isSupportExit()
        {
            return _garlaDexInterface.isSupportExit();
        }

        public void setVibrator(long milliseconds)
        {
            // The duration is forwarded unchanged as a long, with no range check.
            _garlaDexInterface?.setVibrator(milliseconds);
        }

        #endregion

        #region SDK3.0,3.2补充的接口

        /*
     * 检查游戏是否存在软件破解的情况
     */
        public void checkDRM()
        {
            // Returns nothing to the caller; any outcome is handled inside the interface.
            _garlaDexInterface?.checkDRM();
        }

        #region GooglePlay成就的接口

        /**
         * 展示GooglePlay成就
         */
        public void ShowAchievementUI()
        {
            _garlaDexInterface?.ShowAchievementUI();
        }

        /**
         *
         *  设置成就进度
         * @param achievementId 成就ID
         * @param progress 进度
         */
        public void SetAchievementProgress(string achievementId, float progress)
        {
            // progress is forwarded as a float with no range check.
            _garlaDexInterface?.SetAchievementProgress(achievementId, progress);
        }

        /*GooglePlay成就没有隐藏的方法*/
        public void HideAchievementUI()
        {
            _garlaDexInterface?.HideAchievementUI();
        }

        #endregion

        #region GooglePlay排行榜

        /**
         * 展示GooglePlay排行榜
         */
        public void ShowLeaderboards()
        {
            _garlaDexInterface?.ShowLeaderboards();
        }

        /**
         * 设置排行榜分数
         * @param rankingId 排行榜ID
         * @param progress  排行榜成绩
         */
        public void SetLeaderboardsProgress(string rankingId, float progress)
        {
            // The score is forwarded as a float with no range check.
            _garlaDexInterface?.SetLeaderboardsProgress(rankingId, progress);
        }

        /*GooglePlay排行榜没有隐藏的方法*/
        public void HideLeaderboards()
        {
            _garlaDexInterface?.HideLeaderboards();
        }

        #endregion

        #region IOS评分，评论，游戏中心

        /**
         * IOS评分
         * @param appId IOS 游戏ID
         */
        public void Rate(string appId)
        {
            _garlaDexInterface?.Rate(appId);
        }

        /**
         * IOS复制评论内容
         */
        public void CopyCommentContent()
        {
            _garlaDexInterface?.CopyCommentContent();
        }

        /**
         * IOS打开游戏中心
         */
        public void GameCenter()
        {
            _garlaDexInterface?.GameCenter();
        }

        #endregion

        #region 抖音创建快捷方式，抖音，头条导流活动

        /**
         * 抖音创建快捷方式
         */
        public void CreateShortcut(System.Action<bool> csCallback)
        {
            // csCallback is handed to the interface, which decides when it is called and with
            // which boolean.
            _garlaDexInterface.CreateShortcut(csCallback);
        }

        /**
         * 抖音，头条导流活动
         */
        public void FollowUserProfile(System.Action<bool> csCallback)
        {
            _garlaDexInterface.FollowUserProfile(csCallback);
        }

        #endregion

        #region 游戏宫格，类型：主页（0）和动态生成（1），可生成小于16个。大小：大（0） 中（1）小（2）

        /**
         * 游戏宫格，类型：主页（0）和动态生成（1），可生成小于16个。大小：大（0） 中（1）小（2）
         */
        public void showGridGame(int type, int sizeType, int top, int left, System.Action Show = null,
            System.Action Close = null, System.Action<string> Error = null, System.Action Click = null)
        {
            // All four callbacks go straight to the interface rather than through a shared result
            // slot as the ad methods do. type, sizeType, top and left are forwarded unchecked.
            _garlaDexInterface.showGridGame(type, sizeType, top, left, Show, Close, Error, Click);
        }

        /*
         * 隐藏宫格游戏 传入控件类型
         */
        public void hideGridGame(int type)
        {
            // type selects which grid to hide, using the same type values as showGridGame.
            _garlaDexInterface.hideGridGame(type);
        }

        #endregion

        #endregion
    }
}
