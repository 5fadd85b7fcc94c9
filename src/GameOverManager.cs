/*
 * Runs the end-of-run presentation and a damage warning overlay, reachable through a static
 * instance that Awake sets. PlayOver turns a PlayerOver value into a name, then plays a video clip
 * with that name if one exists, or else activates a matching animation object. The restart and
 * return buttons hide whichever one is showing and hide Buttons before calling MainManager. Only
 * one warning is instantiated at a time, at the camera position, and it lives in WarningObj until
 * DestroyWarning runs. PlayerLive fades the warning out over one second before destroying it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Video;

public class GameOverManager : MonoBehaviour
{
    public GameObject[] overAnims;
    public VideoClip[] videoClips;
    public GameObject[] Warnings;

    public GameObject OverVideo;

    public GameObject Buttons;

    public Button restartBut;
    public Button returnBut;

    /// <summary>
    /// The animation object last activated by PlayOver, kept so the buttons can deactivate it; it
    /// is a scene object taken from overAnims, not an instance.
    /// </summary>
    private GameObject OverAnim;

    /// <summary>
    /// The one live warning instance; while it is non-null, DamageWarning creates no other.
    /// </summary>
    private GameObject WarningObj;

    /// <summary>
    /// 单例实例
    /// </summary>
    static GameOverManager _instance;

    /// <summary>
    /// 实例化函数
    /// </summary>
    public static GameOverManager instance()
    {
        return _instance;
    }
    /// <summary>
    /// 初始化实例
    /// </summary>
    void Awake()
    {
        // The last Awake to run wins; instance() returns null until some Awake has run.
        _instance = this;
    }
    // Use this for initialization
    void Start()
    {
        restartBut.onClick.AddListener(RestartDown);
        returnBut.onClick.AddListener(ReturnDown);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Linear search by object name; if several objects share the name, the last match is returned,
    /// and null is returned when nothing matches or the array is null.
    /// </summary>
    GameObject GetWarningAnim(string Warning)
    {
        GameObject tmpObj = null;

        if (Warnings != null)
        {
            for (int i = 0; i < Warnings.Length; i++)
            {
                if (Warnings[i].name == Warning)
                {
                    tmpObj = Warnings[i];
                }
            }
        }

        return tmpObj;
    }

    public void DamageWarning(string Warning)
    {


        GameObject anim = GetWarningAnim(Warning);
        // The z value is zeroed so the warning appears at the camera's x and y on the z = 0 plane.
        Vector3 p = new Vector3(Camera.main.transform.position.x,Camera.main.transform.position.y,0);

        if (WarningObj == null)
        {
            WarningObj = Instantiate(anim, p, Quaternion.identity);
        }
    }

    void DestroyWarning()
    {
        if (WarningObj != null)
        {
            // Unity treats a destroyed object as equal to null, so once this destruction takes
            // effect, a later DamageWarning call can create a new instance.
            Destroy(WarningObj);
        }
    }

    public void OverdelInit()
    {
        DestroyWarning();
    }

    public void PlayerLive()
    {
        if (WarningObj != null)
        {
            // The Animator is disabled so the warning stops animating while each SpriteRenderer's
            // alpha tweens to 0 over one second, with its RGB kept.
            WarningObj.GetComponentInChildren<Animator>().enabled = false;
            SpriteRenderer[] spr = WarningObj.GetComponentsInChildren<SpriteRenderer>();

            for (int i = 0; i < spr.Length; i++)
            {
                spr[i].DOColor(new Color(spr[i].color.r, spr[i].color.g, spr[i].color.b, 0), 1f);
            }

            // The coroutine waits the same one second that the fade takes, then destroys the
            // warning.
            StartCoroutine(PlayLiveEnd());
        }
    }

    IEnumerator PlayLiveEnd()
    {
        yield return new WaitForSeconds(1f);
        DestroyWarning();
    }

    VideoClip GetClip(string clipname)
    {
        VideoClip clip = null;
        if (videoClips != null)
        {
            for (int i = 0; i < videoClips.Length; i++)
            {
                if (videoClips[i].name == clipname)
                {
                    clip = videoClips[i];
                }
            }
        }

        return clip;
    }


    GameObject GetAnim(string AnimName)
    {
        GameObject tmpObj = null;

        if (overAnims != null)
        {
            for (int i = 0; i < overAnims.Length; i++)
            {
                if (overAnims[i].name == AnimName)
                {
                    tmpObj = overAnims[i];
                }
            }
        }

        return tmpObj;
    }

    bool ContainsAnim(string OverName)
    {
        for (int i = 0; i < overAnims.Length; i++)
        {
            if (overAnims[i].name == OverName)
            {
                return true;
            }
        }

        return false;
    }

    bool ContainsClip(string OverName)
    {
        for (int i = 0; i < videoClips.Length; i++)
        {
            if (videoClips[i].name == OverName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts the clips and animation objects whose names contain the enum name as a substring,
    /// summed over both arrays. Example: clip "Fall_0" and animation "Fall_1" give 2.
    /// </summary>
    int ContainsIndex(ConstPara.PlayerOver OverName)
    {
        int res = 0;
        for (int i = 0; i < videoClips.Length; i++)
        {
            if (videoClips[i].name.Contains(OverName.ToString()))
            {
                res++;
            }
        }
        for (int i = 0; i < overAnims.Length; i++)
        {
            if (overAnims[i].name.Contains(OverName.ToString()))
            {
                res++;
            }
        }

        return res;
    }

    public string GetOverName(ConstPara.PlayerOver playerOver)
    {
        string OverName = "";

        // With no matches, the bare enum name is used; otherwise a random suffix from 0 to count
        // minus one is appended, because integer Random.Range excludes its maximum. Example: a
        // count of 2 gives "_0" or "_1".
        if (ContainsIndex(playerOver) == 0)
        {
            OverName = playerOver.ToString();
        }
        else
        {
            int index = UnityEngine.Random.Range(0, ContainsIndex(playerOver));
            OverName = playerOver + "_" + index;
        }

        return OverName;
    }

    public void PlayOver(ConstPara.PlayerOver playerOver)
    {
        string OverName = GetOverName(playerOver);
        // A clip with the chosen name takes priority over an animation of the same name; if
        // neither exists, nothing is shown, but the tutorial check below still runs.
        if (ContainsClip(OverName))
        {
            OverVideo.SetActive(true);
            OverVideo.GetComponentInChildren<VideoPlayer>().clip = GetClip(OverName);
            OverVideo.GetComponentInChildren<VideoPlayer>().Play();
            // This handler is added on every video PlayOver and is removed only by the two button
            // handlers.
            OverVideo.GetComponentInChildren<VideoPlayer>().loopPointReached += VideoPlayEnd;
            // Passes the ending to OverVideoEndManager, whose OverVideoEnd method VideoPlayEnd
            // calls when the clip finishes.
            OverVideo.GetComponent<OverVideoEndManager>().playerOver = playerOver;
        }
        else if (ContainsAnim(OverName))
        {
            OverAnim = GetAnim(OverName);
            OverAnim.SetActive(true);
        }

        if (TutorialsManager.instance().isTutorials)
        {
            TutorialsManager.instance().DelInit();
        }
    }

    void VideoPlayEnd(VideoPlayer videoPlayer)
    {
        OverVideo.GetComponent<OverVideoEndManager>().OverVideoEnd();
        // Release frees the render texture's GPU memory, and MarkRestoreExpected tells Unity that
        // losing its contents is expected.
        videoPlayer.targetTexture.Release();
        videoPlayer.targetTexture.MarkRestoreExpected();
    }

    /// <summary>
    /// A name-based variant that can only activate an animation object; it never plays a video and
    /// skips the tutorial handling.
    /// </summary>
    public void PlayOver(string animName)
    {
        if (ContainsAnim(animName))
        {
            OverAnim = GetAnim(animName);
            OverAnim.SetActive(true);
        }
    }


    public void RestartDown()
    {
        if (OverVideo.activeSelf)
        {
            OverVideo.GetComponentInChildren<VideoPlayer>().loopPointReached -= VideoPlayEnd;
            OverVideo.SetActive(false);
        }

        if (OverAnim != null)
        {
            OverAnim.SetActive(false);
        }

        Buttons.SetActive(false);

        // On the iPhone player this button hides the ending and Buttons but does not call
        // ReStartGame.
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            MainManager.instance().ReStartGame();
        }      
    }

    void ReturnDown()
    {
        if (OverVideo.activeSelf)
        {
            OverVideo.GetComponentInChildren<VideoPlayer>().loopPointReached -= VideoPlayEnd;
            OverVideo.SetActive(false);
        }

        if (OverAnim != null)
        {
            OverAnim.SetActive(false);
        }

        Buttons.SetActive(false);

        MainManager.instance().BackToMainMeau();
    }

    /// <summary>
    /// Requests a rewarded video ad, with bossStop as the only item in the payload list.
    /// </summary>
    public void bossAdBtn()
    {
        List<object> mObjects = new List<object>();
        mObjects.Add(ConstPara.adAwardType.bossStop);
        AdvertisingManager.instance().OnClickRewardVideoAD(mObjects);
    }

}
