/*
 * Starts the game on launch. Start downloads a JSON whitelist config and fills whiteList if the
 * request succeeds, then initializes game data. On Android and iOS it then shows the mobile flash
 * screen, and on Windows and macOS it starts the game directly. firstInit, InitSdk and tureInitSdk
 * form the later start chain: on Android InitSdk goes through the permission manager first, and on
 * other platforms it calls tureInitSdk at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SDKManager : MonoBehaviour
{
    # region 实例化

    private static SDKManager _instance;

    public static SDKManager instance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
        // Keeps the game running while the window is out of focus.
        Application.runInBackground = true;
    }

    #endregion

    [HideInInspector]
    public string userID;

    List<string> whiteList;
    bool RequestedPermission = false;

    [HideInInspector]
    public bool InitedSDK = false;

    string clientID = "";
    string clientToken = "";

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(downLoadConfigText());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator downLoadConfigText()
    {
        string url = "https://config.example/Config/WhiteListConfig.json";
        WWW www = new WWW(url);
        yield return www;
        // A failed download only logs, so whiteList stays null and startup continues.
        if (www.error == null)
        {
            byte[] bts = www.bytes;
            JSONObject jSONObject = new JSONObject(new System.Text.UTF8Encoding().GetString(bts));
            whiteList = new List<string>();
            foreach(JSONObject o in jSONObject.GetArray("whiteList"))
            {
                whiteList.Add(o.GetString());
            }
        }
        else
        {
            Debug.LogError("下载配置文件失败，请检查服务器");
        }


        // Runs whether or not the download succeeded.
        Game.Util.Singleton<DataManager>.Instance.InitGameData();
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Canvas_Main.instance().mobileFlashScreenPanle.gameObject.SetActive(true);
        }
        else if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            if (SteamManager.Initialized)
            {
                // The persona name is only logged.
                string name = Steamworks.SteamFriends.GetPersonaName();
                Debug.Log(name);
            }
            //直接开始游戏

            Canvas_Main.instance().MainStart();
        }
    }

    public void InitSdk()
    {
        //先申请权限
        if(Application.platform == RuntimePlatform.Android)
        {
            AndroidPermissionMgr.instance().Init(true);
        }
        else
        {
            tureInitSdk();
        }
    }

    public void tureInitSdk()
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            TalkingDataSDK.BackgroundSessionEnabled();
            TalkingDataSDK.Init("YOUR_TALKINGDATA_APP_ID", "iOS", "");
        }

        // iOS gets no StartGame call here; Android passes false and every other platform passes
        // true.
        if (Application.platform == RuntimePlatform.Android)
        {
            Canvas_Main.instance().StartGame(false);
        }
        else if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Canvas_Main.instance().StartGame(true);
        }
    }

    public async void OneKeyLoginAsync()
    {
 
    }

    public void firstInit()
    {
        // Goes through instance() rather than this, so it acts on whichever object woke last.
        instance().InitedSDK = true;
        instance().InitSdk();
    }

    public void exitGame()
    {
        TapTap.AntiAddiction.AntiAddictionUIKit.LeaveGame();
    }
}
