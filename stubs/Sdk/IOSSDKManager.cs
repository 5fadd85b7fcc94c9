// Stand-in for the GarlaDex (MarSDK) iOS native bridge IOSSDKManager, which forwards each call to the SDK's
// Objective-C side: not the SDK's code, a plain stand-in written from GarlaDexInterfaceIOS's calls. There is no
// iOS side: every call is recorded in StandIn.HostIOS.Calls; a value asked for comes from HostIOS.Responder
// (null: the default of its type, so ad flags answer "no fill" and no purchase is made). The iCloud key-value
// store is kept in memory (HostIOS.ICloud). No result is called back into the game.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

public class IOSSDKManager
{
    static IOSSDKManager instance;
    public static IOSSDKManager Instance => instance ??= new IOSSDKManager();
    internal static void Reset() => instance = null;

    static void Call(string method, params object[] args) => HostIOS.Answer<object>(method, args);

    // Mutual push, exit, login, pay
    public void GameCenterMutualPush() => Call(nameof(GameCenterMutualPush));
    public void GameOverMutualPush() => Call(nameof(GameOverMutualPush));
    public void HiddenMutualPush() => Call(nameof(HiddenMutualPush));
    public void CrossPushAction(int type) => Call(nameof(CrossPushAction), type);
    public void MarExitSDK() => Call(nameof(MarExitSDK));
    public void GarlaDexLogin() => Call(nameof(GarlaDexLogin));
    public void GarlaDexLogOut() => Call(nameof(GarlaDexLogOut));
    public void GarlaDexSwitchAccount() => Call(nameof(GarlaDexSwitchAccount));
    public void GarlaDexPay(string payJson) => Call(nameof(GarlaDexPay), payJson);
    public void MarSetPropDeliveredComplete(string orderId) => Call(nameof(MarSetPropDeliveredComplete), orderId);
    public void exchangeGiftbag(string code) => Call(nameof(exchangeGiftbag), code);
    public void submitExtraData(string userExtraDataJson) => Call(nameof(submitExtraData), userExtraDataJson);
    public void reportCustomEvents(string eventId, string eventData) => Call(nameof(reportCustomEvents), eventId, eventData);
    public void MarGetBlockedWords(string words) => Call(nameof(MarGetBlockedWords), words);
    public void getMarGameData(string version) => Call(nameof(getMarGameData), version);
    public void openforum() => Call(nameof(openforum));

    // Ads
    public void GarlaDexShowBanner() => Call(nameof(GarlaDexShowBanner));
    public void GarlaDexHiddenBanner() => Call(nameof(GarlaDexHiddenBanner));
    public void GarlaDexShowInters() => Call(nameof(GarlaDexShowInters));
    public void GarlaDexShowVideo() => Call(nameof(GarlaDexShowVideo));
    public void ShowBigNative() => Call(nameof(ShowBigNative));
    public void HiddenBigNative() => Call(nameof(HiddenBigNative));
    public void MarShowFloatIcon(float posx, float posy) => Call(nameof(MarShowFloatIcon), posx, posy);
    public void GarlaDexHideFloatIcon() => Call(nameof(GarlaDexHideFloatIcon));
    public void MarShowNativeLucency(float posx, float posy) => Call(nameof(MarShowNativeLucency), posx, posy);
    public void GarlaDexHideNativeLucency() => Call(nameof(GarlaDexHideNativeLucency));
    public void MarShowSplash() => Call(nameof(MarShowSplash));
    public bool GetIntersFlag() => HostIOS.Answer<bool>(nameof(GetIntersFlag));
    public bool GetRewradVideoFlag() => HostIOS.Answer<bool>(nameof(GetRewradVideoFlag));
    public bool GetNativeFlag() => HostIOS.Answer<bool>(nameof(GetNativeFlag));
    public bool GetCustomSwitch() => HostIOS.Answer<bool>(nameof(GetCustomSwitch));

    // Values of the device and the SDK
    public int MarRequestChannelValue() => HostIOS.Answer<int>(nameof(MarRequestChannelValue));
    public bool isSingleGame() => HostIOS.Answer<bool>(nameof(isSingleGame));
    public long getNewTime() => HostIOS.Answer<long>(nameof(getNewTime));

    // iCloud key-value store
    public void SetUpKeyValueICloudStoreWithKey(string key, string value)
    {
        Call(nameof(SetUpKeyValueICloudStoreWithKey), key, value);
        HostIOS.ICloud[key ?? ""] = value ?? "";
    }
    public string GetKeyValueICloudStoreWithKey(string key)
    {
        Call(nameof(GetKeyValueICloudStoreWithKey), key);
        return HostIOS.ICloud.TryGetValue(key ?? "", out var v) ? v : "";
    }

    // Game Center, rating
    public void ShowAchievementUI() => Call(nameof(ShowAchievementUI));
    public void HideAchievementUI() => Call(nameof(HideAchievementUI));
    public void SetAchievementProgress(string achievementId, float progress) => Call(nameof(SetAchievementProgress), achievementId, progress);
    public void ShowLeaderboards() => Call(nameof(ShowLeaderboards));
    public void HideLeaderboards() => Call(nameof(HideLeaderboards));
    public void SetLeaderboardsProgress(string leaderboardId, float progress) => Call(nameof(SetLeaderboardsProgress), leaderboardId, progress);
    public void ShowRating(string appId) => Call(nameof(ShowRating), appId);
    public void CopyCommentContent() => Call(nameof(CopyCommentContent));
    public void GameCenter() => Call(nameof(GameCenter));
}

namespace StandIn
{
    /// <summary>Host side of the iOS bridge stand-in (not SDK API): the native calls the game made, and what the device answers.</summary>
    public static class HostIOS
    {
        public sealed class Call
        {
            public readonly string Method;
            public readonly object[] Args;
            public Call(string method, object[] args) { Method = method; Args = args ?? new object[0]; }
            public override string ToString() => Method + "(" + string.Join(", ", Args.Select(a => a?.ToString() ?? "null")) + ")";
        }

        public static readonly List<Call> Calls = new List<Call>();
        /// <summary>Answers a call that returns a value (null: the default of its type).</summary>
        public static Func<Call, object> Responder;
        /// <summary>The iCloud key-value store.</summary>
        public static readonly Dictionary<string, string> ICloud = new Dictionary<string, string>();

        internal static T Answer<T>(string method, params object[] args)
        {
            var call = new Call(method, args);
            Calls.Add(call);
            var answer = Responder?.Invoke(call);
            if (answer is T t) return t;
            if (answer != null && typeof(T) != typeof(object)) return (T)Convert.ChangeType(answer, typeof(T));
            return default;
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.ResetHooks += () => { Calls.Clear(); Responder = null; ICloud.Clear(); IOSSDKManager.Reset(); };
    }
}
