/*
 * Runs a two-stage minigame: a cup-pouring puzzle, then a timed bubble-tapping sequence that dyes
 * a cloth. Update sends each click to CupMove and DownQTE. A win in GameDecide, a skip, or a saved
 * isSplitWater flag moves play on through TieDyeInit. From there, the InvokeQTE coroutine and the
 * two Spine Complete callbacks pass control in a loop keyed by QTEIndex until PlayEnd or a game
 * over. The static instance is set in Awake, so other scripts can reach it only after this object
 * has awakened.
 */
using DG.Tweening;
using Game.Util;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DivideWaterManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;
    public GameObject DivideWater;
    public GameObject TieDye;

    /// <summary>
    /// Holds the most recently awakened manager; a later instance overwrites an earlier one.
    /// </summary>
    private static DivideWaterManager _instance;
    /// <summary>
    /// 获取实例
    /// </summary>
    /// <returns></returns>
    public static DivideWaterManager instance()
    {
        return _instance;
    }

    /// <summary>
    /// UpCup receives water and DownCup pours it; both are chosen by clicks in CupMove.
    /// </summary>
    [HideInInspector] public GameObject UpCup;
    [HideInInspector] public GameObject DownCup;
    public GameObject Cup_0;
    public GameObject Cup_1;
    /// <summary>
    /// While true, CupMove is not called from Update, so cup clicks are ignored during a pour.
    /// </summary>
    [HideInInspector] public bool isUpwater;

    public Transform TieDyeBk;
    public GameObject TieDyeCloth;
    public GameObject Vat;

    public SkeletonAnimation QTESpine;
    public SkeletonAnimation TextSpine;
    /// <summary>
    /// Counts bubbles tapped so far. It indexes QTEpos, ClothSprites and TextAnimations, so each
    /// array needs enough entries for every step.
    /// </summary>
    int QTEIndex;
    public Sprite[] ClothSprites;
    Spine.Animation[] TextAnimations;
    public List<Vector3> QTEpos;
    public Button SkipBut;
    IEnumerator QTEInvoke;

    void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Every animation in the text skeleton is one step, so its count sets how many bubbles
        // must be tapped.
        TextAnimations = TextSpine.Skeleton.Data.Animations.Items;

        // A minigame already finished shows the final cloth at full opacity and stops any pending
        // bubble, with no skip offered.
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            SkipBut.gameObject.SetActive(false);

            DivideWater.SetActive(false);
            TieDye.SetActive(true);
            TieDyeCloth.SetActive(true);
            if (QTEInvoke != null)
            {
                StopCoroutine(QTEInvoke);
            }
            QTESpine.gameObject.SetActive(false);
            QTESpine.GetComponent<CircleCollider2D>().enabled = false;
            TextSpine.gameObject.SetActive(false);
            TieDyeCloth.GetComponent<SpriteRenderer>().sprite = ClothSprites[ClothSprites.Length - 1];
            TieDyeCloth.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

            AudioManager.instance().PauseBGM(true);
            TieDye.GetComponent<AudioSource>().Stop();

            DataManager.Instance.save.isSplitWater = true;
        }
        else
        {
            // A saved water win resumes at the dyeing stage; otherwise play starts at the cups.
            if (DataManager.Instance.save.isSplitWater)
            {
                TieDyeInit();
            }
            else
            {
                DivideWater.SetActive(true);
                TieDye.SetActive(false);
            }

            SkipBut.onClick.AddListener(SkipDown);
            // On Windows the skip button stays only in the juqing difficulty; other platforms keep
            // it and pay for skips through an ad.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                if (DataManager.Instance.save.difficulty != (int)ConstPara.difficultyMode.juqing)
                {
                    SkipBut.gameObject.SetActive(false);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Cup selection is locked during a pour, but bubble clicks are checked every frame in both
        // stages.
        if (!isUpwater)
        {
            CupMove();
        }

        DownQTE();
    }

    /******************************************分水游戏开始*/
    /// <summary>
    /// 选中杯子
    /// </summary>
    public void CupMove()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 v = Input.mousePosition;
            // Setting the depth to the camera's distance gives ScreenToWorldPoint a point in front
            // of the camera. A zero-direction 2D raycast then returns the collider under the
            // cursor.
            v.z = Mathf.Abs(Camera.main.transform.position.z);
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(v), Vector2.zero, 1000);
            if (hit.collider != null)
            {
                if (hit.collider.tag == "cup")
                {
                    // The first cup clicked becomes the source and is raised. Clicking it again
                    // lowers it. Clicking another cup makes that one the target and starts a pour.
                    if (DownCup == null)
                    {
                        DownCup = hit.collider.gameObject;
                        DownCup.GetComponent<Cup>().CupUp();
                    }
                    else
                    {
                        if (hit.collider.gameObject == DownCup)
                        {
                            DownCup.GetComponent<Cup>().CupDown();
                        }
                        else
                        {
                            UpCup = hit.collider.gameObject;
                            Upwater();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 上水
    /// </summary>
    public void Upwater()
    {
        // An empty source or a full target shows a hint and lowers the source without pouring.
        if (DownCup.GetComponent<Cup>().Litre <= 0)
        {
            Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["967"].getContent(DataManager.Instance.language), "");
            DownCup.GetComponent<Cup>().CupDown();
            return;
        }
        if (UpCup.GetComponent<Cup>().Litre >= UpCup.GetComponent<Cup>().MaxLitre)
        {
            Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["968"].getContent(DataManager.Instance.language), "");
            DownCup.GetComponent<Cup>().CupDown();
            return;
        }
        isUpwater = true;
        // Places the source 2 units left of the target so the pour lines up.
        DownCup.transform.localPosition = new Vector3(UpCup.transform.localPosition.x - 2, DownCup.transform.localPosition.y, DownCup.transform.localPosition.z);

        // Pours the smaller of the target's free space and the source's water. For example, a
        // target with MaxLitre 5 and Litre 2 has 3 free, so a source holding 8 pours 3.
        int num = UpCup.GetComponent<Cup>().MaxLitre - UpCup.GetComponent<Cup>().Litre;
        if (num > DownCup.GetComponent<Cup>().Litre)
        {
            num = DownCup.GetComponent<Cup>().Litre;
        }
        DownCup.GetComponent<Cup>().WaterDown(num);
        UpCup.GetComponent<Cup>().WaterUp(num);
    }
    /// <summary>
    /// 判定是否胜利
    /// </summary>
    public void GameDecide()
    {
        // The puzzle is won when either named cup holds exactly 8.
        if (Cup_0.GetComponent<Cup>().Litre == 8 || Cup_1.GetComponent<Cup>().Litre == 8)
        {
            Debug.Log("分水成功！");
            SkipBut.gameObject.SetActive(false);
            DataManager.Instance.save.isSplitWater = true;
            MainManager.instance().autoSaveData();
            TieDyeInit();
        }
    }
    /****=========游戏结束*******************************/

    /******************************************染布游戏开始*/

    /// <summary>
    /// 染布游戏初始化
    /// </summary>
    public void TieDyeInit()
    {
        // Resets the step counter and starts the first bubble after a fixed 3-second delay.
        QTEIndex = 0;

        DivideWater.SetActive(false);
        TieDye.SetActive(true);
        TieDyeCloth.SetActive(true);

        QTEInvoke = InvokeQTE(3f);
        StartCoroutine(QTEInvoke);

        TieDyeCloth.GetComponent<SpriteRenderer>().sprite = ClothSprites[QTEIndex];

        // Both Complete handlers are added here, and each call adds them again.
        QTESpine.AnimationState.Complete += new Spine.AnimationState.TrackEntryDelegate(QTEComplete);

        TextSpine.gameObject.SetActive(false);
        TextSpine.AnimationState.Complete += new Spine.AnimationState.TrackEntryDelegate(TextComplete);

        Vat.SetActive(false);
        QTESpine.GetComponent<CircleCollider2D>().enabled = true;

        AudioManager.instance().PauseBGM(false);

        SkipBut.gameObject.SetActive(true);
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (DataManager.Instance.save.difficulty != (int)ConstPara.difficultyMode.juqing)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 播放QTE完毕
    /// </summary>
    /// <param name="trackEntry"></param>
    void QTEComplete(TrackEntry trackEntry)
    {
        // Switches on the finished entry's string form, matched against the animation names "QTE",
        // "QTE1", "dianji" and "die".
        switch (trackEntry.ToString())
        {
            // The bubble animation ran out without a tap, so it plays "die"; when that finishes,
            // the game-over screen opens.
            case "QTE":
                QTESpine.AnimationState.SetAnimation(0, "die", false);
                Debug.Log("未点击气泡");
                QTESpine.GetComponent<CircleCollider2D>().enabled = false;
                break;
            case "QTE1":
                // A tap swapped in "QTE1"; when it ends, the bubble bursts, the step advances and
                // that step's text plays.
                QTESpine.AnimationState.SetAnimation(0, "dianji", false);
                QTESpine.GetComponent<CircleCollider2D>().enabled = false;
                Debug.Log("点击气泡");

                // The drum sound is skipped when a child named DrumDown already sits under the
                // bubble.
                if (QTESpine.transform.Find("DrumDown") == null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, QTESpine.transform, "DrumDown", false, 1);
                }

                TextSpine.gameObject.SetActive(true);

                QTEIndex++;
                // Text animation QTEIndex-1 belongs to the step just reached; for example, the
                // first tap plays animation 0.
                if (QTEIndex <= TextAnimations.Length)
                {
                    TextSpine.AnimationState.SetAnimation(0, TextAnimations[QTEIndex - 1].Name, false);
                }

                // Scrolls the background up 4.32 units per step; step 3 moves it to y = 12.96 over
                // 1.6 seconds.
                TieDyeBk.DOLocalMoveY(QTEIndex * 4.32f, 1.6f);
                // Only steps 6 through 9 dip the cloth into the vat; all other steps hide the vat.
                if (QTEIndex >= 6 && QTEIndex <= 9)
                {
                    DyeCloth();
                }
                else
                {
                    Vat.SetActive(false);
                }
                break;
            case "dianji":
                QTESpine.gameObject.SetActive(false);
                Debug.Log("气泡破碎");
                // Turns the collider back on, ready for the next bubble, which is activated by
                // InvokeQTE.
                QTESpine.GetComponent<CircleCollider2D>().enabled = true;
                break;
            case "die":
                QTESpine.gameObject.SetActive(false);
                GameOverManager.instance().PlayOver(ConstPara.PlayerOver.foreword);
                Debug.Log("死亡");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 播放文字完毕
    /// </summary>
    /// <param name="trackEntry"></param>
    void TextComplete(TrackEntry trackEntry)
    {
        // Each finished text shows the cloth sprite for the current step. It then schedules the
        // next bubble, or ends the game once QTEIndex reaches the text count.
        TextSpine.gameObject.SetActive(false);
        TieDyeCloth.GetComponent<SpriteRenderer>().sprite = ClothSprites[QTEIndex];

        if (QTEIndex < TextAnimations.Length)
        {
            // The integer overload of Random.Range excludes its maximum, so the next bubble waits
            // 1, 2 or 3 whole seconds.
            QTEInvoke = InvokeQTE(Random.Range(1, 4));
            StartCoroutine(QTEInvoke);
        }
        else
        {
            PlayEnd();
        }
    }

    public IEnumerator InvokeQTE(float time)
    {
        yield return new WaitForSeconds(time);

        // The bubble is placed at this step's entry in QTEpos before it appears.
        QTESpine.transform.localPosition = QTEpos[QTEIndex];
        QTESpine.gameObject.SetActive(true);
        QTESpine.AnimationState.SetAnimation(0, "QTE", false);
    }

    /// <summary>
    /// 通关动画
    /// </summary>
    public void PlayEnd()
    {
        SkipBut.gameObject.SetActive(false);
        // Fades the finished cloth in from transparent to opaque over 1 second. FinishGame is then
        // told the game was completed by play (true).
        TieDyeCloth.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        TieDyeCloth.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 1), 1);

        GameManager.instance().FinishGame(firstPersonScene.sgid, true);

        AudioManager.instance().PauseBGM(true);
        TieDye.GetComponent<AudioSource>().Stop();
    }

    /// <summary>
    /// 判定是否点击气泡
    /// </summary>
    public void DownQTE()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 v = Input.mousePosition;
            v.z = Mathf.Abs(Camera.main.transform.position.z);
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(v), Vector2.zero, 1000);
            if (hit.collider != null)
            {
                // Only a collider named "QTE" counts as a bubble tap; the swap to "QTE1" is
                // handled when that animation completes.
                if (hit.collider.name == "QTE")
                {
                    QTESpine.AnimationState.SetAnimation(0, "QTE1", false);
                }
            }
        }
    }
    /// <summary>
    /// 染布
    /// </summary>
    public void DyeCloth()
    {
        Vat.SetActive(true);
        // The pouring sound is skipped when the vat already has a child named jiaoShui.
        if (Vat.transform.Find("jiaoShui") == null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Vat.transform, "jiaoShui", false, 1);
        }
        // Yoyo with 2 loops lowers the cloth to y = -4 and raises it back, taking 2 seconds in
        // all.
        TieDyeCloth.transform.DOLocalMoveY(-4, 1f).SetLoops(2, LoopType.Yoyo);
    }
    /****=========游戏结束*******************************/

    /// <summary>
    /// 按钮功能实现
    /// </summary>
    public void SkipDown()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Windows skips straight away only in juqing difficulty. Mobile passes the gameSkip
            // award type and sgid to the rewarded-video handler instead.
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            List<System.Object> param = new List<object>();
            param.Add(ConstPara.adAwardType.gameSkip);
            param.Add(firstPersonScene.sgid);

            AdvertisingManager.instance().OnClickRewardVideoAD(param);
        }
    }
    /// <summary>
    /// 跳过小游戏
    /// </summary>
    public void GameSkip()
    {
        // Once the water stage is done, skipping stops the bubble loop and shows the final cloth.
        // FinishGame is told false, unlike PlayEnd.
        if (DataManager.Instance.save.isSplitWater)
        {
            if (QTEInvoke != null)
            {
                StopCoroutine(QTEInvoke);
            }
            QTESpine.gameObject.SetActive(false);
            QTESpine.GetComponent<CircleCollider2D>().enabled = false;
            TextSpine.gameObject.SetActive(false);
            TieDyeCloth.GetComponent<SpriteRenderer>().sprite = ClothSprites[ClothSprites.Length - 1];

            SkipBut.gameObject.SetActive(false);
            TieDyeCloth.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            TieDyeCloth.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 1), 1);

            GameManager.instance().FinishGame(firstPersonScene.sgid, false);
            AudioManager.instance().PauseBGM(true);
            TieDye.GetComponent<AudioSource>().Stop();
        }
        else
        {
            // Skipping the cup puzzle saves it as won and starts the dyeing stage instead of
            // ending the minigame.
            SkipBut.gameObject.SetActive(false);
            DataManager.Instance.save.isSplitWater = true;
            MainManager.instance().autoSaveData();
            TieDyeInit();
        }
    }
}
