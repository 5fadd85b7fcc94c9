/*
 * Runs a click-to-turn combination lock minigame on the cylinder sprites under Lock, keeping each
 * cylinder's position in its material's "_ScrollX" float. StartPlay opens the lock view and turns
 * on input. Update then passes each tap or left click to UnlockingPlay, which raycasts and either
 * turns a cylinder through CylinderRote or closes the view. Every turn calls GameJudge, which
 * converts the scroll values back into numbers and compares them with CylinderIndex; a match runs
 * PlayEnd, and the skip path runs GameSkip. Both endings play an opening tween, show a hint line
 * and report the result to GameManager.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class UnlockingManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and returned by instance(); the last instance to wake replaces any earlier one.
    /// </summary>
    private static UnlockingManager _instance;

    public static UnlockingManager instance()
    {
        return _instance;
    }
    void Awake()
    {
        _instance = this;
    }
    /// <summary>
    /// Its sgid is used both for the finished-minigame check in Start and for the FinishGame
    /// reports.
    /// </summary>
    public FirstPersonScene firstPersonScene;

    public GameObject ReturnBut;
    //锁3D模型
    public Transform Lock;
    //返回按键
    public GameObject ReturnLock;
    //交互按键
    public GameObject InteractPoint;
    //交互按键
    public GameObject InteractPointLock;
    //解锁变化值
    public float index = -0.2f;
    //圆柱体需要变化的 开始相关值
    public List<float> CylinderIndex = new List<float>() { 8f, 6f, 9f };
    //圆柱体 目前值
    List<float> PlayerIndex = new List<float>();
    //开启变换模式
    private bool isplay;
    //跳过按钮
    public Button SkipBut;
    // Start is called before the first frame update
    void Start()
    {
        // If this minigame's id is already in the finished list, the cylinders are shown at their
        // solved positions and made unclickable.
        if(DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            for(int i = 0;i<Lock.childCount;i++)
            {
                Lock.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
                // This is the inverse of the mapping in GameJudge. Target 8 gives tmp 6 and a
                // scroll of 6 × -0.2 = -1.2, which GameJudge reads back as -1.2 / -0.2 + 2 = 8.
                // CylinderIndex needs at least as many entries as Lock has children.
                float tmp = CylinderIndex[i] - 2f;
                // Only targets below 2 reach this branch. Target 1 gets tmp 8 and a scroll of
                // -1.6, which GameJudge reads as 10, and its wrap above 9 turns that back into 1.
                if(tmp<0)
                {
                    tmp = 8f;
                }
                Lock.GetChild(i).GetComponent<SpriteRenderer>().material.SetFloat("_ScrollX", tmp * index);
                // The cylinder's first child gets the same value, so the two sprites scroll
                // together.
                Lock.GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().material.SetFloat("_ScrollX", tmp * index);
            }
        }
        
        // The lock view starts closed whether or not the game is finished, leaving only the return
        // button visible.
        Lock.gameObject.SetActive(false);
        ReturnLock.SetActive(false);
        ReturnBut.SetActive(true);
        // Hidden here; StartPlay decides whether to show it.
        SkipBut.onClick.AddListener(SkipDown);
        SkipBut.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // isplay is set by StartPlay and cleared only by a tap on ReturnLock.
        if (isplay)
        {
            UnlockingPlay();
        }
    }
    /// <summary>
    /// 开启 开锁模式
    /// </summary>
    /// <param name="play"></param>
    public void StartPlay(bool play)
    {
        isplay = true;
        Lock.gameObject.SetActive(true);
        ReturnLock.SetActive(true);
        ReturnBut.SetActive(false);
        // With play true the current positions are judged at once, so a lock that is already set
        // correctly finishes as soon as it opens.
        if (play)
        {
            GameJudge();
        }
        InteractPoint.SetActive(false);
        // The cylinder colliders follow play, and InteractPointLock's collider takes the opposite
        // state, so with play false the lock can be viewed but not turned.
        InteractPointLock.GetComponent<BoxCollider2D>().enabled = !play;
        foreach (Transform trans in Lock)
        {
            trans.GetComponent<BoxCollider2D>().enabled = play;
        }
        // On mobile the skip button appears only when point "211" holds "1", "2" and "3" and point
        // "212" holds "1". On Windows the same test applies, except that hard difficulty always
        // hides the button. On any other platform the button keeps its current state.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (DataManager.Instance.player.finishedInteractPoint.ContainsKey("211") && DataManager.Instance.player.finishedInteractPoint.ContainsKey("212"))
            {
                if (DataManager.Instance.player.finishedInteractPoint["211"].Contains("1") && DataManager.Instance.player.finishedInteractPoint["211"].Contains("2") && DataManager.Instance.player.finishedInteractPoint["211"].Contains("3") && DataManager.Instance.player.finishedInteractPoint["212"].Contains("1"))
                {
                    SkipBut.gameObject.SetActive(true);
                }
                else
                    SkipBut.gameObject.SetActive(false);
            }
            else
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if ((int)DataManager.Instance.save.difficulty == (int)ConstPara.difficultyMode.hard)
            {
                SkipBut.gameObject.SetActive(false);
            }
            else
            {
                if (DataManager.Instance.player.finishedInteractPoint.ContainsKey("211") && DataManager.Instance.player.finishedInteractPoint.ContainsKey("212"))
                {
                    if (DataManager.Instance.player.finishedInteractPoint["211"].Contains("1") && DataManager.Instance.player.finishedInteractPoint["211"].Contains("2") && DataManager.Instance.player.finishedInteractPoint["211"].Contains("3") && DataManager.Instance.player.finishedInteractPoint["212"].Contains("1"))
                    {
                        SkipBut.gameObject.SetActive(true);
                    }
                    else
                        SkipBut.gameObject.SetActive(false);
                }
                else
                {
                    SkipBut.gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// 变换的交互模式
    /// </summary>
    public void UnlockingPlay()
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Acts once per tap, on the began phase of a single touch; multi-touch input is
            // ignored.
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
            {
                Vector3 mousePosition = Input.mousePosition;
                // Setting z to the camera's distance makes ScreenToWorldPoint return a point that
                // far in front of the camera.
                mousePosition.z = Mathf.Abs(Camera.main.transform.position.z);
                // A zero-direction ray only reports the collider lying under that point.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(mousePosition), Vector2.zero, 1000);
                if (hit.collider != null && hit.collider.tag == "Lock")
                {
                    CylinderRote(hit.transform);
                }
                // Closing restores the scene view: it stops input, shows the return button and
                // InteractPoint again, and leaves InteractPointLock's collider off.
                if (hit.collider != null && hit.collider.name == "ReturnLock")
                {
                    isplay = false;
                    ReturnBut.SetActive(true);
                    Lock.gameObject.SetActive(false);
                    ReturnLock.SetActive(false);
                    InteractPoint.SetActive(true);
                    InteractPointLock.GetComponent<BoxCollider2D>().enabled = false;
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "click_addtive");
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Same handling as the touch branch, driven by the left mouse button.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 mousePosition = Input.mousePosition;
                mousePosition.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(mousePosition), Vector2.zero, 1000);
                if (hit.collider != null && hit.collider.tag == "Lock")
                {
                    CylinderRote(hit.transform);
                }
                if (hit.collider != null && hit.collider.name == "ReturnLock")
                {
                    isplay = false;
                    ReturnBut.SetActive(true);
                    Lock.gameObject.SetActive(false);
                    ReturnLock.SetActive(false);
                    InteractPoint.SetActive(true);
                    InteractPointLock.GetComponent<BoxCollider2D>().enabled = false;
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "click_addtive");       
                }
            }
        }        
    }
    /// <summary>
    /// 圆柱体 被点击后翻转的方法
    /// </summary>
    /// <param name="cylinder"></param>
    public void CylinderRote(Transform cylinder)
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, cylinder, "turnOnLock");
        //翻转的值增减
        float tmpIndex = cylinder.GetComponent<SpriteRenderer>().material.GetFloat("_ScrollX") + index;
        //获取将要翻转的角度
        float tmpRote = MainManager.instance().FloatOfIndex(tmpIndex, 2);
        // Each turn adds index, so a cylinder steps 0, -0.2, -0.4, -0.6, -0.8. The next step,
        // about -1.0, falls at or below -0.95 and wraps back to 0.
        if (tmpRote <= -0.95f)
        {
            tmpRote = 0f;
        }
        cylinder.GetComponent<SpriteRenderer>().material.SetFloat("_ScrollX", tmpRote);
        cylinder.GetChild(0).GetComponent<SpriteRenderer>().material.SetFloat("_ScrollX", tmpRote);
        //判断是否成功
        GameJudge();
    }
    /// <summary>
    /// 游戏判断
    /// </summary>
    public void GameJudge()
    {
        // Rebuilt on every judgement, in Lock's child order.
        PlayerIndex.Clear();
        foreach(Transform trans in Lock)
        {
            // Maps a scroll value back to a number: 0 gives 2, and -0.8 gives -0.8 / -0.2 + 2 = 6.
            // Anything above 9 wraps to 1.
            float tmp = trans.GetComponent<SpriteRenderer>().material.GetFloat("_ScrollX") / index + 2f;
            if (tmp > 9f) tmp = 1f;
            PlayerIndex.Add(tmp);
        }
        if(ContainsAll())
        {
            PlayEnd();
        }
    }
    /// <summary>
    /// 判断是否属性相同
    /// </summary>
    /// <returns></returns>
    public bool ContainsAll()
    {
        // Only membership is tested: each target must appear somewhere in PlayerIndex, not
        // necessarily at the same cylinder. The comparison is exact float equality through
        // List.Contains, and a repeated target is satisfied by a single matching cylinder.
        for (int i = 0; i < CylinderIndex.Count; i++)
        {
            if (!PlayerIndex.Contains(CylinderIndex[i]))
            {
                return false;//只要有一个不为 则提前返回
            }
        }
        return true;//如果 所以都包含 则 为 true
    }
    /// <summary>
    /// GAME END
    /// </summary>
    public void PlayEnd()
    {
        // The skip button is hidden so a skip cannot follow a solved lock.
        SkipBut.gameObject.SetActive(false);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "openLock");
        // Rotates the whole lock to -10° on Z over 0.5 s. The lock is hidden and the return button
        // shown only when the tween completes.
        Lock.DOLocalRotate(new Vector3(0f, 0f, -10f), 0.5f, RotateMode.Fast).OnComplete(() =>
        {
            Lock.gameObject.SetActive(false);
            ReturnLock.SetActive(false);
            ReturnBut.SetActive(true);
        });
        // Colliders are disabled at once, so no cylinder can be turned while the tween runs.
        foreach (Transform trans in Lock)
        {
            trans.GetComponent<BoxCollider2D>().enabled = false;
        }
        // Shows the text for language key "640" in the current language.
        Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["640"].getContent(DataManager.Instance.language), "");
        // true marks a solved finish; GameSkip reports false for the same minigame.
        GameManager.instance().FinishGame(firstPersonScene.sgid, true);
    }
    /// <summary>
    /// Game跳过方法
    /// </summary>
    public void GameSkip()
    {
        // Forces every cylinder to its solved position using the same mapping as Start, so the
        // lock shows the answer before it opens.
        for (int i = 0; i < Lock.childCount; i++)
        {
            Lock.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
            float tmp = CylinderIndex[i] - 2f;
            if (tmp < 0)
            {
                tmp = 8f;
            }
            Lock.GetChild(i).GetComponent<SpriteRenderer>().material.SetFloat("_ScrollX", tmp * index);
            Lock.GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().material.SetFloat("_ScrollX", tmp * index);
        }
        SkipBut.gameObject.SetActive(false);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, "openLock");
        Lock.DOLocalRotate(new Vector3(0f, 0f, -10f), 0.5f, RotateMode.Fast).OnComplete(() =>
        {
            Lock.gameObject.SetActive(false);
            ReturnLock.SetActive(false);
            ReturnBut.SetActive(true);
        });
        foreach (Transform trans in Lock)
        {
            trans.GetComponent<BoxCollider2D>().enabled = false;
        }
        Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["640"].getContent(DataManager.Instance.language), "");
        // false records the finish as a skip rather than a solve.
        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
    }
    /// <summary>
    /// 跳过
    /// </summary>
    public void SkipDown()
    {
        // On Windows a skip happens only in juqing difficulty, and other difficulties do nothing
        // here.
        if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if(DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On mobile the request goes to the rewarded video ad with the reward type and
            // minigame id; this method does not call GameSkip itself.
            List<object> shows = new List<object>();
            shows.Add(ConstPara.adAwardType.gameSkip);
            shows.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(shows);
        }
    }
}
