/*
 * Runs a ball-launching mini game. Awake spawns the table prefab and caches its Sphere ball, Gun
 * rod and ZB object. PlayGame starts a round and may charge an entry fee; PullRod charges and
 * fires the ball while isGame is true; GameScore adds points and ends the round after MaxPlayIndex
 * shots. Behaviour forks on the saved chapter: in "4" shots use the charged force and each round
 * costs OnceIndex currency, while in "3" every shot uses MaxGIndex and the round finishes the
 * small game. PlayerScore mirrors the saved oldDianCurrency value and is written back after every
 * change.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BouncyBallManager : MonoBehaviour
{
    FirstPersonScene firstPersonScene;
    GameObject Ballance;
    GameObject ZhuoMian;
    GameObject QiuGan;
     [HideInInspector] public GameObject ZBobject;
    public float GravityIndex;
    Vector3 QGStartPos;
    [HideInInspector] public Vector3 BStartPos;
    public bool isGame;

    /// <summary>
    /// For each frame the rod is held, it moves PIndex along local z and GravityIndex grows by
    /// GIndex; at 1000 per frame the default 55000 cap is reached after 55 frames.
    /// </summary>
    float PIndex = 0.001f;
    float GIndex = 1000f;
    public float MaxGIndex = 55000f;
    public int OnceIndex = 50;
    bool isPlay;
    public int[] Scores;
    public float PlayerScore;
    /// <summary>
    /// True while the next chapter "4" round still has to pay its entry fee; it is cleared after
    /// paying and set again when a round ends.
    /// </summary>
    bool isMoney = true;
    public Text ScoreText;
    public Button PlayBut;
    public GameObject BackBut;
    public int MaxPlayIndex = 3;
    /// <summary>
    /// Shots fired this round; incremented on release and compared with MaxPlayIndex in GameScore.
    /// </summary>
    public int Playindex;
    GameObject GunObj;
    private static BouncyBallManager _instance;
    public static BouncyBallManager instance()
    {
        return _instance;
    }
    void Awake()
    {

        _instance = this;
        // The table prefab is the second entry of MainManager's small-game list, parented under
        // this object's first child; the Sphere, Gun and ZB children looked up next must exist in
        // it.
        ZhuoMian = Instantiate(MainManager.instance().smallGameScenePrefab[1], transform.GetChild(0));
        Ballance = ZhuoMian.transform.Find("Sphere").gameObject;
        QiuGan = ZhuoMian.transform.Find("Gun").gameObject;
        // The rod's start position is kept so RodOut can put it back after each shot.
        QGStartPos = QiuGan.transform.localPosition;
        BStartPos = Ballance.transform.localPosition;
        ZBobject= ZhuoMian.transform.Find("ZB").gameObject;
    }
    void Start()
    {
        firstPersonScene = transform.GetComponent<FirstPersonScene>();
        
        Ballance.SetActive(true);
        Ballance.GetComponent<Rigidbody>().isKinematic = false;
        ScoreText.text= PlayerScore.ToString();
        PlayBut.onClick.AddListener(PlayGame);


    }
    void OnEnable()
    {
        // OnEnable runs after Awake and before Start, so the first round begins once the table
        // exists but before the play button listener is added.
        PlayGame();

    }
    void Update()
    {
        if (isGame)
        {
            PullRod();
        }
    }
    /// <summary>
    /// 拉杆控制
    /// </summary>
    public void PullRod()
    {

        // Pointer input over UI is ignored by either UITest overload, so clicks on buttons never
        // charge the rod.
        if (MainManager.instance().UITest(new Vector2(Input.mousePosition.x, Input.mousePosition.y)))
        {
            return;
        }
        if (MainManager.instance().UITest(Input.mousePosition, Input.mousePosition))
        {
            return;
        }
        if (Input.GetMouseButton(0))
        {
            //判断角度
            
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
            {
                if (hit.collider != null)
                {
                    // Only a hit on the collider named Gun charges; GunObj records that this press
                    // touched the rod, so release knows to fire.
                    if (hit.collider.name == "Gun")
                    {
                        GunObj = hit.collider.gameObject;
                        GravityIndex += GIndex;
                        QiuGan.transform.localPosition += new Vector3(0, 0, PIndex);

                        // Rod travel is clamped at local z 0.15 and the force at MaxGIndex.
                        if (QiuGan.transform.localPosition.z >= 0.15f)
                        {
                            QiuGan.transform.localPosition = new Vector3(QiuGan.transform.localPosition.x, QiuGan.transform.localPosition.y, 0.15f);
                        }

                        if (GravityIndex >= MaxGIndex)
                        {
                            GravityIndex = MaxGIndex;
                        }
                    }
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (GunObj != null)
            {
                // Chapter "4" fires with the charged force and chapter "3" always with MaxGIndex;
                // in any other chapter no force is applied, but the shot still counts.
                if (Game.Util.Singleton<DataManager>.Instance.save.chacpter == "4")
                {
                    Ballance.transform.GetComponent<Rigidbody>().AddForce(new Vector3(0, 0, GravityIndex));
                }
                else if (Game.Util.Singleton<DataManager>.Instance.save.chacpter == "3")
                {
                    Ballance.transform.GetComponent<Rigidbody>().AddForce(new Vector3(0, 0, MaxGIndex));
                }

                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, QiuGan.transform, "DartThud",false,1f);
                // Clearing isGame stops Update from polling; RodOut returns the rod 0.3 s later
                // and resets GravityIndex to 0 for the next charge.
                StartCoroutine(RodOut());
                Playindex++;
                GunObj = null;
                isGame = false;
            }



        }
    }
    public IEnumerator RodOut()
    {

        yield return new WaitForSeconds(0.3f);
        QiuGan.transform.localPosition = QGStartPos;
        GravityIndex = 0;

    }
    /// <summary>
    /// 获取分数
    /// </summary>
    /// <param name="index"></param>
    public void GameScore(int index)
    {
        // An index at or above Scores.Length is ignored entirely; a negative one adds nothing but
        // still runs the end-of-round check.
        if (index < Scores.Length)
        {
            if (isPlay)
            {
                if (index >= 0)
                {
                    PlayerScore += Scores[index];
                    ScoreText.text = PlayerScore.ToString();
                    Game.Util.Singleton<DataManager>.Instance.save.oldDianCurrency.setValue(PlayerScore, true);
                }
                // With the default MaxPlayIndex of 3, the round ends on the score reported after
                // the third shot.
                if (Playindex >= MaxPlayIndex)
                {
                    //结束游戏
                    isPlay = false;
                    // isMoney is re-armed so that the next chapter "4" round charges its fee
                    // again.
                    isMoney = true;
                    Playindex = 0;
                    BackBut.SetActive(true);
                    if (Game.Util.Singleton<DataManager>.Instance.save.chacpter == "3")
                    {
                        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
                    }
                    else if (Game.Util.Singleton<DataManager>.Instance.save.chacpter == "4")
                    {
                        PlayBut.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    public void PlayGame()
    {
        BackBut.SetActive(false);
        PlayBut.gameObject.SetActive(false);
        Playindex = 0;
        isPlay = true;
        // The score is reloaded from the saved currency at the start of every round.
        PlayerScore = Game.Util.Singleton<DataManager>.Instance.save.oldDianCurrency.getValue();
        if (Game.Util.Singleton<DataManager>.Instance.save.chacpter == "4")
        {
            // Example: with 120 saved and OnceIndex 50, the ZB object is shown and 70 is saved;
            // with 30 saved, a localized hint (key "1673") is shown and the first-person scene is
            // closed.
            if (PlayerScore >= OnceIndex)
            {
                if (isPlay)
                {
                    ZBobject.SetActive(true);
                    if (isMoney)
                    {
                        PlayerScore -= OnceIndex;
                        ScoreText.text = PlayerScore.ToString();
                        Game.Util.Singleton<DataManager>.Instance.save.oldDianCurrency.setValue(PlayerScore, true);
                        isMoney = false;
                    }

                }

            }
            else
            {
                Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1673"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                isGame = false;
                StageManager.instance().desFirstPersonScene();
            }

        }
        else if (Game.Util.Singleton<DataManager>.Instance.save.chacpter == "3")
        {
            if (isPlay)
            {
                // Chapter "3" rounds are free and hide the ZB object.
                ZBobject.SetActive(false);
            }

        }
    }

}
