/*
 * Runs a click-count code puzzle. The player taps or clicks buttons under btnRoot, and each hit
 * raises that button's own counter. Once two seconds pass with no further click, the counts are
 * compared position by position against anser. A full match ends the puzzle and reports it
 * finished to GameManager; any mismatch shows a hint line, and either way every counter is reset
 * for a new try. Awake decides whether the puzzle counts as already solved and whether the skip
 * button appears, and isGameOver (set by solving, skipping or a saved finish) stops all input
 * handling in Update.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 染蜡烛密码管理器
/// </summary>
public class RanQuMiMaManager : MonoBehaviour
{
    /// <summary>
    /// 答案数组
    /// </summary>
    private int[] anser=new int[] {6,7,7,5};
    /// <summary>
    /// 按钮根节点
    /// </summary>
    public Transform btnRoot;
    /// <summary>
    /// 游戏结束
    /// </summary>
    bool isGameOver;
    /// <summary>
    /// 是否点击
    /// </summary>
    bool isClick;
    /// <summary>
    /// 当前时间
    /// </summary>

    float curentTime;
    /// <summary>
    /// 判定时间
    /// </summary>
    float cheackTime = 2;

    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
    {
        //已经完成该小游戏
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)gameObject.GetComponent<FirstPersonScene>().sgid).ToString()))
        {
            // The finished list holds sgid as its integer value in string form; a match here stops
            // Update from reading any input.
            isGameOver = true;
        }
        else
        {
            //跳过小游戏显示   Iphone  支持
            if ((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android))
            {
                // On phones the skip button is always shown, and pressing it goes through the
                // rewarded-ad path in OnClickGameSkip.
                transform.Find("HUD").Find("Skip").gameObject.SetActive(true);
            }
            //跳过小游戏显示   PC
            else if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor))
            {
                // On Windows the skip button appears only in the juqing difficulty, the same
                // condition OnClickGameSkip checks before skipping.
                if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
                {
                    transform.Find("HUD").Find("Skip").gameObject.SetActive(true);
                }
            }
        }
            
    }

    // Update is called once per frame
    void Update()
    {
        if(isGameOver)
        {
            return;
        }
        UpdateInput();
    }

    /// <summary>
    /// 更新输入
    /// </summary>
    private void UpdateInput()
    {
        //移动端输入
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
            {
                // The screen point is set at the camera's distance before ScreenToWorldPoint, and
                // a 2D raycast with a zero direction then reports the collider that contains that
                // world point.
                Vector3 pos = Input.mousePosition;
                pos.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);
                if (hit.collider != null)
                {
                    // Only colliders tagged Lock that carry a RanQuBtn are counted, and each
                    // counted hit restarts the two-second wait, so a run of clicks is judged only
                    // after the player pauses.
                    if (hit.collider.tag == "Lock")
                    {
                        RanQuBtn btn = hit.collider.GetComponent<RanQuBtn>();
                        if(btn != null)
                        {
                            btn.OnClick();
                            isClick = true;
                            curentTime = 0;
                        }
                        else
                        {
                            Debug.Log("脚本赋值有误");
                        }
                    }
                }
            }
        }
        //PC端输入
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 pos = Input.mousePosition;
                pos.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);
                if (hit.collider != null)
                {
                    if (hit.collider.tag == "Lock")
                    {
                        RanQuBtn btn = hit.collider.GetComponent<RanQuBtn>();
                        if (btn != null)
                        {
                            btn.OnClick();
                            isClick = true;
                            curentTime = 0;
                        }
                        else
                        {
                            Debug.Log("脚本赋值有误");
                        }
                    }
                }
            }
        }


        // With clicks at 0 s and 1.5 s, the timer resets each time, so judging runs at about 3.5
        // s.
        if (isClick)
        {
            curentTime += Time.deltaTime;
            if (curentTime >= cheackTime)
            {
                curentTime = 0;
                isClick = false;
                GameOverCharge();
                // Counters are cleared after every judgment, right or wrong, so each try starts
                // from zero.
                for (int i = 0; i < btnRoot.childCount; i++)
                {
                    btnRoot.GetChild(i).GetComponent<RanQuBtn>().curentClickTimes = 0;
                }
            }
        }
    }

    /// <summary>
    /// 游戏跳过(广告)
    /// </summary>
    public void OnClickGameSkip()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The mobile skip is not done here; the reward type and sgid are handed to the ad
            // manager as a list.
            List<object> list = new List<object>();
            list.Add(ConstPara.adAwardType.gameSkip);
            list.Add(gameObject.GetComponent<FirstPersonScene>().sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(list);
        }
    }

    /// <summary>
    /// 游戏跳过
    /// </summary>
    public void GameSkip()
    {
        isGameOver = true;
        transform.Find("HUD").Find("Skip").gameObject.SetActive(false);
        GameManager.instance().FinishGame(gameObject.GetComponent<FirstPersonScene>().sgid, false);
    }

    /// <summary>
    /// 游戏结算
    /// </summary>
    private void GameOverCharge()
    {
        // Child order under btnRoot must match the order of anser, since child i is compared with
        // anser[i].
        for (int i = 0; i < btnRoot.childCount; i++)
        {
            if(btnRoot.GetChild(i).GetComponent<RanQuBtn>().curentClickTimes!=anser[i])
            {
                // The first mismatch shows the localized hint keyed "97" and returns without
                // ending the game.
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["97"].getContent(DataManager.Instance.language),"");
                return;
            }
        }
        // Setting isGameOver before reporting stops Update from taking more clicks once the puzzle
        // is solved.
        isGameOver = true;
        GameManager.instance().FinishGame(gameObject.GetComponent<FirstPersonScene>().sgid);
    }
}
