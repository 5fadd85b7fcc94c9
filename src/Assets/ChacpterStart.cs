/*
 * Routes the next-chapter button: on Android it requests a rewarded video tagged nextChacpter, and
 * on every other platform it fires the Next animator trigger at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 章节开始界面：点"下一章"进入下一章(动画Next)；安卓要先看完激励视频(AdvertisingManager发奖时触发Next)
/// </summary>
public class ChacpterStart : MonoBehaviour
{
    public Animator animator;
    public Button NextBut;

    void Start()
    {
        NextBut.onClick.AddListener(NextDown);
    }

    public void NextDown()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The reward request carries its award type as the list's only element.
            List<object> p = new List<object>();
            p.Add(ConstPara.adAwardType.nextChacpter);
            AdvertisingManager.instance().OnClickRewardVideoAD(p);
        }
        else
        {
            animator.SetTrigger("Next");
        }
    }
}
