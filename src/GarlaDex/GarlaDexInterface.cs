/*
 * Defines the contract for an SDK bridge covering login, payment, ads, game archives, analytics
 * and achievements, plus a default implementation that needs no SDK. Game code calls methods on a
 * GarlaDexInterface instance, and results come back through the public delegate fields, which
 * callers must set beforehand. Because these are plain fields rather than events, assigning one
 * with = replaces any earlier handler. AdParams carries an ad type code and an event code to the
 * ad delegates, and FromAndroid and SendAndroid hold fixed integer message codes named for the
 * Android side. GarlaDexInterfaceDefault logs calls, returns constant flags and turns ad show and
 * hide requests into EventManager client events.
 */
using LitJson;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GarlaDex
{
    /// <summary>
    /// Payload passed to SplashResult, BannerResult and the other ad delegates. adType holds an
    /// AD_TYPE_ value and adStatus an AD_ event code, so a handler checks both to tell which ad did
    /// what.
    /// </summary>
    public class AdParams
    {
        //广告类型
        public const int AD_TYPE_UNKNOW = 0;		  //未知
        public const int AD_TYPE_SPLASH = 1;          //开屏 SPLASH
        public const int AD_TYPE_BANNER = 2;          //横幅广告 BANNER
        public const int AD_TYPE_INTERSTITIAL = 3;    //插屏 INTERSTITIAL
        public const int AD_TYPE_VIDEO = 4;           //视频广告 VIDEO
        public const int AD_TYPE_NATIVEBIG = 5;       // NATIVE_BIG
        public const int AD_TYPE_FLOAT_ICON = 6;      //悬浮图标FLOAT_ICON
        public const int AD_TYPE_NATIVE_LUCENCY = 7;  //透明广告NATIVE_Lucency
        //广告事件
        public const int AD_LOAD_SUCCESS = 501;       //请求广告内容成功 LoadSucceed
        public const int AD_LOAD_FAILED = 502;        //请求广告内容失败 LoadFailed
        public const int AD_SHOW_SUCCESS = 504;       //展示广告成功 OnShow
        public const int AD_SHOW_FAILED = 505;        //展示广告失败 NoShow
        public const int AD_CLICK = 506;              //广告点击 OnClick
        public const int AD_CLOSE = 507;              //插屏类广告关闭 OnClose

        public string platform;    //广告联盟平台
        public string adCode;      //广告位id
        public string adSource;    //广告平台来源
        public int adType;         //广告类型
        public int adStatus;       //广告广告事件
        public string error;       //错误信息，请求失败，展示失败返回此参数
    }

    /// <summary>
    /// Abstract members must be supplied by each platform. Virtual ones do nothing or return false
    /// or 0 by default, so a platform only overrides the features it supports.
    /// </summary>
    public abstract class GarlaDexInterface
    {
        public delegate void InitSDKSuccessful();
        public delegate void InitSDKFail();
        /// <summary>
        /// The default implementation invokes this with no argument, so msg arrives as null there.
        /// </summary>
        public delegate void LoginSuccess(string msg = null);
        public delegate void LoginFail();
        public delegate void SwitchAccount();
        public delegate void LoginOut();
        /// <summary>
        /// checkPayParams reports failures with code 1 and passes the extension value in the
        /// orderId slot; PayPanel treats 0 as success and 1 as failure.
        /// </summary>
        public delegate void PayResult(int code, string productId, string orderId);
        public delegate void RedeemResult(int propNumber, string propType, string msg);
        public delegate void ResourceResult(string msg);
        public delegate void GameArchiveResult(string msg);
        public delegate void BlockedWordsResult(bool reqSuccess, bool isContain);
        public delegate void ThirdPartyResult(string msg);
        public delegate void SplashResult(AdParams adParams);
        public delegate void BannerResult(AdParams adParams);
        public delegate void IntersResult(AdParams adParams);
        public delegate void RewardVideo(string code);
        public delegate void VideoResult(AdParams adParams);
        public delegate void NativeResult(AdParams adParams);
        public delegate void FloatIconResult(AdParams adParams);
        public delegate void NativeLucencyResult(AdParams adParams);

        /// <summary>
        /// Each handler starts null until a caller assigns it; += combines handlers and = replaces
        /// them.
        /// </summary>
        public InitSDKSuccessful OnInitSDKSuccessful;
        public InitSDKFail OnInitSDKFail;
        public LoginSuccess OnLoginSuccess;
        public LoginFail OnLoginFail;
        public LoginOut OnLoginOut;
        public SwitchAccount OnSwitchAccount;
        public PayResult OnPayResult;//支付回调接口,如果不为空会回调,在Unity层处理成功回调逻辑
        public RedeemResult OnRedeemResult;
        public ResourceResult OnResourceResult;
        public GameArchiveResult OnGameArchiveResult;
        public BlockedWordsResult OnBlockedWordsResult;
        public ThirdPartyResult OnThirdPartyResult;
        public SplashResult OnSplashResult;
        public BannerResult OnBannerResult;
        public IntersResult OnIntersResult;
        public RewardVideo OnRewardVideo;
        public VideoResult OnVideoResult;
        public NativeResult OnNativeResult;
        public FloatIconResult OnFloatIconResult;
        public NativeLucencyResult OnNativeLucencyResult;

        /// <summary>
        /// 登录
        /// </summary>
        public abstract void Login();

        /// <summary>
        /// 注销
        /// </summary>
        public abstract void Logout();

        /// <summary>
        /// 切换账号
        /// </summary>
        public abstract void switchAccount();

        /// <summary>
        /// 提交角色数据
        /// </summary>
        public abstract void submitExtraData(MARUserExtraData userExtraData);

        /// <summary>
        /// 退出
        /// </summary>
        public abstract void Exit();

        /// <summary>
        /// 打开更多游戏
        /// </summary>
        public virtual void OpenMoreGame() 
        { 
        }

        /// <summary>
        /// Returns false unless overridden; the default and iOS implementations both return true.
        /// </summary>
        public virtual bool isSupportExit()
        {
            return false;
        }

        /// <summary>
        /// 支付
        /// </summary>
        public abstract void Pay(MARPayParams payParams);

        /// <summary>
        /// Takes the orderId received in PayResult, once the game has granted the item for that
        /// order.
        /// </summary>
        public abstract void SetPropDeliveredComplete(string orderId);

        /// <summary>
        /// 兑换码
        /// </summary>
        public abstract void Gift(string msg);

        /// <summary>
        /// 震动
        /// </summary>
        public virtual void setVibrator(long vibratorTime)
        {
 
        }

        #region 广告接口

        /// <summary>
        /// 闪屏广告、开屏广告
        /// </summary>
        public abstract void ShowSplash();

        /// <summary>
        /// 显示Banner
        /// </summary>
        public abstract void ShowBanner(string msg);

        /// <summary>
        /// 隐藏Banner
        /// </summary>
        public abstract void HideBanner();

        /// <summary>
        /// 获取插屏广告的状态
        /// </summary>
        public abstract bool getIntersFlag();

        /// <summary>
        /// 打开插屏广告
        /// </summary>
        public abstract void ShowInters();

        /// <summary>
        /// 获取激励视频的状态
        /// </summary>
        public abstract bool getVideoFlag();

        /// <summary>
        /// 显示激励视频 
        /// </summary>
        public abstract void ShowReward();

        /// <summary>
        /// 隐藏激励视频的状态
        /// </summary>
        public abstract bool getHiddenVideoFlag();

        /// <summary>
        /// 打开隐藏激励视频 
        /// </summary>
        public abstract void ShowHiddenVideo();

        /// <summary>
        /// 判断是否可以显示大图原生
        /// </summary>
        public abstract bool getBigNativeFlag();

        /// <summary>
        /// 显示大图原生广告
        /// </summary>
        public abstract void showBigNative();

        /// <summary>
        /// 隐藏大图原生广告
        /// </summary>
        public abstract void hideBigNative();

        /// <summary>
        /// 判断是否可以显示悬浮窗原生广告
        /// </summary>
        public abstract bool getFloatIconFlag();

        /// <summary>
        /// 显示悬浮窗原生广告
        /// </summary>
        public abstract void ShowFloatIcon(float posx,float posy);

        /// <summary>
        /// 隐藏悬浮窗原生广告
        /// </summary>
        public abstract void HideFloatIcon();

        /// <summary>
        /// 判断是否可以显示透明广告
        /// </summary>
        public abstract bool getNativeLucencyFlag();

        /// <summary>
        /// 显示透明广告
        /// </summary>
        public abstract void ShowNativeLucency(float posx, float posy);

        /// <summary>
        /// 隐藏透明广告
        /// </summary>
        public abstract void HideNativeLucency();

        /// <summary>
        /// 显示个内推，客态、主态、隐藏
        /// </summary>
        public abstract void CentermutualPush(int valueType);

        /// <summary>
        /// 显示交叉推广
        /// </summary>
        /// <param name="type">=1在先 2小游戏 3控件 4pad控件</param>
        public abstract void CrossPushAction(int type);

        /// <summary>
        ///  显示宫格导量广告
        /// </summary>
        /// <param name="type">game = 1 ,res = 2代表礼包，res3 代表激活，custom4 代表自定义</param>
        /// <param name="sizeType">大小,0=自动,1=全屏,2=大图,3=方形,4=大型banner图,5=banner,6=小条Banner</param>
        /// <param name="top">设置距离顶部位置(不设置则居中显示在屏幕中央)</param>
        /// <param name="left">设置距离左边位置(不设置则居中显示在屏幕中央)</param>
        public virtual void showGridGame(int type, int sizeType, int top, int left, Action Show = null, Action Close = null, Action<string> Error = null, Action Click = null)
        {

        }

        /// <summary>
        ///  隐藏宫格导量广告
        /// </summary>
        public virtual void hideGridGame(int type)
        {

        }

        /// <summary>
        /// 参考版本存档
        /// </summary>
        public abstract void setGameArchive(string GameArchiveVersion, string data);

        /// <summary>
        /// The archive is not returned; it is delivered through OnGameArchiveResult, and the iOS
        /// version does this before returning.
        /// </summary>
        public abstract void getGameArchive(string GameArchiveVersion);

        public abstract void ClearGameArchive(string gameArchiveVersion);

        public abstract void UmCustomEvent(string eventId, string eventData);

        public abstract void UmRegisterEvent(string eventdata);

        public abstract void setUserProperty(string param);

        public abstract void showProtocol();

        public abstract void showUserAgreement();

        public abstract void getGameObbRes(string version);

        public abstract void getBlockedWords(string words);

        public abstract int requestChannelValue();
        #endregion
        public virtual void ShowAchievementUI()
        {

        }
        public virtual void SetAchievementProgress(string achievementId, float progress)
        {

        }
        public virtual void HideAchievementUI()
        {

        }
        public virtual void ShowLeaderboards()
        {

        }
        public virtual void SetLeaderboardsProgress(string rankingId, float progress)
        {

        }
        public virtual void HideLeaderboards()
        {

        }
        /// <summary>
        /// 是否是单机游戏
        /// </summary>
        public abstract bool isSingleGame();

        /// <summary>
        /// 获取自定义开关
        /// </summary>
        public abstract bool getCustomSwitch();

        public abstract void Openforum();//打开论坛

        public abstract long getNewTime();//获取当前时间戳
        public virtual void Rate(string appId)
        {

        }
        public virtual void CopyCommentContent()
        {

        }
        public virtual void GameCenter()
        {

        }
        /// <summary>
        /// The base version never invokes csCallback, so a caller waiting on it gets no answer
        /// unless a platform overrides this.
        /// </summary>
        public virtual void CreateShortcut(Action<bool> csCallback)
        {

        }
        public virtual void FollowUserProfile(Action<bool> csCallback)
        {

        }
        public virtual int checkDRM()
        {
            return 0;
        }
        /// <summary>
        /// Checks productId, then productName, then productDesc, and stops at the first one that is
        /// null or empty. Before returning false it logs and invokes OnPayResult with code 1, so
        /// the failure has already been reported when the caller sees false. Price is not checked
        /// here. payParams must be non-null, and OnPayResult must be assigned because it is invoked
        /// without a null check.
        /// </summary>
        protected bool checkPayParams(MARPayParams payParams)
        {
            if (string.IsNullOrEmpty(payParams.productId))
            {
                Debug.Log("支付失败，产品id为空");
                // extension fills the orderId argument, so a handler receives the caller's
                // extension value as the order id.
                OnPayResult.Invoke(1,payParams.productId,payParams.extension);
                return false;
            }
            if (string.IsNullOrEmpty(payParams.productName))
            {
                Debug.Log("支付失败，产品名称为空");
                OnPayResult.Invoke(1, payParams.productId, payParams.extension);
                return false;
            }
            if (string.IsNullOrEmpty(payParams.productDesc))
            {
                Debug.Log("支付失败，产品描述为空");
                OnPayResult.Invoke(1, payParams.productId, payParams.extension);
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Fixed integer codes named for callbacks from the Android side; no two share a value, so each
    /// code maps to one name.
    /// </summary>
    public class FromAndroid
    {
        public const int InitSDKSuccessful = 0;  //SDK初始化成功通知
        public const int InitSDKFail = 1;        //SDK失败通知
        public const int LoginSuccess = 2;       //登录成功回调
        public const int LoginFail = 3;          //登录失败回调
        public const int Exit = 4;               //退出游戏通知
        public const int PayResult = 5;          //支付返回回调
        public const int onRedeemResult = 6;     //兑换返回回调
        public const int onResult = 7;           //第三方渠道集成对应方法返回回调
        public const int onResourceResult = 8;   //OBB资源监查返回回调
        public const int LogOut = 9;             //注销回调
        public const int onSwitchAccount = 10;   //切换账户
        public const int getGameArchive = 12;    //获取存档
        public const int OnSelectResult = 13;    //为你推荐更多游戏
        public const int onAdResult = 14;        //广告结果返回
        public const int ThirdResult = 15;       //第三方功能返回统一接口
    }

    /// <summary>
    /// Fixed integer codes named for requests to the Android side; every value is distinct.
    /// </summary>
    public class SendAndroid
    {
        public const int Login = 1;
        public const int Pay = 2;
        public const int ShowInterVideo = 3;
        public const int BannerAD = 4;
        public const int ShowRewardedVideo = 5;
        public const int Gift = 6;
        public const int payOK = 7;
        public const int Exit = 8;
        public const int ShowSplash = 11;
        public const int getGameObbRes = 12;
        public const int OpenMoment = 13;
        public const int HideBanner = 14;
        public const int getBigNativeFlag = 15;
        public const int hideBigNative = 16;
        public const int checkBigNative = 17;
        public const int OpenMoreGame = 18;
        public const int showBigNative = 19;
        public const int UmCustomEvent = 20;
        public const int switchAccount = 22;
        public const int onLogout = 23;
        public const int UmRegisterEvent = 24;
        public const int setGameArchive = 25;
        public const int getGameArchive = 26;
        public const int showNativeInters = 27;
        public const int setVibrator = 28;
        public const int getBlockedWords = 30;
        public const int ClearGameArchive = 31;
        public const int showHiddenVideo = 32;
        public const int ShowFloatIcon = 34;
        public const int HideFloatIcon = 35;
        public const int SelectmutualPush = 37;
        public const int setUserProperty = 38;
        public const int submitExtraData = 39;
        public const int showProtocol = 40;
        public const int showUserAgreement = 41;
        public const int ShowNativeLucency = 42;
        public const int HideNativeLucency = 43;
        public const int SelectCrossPush = 44;
    }

    /// <summary>
    /// Works without any SDK. Calls are logged, and ad show and hide requests become EventManager
    /// client events that in-game listeners can react to. Availability checks return true for
    /// interstitial, video, hidden video and big native, and false for float icon and lucency.
    /// </summary>
    public class GarlaDexInterfaceDefault : GarlaDexInterface
    {
        public override void CentermutualPush(int valueType)
        {
            Debug.Log("CentermutualPush");
        }

        public override void ClearGameArchive(string gameArchiveVersion)
        {
            Debug.Log("ClearGameArchive");
        }

        public override void Exit()
        {
            Debug.Log("退出");
        }

        public override bool getBigNativeFlag()
        {
            return true;
        }

        public override void getBlockedWords(string words)
        {
            Debug.Log("getBlockedWords:" + words);
        }

        public override void getGameArchive(string GameArchiveVersion)
        {
            Debug.Log("获取游戏存档：" + GameArchiveVersion);
        }

        public override bool getHiddenVideoFlag()
        {
            return true;
        }

        public override bool getIntersFlag()
        {
            return true;
        }

        public override bool getVideoFlag()
        {
            return true;
        }

        public override void Gift(string msg)
        {
            Debug.Log("兑换礼品：" + msg);
        }

        public override void HideBanner()
        {
            Debug.Log("隐藏 HideBanner");
            // Raises a client event so any EventManager listener can hide its own banner view;
            // OnBannerResult and the other ad delegates are not invoked here.
            GlobalObject<EventManager>.Instance.DispatchClientEvent(ClientEventType.HiddenBanner);
        }

        public override void hideBigNative()
        {
            Debug.Log("关闭原生大图");
            GlobalObject<EventManager>.Instance.DispatchClientEvent(ClientEventType.HidenBigNative);
        }

        public override void HideFloatIcon()
        {
            GlobalObject<EventManager>.Instance.DispatchClientEvent(ClientEventType.HiddenIcon);
            Debug.Log("隐藏悬浮窗");
        }

        public override void HideNativeLucency()
        {
            GlobalObject<EventManager>.Instance.DispatchClientEvent(ClientEventType.HideNativeLucency);
            Debug.Log("隐藏透明广告");
        }

        public override bool isSupportExit()
        {
            return true;
        }

        /// <summary>
        /// Sets IsLogin before invoking OnLoginSuccess, so the handler already sees the logged-in
        /// state. The null-conditional call skips an unassigned handler.
        /// </summary>
        public override void Login()
        {
            Debug.Log("登录");
            GarlaDexManager.Instance.IsLogin = true;
            OnLoginSuccess?.Invoke();
        }

        /// <summary>
        /// IsLogin is cleared first. OnLoginOut is then invoked directly, so it must be assigned
        /// before Logout is called.
        /// </summary>
        public override void Logout()
        {
            Debug.Log("登出");
            GarlaDexManager.Instance.IsLogin = false;
            OnLoginOut.Invoke();
        }

        public override void Openforum()
        {
            Debug.Log("打开论坛");
        }

        public override void OpenMoreGame()
        {
            Debug.Log("打开更多游戏");
        }

        /// <summary>
        /// Only logs. When a required string is empty or the price is below 1, it logs an extra
        /// warning, then logs the order details in every case. OnPayResult is not invoked here, so
        /// no payment handler runs. Example: a price of 1 with all strings set passes with no
        /// warning.
        /// </summary>
        public override void Pay(MARPayParams payParams)
        {
            if (string.IsNullOrEmpty(payParams.productId)||string.IsNullOrEmpty(payParams.productName)||string.IsNullOrEmpty(payParams.productDesc)||payParams.price<1)
            {
                Debug.Log("支付失败，必传参数出现错误，请检查支付订单的参数");
            }
            Debug.Log("支付/Pay==价格/Price:" + payParams.price + "  产品Id/ProductId:" + payParams.productId + "  产品名称/ProductName:" + payParams.productName + "  产品描述/ProductDesc：" + payParams.productDesc + "  订单号/Extension:" + payParams.extension);
        }

        public override void getGameObbRes(string version)
        {
            Debug.Log("查询游戏数据：" + version);
        }

        public override int requestChannelValue()
        {
            return 0;
        }

        public override void setGameArchive(string GameArchiveVersion, string data)
        {
            Debug.Log("设置游戏数据：" + GameArchiveVersion+"  "+data);
        }

        public override void SetPropDeliveredComplete(string orderId)
        {
            Debug.Log("分发道具完成：" + orderId);
        }

        public override void setVibrator(long vibratorTime)
        {
            Debug.Log("震动：" + vibratorTime);
        }

        /// <summary>
        /// msg is only logged; the OpenBanner event carries no arguments.
        /// </summary>
        public override void ShowBanner(string msg)
        {
            Debug.Log("显示Banner:" + msg);
            GlobalObject<EventManager>.Instance.DispatchClientEvent(ClientEventType.OpenBanner);
        }

        public override void showBigNative()
        {
            Debug.Log("显示原生大图 showBigNative");
            GlobalObject<EventManager>.Instance.DispatchClientEvent(ClientEventType.OpenBigNative);
        }

        public override void ShowFloatIcon(float posx, float posy)
        {
            Debug.Log("显示悬浮窗");
            // posx and posy travel with the event so the listener can position the icon.
            GlobalObject<EventManager>.Instance.DispatchClientEvent(ClientEventType.OpenIcon, posx, posy);
        }

        public override bool getNativeLucencyFlag()
        {
            return false;
        }

        public override void ShowNativeLucency(float posx, float posy)
        {
            Debug.Log("显示透明原生广告");
            GlobalObject<EventManager>.Instance.DispatchClientEvent(ClientEventType.ShowNativeLucency, posx, posy);
        }

        /// <summary>
        /// Raises the same OpenRewardVideo event as ShowReward, so listeners cannot tell the two
        /// requests apart.
        /// </summary>
        public override void ShowHiddenVideo()
        {
            Debug.Log("显示隐藏激励视频");
            GlobalObject<EventManager>.Instance.DispatchClientEvent(ClientEventType.OpenRewardVideo);
        }

        public override void ShowInters()
        {
            Debug.Log("显示插屏视频");
            GlobalObject<EventManager>.Instance.DispatchClientEvent(ClientEventType.OpenInters);
        }

        public override void ShowReward()
        {
            Debug.Log("显示激励视频");
            GlobalObject<EventManager>.Instance.DispatchClientEvent(ClientEventType.OpenRewardVideo);
        }

        /// <summary>
        /// Calls Login, so here showing the splash also sets IsLogin and fires OnLoginSuccess.
        /// </summary>
        public override void ShowSplash()
        {
            Debug.Log("显示闪屏");
            Login();
        }

        public override void switchAccount()
        {
            Debug.Log("切换账号");
        }

        public override void UmCustomEvent(string eventId, string eventData)
        {
            Debug.Log("打点事件："+eventId+" "+ eventData);
        }

        public override void setUserProperty(string param)
        {
            Debug.Log("设置第三方统计用户属性" + param);
        }

        public override void UmRegisterEvent(string eventName)
        {
            Debug.Log("注册事件：" + eventName);
        }

        public override bool isSingleGame()
        {
            return true;
        }

        public override void submitExtraData(MARUserExtraData userExtraData)
        {
            // The data is serialized with LitJson only so it can be logged.
            string str = JsonMapper.ToJson(userExtraData);
            Debug.Log("提交游戏中角色数据：" + str);
        }

        public override bool getCustomSwitch()
        {
            return false;
        }

        public override int checkDRM()
        {
            return 0;
        }

        public override void ShowAchievementUI() { }
        public override void SetAchievementProgress(string achievementId, float progress) { }
        public override void HideAchievementUI() { }
        public override void ShowLeaderboards() { }
        public override void HideLeaderboards() { }
        public override void SetLeaderboardsProgress(string achievementId, float progress) { }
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
            Debug.Log("CrossPushAction:" + type);
        }
    }
}
