// Stand-in for the 4399 operate SDK's Unity plugin (namespace cn.m4399.operate: OperateCenter, OperateConfig,
// User, OpeResultListener, CloudArchive, Archive, ExclusiveAgent, OperateAction, UnityAndroid,
// FixBlackScreenHelper): not 4399's code, a plain stand-in written from the calls of the game's SDK demo scenes.
// Sign-in gives a local guest user; recharge always answers unpaid; the exclusive-agent activation check and
// activation/gift codes are never passed; the cloud archive keeps archives in memory per user. Listeners are
// called back on the next frame, as the SDK answers from its Java side. Host side: StandIn.HostOperate.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;

namespace cn.m4399.operate
{
    /// <summary>A signed-in 4399 account (here a local guest).</summary>
    public sealed class User
    {
        public string Uid { get; }
        public string Name { get; }
        public string Nick { get; }
        internal User(string uid, string name, string nick) { Uid = uid; Name = name; Nick = nick; }
        public override string ToString() => "User{uid=" + Uid + ", name=" + Name + ", nick=" + Nick + "}";
    }

    /// <summary>Result of an SDK operation (protocol dialog, activation/gift code, action support).</summary>
    public abstract class OpeResultListener
    {
        protected abstract void OnResult(int code, string msg);
        internal void Result(int code, string msg) => OnResult(code, msg);
    }

    public sealed class OperateConfig
    {
        public enum PopLogoStyle { POPLOGOSTYLE_ONE }
        public enum PopWinPosition { POS_TOP }

        internal string GameKey;
        internal bool DebugEnabled, CompatNotch;
        internal OperateCenter.ScreenOrientation Orientation;
        internal PopLogoStyle LogoStyle;
        internal PopWinPosition WinPosition;

        public sealed class Builder
        {
            readonly OperateConfig config = new OperateConfig();
            public Builder SetGameKey(string gameKey) { config.GameKey = gameKey; return this; }
            public Builder SetDebugEnabled(bool enabled) { config.DebugEnabled = enabled; return this; }
            public Builder SetOrientation(OperateCenter.ScreenOrientation orientation) { config.Orientation = orientation; return this; }
            public Builder SetPopLogoStyle(PopLogoStyle style) { config.LogoStyle = style; return this; }
            public Builder SetPopWinPosition(PopWinPosition position) { config.WinPosition = position; return this; }
            public Builder CompatNotch(bool compat) { config.CompatNotch = compat; return this; }
            public OperateConfig Build() => (OperateConfig)config.MemberwiseClone();
        }
    }

    public sealed class OperateCenter
    {
        // Android's ActivityInfo value for the orientation.
        public enum ScreenOrientation { ORIENTATION_SENSOR_LANDSCAPE = 6 }

        public abstract class OnInitGlobalListener
        {
            protected abstract void OnInitFinished(bool isLogin, User user);
            protected abstract void OnSwitchUserAccountFinished(bool fromUserCenter, User user);
            protected abstract void OnUserAccountLogout(bool fromUserCenter);
            internal void InitFinished(bool isLogin, User user) => OnInitFinished(isLogin, user);
            internal void SwitchFinished(bool fromUserCenter, User user) => OnSwitchUserAccountFinished(fromUserCenter, user);
            internal void Logout(bool fromUserCenter) => OnUserAccountLogout(fromUserCenter);
        }
        public abstract class OnLoginFinishedListener
        {
            protected abstract void OnLoginFinished(bool success, int resultCode, User user);
            internal void Finished(bool success, int resultCode, User user) => OnLoginFinished(success, resultCode, user);
        }
        public abstract class OnRechargeFinishedListener
        {
            protected abstract void OnRechargeFinished(bool success, int resultCode, string msg);
            internal void Finished(bool success, int resultCode, string msg) => OnRechargeFinished(success, resultCode, msg);
        }
        public abstract class OnQuitGameListener
        {
            protected abstract void OnQuitGame(bool shouldQuit);
            internal void Quit(bool shouldQuit) => OnQuitGame(shouldQuit);
        }

        // Result codes of this stand-in (the SDK's own numbering is not known from the game's calls).
        internal const int CodeSuccess = 0, CodeNotInited = 1, CodeUnpaid = 2;

        static OperateCenter instance;
        internal static OperateCenter Current => instance;

        OperateConfig config;
        OnInitGlobalListener globalListener;
        bool inited;
        internal User user;

        public static OperateCenter GetInstance() => instance ??= new OperateCenter();
        public static string GetVersion() => HostOperate.SdkVersion;

        public void SetConfig(OperateConfig config) => this.config = config;

        // Initialisation checks whether an account is still signed in (only one signed in earlier in this run).
        public void Init(OnInitGlobalListener listener)
        {
            if (config == null || string.IsNullOrEmpty(config.GameKey))
            {
                Debug.LogError("[4399 operate] Init without a config and game key (SetConfig first)");
                return;
            }
            globalListener = listener;
            inited = true;
            var u = user;
            PlatformLoop.NextFrame(() => listener?.InitFinished(u != null, u));
        }

        // A signed-in account is returned as it is; otherwise the user signs in as a new local guest.
        public void Login(OnLoginFinishedListener listener)
        {
            if (!inited) { PlatformLoop.NextFrame(() => listener?.Finished(false, CodeNotInited, null)); return; }
            var u = user ?? SignIn();
            PlatformLoop.NextFrame(() => listener?.Finished(true, CodeSuccess, u));
        }

        // Signs the current account out and shows the login again: a new guest.
        public void SwitchAccount(OnLoginFinishedListener listener)
        {
            if (!inited) { PlatformLoop.NextFrame(() => listener?.Finished(false, CodeNotInited, null)); return; }
            var u = SignIn();
            var global = globalListener;
            PlatformLoop.NextFrame(() =>
            {
                listener?.Finished(true, CodeSuccess, u);
                global?.SwitchFinished(false, u);
            });
        }

        public void SetServer(string serverId) { }

        // Signs out; the SDK reports it through the global listener given to Init.
        public void Logout()
        {
            if (user == null) return;
            SetUser(null);
            var global = globalListener;
            PlatformLoop.NextFrame(() => global?.Logout(false));
        }

        public User GetCurrentAccount() => user;
        public bool IsLogin() => user != null;

        // The recharge centre never takes a payment here: the order is recorded and answered unpaid.
        public void Recharge(int amount, string mark, string productName, OnRechargeFinishedListener listener)
        {
            HostOperate.Recharges.Add(new HostOperate.Order(amount, mark, productName, user?.Uid));
            PlatformLoop.NextFrame(() => listener?.Finished(false, CodeUnpaid,
                "充值未完成：4399 SDK 替身不收款 (stand-in: recharge is never paid)"));
        }

        // The SDK's quit dialog; the user's answer is HostOperate.ConfirmQuit.
        public void ShouldQuitGame(OnQuitGameListener listener)
        {
            bool answer = HostOperate.ConfirmQuit;
            PlatformLoop.NextFrame(() => listener?.Quit(answer));
        }

        // The user agreement / privacy dialog; the user's answer is HostOperate.AgreeProtocol.
        public void gameProtocol(OperateConfig config, OpeResultListener listener)
        {
            if (this.config == null) this.config = config;
            bool agreed = HostOperate.AgreeProtocol;
            PlatformLoop.NextFrame(() => listener?.Result(agreed ? CodeSuccess : 1, agreed ? "已同意用户协议" : "未同意用户协议"));
        }

        public void Share() => HostOperate.OpenPage("share");
        public void Comment() => HostOperate.OpenPage("comment");

        User SignIn()
        {
            int n = ++HostOperate.guests;
            var u = new User("guest-" + n, "guest", "guest" + n);
            SetUser(u);
            return u;
        }

        void SetUser(User u)
        {
            var previous = user;
            user = u;
            CloudArchive.UserChanged(previous, u);
        }

        internal static void Reset() => instance = null;
    }

    /// <summary>Exclusive-agent (独代) services: activation state, activation and gift codes.</summary>
    public static class ExclusiveAgent
    {
        public abstract class OnInitGlobalListener
        {
            protected abstract void OnActivationState(int code, string msg);
            protected abstract void OnInitFinished();
            internal void Activation(int code, string msg) => OnActivationState(code, msg);
            internal void Finished() => OnInitFinished();
        }

        internal const int CodeNotActivated = 1, CodeCodeRefused = 2;

        // The activation check is never passed by the stand-in.
        public static void Init(OperateConfig config, OnInitGlobalListener listener)
        {
            HostOperate.ExclusiveAgentInited = true;
            PlatformLoop.NextFrame(() =>
            {
                listener?.Activation(CodeNotActivated, "未激活：4399 SDK 替身不通过激活检查 (stand-in: not activated)");
                listener?.Finished();
            });
        }

        public static void UseActivityCode(string activityId, string code, OpeResultListener listener)
        {
            HostOperate.CodesTried.Add("activity:" + activityId + ":" + code);
            PlatformLoop.NextFrame(() => listener?.Result(CodeCodeRefused, "激活码无效 (stand-in: activation codes are refused)"));
        }

        public static void UseGiftCode(string packId, string code, OpeResultListener listener)
        {
            HostOperate.CodesTried.Add("gift:" + packId + ":" + code);
            PlatformLoop.NextFrame(() => listener?.Result(CodeCodeRefused, "礼包码无效 (stand-in: gift codes are refused)"));
        }
    }

    /// <summary>Actions opened in the 4399 game box (hub, game detail, activity and gift pages) by key.</summary>
    public static class OperateAction
    {
        internal const int CodeSupported = 0, CodeNoGameBox = 1, CodeEmptyKey = 2;

        static int Check(string key) => string.IsNullOrEmpty(key) ? CodeEmptyKey : HostOperate.GameBoxInstalled ? CodeSupported : CodeNoGameBox;

        public static void Support(string key, OpeResultListener listener)
        {
            int code = Check(key);
            string msg = code == CodeSupported ? "支持: " + key : code == CodeEmptyKey ? "key 为空" : "未安装4399游戏盒，不支持: " + key;
            PlatformLoop.NextFrame(() => listener?.Result(code, msg));
        }

        public static int Perform(string key)
        {
            int code = Check(key);
            if (code == CodeSupported) HostOperate.OpenedPages.Add("action:" + key);
            return code;
        }
    }

    /// <summary>One cloud save slot of a user.</summary>
    public sealed class Archive
    {
        public int Index { get; private set; }
        public string Title { get; private set; }
        public string Data { get; private set; }
        /// <summary>Unix time (ms) the archive was saved; 0 before.</summary>
        public long UpdateTime { get; private set; }

        public static Archive Create(int index, string title, string data) => new Archive { Index = index, Title = title, Data = data };
        internal Archive Copy(long updateTime) => new Archive { Index = Index, Title = Title, Data = Data, UpdateTime = updateTime };
    }

    /// <summary>The signed-in user's cloud archives, kept in memory per user.</summary>
    public sealed class CloudArchive
    {
        public abstract class InitListener
        {
            protected abstract void OnFailure(int code, string message);
            protected abstract void OnSuccess();
            protected abstract void OnUserChanged(CloudArchive previousUserCloudArchive, CloudArchive currentUserCloudArchive);
            internal void Failure(int code, string message) => OnFailure(code, message);
            internal void Success() => OnSuccess();
            internal void Changed(CloudArchive previous, CloudArchive current) => OnUserChanged(previous, current);
        }
        public abstract class ListListener
        {
            protected abstract void OnFailure(int code, string message);
            protected abstract void OnSuccess(List<Archive> archiveList);
            internal void Failure(int code, string message) => OnFailure(code, message);
            internal void Success(List<Archive> list) => OnSuccess(list);
        }
        public abstract class GetListener
        {
            protected abstract void OnFailure(int code, string message);
            protected abstract void OnSuccess(Archive archive);
            internal void Failure(int code, string message) => OnFailure(code, message);
            internal void Success(Archive archive) => OnSuccess(archive);
        }
        public abstract class SaveListener
        {
            protected abstract void OnFailure(int code, string message);
            protected abstract void OnSuccess();
            internal void Failure(int code, string message) => OnFailure(code, message);
            internal void Success() => OnSuccess();
        }

        internal const int CodeNoKey = 1, CodeUserChanged = 2, CodeNotFound = 3, CodeNullArchive = 4;

        static InitListener initListener;
        static bool inited;
        static readonly Dictionary<string, CloudArchive> byUser = new Dictionary<string, CloudArchive>();

        readonly string uid;
        readonly SortedDictionary<int, Archive> archives = new SortedDictionary<int, Archive>();
        CloudArchive(string uid) { this.uid = uid; }

        static CloudArchive For(User user)
        {
            if (user == null) return null;
            if (!byUser.TryGetValue(user.Uid, out var a)) byUser[user.Uid] = a = new CloudArchive(user.Uid);
            return a;
        }

        public static void Init(string publicKey, InitListener listener)
        {
            if (string.IsNullOrWhiteSpace(publicKey))
            {
                PlatformLoop.NextFrame(() => listener?.Failure(CodeNoKey, "公钥为空 (public key missing)"));
                return;
            }
            initListener = listener;
            inited = true;
            PlatformLoop.NextFrame(() => listener?.Success());
        }

        /// <summary>The signed-in user's archives; null before Init or while nobody is signed in.</summary>
        public static CloudArchive GetCloudArchive() => inited ? For(OperateCenter.Current?.user) : null;

        internal static void UserChanged(User previous, User current)
        {
            if (!inited || previous?.Uid == current?.Uid) return;
            var listener = initListener;
            CloudArchive p = For(previous), c = For(current);
            PlatformLoop.NextFrame(() => listener?.Changed(p, c));
        }

        // Operations answer for the user this object belongs to while that user is signed in.
        bool Stale => OperateCenter.Current?.user?.Uid != uid;

        public void List(ListListener listener)
        {
            bool stale = Stale;
            var list = archives.Values.Select(a => a.Copy(a.UpdateTime)).ToList();
            PlatformLoop.NextFrame(() =>
            {
                if (stale) listener?.Failure(CodeUserChanged, "登录用户已改变 (user changed)");
                else listener?.Success(list);
            });
        }

        public void Save(Archive archive, SaveListener listener)
        {
            int code = Stale ? CodeUserChanged : archive == null ? CodeNullArchive : 0;
            if (code == 0) archives[archive.Index] = archive.Copy(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            PlatformLoop.NextFrame(() =>
            {
                if (code == 0) listener?.Success();
                else listener?.Failure(code, code == CodeUserChanged ? "登录用户已改变 (user changed)" : "存档为空 (archive is null)");
            });
        }

        public void Get(int index, GetListener listener)
        {
            bool stale = Stale;
            var found = archives.TryGetValue(index, out var a) ? a.Copy(a.UpdateTime) : null;
            PlatformLoop.NextFrame(() =>
            {
                if (stale) listener?.Failure(CodeUserChanged, "登录用户已改变 (user changed)");
                else if (found == null) listener?.Failure(CodeNotFound, "存档不存在: " + index);
                else listener?.Success(found);
            });
        }

        internal static Dictionary<int, Archive> ArchivesOf(string uid) =>
            byUser.TryGetValue(uid ?? "", out var a) ? a.archives.ToDictionary(e => e.Key, e => e.Value.Copy(e.Value.UpdateTime)) : new Dictionary<int, Archive>();
        internal static void Reset() { initListener = null; inited = false; byUser.Clear(); }
    }

    /// <summary>The plugin's Android toast helper: the texts shown are kept in HostOperate.Toasts.</summary>
    public static class UnityAndroid
    {
        public static void Toast(string text) => HostOperate.Toasts.Add(text);
    }

    /// <summary>The plugin's fix for a black Unity view after an SDK page closes: nothing is drawn here, so it is counted.</summary>
    public static class FixBlackScreenHelper
    {
        public static void FixBlackScreen() => HostOperate.BlackScreenFixes++;
    }
}

namespace StandIn
{
    /// <summary>Host side of the 4399 operate stand-in (not SDK API): the user's answers and what the SDK was asked.</summary>
    public static class HostOperate
    {
        public sealed class Order
        {
            public readonly int Amount; public readonly string Mark, ProductName, Uid;
            public Order(int amount, string mark, string productName, string uid) { Amount = amount; Mark = mark; ProductName = productName; Uid = uid; }
        }

        /// <summary>What OperateCenter.GetVersion reports.</summary>
        public const string SdkVersion = "stand-in";
        /// <summary>The user's answer to the SDK's quit dialog (default true: "退出游戏").</summary>
        public static bool ConfirmQuit = true;
        /// <summary>The user's answer to the user-agreement dialog of gameProtocol (default true: agreed).</summary>
        public static bool AgreeProtocol = true;
        /// <summary>Whether the 4399 game box app is installed (default false): OperateAction, Share and Comment need it.</summary>
        public static bool GameBoxInstalled;

        /// <summary>Every recharge asked for (all answered unpaid).</summary>
        public static readonly List<Order> Recharges = new List<Order>();
        /// <summary>Toast texts shown through UnityAndroid.Toast or by the SDK.</summary>
        public static readonly List<string> Toasts = new List<string>();
        /// <summary>Game-box pages opened: "share", "comment", "action:KEY".</summary>
        public static readonly List<string> OpenedPages = new List<string>();
        /// <summary>Activation and gift codes tried ("activity:ID:CODE", "gift:ID:CODE"), all refused.</summary>
        public static readonly List<string> CodesTried = new List<string>();
        public static bool ExclusiveAgentInited;
        public static int BlackScreenFixes;

        /// <summary>The signed-in guest, or null.</summary>
        public static cn.m4399.operate.User CurrentUser => cn.m4399.operate.OperateCenter.Current?.user;
        /// <summary>Archives saved for a user id, by index (copies).</summary>
        public static IReadOnlyDictionary<int, cn.m4399.operate.Archive> ArchivesOf(string uid) => cn.m4399.operate.CloudArchive.ArchivesOf(uid);

        internal static int guests;

        internal static void OpenPage(string page)
        {
            if (GameBoxInstalled) OpenedPages.Add(page);
            else Toasts.Add("请先安装4399游戏盒 (game box not installed): " + page);
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.ResetHooks += () =>
        {
            ConfirmQuit = true; AgreeProtocol = true; GameBoxInstalled = false; ExclusiveAgentInited = false;
            Recharges.Clear(); Toasts.Clear(); OpenedPages.Clear(); CodesTried.Clear();
            BlackScreenFixes = 0; guests = 0;
            cn.m4399.operate.OperateCenter.Reset();
            cn.m4399.operate.CloudArchive.Reset();
        };
    }
}
