/*
 * Runs a repeating lightning-and-ghost sequence. PlayerOver either re-arms a timer, which lets
 * Update call FlashStart after a few seconds, or, once flashIndex reaches flashEndIndex, ends the
 * sequence, with game over when fewer signs were tapped than flashEndIndex. Each sign tap runs a
 * scale tween through DownSign, and the third completed tap also ends the sequence. FlashEnd
 * resets the counters, hides the objects and restores the icon bar that FlashStart hid.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GhostFlashManager : MonoBehaviour
{
    public GameObject flash;
    public GameObject ghost;
    public GameObject sign;

    public Sprite[] signSprites;
    /// <summary>
    /// Counts FlashStart calls since the last FlashEnd; PlayerOver compares it with flashEndIndex.
    /// </summary>
    [HideInInspector]
    public int flashIndex = 0;
    [HideInInspector]
    public int flashEndIndex = 0;
    [HideInInspector]
    public bool isLightning;
    /// <summary>
    /// Seconds counted while isLightning is set; cleared when a flash fires or the sequence ends.
    /// </summary>
    float mtime = 0;
    /// <summary>
    /// Completed sign taps; reaching EndSignIndex of them ends the sequence.
    /// </summary>
    int DownSignIndex = 0;
    int EndSignIndex = 3;

    public Tween ghostMove;

    /// <summary>
    /// 单例实例
    /// </summary>
    static GhostFlashManager _instance;

    /// <summary>
    /// 实例化函数
    /// </summary>
    public static GhostFlashManager instance()
    {
        return _instance;
    }
    /// <summary>
    /// 初始化实例
    /// </summary>
    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        sign.GetComponent<Button>().onClick.AddListener(DownSign);
        PlayerPrefs.SetInt("isTS",0);
    }

    void Update()
    {
        if (isLightning)
        {
            // The integer overload excludes 6, so the wait is redrawn each frame as 3, 4 or 5
            // seconds.
            int mindex = UnityEngine.Random.Range(3, 6);

            mtime += Time.deltaTime;
            if (mtime >= mindex)
            {
                FlashStart(flashEndIndex);
                mtime = 0;
            }
        }
    }

    public void FlashStart(int index)
    {
        Canvas_Main.instance().IconBar.SetActive(false);
        flashIndex++;
        isLightning = false;
        flashEndIndex = index;
        flash.SetActive(true);

        // FlashEnd looks up the same child name before recycling, so this check keeps a second
        // looping copy from starting.
        if (transform.Find("airAttack") == null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "airAttack", true, 1f);
        }
    }

    public void FlashEnd()
    {
        ghostMove.Kill();
        ghostMove = null;

        isLightning = false;
        flash.SetActive(false);
        ghost.SetActive(false);
        sign.SetActive(false);

        mtime = 0;

        flashIndex = 0;
        DownSignIndex = 0;

        ghost.transform.localPosition = new Vector3(0, -450, 0);

        if (transform.Find("airAttack") != null)
        {
            AudioManager.instance().RecycleObj(transform, "airAttack");
        }

        Canvas_Main.instance().IconBar.SetActive(true);
    }


    public void DownSign()
    {
        // Taps are ignored while the sign's scale tween is still running, so one tap counts once.
        if (DOTween.IsTweening(sign.transform)) return;
        Debug.Log("点击了符箓");
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "lightShadowFinish", false, 1);
        sign.transform.DOScale(new Vector3(2.5f, 2.5f, 1), 1f).OnComplete(() =>
        {
            sign.SetActive(false);
            sign.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            // Restores the scale to 2 after the tween grew it to 2.5.
            sign.GetComponent<RectTransform>().localScale = new Vector3(2, 2, 1);

            DownSignIndex++;
            if (DownSignIndex >= EndSignIndex)
            {
                FlashEnd();
                MainManager.instance().updateSheHunDengSceneShow(false);
            }
        });
    }

    public void PlayerOver()
    {
        if (flashIndex < flashEndIndex)
        {
            isLightning = true;
        }
        else
        {
            // Example: with flashEndIndex 3 and two taps done, the player dies; either way the
            // sequence is then reset.
            if (DownSignIndex < flashEndIndex)
            {
                Debug.Log("你死了");
                GameOverManager.instance().PlayOver(ConstPara.PlayerOver.foreword);
            }
            FlashEnd();
        }
    }
}
