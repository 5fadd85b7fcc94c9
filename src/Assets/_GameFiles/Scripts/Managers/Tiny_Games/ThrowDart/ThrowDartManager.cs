/*
 * Runs a dart-throwing minigame on a spinning disk. A click on the play button calls PlayDown,
 * which in chapter "4" takes EveryMoney from the saved currency once per round and starts the disk
 * turning. A click on the dart calls DartGame, which tweens the dart down, pins a mark at a random
 * polar spot on the disk, then slows the disk to a stop over five seconds. After the stop, chapter
 * "4" scores the mark's angle against the ScoreScope ranges. The next throw then starts after one
 * second, or after MaxPlayIndex throws the round resets and the buttons return.
 */
using DG.Tweening;
using Util = Game.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ThrowDartManager : MonoBehaviour
{
    FirstPersonScene firstPersonScene;
    public float RotZSpeed = 5;
    public Transform Disk;
    public Transform Dart;
    public GameObject DartMark;
    public GameObject PlayBut;
    /// <summary>
    /// Degrees added per frame; reset from RotZSpeed in PlayDown and tweened to zero after each
    /// throw.
    /// </summary>
    private float DiskRotZSpeed;
    private float DiskRotZ;
    private Vector3 DartStartPos;
    private float KnifeMoney;
    public Text KnifeMoneyText;
    bool isRot;
    public float DiskR = 4.5f;
    public int EveryMoney = 10;
    /// <summary>
    /// Group j of these ranges pays Scores[j], so Scores needs an entry for each group that can
    /// match.
    /// </summary>
    private List<Vector2[]> ScoreScope = new List<Vector2[]>();
    public Vector2[] ScoreScope_1;
    public Vector2[] ScoreScope_2;
    public Vector2[] ScoreScope_3;
    public int[] Scores;
    /// <summary>
    /// Angle in degrees of the latest mark, measured in the disk's local space, and read by
    /// GameScore.
    /// </summary>
    public float Dartangle = 0;
    /// <summary>
    /// Stays false after the charge until the round ends, so one round of MaxPlayIndex throws costs
    /// EveryMoney only once.
    /// </summary>
    bool isMoney = true;
    public int MaxPlayIndex =3;
    int Playindex;
    public GameObject BackBut;
    private static ThrowDartManager _instance;
    float OperatingRatio;

    public static ThrowDartManager instance()
    {
        return _instance;
    }

    private void Awake()
    {
        // Each Awake overwrites the shared instance, so the last one to wake is the one returned.
        _instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        // Added in this order so that range groups 1, 2 and 3 become indexes 0, 1 and 2.
        ScoreScope.Add(ScoreScope_1);
        ScoreScope.Add(ScoreScope_2);
        ScoreScope.Add(ScoreScope_3);
        firstPersonScene = transform.GetComponent<FirstPersonScene>();
        DartStartPos = Dart.localPosition;
        DiskRotZSpeed = RotZSpeed;
        Dart.gameObject.SetActive(false);

        KnifeMoney = Util.Singleton<DataManager>.Instance.save.tongCurrency.getValue();

        KnifeMoneyText.text = KnifeMoney.ToString();
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            OperatingRatio = ConstPara.OperatingRatio;
        }
        else
        {
            OperatingRatio = 1.0f;
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (isRot)
        {
            DiskRotation();
        }

        ThrowDart();
    }

    public void DiskRotation()
    {
        // Grows per frame, not per second, and is only reset to 0 when PlayDown runs.
        DiskRotZ = DiskRotZ + DiskRotZSpeed * OperatingRatio;
        Disk.localEulerAngles = new Vector3(Disk.localEulerAngles.x, Disk.localEulerAngles.y, DiskRotZ);
    }

    public void ThrowDart()
    {
        // Returns early when either MainManager.UITest check is true, so neither the dart nor the
        // play button reacts.
        if (MainManager.instance().UITest(Input.mousePosition))
        {
            return;
        }
        if (MainManager.instance().UITest(Input.mousePosition, Input.mousePosition))
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 origin = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 mousePosInRender1 = Input.mousePosition;
            mousePosInRender1.z = origin.z;
            Vector3 mousePosInRender = Input.mousePosition;
            // Uses the camera's distance along z so that ScreenToWorldPoint gives a point near the
            // z = 0 plane.
            mousePosInRender.z = Mathf.Abs(Camera.main.transform.position.z);
            // A zero direction makes this return the collider lying under that point.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(mousePosInRender), Vector2.zero, 1000);
            if (hit.collider != null)
            {
                // The tween check stops a second throw while the dart is still moving.
                if (hit.collider.name == "Dart" && !DOTween.IsTweening(Dart))
                {
                    DartGame();
                }
                if (hit.collider.name == "PlayBut")
                {
                    PlayDown();
                    PlayBut.SetActive(false);
                    BackBut.SetActive(false);
                }
            }
        }

    }

    public void PlayDown()
    {
        if (Util.Singleton<DataManager>.Instance.save.chacpter == "4")
        {
            if (KnifeMoney >= EveryMoney)
            {
                if (isMoney)
                {
                    KnifeMoney -= EveryMoney;
                    KnifeMoneyText.text = KnifeMoney.ToString();
                    Util.Singleton<DataManager>.Instance.save.tongCurrency.setValue(KnifeMoney);
                    isMoney = false;
                }
            }
            else
            {
                // With too little currency, a hint is shown and the scene is removed through
                // StageManager.
                Canvas_Main.instance().OpenHintLine(Util.Singleton<DataManager>.Instance.languageModles["1673"].getContent(Util.Singleton<DataManager>.Instance.language));
                StageManager.instance().desFirstPersonScene();

            }
        }

            DiskRotZSpeed = RotZSpeed;
        isRot = true;
        Dart.gameObject.SetActive(true);
        DiskRotZ = 0;
    }

    public void InsDartMark()
    {

        // Parenting to Disk makes the mark turn with the disk, and lets round-end cleanup destroy
        // it.
        GameObject DartMarkIns = Instantiate(DartMark, Disk);
        DartMarkIns.transform.localPosition = DartMarkPos();
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, DartMarkIns.transform, "DartThud");
    }

    public Vector3 DartMarkPos()
    {
        // The integer overload gives whole degrees from 0 to 359. Sin gives x and Cos gives y, so
        // 0 is local +y. For example, angle 90 with r 2 gives (2, 0, 0).
        Dartangle = Random.Range(0, 360);
        float r = Random.Range(1.5f, DiskR);
        float x = Mathf.Sin(Dartangle * Mathf.Deg2Rad) * r;
        float y = Mathf.Cos(Dartangle * Mathf.Deg2Rad) * r;
        return new Vector3(x, y, 0);
    }

    // 射中射靶游戏的分数计算
    public void GameScore(float angle)
    {
        int i = isconsote(angle);
        if (i != -1)
        {
            KnifeMoney = KnifeMoney + Scores[i];
        }
        else
        {
            // An angle outside every range refunds EveryMoney instead of paying from Scores.
            KnifeMoney = KnifeMoney + EveryMoney;
            Canvas_Main.instance().OpenHintLine(Util.Singleton<DataManager>.Instance.languageModles["1672"].getContent(Util.Singleton<DataManager>.Instance.language));
        }

        KnifeMoneyText.text = KnifeMoney.ToString();
        Util.Singleton<DataManager>.Instance.save.tongCurrency.setValue(KnifeMoney);
    }

    //判断角度值在扇形弧的范围之内，返回索引
    public int isconsote(float angle)
    {
        // Bounds are exclusive and the first matching group wins. With ScoreScope_1 = [(0, 30)],
        // an angle of 15 returns 0, while an angle of 30 falls through.
        for (int j = 0; j < ScoreScope.Count; j++)
        {
            for (int i = 0; i < ScoreScope[j].Length; i++)
            {
                if (angle > ScoreScope[j][i].x && angle < ScoreScope[j][i].y)
                {
                    return j;
                }
            }
        }
        return -1;
    }

    //投飞镖小游戏
    public void DartGame()
    {
        Playindex++;
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "Dart");
        // Drops the dart to local y -2 over one second. It is hidden afterwards, so its collider
        // stops taking clicks until PlayDown shows it again.
        Dart.DOLocalMoveY(-2, 1).OnComplete(() =>
        {
            Dart.gameObject.SetActive(false);
            Dart.localPosition = DartStartPos;
            InsDartMark();
            // Scoring waits until the disk's speed has eased to zero over five seconds.
            DOTween.To(() => DiskRotZSpeed, x => DiskRotZSpeed = x, 0, 5).OnComplete(() =>
            {
                if (Util.Singleton<DataManager>.Instance.save.chacpter == "4")
                {
                    GameScore(Dartangle);
                }
                // The counter is checked after the score, so the last throw is still scored before
                // the round resets.
                if (Playindex >= MaxPlayIndex)
                {
                    isRot = false;
                    isMoney = true;
                    Playindex = 0;
                    PlayBut.SetActive(true);
                    BackBut.SetActive(true);
                    if (Util.Singleton<DataManager>.Instance.save.chacpter == "3")
                    {
                        GameManager.instance().FinishGame(firstPersonScene.sgid,false);
                    }
                    foreach (Transform item in Disk)
                    {
                        Destroy(item.gameObject);
                    }
                }
                else
                {
                    StartCoroutine(DeferPlay());
                }

            });
        });



    }

    IEnumerator DeferPlay()
    {
        // After the one-second pause, PlayDown runs again; in chapter "4" isMoney is false, so no
        // new charge is taken.
        yield return new WaitForSeconds(1);
        PlayDown();
    }
}
