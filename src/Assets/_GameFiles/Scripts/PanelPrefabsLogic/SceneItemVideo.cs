/*
 * Plays the VideoPlayer on this object each time it is enabled. When a non-looping video ends,
 * fails, is skipped, or does not prepare within heartBetaTestTime seconds, it advances
 * StageManager to the next command and hides parent, or itself if parent is null. OnEnable
 * subscribes to the player events and OnDisable removes them, so repeated activations do not stack
 * handlers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class SceneItemVideo : MonoBehaviour
{
    /// <summary>
    /// Seconds to wait for preparation before giving up; Update counts curentTime against this
    /// value only while isStartTestHeart is set.
    /// </summary>
    private float heartBetaTestTime = 3;
    public Button skipBtn;  //跳过按钮
    public bool isShowSkipBtn;

    private VideoPlayer videoPlayer;

    public GameObject parent;

    float curentTime;
    bool isStartTestHeart = false;
    private void Awake()
    {
        videoPlayer = transform.GetComponent<VideoPlayer>();
    }

    private void Update()
    {
        if (isStartTestHeart)
        {
            curentTime += Time.deltaTime;
            if (curentTime >= heartBetaTestTime)
            {
                isStartTestHeart = false;
                PlayEnd(videoPlayer);
                Debug.Log("播放视屏未知错误，跳过播放");
            }
        }
    }

    private void Start()
    {

        // The skip button appears only on Android and iOS, and only when isShowSkipBtn is set;
        // other platforms hide it. RemoveAllListeners keeps PlayEnd from being added twice.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (isShowSkipBtn)
            {
                if (skipBtn != null)
                {
                    skipBtn.gameObject.SetActive(true);
                    skipBtn.onClick.RemoveAllListeners();
                    skipBtn.onClick.AddListener(PlayEnd);
                }
                else
                {
                    Debug.Log("没有赋值跳过按钮");
                }
            }
        }
        else
        {
            if (skipBtn != null)
            {
                skipBtn.gameObject.SetActive(false);
            }
        }
    }
    public void PlayEnd()//通过按钮调用实现最后播放
    {
        PlayEnd(videoPlayer);
    }
    private void PlayEnd(VideoPlayer videoPlayer)
    {
        // A looping video does not advance the story here; on Android the player is disabled and
        // re-enabled to restart playback.
        if (videoPlayer.isLooping)
        {
            if (Application.platform == RuntimePlatform.Android)
            {//解决某些机型无法持续播放问题
                videoPlayer.enabled = false;
                videoPlayer.enabled = true;
            }
        }
        else//未持续播放时
        {
            if (StageManager.instance().stage != null)
            {
                playNextCmd();
            }
            // When the hidden object is this one or one of its ancestors, OnDisable then stops the
            // watchdog and removes the event handlers.
            AnimEnd();

        }
    }

    /// <summary>
    /// 视屏加载逻辑
    /// </summary>
    private void OnEnable()
    {
        if (videoPlayer != null)
        {
            // Release drops the RenderTexture's current contents before the new playback starts.
            videoPlayer.targetTexture.Release();
            videoPlayer.errorReceived += SceneItemVideo_errorReceived;
            // An already prepared player starts at once; otherwise the watchdog starts and
            // playback waits for prepareCompleted.
            if (videoPlayer.isPrepared)//判定视屏是否预载完毕
            {
                SceneItemVideo_prepareCompleted(videoPlayer);
                Debug.Log("预载完成，开始播放");
            }
            else
            {
                isStartTestHeart = true;
                videoPlayer.prepareCompleted += SceneItemVideo_prepareCompleted;
            }
        }
    }

    private void SceneItemVideo_prepareCompleted(VideoPlayer source)
    {
        isStartTestHeart = false;
        source.Play();
        // loopPointReached fires when playback reaches the end, which sends the finish through
        // PlayEnd(VideoPlayer).
        source.loopPointReached += PlayEnd;
        Debug.Log("加载完成，开始播放");
    }

    private void SceneItemVideo_errorReceived(VideoPlayer source, string message)
    {
        Debug.Log(message);
        PlayEnd(source);
    }

    public void AnimEnd()
    {
        if (parent != null)
        {
            parent.SetActive(false);
        }
        else
        {
            transform.gameObject.SetActive(false);
        }
    }

    public void playNextCmd()//播放下一步剧情
    {
        StageManager.instance().PlayNextCmd();
    }

    private void OnDisable()
    {
        isStartTestHeart = false;
        curentTime = 0;
        if (videoPlayer != null)
        {
            videoPlayer.loopPointReached -= PlayEnd;
            videoPlayer.errorReceived -= SceneItemVideo_errorReceived;
            videoPlayer.prepareCompleted -= SceneItemVideo_prepareCompleted;
        }
    }
}
