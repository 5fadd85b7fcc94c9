/*
 * Demo for the SDK's account and payment calls. Awake runs InitSDK first, which takes the
 * OperateCenter singleton, applies a config and starts Init with a global listener. That listener
 * reports init, account switches and logouts. The buttons and Update all use the stored Ope, so
 * InitSDK must run before them. Login, account switch and recharge report back through listener
 * objects, and every outcome ends in a tagged toast and log line.
 */
using cn.m4399.operate;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OperateUnityDemo : MonoBehaviour
{
    private const string TAG = "【OperateUnityDemo】";

    private const string GAME_KEY = "YOUR_GAME_KEY";

    /// <summary>
    /// Set in InitSDK during Awake; Update calls ShouldQuitGame on it, so it must be non-null
    /// before the first frame.
    /// </summary>
    private OperateCenter Ope;

    private void Awake()
    {
        InitSDK();
        GameObject.Find("BtnLogin").GetComponent<Button>().onClick.AddListener(DoLogin);
        GameObject.Find("BtnSwitchAccount").GetComponent<Button>().onClick.AddListener(DoSwitchAccount);
        GameObject.Find("BtnSetServer").GetComponent<Button>().onClick.AddListener(DoSetServer);
        GameObject.Find("BtnLogout").GetComponent<Button>().onClick.AddListener(DoLogout);
        GameObject.Find("BtnGetCurrentAccount").GetComponent<Button>().onClick.AddListener(DoGetCurrentAccount);
        GameObject.Find("BtnIsLogin").GetComponent<Button>().onClick.AddListener(DoIsLogin);
        GameObject.Find("BtnRecharge").GetComponent<Button>().onClick.AddListener(DoRecharge);
        GameObject.Find("BtnGetVersion").GetComponent<Button>().onClick.AddListener(DoGetVersion);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Ope.ShouldQuitGame(new DemoCommons.OnQuitGameListenerImpl());
        }
    }

    private void InitSDK()
    {
        Ope = OperateCenter.GetInstance();
        OperateConfig config = new OperateConfig.Builder()
                        .SetGameKey(GAME_KEY)
                        .SetDebugEnabled(false)
                        .SetOrientation(OperateCenter.ScreenOrientation.ORIENTATION_SENSOR_LANDSCAPE)
                        .SetPopLogoStyle(OperateConfig.PopLogoStyle.POPLOGOSTYLE_ONE)
                        .SetPopWinPosition(OperateConfig.PopWinPosition.POS_TOP)
                        .CompatNotch(true)
                        .Build();
        // The config is applied with SetConfig before Init, and unlike EaUnityDemo there is no
        // permission check or protocol step.
        Ope.SetConfig(config);
        Ope.Init(new OnInitGlobalListenerImpl());
        FixBlackScreenHelper.FixBlackScreen();
    }

    /** 登录 **/
    private void DoLogin()
    {
        Ope.Login(new OnLoginFinishedListenerImpl());
    }

    private void DoSwitchAccount()
    {
        // Reuses the login listener, so a switch reports through OnLoginFinished like a fresh
        // login.
        Ope.SwitchAccount(new OnLoginFinishedListenerImpl());
    }

    private void DoSetServer()
    {
        // Fixed server id "1"; the same text is used as the server name in DoRecharge.
        string serverId = "1";
        Ope.SetServer(serverId);
    }

    private void DoLogout()
    {
        Ope.Logout();
    }

    private void DoGetCurrentAccount()
    {
        // The user is formatted with string.Format, which prints a null argument as an empty
        // string.
        User user = Ope.GetCurrentAccount();
        ToastAndLog(string.Format("user:{0}", user));
    }

    private void DoIsLogin()
    {
        bool isLogin = Ope.IsLogin();
        ToastAndLog(string.Format("isLogin:{0}", isLogin));
    }

    /** 充值 **/
    private void DoRecharge()
    {
        int amount = 1;
        string serverName = "1";
        string roleId = "test";
        // Fixed demo values: amount 1, server name "1", role id "test".
        Ope.Recharge(amount, serverName, roleId, new OnRechargeFinishedListenerImpl());
    }

    /** 版本号 **/
    private void DoGetVersion()
    {
        string version = OperateCenter.GetVersion();
        ToastAndLog("version:" + version);
    }

    private static void ToastAndLog(string s)
    {
        DemoCommons.ToastAndLog(TAG, s);
    }

    /** 登录 **/
    private class OnInitGlobalListenerImpl : OperateCenter.OnInitGlobalListener
    {
        /// <summary>
        /// Reports the result of Init, including whether a user was already logged in.
        /// </summary>
        protected override void OnInitFinished(bool isLogin, User user)
        {
            ToastAndLog(string.Format("OnInitFinished isLogin:{0} user:{1}", isLogin, user));
        }

        protected override void OnSwitchUserAccountFinished(bool fromUserCenter, User user)
        {
            ToastAndLog(string.Format("OnSwitchUserAccountFinished fromUserCenter:{0} user:{1}", fromUserCenter, user));
        }

        protected override void OnUserAccountLogout(bool fromUserCenter)
        {
            ToastAndLog(string.Format("OnUserAccountLogout fromUserCenter:{0}", fromUserCenter));
        }
    }

    private class OnLoginFinishedListenerImpl : OperateCenter.OnLoginFinishedListener
    {
        protected override void OnLoginFinished(bool success, int resultCode, User user)
        {
            ToastAndLog(string.Format("OnLoginFinished success:{0} resultCode:{1} user:{2}", success, resultCode, user));
        }
    }

    private class OnRechargeFinishedListenerImpl : OperateCenter.OnRechargeFinishedListener
    {
        protected override void OnRechargeFinished(bool success, int resultCode, string msg)
        {
            ToastAndLog(string.Format("OnRechargeFinished success:{0} resultCode:{1} msg:{2}", success, resultCode, msg));
        }
    }
}
