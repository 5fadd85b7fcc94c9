/*
 * Publishes the last awakened instance through a static accessor. In Start it fetches the current
 * Android activity through the Unity player class for native calls. OnClick asks JoinQQGroup to
 * start the group-joining flow and logs a warning when it reports failure.
 */
using UnityEngine;

public class AddQQManager : MonoBehaviour
{
    AndroidJavaClass _jc;
    AndroidJavaObject _jo;


    private static AddQQManager _instance;

    public string AndroidKey = "YOUR_GROUP_KEY";
    public static AddQQManager instance()
    {
        return _instance; 
    }
    private void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        _jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        _jo = _jc.GetStatic<AndroidJavaObject>("currentActivity");


    }

    // Update is called once per frame
    void Update()
    {
         

    }

    public void OnClick()
    {
        if (!JoinQQGroup())
            Debug.LogWarning("未安装手Q或者版本不支持！");

    }

    /**
＊ 发起添加群流程
＊
＊ @return 返回true表示呼起手Q成功，返回false表示呼起失败
＊
**/
    bool JoinQQGroup()
    {
        return false;
    }


    ReturnType CallAndroidMethod<ReturnType>(string method, params object[] args)
    {
        return default(ReturnType);
    }
}
