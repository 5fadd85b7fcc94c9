/*
 * Runs a whole-second countdown on a modal wait panel. OpenADWaitPanle stores needReward, shows
 * the panel and restarts the one WaitAD coroutine. The panel is hidden either when that countdown
 * runs out or when something outside calls CloseADWaitPanle, and both paths drop the coroutine
 * handle in CloseADWaitPanle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 等待广告面板：请求激励视频时打开并倒计时，广告加载出来(AdvertisingManager关闭它)或等到时间后关闭
/// </summary>
public class ADWaitPanel : MonoBehaviour
{
    private static ADWaitPanel _instance;

    public static ADWaitPanel instance()
    {
        return _instance;
    }

    public GameObject panle;        //等待界面
    public Text timeText;           //剩余秒数

    [HideInInspector]
    public bool needReward;         //还在等激励视频(看完有奖励)，视频出来后置为false

    Coroutine waitCor;

    void Awake()
    {
        _instance = this;
        panle.SetActive(false);
    }

    public void OpenADWaitPanle(float waitTime, bool needReward = false)
    {
        this.needReward = needReward;
        panle.SetActive(true);
        if (waitCor != null)
        {
            StopCoroutine(waitCor);
        }
        waitCor = StartCoroutine(WaitAD(waitTime));
    }

    IEnumerator WaitAD(float waitTime)
    {
        float time = waitTime;
        while (time > 0)
        {
            // Rounds up: waitTime 2.5 shows 3, 2 and 1, then ends after three real seconds when
            // time reaches -0.5. WaitForSecondsRealtime keeps the countdown running while
            // timeScale is 0.
            timeText.text = Mathf.CeilToInt(time).ToString();
            yield return new WaitForSecondsRealtime(1);
            time -= 1;
        }
        // Cleared first so that CloseADWaitPanle does not stop the coroutine that is calling it.
        waitCor = null;
        if (needReward)
        {
            Debug.Log("等待激励视频超时，没有奖励");
            needReward = false;
        }
        CloseADWaitPanle();
    }

    public void CloseADWaitPanle()
    {
        if (waitCor != null)
        {
            StopCoroutine(waitCor);
            waitCor = null;
        }
        timeText.text = "";
        panle.SetActive(false);
    }
}
