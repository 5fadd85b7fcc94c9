namespace GarlaDex
{
    /// <summary>
    /// Unity 与 Android 之间消息的类型，以 int 传递：
    /// GarlaDexCallback.recieveMessageFromAndroid 收到 {"type":int,"msg":string}，
    /// GarlaDexInterfaceAndroid.SendMessageToAndroid 调用 ReciveMessageFromUnity(int, string)。
    /// 数值与 GarlaDexInterface.cs 中 FromAndroid / SendAndroid 的编号一致（两个方向各自编号）。
    /// </summary>
    public enum SDKCallbackType
    {
        // Android -> Unity 回调
        InitSuccess = 0,            //SDK初始化成功
        InitFail = 1,               //SDK初始化失败
        LoginSuccess = 2,           //登录成功
        LoginFail = 3,              //登录失败
        /// <summary>
        /// The numbers 4, 7 and 13 have no Android-to-Unity meaning, and Dowork ignores such types.
        /// </summary>
        PaySuccess = 5,             //支付结果 {"payResult","productId","orderId"}
        RedeemSuccess = 6,          //兑换结果 {"propNumber","propType","msg"}
        GetResourceZipSuccess = 8,  //OBB资源检查结果
        LoginOut = 9,               //注销
        LoginSwitch = 10,           //切换账户
        VideoSuccess = 11,          //激励视频结果 "1" 发奖励 / "0" 无奖励
        GameArchive = 12,           //获取存档
        HiddenVideo = 14,           //广告结果 {"adCode","adSource","adType","adStatus","error"}
        ThirdParty = 15,            //第三方功能返回统一接口
        BlockedWords = 16,          //敏感词结果 "请求是否成功_是否包含"

        // Unity -> Android 请求
        Login = 1,
        Pay = 2,
        showInster = 3,
        ShowBanner = 4,
        showRewardVideoAd = 5,
        gift = 6,
        CallReserveOrder = 7,       //道具已下发/补发订单
        Exit = 8,
        ShowSplash = 11,
        GetResourceZip = 12,
        openforum = 13,
        HideBanner = 14,
        hideBigNative = 16,
        openmoreGame = 18,
        showBigNative = 19,
        UmCustomEvent = 20,
        SwitchAccount = 22,
        LogOut = 23,
        UmRegisterEvent = 24,
        SetGameArchive = 25,
        KGetGameArchive = 26,
        SetVibrate = 28,
        GetBlockedWords = 30,
        ClearGameArchive = 31,
        ShowHiddenVideo = 32,
        showFloatIcon = 34,
        hideFloatIcon = 35,
        CentermutualPush = 37,
        setUserProperty = 38,
        SubmitExtraData = 39,
        protocol = 40,
        userAgreement = 41,
        ShowNativeLucency = 42,
        HideNativeLucency = 43,
        CrossPushAction = 44,
    }
}
