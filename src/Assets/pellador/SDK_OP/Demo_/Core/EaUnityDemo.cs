/*
 * Demo for the SDK's exclusive-agent features. Awake binds the buttons, then calls InitSDK. If
 * storage permission is granted, or was already requested once, InitSDK builds the config, stores
 * it in a static field and shows the game protocol. The protocol's result listener then
 * initialises ExclusiveAgent with that config and marks the SDK as initialised. Otherwise InitSDK
 * asks for the permission, and OnApplicationFocus retries when the app regains focus. Most buttons
 * pass a key to Action, which checks it with OperateAction.Support and performs it in the
 * callback.
 */
using System;
using cn.m4399.operate;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EaUnityDemo : MonoBehaviour {
    private const string TAG = "【EaUnityDemo】";

    private const string GAME_KEY = "YOUR_GAME_KEY";

    private OperateCenter Ope;

    /// <summary>
    /// Static so the nested listener classes, which hold no reference to this component, can pass
    /// it to ExclusiveAgent.Init.
    /// </summary>
    private static OperateConfig OpeConfig;

    /// <summary>
    /// Static, set only in GameProtocolResultListener.OnResult; until then every focus gain calls
    /// InitSDK again.
    /// </summary>
    private static bool InitedSDK = false;

    /// <summary>
    /// Once set, the next InitSDK call proceeds even if the permission was denied. Trace: the first
    /// call requests the permission, focus returns, and the second call builds the config.
    /// </summary>
    private bool RequestedPermission;

    private void Awake()
    {
        GameObject.Find("BtnOpenActivityDetail").GetComponent<Button>().onClick.AddListener(DoOpenActivityDetail);
        GameObject.Find("BtnUseActivityCode").GetComponent<Button>().onClick.AddListener(DoUseActivityCode);
        GameObject.Find("BtnOpenGiftDetail").GetComponent<Button>().onClick.AddListener(DoOpenGiftDetail);
        GameObject.Find("BtnUseGiftCode").GetComponent<Button>().onClick.AddListener(DoUseGiftCode);

        GameObject.Find("BtnGameHub").GetComponent<Button>().onClick.AddListener(DoOpenGameHub);
        GameObject.Find("BtnGameDetail").GetComponent<Button>().onClick.AddListener(DoOpenGameDetail);
        GameObject.Find("BtnOperateAction").GetComponent<Button>().onClick.AddListener(DoOperateAction);
        GameObject.Find("BtnShare").GetComponent<Button>().onClick.AddListener(DoShare);
        GameObject.Find("BtnComment").GetComponent<Button>().onClick.AddListener(DoComment);
        GameObject.Find("BtnCloudArchive").GetComponent<Button>().onClick.AddListener(DoCloudArchive);

        InitSDK();
        FixBlackScreenHelper.FixBlackScreen();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // In Unity the Android back button arrives as Escape; the SDK decides whether to quit,
            // and the shared listener quits only on true.
            OperateCenter.GetInstance().ShouldQuitGame(new DemoCommons.OnQuitGameListenerImpl());
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        // Focus returning after the permission dialog is the point where the deferred
        // initialisation is retried.
        if (focus && !InitedSDK)
        {
            InitSDK();
        }
    }

    private void InitSDK()
    {
        if (RequestedPermission
            || Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite))
        {
            OpeConfig = new OperateConfig.Builder()
                            .SetGameKey(GAME_KEY)
                            .SetDebugEnabled(false)
                            .SetOrientation(OperateCenter.ScreenOrientation.ORIENTATION_SENSOR_LANDSCAPE)
                            .SetPopLogoStyle(OperateConfig.PopLogoStyle.POPLOGOSTYLE_ONE)
                            .SetPopWinPosition(OperateConfig.PopWinPosition.POS_TOP)
                            .CompatNotch(true)
                            .Build();
            Ope = OperateCenter.GetInstance();
            Ope.gameProtocol(OpeConfig, new GameProtocolResultListener());
        }
        else
        {
            RequestedPermission = true;
            ToastAndLog("请授予储存权限!");
            Permission.RequestUserPermission(Permission.ExternalStorageWrite);
        }
    }

    /** 资讯 **/
    public void DoOpenActivityDetail()
    {
        // The key is taken as typed; an empty field is passed on unchanged.
        String key = GameObject.Find("IpfActivityDetailKey").GetComponent<InputField>().text;
        Action(key);
    }

    public void DoOpenGiftDetail()
    {
        String key = GameObject.Find("IpfGiftDetailKey").GetComponent<InputField>().text;
        Action(key);
    }
    /** 资讯 **/

    public void DoOpenGameHub()
    {
        // Fixed action keys, unlike the other Action callers, which read theirs from input fields.
        String key = "51nfesTWNwVSYhXfxd1";
        Action(key);
    }

    public void DoOpenGameDetail()
    {
        String key = "51nnEXdiUzpcsmbdgH2";
        Action(key);
    }

    public void DoUseActivityCode()
    {
        String activityId = GameObject.Find("IpfUseActivityId").GetComponent<InputField>().text;
        String code = GameObject.Find("IpfUseActivityCode").GetComponent<InputField>().text;
        ExclusiveAgent.UseActivityCode(activityId, code, new UseActivityCodeListener());
    }

    public void DoUseGiftCode()
    {
        String packId = GameObject.Find("IpfUseGiftId").GetComponent<InputField>().text;
        String code = GameObject.Find("IpfUseGiftCode").GetComponent<InputField>().text;
        ExclusiveAgent.UseGiftCode(packId, code, new UseGiftCodeListener());
    }

    public void DoOperateAction()
    {
        String key = GameObject.Find("IpfOperateActionKey").GetComponent<InputField>().text;
        Action(key);
    }

    /** 枢纽与社区 **/
    public void Action(String key)
    {
        // Support reports asynchronously; the listener keeps the key so it can perform the action
        // in its callback.
        OperateAction.Support(key, new OperateActionListener(key));
    }

    /** 枢纽与社区 **/
    /**
     * 分享
     */
    public void DoShare()
    {
        OperateCenter.GetInstance().Share();
    }

    /**
     * 评论
     */
    public void DoComment()
    {
        OperateCenter.GetInstance().Comment();
    }

    /** 云存档 **/
    public void DoCloudArchive()
    {
        // Loads the cloud archive demo scene by name, which must be in the build settings.
        SceneManager.LoadScene("CloudArchiveUnityDemoScene");
    }

    /** 云存档 **/
    private static void ToastAndLog(string s)
    {
        DemoCommons.ToastAndLog (TAG, s);
    }

    private class GameProtocolResultListener : OpeResultListener
    {
        protected override void OnResult(int code, string msg)
        {
            ToastAndLog (string.Format ("{0} : {1}", code, msg));
            // The SDK's ExclusiveAgent.Init starts only after the protocol result arrives,
            // whatever the code, and InitedSDK is set at the same time to stop further focus
            // retries.
            ExclusiveAgent.Init(OpeConfig, new InitListener());
            InitedSDK = true;
        }
    }

    private class InitListener : ExclusiveAgent.OnInitGlobalListener
    {
        protected override void OnActivationState(int code, string msg)
        {
            ToastAndLog (string.Format ("{0} : {1}", code, msg));
        }

        protected override void OnInitFinished()
        {
            ToastAndLog ("初始化完成");
        }
    }

    private class UseActivityCodeListener : OpeResultListener
    {
        protected override void OnResult(int code, string message)
        {
            ToastAndLog (string.Format ("{0} : {1}", code, message));
        }
    }

    private class UseGiftCodeListener : OpeResultListener
    {
        protected override void OnResult(int code, string message)
        {
            ToastAndLog (string.Format ("{0} : {1}", code, message));
        }
    }

    private class OperateActionListener : OpeResultListener
    {

        /// <summary>
        /// Captured at construction, because OnResult receives no key.
        /// </summary>
        private readonly String Key;

        public OperateActionListener(String key)
        {
            this.Key = key;
        }

        protected override void OnResult(int code, string message)
        {
            // Perform runs whatever code Support returned. The toast pairs Perform's return value
            // with Support's message.
            int result = OperateAction.Perform(Key);
            ToastAndLog(string.Format("{0} : {1}", result, message));
        }
    }
}
