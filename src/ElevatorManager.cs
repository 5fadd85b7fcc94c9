/*
 * Runs a puzzle driven by clicks on carriers and on the elevator, whose own components do the
 * moving; it is won once every UpBank child is active. A clock of sprite digits tracks elapsed
 * time. Start shows either the finished layout for an already completed game or the start layout.
 * Update routes each click or touch to the object hit and advances the end-time counter. Other
 * code calls SceneChange to add travel time, which moves the door halves and the slider and starts
 * the counter, and calls GameDecide to choose a win (PlayEnd) or a loss (gameEnd).
 */
using UnityEngine;
using Game.Util;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;


public class ElevatorManager : MonoBehaviour
{

    public FirstPersonScene firstPersonScene;

    /// <summary>
    /// Its children are shown or hidden as a group: Init hides them all, and the game counts as won
    /// once every one is active.
    /// </summary>
    public Transform UpBank;

    /// <summary>
    /// Init shows all of these children, and the finished layout hides them all.
    /// </summary>
    public Transform DownBank;

    public Transform Elevator;

    /// <summary>
    /// Pool of carrier slots: ElevatorCarrier hands out the first inactive child, and Init hides
    /// each one and sets its weight to 0.
    /// </summary>
    public Transform ElevatorCarriers;

    /// <summary>
    /// Position markers the elevator snaps to: DownElevator in Init, UpElevator in the finished
    /// layout.
    /// </summary>
    public Transform UpElevator;

    public Transform DownElevator;

    public GameObject GameOverUI;

    public GameObject GameTimeUI;

    /// <summary>
    /// The first child is moved as the left door half and the second as the right half. They tween
    /// apart by 0.23 local units per second of added time.
    /// </summary>
    public Transform Door;

    public GameObject GameEndTimeUI;

    public Transform GameEndTimeSlider;

    [HideInInspector]
    public int ElevatorIndex;

    public int ElevatorTime;

    public int ElevatorMaxIndex = 2;

    /// <summary>
    /// Digit sprites indexed by a time value. There must be an entry for every index shown, and the
    /// end-time display can reach EndTime.
    /// </summary>
    public Sprite[] TimeSprites;

    /// <summary>
    /// Total time added by SceneChange since the last reset. Only gameEnd sets it back to 0.
    /// </summary>
    private int GameTime = 0;

    /// <summary>
    /// Start saves the door and slider positions so ResetDown can undo the tweens. They are not
    /// saved when Start takes the finished-game path.
    /// </summary>
    private Vector3 LeftDoorStartPos;

    private Vector3 RightDoorStartPos;

    private Vector3 SliderStartPos;

    /// <summary>
    /// Limit compared with GameTime in GameDecide and with the running counter in Update.
    /// </summary>
    public float EndTime = 19;

    /// <summary>
    /// True while Update is counting the end-time display up toward GameTime.
    /// </summary>
    private bool ischange;

    private Tweener LeftDoortween;

    private Tweener RightDoortween;

    private Tweener Slidertween;

    public Button SkipBut;

    private static ElevatorManager _instance;

    /// <summary>
    /// Sprite index the end-time display showed when the current count began.
    /// </summary>
    private int index;

    /// <summary>
    /// Seconds elapsed in the current count.
    /// </summary>
    private float time;

    /// <summary>
    /// Returns the instance stored by the most recent Awake.
    /// </summary>
    public static ElevatorManager instance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        //指引通关判断
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            // Already finished: show the end layout with the elevator and up-bank colliders off
            // and the carriers and down bank hidden, so nothing can be clicked. No button
            // listeners are added on this path.
            GameOverUI.SetActive(false);
            Elevator.position = UpElevator.position;
            Elevator.GetComponent<Elevator>().bank = ConstPara.BankType.UpBank;
            Elevator.GetComponent<BoxCollider2D>().enabled = false;
            foreach (Transform child in ElevatorCarriers)
            {
                child.gameObject.SetActive(false);
            }

            foreach (Transform child in UpBank)
            {
                child.gameObject.SetActive(true);
                child.GetComponent<BoxCollider2D>().enabled = false;
            }

            foreach (Transform child in DownBank)
            {
                child.gameObject.SetActive(false);
            }
            SkipBut.gameObject.SetActive(false);
            return;
        }

        // Capture the start positions before any tween moves them; ResetDown restores them.
        SliderStartPos = GameEndTimeSlider.localPosition;
        LeftDoorStartPos = Door.GetChild(0).localPosition;
        RightDoorStartPos = Door.GetChild(1).localPosition;

        GameOverUI.GetComponentInChildren<Button>().onClick.AddListener(ResetDown);

        Init();
        SkipBut.onClick.AddListener(SkipDown);
        //指引小游戏跳过横竖屏显示
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // On Windows the skip button is hidden in jiandan difficulty; other platforms keep it.
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.jiandan)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }


    void Update()
    {
        // Input is handled every frame, before the counter step.
        PlayManager();
        //计算结束时间
        if (ischange)
        {
            // Counts up one sprite per second from index. Example: index is 3 and GameTime becomes
            // 6 after SceneChange(3). At 1.6 s, s is 5 and sprite 5 shows; once s passes 6 the
            // count stops and time resets. If s exceeds EndTime first (20 with EndTime 19),
            // gameEnd runs, and it also clears ischange.
            time += Time.deltaTime;
            int s = Mathf.RoundToInt(time) + index;
            if (s <= GameTime)
            {
                if (s > EndTime)
                {
                    gameEnd();
                }
                else
                {
                    GameEndTimeUI.GetComponent<SpriteRenderer>().sprite = TimeSprites[s];
                }
            }
            else
            {
                ischange = false;
                time = 0;
            }
        }
    }

    /// <summary>
    /// Puts the puzzle into its start layout. It does not touch GameTime, the counter, or the door
    /// and slider positions; gameEnd and ResetDown handle those.
    /// </summary>
    public void Init()
    {
            GameOverUI.SetActive(false);
            Elevator.position = DownElevator.position;
            Elevator.GetComponent<Elevator>().bank = ConstPara.BankType.DownBank;
            Elevator.GetComponent<Elevator>().ismove = false;
            GameTimeUI.GetComponent<SpriteRenderer>().sprite = TimeSprites[0];
            GameEndTimeUI.GetComponent<SpriteRenderer>().sprite = TimeSprites[0];
            ElevatorIndex = 0;
            ElevatorTime = 0;
            // Carriers are hidden and emptied so ElevatorCarrier sees every slot as free.
            foreach (Transform child in ElevatorCarriers)
            {
                child.gameObject.SetActive(false);
                child.GetComponent<Carrier>().weight = 0;
            }

            foreach (Transform child in UpBank)
            {
                child.gameObject.SetActive(false);
            }

            foreach (Transform child in DownBank)
            {
                child.gameObject.SetActive(true);
            }
        
    }

    //点击操作
    public void PlayManager()
    {
        // Mobile reacts only to the first frame of a single touch, read through
        // Input.mousePosition, which Unity fills from that touch. Platforms other than Android,
        // iPhone and Windows get no input here.
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
            {
                Vector3 Postion = Input.mousePosition;
                // Using the camera's distance as z makes ScreenToWorldPoint return a point on the
                // plane z = 0 when the camera looks along the z axis.
                Postion.z = Mathf.Abs(Camera.main.transform.position.z);
                // A zero direction turns the raycast into a point test that returns the collider
                // under the pointer.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Postion), Vector2.zero, 1000f);
                if (hit.collider != null)
                {
                    // Carriers are matched by tag and the elevator by object name, so renaming
                    // either stops its clicks.
                    if (hit.collider.tag == "carrier")
                    {
                        Carrier carrier = hit.collider.GetComponent<Carrier>();
                        carrier.DownChess();
                    }
                    else if (hit.collider.name == "Elevator")
                    {
                        Elevator elevator = hit.collider.GetComponent<Elevator>();
                        elevator.ElevatorMove();
                    }
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {

            // Same dispatch as the mobile branch, on the frame the left mouse button goes down.
            if (Input.GetMouseButtonDown(0))
                {
                    Vector3 Postion = Input.mousePosition;
                    Postion.z = Mathf.Abs(Camera.main.transform.position.z);
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Postion), Vector2.zero, 1000f);
                    
                        if (hit.collider != null)
                        {
                            if (hit.collider.tag == "carrier")
                            {
                                Carrier carrier = hit.collider.GetComponent<Carrier>();
                                carrier.DownChess();
                            }
                            else if (hit.collider.name == "Elevator")
                            {
                                Elevator elevator = hit.collider.GetComponent<Elevator>();
                                elevator.ElevatorMove();
                            }
                        }
                    }
        }
    }

    /// <summary>
    /// Shows Weight as a digit on the game time display; Weight must be a valid TimeSprites index.
    /// </summary>
    public void GetGameTime(int Weight)
    {
        GameTimeUI.GetComponent<SpriteRenderer>().sprite = TimeSprites[Weight];
    }

    /// <summary>
    /// Adds time seconds of travel. Example: time 3 moves the left door half +0.69 and the right
    /// half −0.69 in local x over 3 s, moves the slider +1.41, and raises GameTime by 3.
    /// GameEndTime then counts the display up to the new GameTime at one digit per second.
    /// </summary>
    public void SceneChange(int time)
    {
        GameTime = GameTime + time;

        LeftDoortween = Door.GetChild(0).DOLocalMoveX(Door.GetChild(0).localPosition.x + time * 0.23f, time);
        RightDoortween = Door.GetChild(1).DOLocalMoveX(Door.GetChild(1).localPosition.x - time * 0.23f, time);

        // The looping stone sound starts on Elevator only when this object has no child of that
        // name; gameEnd recycles it.
        if (transform.Find("OpenStoneBoard") == null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Elevator, "OpenStoneBoard", true);
        }
        Slidertween = GameEndTimeSlider.DOLocalMoveX(GameEndTimeSlider.localPosition.x + time * 0.47f, time);
        GameEndTime();
    }

    /// <summary>
    /// Starts a count from the digit the end-time display shows now, so consecutive calls continue
    /// from the last digit reached.
    /// </summary>
    public void GameEndTime()
    {
        ischange = true;
        index = spriteIndex();
    }

    /// <summary>
    /// Linear search for the displayed sprite; returns 0 when that sprite is not in TimeSprites.
    /// </summary>
    public int spriteIndex()
    {
        for (int i = 0; i < TimeSprites.Length; i++)
        {
            if (TimeSprites[i] == GameEndTimeUI.GetComponent<SpriteRenderer>().sprite)
            {
                return i;
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns the first hidden carrier slot, or null when every slot is in use.
    /// </summary>
    public GameObject ElevatorCarrier()
    {
        foreach (Transform child in ElevatorCarriers)
        {
            if (!child.gameObject.activeSelf)
            {
                return child.gameObject;
            }
        }
        return null;
    }

    //游戏结束判断
    public bool IsGameEnd()
    {
        // True only when every UpBank child is active; an empty UpBank also yields true.
        foreach (Transform child in UpBank)
        {
            if (!child.gameObject.activeSelf)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A full up bank wins when GameTime is within EndTime, and time that has reached EndTime
    /// without a full bank loses. When GameTime equals EndTime, a full bank still wins because its
    /// branch is checked first. Below EndTime with the bank incomplete, nothing happens.
    /// </summary>
    public void GameDecide()
    {
        if (GameTime <= EndTime && IsGameEnd())
        {
            PlayEnd();
        }
        else if (GameTime >= EndTime && !IsGameEnd())
        {
            gameEnd();
        }
    }

    /// <summary>
    /// Stops the tweens and sounds of the round, clears the counter and GameTime, and shows the
    /// localized game over text. The door halves and slider stay where the tweens left them until
    /// ResetDown.
    /// </summary>
    public void gameEnd()
    {
        // Each tween is killed and its field nulled, so a later call finds nothing left to kill.
        if (Elevator.GetComponent<Elevator>().Disktween != null)
        {
            Elevator.GetComponent<Elevator>().Disktween.Kill();
            Elevator.GetComponent<Elevator>().Disktween = null;
        }
        if (Elevator.GetComponent<Elevator>().ElevatorUPtween != null)
        {
            Elevator.GetComponent<Elevator>().ElevatorUPtween.Kill();
            Elevator.GetComponent<Elevator>().ElevatorUPtween = null;
        }
        if (Elevator.GetComponent<Elevator>().ElevatorDowntween != null)
        {
            Elevator.GetComponent<Elevator>().ElevatorDowntween.Kill();
            Elevator.GetComponent<Elevator>().ElevatorDowntween = null;
        }

        if (LeftDoortween != null)
        {
            LeftDoortween.Kill();
            LeftDoortween = null;
        }

        if (RightDoortween != null)
        {
            RightDoortween.Kill();
            RightDoortween = null;
        }
        if (Slidertween != null)
        {
            Slidertween.Kill();
            Slidertween = null;
        }
        if (Elevator.transform.Find("rotateStoenBoard") != null)
        {
            AudioManager.instance().RecycleObj(Elevator, "rotateStoenBoard");
        }
        if (Elevator.transform.Find("OpenStoneBoard") != null)
        {
            AudioManager.instance().RecycleObj(Elevator, "OpenStoneBoard");
        }
        // Clearing ischange keeps Update from calling this again on the next frame.
        ischange = false;
        index = 0;
        time = 0;
        GameTime = 0;
        GameOverUI.transform.Find("GameOverText").GetComponent<Text>().text = DataManager.Instance.languageModles["745"].getContent(DataManager.Instance.language);
        GameOverUI.SetActive(true);

    }

    /// <summary>
    /// Win path: reports the game finished with true and disables the remaining colliders so no
    /// further clicks register.
    /// </summary>
    public void PlayEnd()
    {
        SkipBut.gameObject.SetActive(false);
        Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["746"].getContent(DataManager.Instance.language), "");
        GameManager.instance().FinishGame(firstPersonScene.sgid, true);
        foreach (Transform child in UpBank)
        {
            child.GetComponent<BoxCollider2D>().enabled = false;
        }
        
        Elevator.GetComponent<BoxCollider2D>().enabled = false;
    }

    /// <summary>
    /// Game over button handler: runs Init, then restores the positions saved in Start.
    /// </summary>
    private void ResetDown()
    {
        Init();
        GameEndTimeSlider.localPosition = SliderStartPos;
        Door.GetChild(0).localPosition = LeftDoorStartPos;
        Door.GetChild(1).localPosition = RightDoorStartPos;
    }

    /// <summary>
    /// Jumps straight to the finished layout, as Start's completed path does. It then reports
    /// completion without the second argument that PlayEnd passes.
    /// </summary>
    public void GameSkip()
    {
        GameOverUI.SetActive(false);
        Elevator.position = UpElevator.position;
        Elevator.GetComponent<Elevator>().bank = ConstPara.BankType.UpBank;
        foreach (Transform child in ElevatorCarriers)
        {
            child.gameObject.SetActive(false);
        }

        foreach (Transform child in UpBank)
        {
            child.gameObject.SetActive(true);
        }

        foreach (Transform child in DownBank)
        {
            child.gameObject.SetActive(false);
        }

        SkipBut.gameObject.SetActive(false);
        Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["746"].getContent(DataManager.Instance.language), "");
        GameManager.instance().FinishGame(firstPersonScene.sgid);
        foreach (Transform child in UpBank)
        {
            child.GetComponent<BoxCollider2D>().enabled = false;
        }

        Elevator.GetComponent<BoxCollider2D>().enabled = false;
        
    }

    /// <summary>
    /// On Windows the skip happens only in juqing difficulty. On Android and iPhone it requests a
    /// reward video with the gameSkip type and this game's id; GameSkip is not called here.
    /// </summary>
    public void SkipDown()
    {
        if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if(Application.platform == RuntimePlatform.Android|| Application.platform == RuntimePlatform.IPhonePlayer)
        {
            List<object> para = new List<object>();
            para.Add(ConstPara.adAwardType.gameSkip);
            para.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(para);
        }
     
    }
}
