/*
 * Runs a candle-lighting puzzle in which each candle is a child of Candles, and the picks the
 * player makes are recorded in LightPlayer as child indices and checked against LightOrder.
 * LightCandle passes a click on to the candle's Candle.Light only while picks remain. LightEnd
 * acts once the two lists are the same length: a correct order finishes the game, and a wrong one
 * shrinks the flames and resets after a delay through LightLose. The skip button either finishes
 * the game at once on Windows in juqing difficulty or asks for a reward video on iPhone and
 * Android.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Game.Util;

public class LightCandleManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; instance() returns null before any Awake has run, and if several exist it
    /// returns the last one to wake.
    /// </summary>
    private static LightCandleManager _instance;
    public FirstPersonScene firstPersonScene;
    public Transform        Candles;
    public Button SkipBut;
    public List<int> LightOrder;//正确顺序
    public List<int> LightPlayer;//玩家操作顺序
    public static LightCandleManager instance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }
    void Start()
    {
        if (Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            // On replay of a finished game, all candles in the solution are shown lit. This
            // assignment makes both fields refer to the same list object.
            LightPlayer = LightOrder;
            for (int i = 0; i < LightPlayer.Count; i++)
            {
                Candles.GetChild(LightPlayer[i]).Find("CandlePower").gameObject.SetActive(true);
            }
            SkipBut.gameObject.SetActive(false);
        }
        // The listener is added even when the button has just been hidden.
        SkipBut.onClick.AddListener(SkipDown);

        // On Windows the nandu difficulty hides the skip button, whether or not the game is
        // finished.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.nandu)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}



    
    /// <summary>
    /// 点击蜡烛
    /// </summary>
    public void LightCandle(GameObject candle)
    {
        // Lighting is refused once as many picks are recorded as LightOrder holds.
        if(LightPlayer.Count < LightOrder.Count)
        {
            candle.GetComponent<Candle>().Light();
        }
        
    }
   /// <summary>
   /// 蜡烛点燃选择结束后判断
   /// </summary>
    public void LightEnd()
    {
        // Calls made before the last pick does nothing.
        if(LightPlayer.Count == LightOrder.Count)
        {
            //选择完毕
            if (isLight())
            {
                SkipBut.gameObject.SetActive(false);
                Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["638"]
                    .getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                GameManager.instance().FinishGame(firstPersonScene.sgid);
                for (int i = 0; i < Candles.childCount; i++)
                {
                    Candles.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
                    Candles.GetChild(i).Find("CandlePower").gameObject.SetActive(true);
                }
            }
            else
            {
                // Wrong order: the animators are stopped so that DOScale can shrink each flame to
                // zero over 0.5 s without the animation overriding the scale.
                Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["97"]
    .getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                for (int i = 0; i < Candles.childCount; i++)
                {
                    Candles.GetChild(i).Find("CandlePower").GetComponent<Animator>().enabled = false;
                    Candles.GetChild(i).Find("CandlePower").DOScale(new Vector3(0,0,1), 0.5f);
                }
                // The reset waits in a coroutine so that the player sees the shrink first.
                StartCoroutine(LightLose());
            }
        }
    }

    /// <summary>
    /// Waits 2 s, longer than the 0.5 s tween, then clears the picks and restores each flame's
    /// animator and scale before hiding it.
    /// </summary>
    IEnumerator LightLose()
    {
        yield return new WaitForSeconds(2f);
        LightPlayer.Clear();
        for (int i = 0; i < Candles.childCount; i++)
        {
            Candles.GetChild(i).Find("CandlePower").GetComponent<Animator>().enabled = true;
            Candles.GetChild(i).Find("CandlePower").localScale = new Vector3(1, 1, 1);
            Candles.GetChild(i).Find("CandlePower").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 判断正确
    /// </summary>
    public bool isLight()
    {
        // Compares position by position, which needs LightPlayer to be no longer than LightOrder.
        // For example, order [2,0,1] against picks [2,1,0] fails at i = 1. An empty pick list
        // returns true.
        for (int i = 0; i < LightPlayer.Count; i++)
        {
            if(LightPlayer[i] != LightOrder[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Finishes the game with false as the second argument, which the solved path in LightEnd does
    /// not pass.
    /// </summary>
    public void GameSkip()
    {
        SkipBut.gameObject.SetActive(false);
        for (int i = 0; i < Candles.childCount; i++)
        {
            Candles.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
            Candles.GetChild(i).Find("CandlePower").gameObject.SetActive(true);
        }
        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
    }
    public void SkipDown()
    {
        // On Windows the skip happens only in juqing difficulty. Platforms that match neither
        // branch do nothing.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // The reward-ad request carries the award type first and then this game's sgid.
            List<object> theAdList = new List<object>();
            theAdList.Add(ConstPara.adAwardType.gameSkip);
            theAdList.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(theAdList);
        }

    }
}
