/*
 * Credits idle gold to NetherWorldManager and advances ShopingManager's stage using a clock read
 * from a web response's Date header, or the local clock if the request fails. On start, the gap
 * since the OffTimePoint saved in PlayerPrefs is paid out as whole YieldTime periods. While
 * running, one YieldGold is added every YieldTime seconds, and the stage is rechecked at start and
 * every FlushTime seconds. Pause callbacks and GameEnd rewrite the saved point that the next start
 * measures from.
 */
using Game.Util;
using Spine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class TimeManager : MonoBehaviour
{
    bool isFocus; //是否拥有焦点
    private float focusTime; //焦点时间
    public long FocusTime; //停留时间

    public long OffTime;

    public float FlushTime=20;
    float OnTime;
    public string OffTimePointText; //离线时间点
    public string OnTimePointText; //上线时间点

    DateTime OffTimePoint;
    /// <summary>
    /// Start time of each stage, parsed with DateTime.Parse; entry i is checked only while Stage is
    /// i or lower.
    /// </summary>
    public List<string> StageTimes;

    private static TimeManager _instance;
    public static TimeManager instance()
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
        // If no point is saved or its text fails to parse, OffTimePoint stays DateTime.MinValue,
        // which GetWebTime treats as a first run.
        DateTime.TryParse(PlayerPrefs.GetString("OffTimePoint"), out OffTimePoint);
        StartCoroutine(GetWebTime());
        // Calls the parameterless YieldManager after YieldTime seconds and again each YieldTime
        // seconds after that.
        InvokeRepeating("YieldManager", NetherWorldManager.instance().YieldTime, NetherWorldManager.instance().YieldTime);
        StartCoroutine(FlushStage());
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void FixedUpdate()
    {
        // Resetting to zero drops any overshoot, so checks fall slightly later than FlushTime.
        OnTime += Time.deltaTime;
        if (OnTime >= FlushTime)
        {
          
            StartCoroutine(FlushStage());
            OnTime = 0;
        }
        
    }
    private void OnApplicationPause(Boolean _focus)
    {
        // A payout happens only when a call with false follows a call with true and more than 30
        // real seconds passed between them; 45.7 seconds pays YieldManager(45).
        if(!_focus)//当从游戏中退出的时候执行下面的代码
        {
            if(isFocus)
            {
                if (Time.realtimeSinceStartup - focusTime > 30)//如果从游戏退出，时间超过30s
                {
                    FocusTime = (long)(Time.realtimeSinceStartup - focusTime);//游戏暂停运行时间
                    YieldManager(FocusTime);
                }
            }
        }
        // Each call saves the local time as the offline point and records the time and flag that
        // the next call compares against.
        PlayerPrefs.SetString("OffTimePoint", DateTime.Now.ToString());
        PlayerPrefs.Save();
        focusTime = Time.realtimeSinceStartup;//回到游戏
        isFocus = _focus;//判断游戏是否在后台
    }

    IEnumerator GetWebTime()
    {
        //先随意去找一个网站，最好可以访问，我这里请求百度
        string url = "https://www.baidu.com";
        Debug.Log("开始获取服务器时间... 获取地址是: " + url);
        System.DateTime _webNowTime = System.DateTime.Now;
        UnityWebRequest WebRequest = new UnityWebRequest(url);
        yield return WebRequest.SendWebRequest();
        if (WebRequest.isDone && (string.IsNullOrEmpty(WebRequest.error)))
        {
            Dictionary<string, string> httpResponseHeaders = WebRequest.GetResponseHeaders();
            string targetKey = "DATE";
            string mDate = null;
            if ((httpResponseHeaders != null) && httpResponseHeaders.ContainsKey(targetKey))
            {
                httpResponseHeaders.TryGetValue(targetKey, out mDate);
            }
            // With no Date header the coroutine ends here, so nothing is credited and the saved
            // point is left unchanged.
            if (mDate == null)
            {
                Debug.LogError("没有获取到key为DATE对应的Value值...");
                yield break;
            }
            _webNowTime = FormattingGMT(mDate);

            Debug.Log(mDate + " ，转换后的网络时间：" + _webNowTime.ToString());
        }

        // On a first run the offline point becomes now, so OffTime is 0 and no back pay is given.
        if (OffTimePoint == DateTime.MinValue)
        {
            OffTimePoint = _webNowTime;
            OffTimePointText = _webNowTime.ToString();
        }
        else
        {
            OffTimePoint = DateTime.Parse(PlayerPrefs.GetString("OffTimePoint"));
            OffTimePointText = PlayerPrefs.GetString("OffTimePoint");
        }

        OnTimePointText= _webNowTime.ToString();
        // A saved point later than the fetched time gives a negative count and so a negative
        // credit.
        OffTime = TotalSeconds(_webNowTime, OffTimePoint);
        
        YieldManager(OffTime);
        PlayerPrefs.SetString("OffTimePoint", _webNowTime.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 格式化GMT时间为DateTime标准时间格式
    /// </summary>
    /// <param name="gmt"></param>
    /// <returns></returns>
    System.DateTime FormattingGMT(string gmt)
    {
        System.DateTime time = System.DateTime.MinValue;
        try
        {
            string ef = "";

            // A numeric offset is parsed with the zzz pattern after the GMT text is removed. The
            // GMT check runs second and wins whenever GMT text, in any case, remains.
            if (gmt.IndexOf("+0") != -1)
            {
                gmt = gmt.Replace("GMT", "");
                ef = "ddd, dd MMM yyyy HH':'mm':'ss zzz"; //##转换格式##
            }
            if (gmt.ToUpper().IndexOf("GMT") != -1)
            {
                ef = "ddd, dd MMM yyyy HH':'mm':'ss 'GMT'"; //##转换格式##  GMT 必须大写
            }
            if (ef != "")
            {
                // The result is parsed as UTC, then shifted to the local zone to match
                // DateTime.Now and the saved points.
                time = DateTime.ParseExact(gmt, ef, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal);
                time = time.ToLocalTime();
            }
            else
            {
                time = Convert.ToDateTime(gmt);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
            Debug.LogError("时间转换错误...");
        }

        return time;
    }

    /// <summary>
    /// 两个时间点之间相差秒数
    /// </summary>
    /// <param name="webNowTime"></param>
    /// <param name="oldtime"></param>
    /// <returns></returns>
    public long TotalSeconds(System.DateTime webNowTime, System.DateTime oldtime)
    {
        System.TimeSpan span = webNowTime - oldtime;
        // Fractional seconds are truncated toward zero; the result is negative when oldtime is
        // later.
        return (long)(span.TotalSeconds);
    }

    /// <summary>
    /// 将离开时间处理
    /// </summary>
    public void GameEnd()
    {
        StartCoroutine(GetGameEndWebTime());
    }
    IEnumerator GetGameEndWebTime()
    {
        //先随意去找一个网站，最好可以访问，我这里请求百度
        string url = "https://www.baidu.com";
        Debug.Log("开始获取服务器时间... 获取地址是: " + url);
        System.DateTime _webNowTime = System.DateTime.Now;
        UnityWebRequest WebRequest = new UnityWebRequest(url);
        yield return WebRequest.SendWebRequest();
        if (WebRequest.isDone && (string.IsNullOrEmpty(WebRequest.error)))
        {
            Dictionary<string, string> httpResponseHeaders = WebRequest.GetResponseHeaders();
            string targetKey = "DATE";
            string mDate = null;
            if ((httpResponseHeaders != null) && httpResponseHeaders.ContainsKey(targetKey))
            {
                httpResponseHeaders.TryGetValue(targetKey, out mDate);
            }
            if (mDate == null)
            {
                Debug.LogError("没有获取到key为DATE对应的Value值...");
                yield break;
            }
            _webNowTime = FormattingGMT(mDate);

            Debug.Log(mDate + " ，转换后的网络时间：" + _webNowTime.ToString());
        }

        OffTimePoint = _webNowTime;
        OffTimePointText = _webNowTime.ToString();
        PlayerPrefs.SetString("OffTimePoint", OffTimePoint.ToString());
        Application.Quit();

        
    }

    public void YieldManager(long time)
    {
        // Only whole periods are paid: 125 seconds with a YieldTime of 10 and a YieldGold of 5
        // adds 12 × 5 = 60.
        NetherWorldManager.instance().Money+= (int)(time / NetherWorldManager.instance().YieldTime) * NetherWorldManager.instance().YieldGold;
    }
    public void YieldManager()
    {
        NetherWorldManager.instance().Money += NetherWorldManager.instance().YieldGold;
    }

    //刷新阶段（获得当前阶段）
    public IEnumerator FlushStage()
    {
        string url = "https://www.baidu.com";
        Debug.Log("开始获取服务器时间... 获取地址是: " + url);
        System.DateTime _webNowTime = System.DateTime.Now;
        UnityWebRequest WebRequest = new UnityWebRequest(url);
        yield return WebRequest.SendWebRequest();
        if (WebRequest.isDone && (string.IsNullOrEmpty(WebRequest.error)))
        {
            Dictionary<string, string> httpResponseHeaders = WebRequest.GetResponseHeaders();
            string targetKey = "DATE";
            string mDate = null;
            if ((httpResponseHeaders != null) && httpResponseHeaders.ContainsKey(targetKey))
            {
                httpResponseHeaders.TryGetValue(targetKey, out mDate);
            }
            if (mDate == null)
            {
                Debug.LogError("没有获取到key为DATE对应的Value值...");
                yield break;
            }
            _webNowTime = FormattingGMT(mDate);

            Debug.Log(mDate + " ，转换后的网络时间：" + _webNowTime.ToString());
        }
        timeStage(_webNowTime);
    }

    public void timeStage(DateTime webNowTime)
    {
       
        // This counts the stage enum names; the check below skips all work once Stage is at the
        // last name.
        int stageId = System.Enum.GetNames(ShopingManager.instance().Stage.GetType()).Length;  
        if ((int)ShopingManager.instance().Stage < stageId - 1)
        {
            int stageIndex = (int)ShopingManager.instance().Stage;
            // Starting from the current stage index, each time already reached raises Stage by
            // one. The first time not yet reached refreshes the shop for the stage so far and
            // stops the loop. For example, Stage 0 with now between StageTimes[1] and
            // StageTimes[2] ends at Stage 2.
            for(int i = (int)ShopingManager.instance().Stage;i<StageTimes.Count;i++)
            {
                if(webNowTime >=DateTime.Parse(StageTimes[i]))
                {
                    stageIndex++;
                    ShopingManager.instance().Stage = (ConstPara.stageType)(stageIndex);

                    
                    
                }
                else
                {                    
                    ShopingManager.instance().FlushShoping(ShopingManager.instance().Stage);
                    return;
                }
            }
            // This line runs when every remaining time has passed, and the shop is still refreshed
            // for the final stage.
            ShopingManager.instance().FlushShoping(ShopingManager.instance().Stage);
        }
        
    }
}
