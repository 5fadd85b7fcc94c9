/*
 * Runs the TV puzzle. A looping clip plays, and clicks or single touches on the knob become turns.
 * After the knob reports channel 9, a second clip plays once and the small game is then reported
 * finished. SndPan subscribes SndPanEnd to loopPointReached, and SndPanEnd unsubscribes it and
 * reports using isSkip, which GameSkip sets and SndPanEnd clears. The skip button is hidden when
 * the game is already finished; otherwise platform, difficulty and ownership of tool 16 decide
 * whether it shows. Pressing it skips directly on desktop or requests a reward video on mobile.
 */
using DG.Tweening;
using Game.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class TVManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;
    public Text Channeltext;
    public VideoPlayer videoPlayer;
    public GameObject ButObject;
    public GameObject Plug;
    private GameObject TVCtroller;
    public Button SkipBut;
    /// <summary>
    /// True only between GameSkip and SndPanEnd, so the finish report can tell a skipped run from a
    /// played one.
    /// </summary>
    private bool isSkip = false;

    /// <summary>
    /// Set in Awake to the latest instance. TVControlSwitch reaches the manager's video player and
    /// channel text through it.
    /// </summary>
    private static TVManager _instance;
    public static TVManager instance()
    {
        return _instance;
    }
    private void Awake()
    {
        _instance = this;
    }
    private void Start()
    {
        if (Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            SkipBut.gameObject.SetActive(false);
            return;
        }
        SkipBut.onClick.AddListener(SkipDown);
        // On desktop, difficulties other than tutorial and juqing fall through and leave the
        // button as set in the scene. Platforms other than desktop and mobile likewise leave it
        // unchanged.
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.tutorial)
            {
                SkipBut.gameObject.SetActive(false);
                return;
            }
            else if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {

                if (Singleton<DataManager>.Instance.player.gainedTools.Contains("16"))
                {
                    SkipBut.gameObject.SetActive(true);
                    return;
                }
                else
                {
                    SkipBut.gameObject.SetActive(false);
                    return;
                }

            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Singleton<DataManager>.Instance.player.gainedTools.Contains("16"))
            {
                SkipBut.gameObject.SetActive(true);
                return;
            }
            else
            {
                SkipBut.gameObject.SetActive(false);
                return;
            }
        }
    }
    private void OnEnable()
    {
        videoPlayer.clip = MainManager.instance().clips[0];
        videoPlayer.isLooping = true;
        // The clip starts only once preparation finishes. OnDisable removes this handler, so
        // repeated enables do not stack it.
        videoPlayer.prepareCompleted += OnVideoReady;
    }

    void OnVideoReady(VideoPlayer readyPlayer)
    {
        readyPlayer.Play();
    }

    private void OnDisable()
    {
        videoPlayer.prepareCompleted -= OnVideoReady;
    }
    // Update is called once per frame
    void Update()
    {
        ControlSwitch();
    }
    public void ControlSwitch()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
            {
                // Input.mousePosition is also used on mobile. The z set here is the camera's
                // distance, so ScreenToWorldPoint yields a point at that depth. A zero-direction
                // ray then acts as a point test for the collider under it.
                Vector3 position = Input.mousePosition;
                position.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.zero, 1000);
                if (hit.collider != null && hit.collider.tag == "TVCtroller")
                {
                    TVCtroller = hit.collider.gameObject;
                    if (!Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
                    {
                        hit.collider.GetComponent<TVControlSwitch>().ControlSwitchRotate();
                    }
                }

            }
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 position = Input.mousePosition;
                position.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.zero, 1000);
                if (hit.collider != null && hit.collider.tag == "TVCtroller")
                {
                    TVCtroller = hit.collider.gameObject;
                    if (!Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
                    {
                        hit.collider.GetComponent<TVControlSwitch>().ControlSwitchRotate();
                    }
                }
            }
        }
    }
    public void SndPan()
    {
        Plug.GetComponent<BoxCollider2D>().enabled = false;
        ButObject.SetActive(false);
        videoPlayer.clip = MainManager.instance().clips[1];
        videoPlayer.isLooping = false;
        videoPlayer.Play();

        // Subscribed on each call and removed by SndPanEnd, so the finish runs once per
        // playthrough of the non-looping clip.
        videoPlayer.loopPointReached += SndPanEnd;
    }
    public void SndPanEnd(VideoPlayer source)
    {
        SkipBut.gameObject.SetActive(false);
        source.clip = MainManager.instance().clips[0];
        source.isLooping = true;
        source.Play();
        ButObject.SetActive(true);
        // Reports only after the looping clip is restored. The plug collider, disabled by SndPan,
        // is re-enabled below.
        GameManager.instance().FinishGame(firstPersonScene.sgid,isSkip);
        
        videoPlayer.loopPointReached -= SndPanEnd;
        Plug.GetComponent<BoxCollider2D>().enabled = true;
        isSkip = false;
    }
    /// <summary>
    /// Consumes tool 16 and forces the same end state as turning to channel 9. It shows 9 for two
    /// seconds, runs SndPan, and locks the knob at -180 degrees with its collider off. Interact
    /// points with iid 88 under this object are hidden.
    /// </summary>
    public void GameSkip()
    {
        StageManager.instance().mauUseTool("16");
        isSkip = true;
        SkipBut.gameObject.SetActive(false);
        Channeltext.gameObject.SetActive(true);
        Channeltext.text = "9";
        StartCoroutine(ChannelEnd());
        SndPan();
        TVCtroller = transform.GetComponentInChildren<TVControlSwitch>().gameObject;
        TVCtroller.GetComponent<SpriteRenderer>().color = Color.white;
        TVCtroller.GetComponent<BoxCollider2D>().enabled = false;
        TVCtroller.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -180));

        InteractPoint[] interacts = transform.GetComponentsInChildren<InteractPoint>();
        foreach (InteractPoint interact in interacts)
        {
            if (interact.iid == "88")
            {
                interact.gameObject.SetActive(false);
            }
        }
    }
    private IEnumerator ChannelEnd()
    {
        yield return new WaitForSeconds(2f);
        Channeltext.gameObject.SetActive(false);
    }
    /// <summary>
    /// On desktop only juqing difficulty skips at once, and other desktop difficulties do nothing.
    /// On mobile the skip is requested through a reward video, with the award type and small game
    /// id as arguments.
    /// </summary>
    public void SkipDown()
    {
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
                return;
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            List<object> list = new List<object>();
            list.Add(ConstPara.adAwardType.gameSkip);
            list.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(list);
        }

    }
}
