/*
 * Runs a stirring minigame in which dragging sideways moves a spoon around an ellipse and counts
 * laps until a set number is reached. Start checks whether this game's id is already recorded as
 * finished. If so, it parks the spoon in its rest pose. If not, it precomputes the 360-point path
 * and wires the skip button. StirPlay then sets the isplay flag, which makes Update call StirMove
 * each frame. Finishing by laps or by skipping restores the return and interact buttons, stops the
 * stir sound, parks the spoon and reports the result to GameManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class StirManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and returned by instance(), so callers get null before this component's Awake
    /// runs, and a second StirManager would replace it.
    /// </summary>
    private static StirManager _instance;

    public static StirManager instance()
    {
        return _instance;
    }
    void Awake()
    {
        _instance = this;
    }
    //FirstPersonScene
    public FirstPersonScene firstPersonScene;
    //搅拌喜娃包汤料
    //返回按键
    public GameObject ReturnBut;
    //交互按键
    public GameObject Interacts;
    //搅拌勺子
    public Transform Stir;
    //勺子起始点位置
    private Vector3 InputStartPOS;
    //圆角x坐标值
    public float w;
    //圆角y坐标值
    public float h;
    //圆角坐标已保存
    private Vector3[] vec;
    //变换坐标开始
    private bool isplay;
    //360度
    private int angle = 360;
    //搅拌速度
    private float StirSpeed;
    //360度轨迹索引
    private int StirIndex;
    //搅拌次数索引
    public int EndIndex = 10;
    //搅拌次数目前值
    private int StirEndIndex;
    //跳过按钮
    public Button SkipBut;
    // Start is called before the first frame update
    void Start()
    {
        // The game id enum is turned into its integer string because the finished list is checked
        // with strings. On a match, the spoon gets the same rest pose GameEnd and GameSkip leave
        // it in, and neither the path nor the skip listener is set up.
        if(DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            Stir.gameObject.SetActive(true);
            Stir.localPosition = new Vector3(0.7f, 0f, 0f);
            Stir.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -45f));
            isplay = false;
            ReturnBut.SetActive(true);
            Interacts.SetActive(true);
            SkipBut.gameObject.SetActive(false);
        }
        else
        {
            // Pixels of horizontal drag per degree of spoon travel. Thirty percent of the screen
            // width is spread over 360 degrees, so a drag about that wide makes one lap, subject
            // to whatever FloatOfIndex does to the value.
            StirSpeed = MainManager.instance().FloatOfIndex((float)Screen.width * 0.3f /(float)angle, 1);
            //初始化隐藏搅拌小游戏
            Stir.gameObject.SetActive(false);
            //初始化 搅拌动效的轨迹
            Trajectory();
            //初始化停止搅拌动效
            isplay = false;
            SkipBut.onClick.AddListener(SkipDown);
            SkipBut.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 开启搅拌游戏
    /// </summary>
    public void StirPlay()
    {
        Stir.gameObject.SetActive(true);
        ReturnBut.SetActive(false);
        Interacts.SetActive(false);
        isplay = true;
        // On Android and iOS the skip button always appears; on Windows it appears only in the
        // juqing difficulty, matching the rule SkipDown applies.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SkipBut.gameObject.SetActive(true);
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if(DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                SkipBut.gameObject.SetActive(true);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        // isplay is set by StirPlay and cleared by every finishing path, so input is read only
        // while the minigame is running.
        if (isplay)
        {
            StirMove();
        }
    }
    /// <summary>
    /// 搅拌动效
    /// </summary>
    public void StirMove()
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
        {
            if (Input.touchCount == 1)//点击屏幕
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    // The drag is measured from the press point. Touch input is read through
                    // Input.mousePosition, which Unity mirrors from the first touch by default.
                    InputStartPOS = Input.mousePosition;
                    // vec[0] is the point at 0 degrees, offset w along x from the spoon's start.
                    Stir.localPosition = vec[0];
                }
                else if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    // Only the absolute horizontal distance is used, so dragging left or right
                    // both advance the spoon; dividing by StirSpeed turns pixels into degrees.
                    float lentmp = Mathf.Abs(Input.mousePosition.x - InputStartPOS.x) / StirSpeed;
                    // Below the threshold the spoon stays where it is and the stir sound is
                    // stopped.
                    if (lentmp > ConstPara.instance().TouchSpeed)
                    {
                        // A child named jiaoShui under the spoon serves as the sign that the sound
                        // is playing, so only one is started and it can be recycled later.
                        if (Stir.Find("jiaoShui") == null)
                        {
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Stir, "jiaoShui", true);
                        }
                        // Whole degrees modulo 360, always 0 to 359 here. With StirSpeed 2 and a
                        // 900 px drag, lentmp is 450, so angletemp = 450 - 1*360 = 90 and the lap
                        // number is 1.
                        int angletemp = (int)lentmp - (int)(lentmp / (float)angle) * angle;
                        Stir.localPosition = vec[angletemp];
                        // A lap counts whenever the lap number changes, in either direction.
                        // Dragging back from 450 to 300 degrees moves it from 1 to 0 and counts
                        // again. Jumping several laps in one frame counts once. A new press
                        // restarts near lap 0 while StirIndex keeps its old value.
                        if (StirIndex != (int)(lentmp / (float)angle))
                        {
                            StirEndIndex++;
                            StirIndex = (int)(lentmp / (float)angle);
                        }
                        // EndIndex defaults to 10 but is public and can be set in the inspector.
                        if (StirEndIndex >= EndIndex)
                        {
                            SkipBut.gameObject.SetActive(false);
                            ReturnBut.SetActive(true);
                            Interacts.SetActive(true);
                            isplay = false;
                            if (Stir.Find("jiaoShui") != null)
                            {
                                AudioManager.instance().RecycleObj(Stir, "jiaoShui");
                            }                        
                            // Repeats GameEnd's steps, except the result is reported before the
                            // spoon is parked.
                            GameManager.instance().FinishGame(firstPersonScene.sgid, true);
                            Stir.localPosition = new Vector3(0.7f, 0f, 0f);
                            Stir.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -45f));
                        }
                    }
                    else
                    {
                        if (Stir.Find("jiaoShui") != null)
                        {
                            AudioManager.instance().RecycleObj(Stir, "jiaoShui");
                        }
                    }
                }
                else if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    // Lifting the finger stops the stir sound; the spoon keeps its last position.
                    if (Input.touches[0].phase != TouchPhase.Canceled)
                    {
                        if (Stir.Find("jiaoShui") != null)
                        {
                            AudioManager.instance().RecycleObj(Stir, "jiaoShui");
                        }
                    }
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        { 
            // Mouse branch: press, hold and release can all fire in one frame, and the hold step
            // uses the same degree and lap math as the touch branch.
            if (Input.GetMouseButtonDown(0))
            {
                InputStartPOS = Input.mousePosition;
                Stir.localPosition = vec[0];
            }
            if (Input.GetMouseButton(0))
            {
                float lentmp = Mathf.Abs(Input.mousePosition.x - InputStartPOS.x) / StirSpeed;
                if (lentmp > ConstPara.instance().TouchSpeed)
                {
                    if (Stir.Find("jiaoShui") == null)
                    {
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Stir, "jiaoShui", true);
                    }
                    int angletemp = (int)lentmp - (int)(lentmp / (float)angle) * angle;
                    Stir.localPosition = vec[angletemp];
                    if (StirIndex != (int)(lentmp / (float)angle))
                    {
                        StirEndIndex++;
                        StirIndex = (int)(lentmp / (float)angle);
                    }
                    if (StirEndIndex >= EndIndex)
                    {
                        GameEnd();
                    }
                }
                else
                {
                    if (Stir.Find("jiaoShui") != null)
                    {
                        AudioManager.instance().RecycleObj(Stir, "jiaoShui");
                    }
                }
            }
            // Releasing the button stops the sound without moving the spoon.
            if (Input.GetMouseButtonUp(0))
            {
                if (Stir.Find("jiaoShui") != null)
                {
                    AudioManager.instance().RecycleObj(Stir, "jiaoShui");
                }
            }
        }    
    }
    /// <summary>
    /// 初始化 搅拌动效的轨迹
    /// </summary>
    public void Trajectory()
    {
        // One point per degree, indexed by degree, offset from the spoon's localPosition at call
        // time, so this must run before the spoon is moved. 0.0174532924 is pi/180. For example,
        // vec[90] = start + (0, 0, h).
        vec = new Vector3[angle];
        for (int i = 0; i < angle; i++)
        {            
            //椭圆X轴半径
            float x = w * Mathf.Cos(i * 0.0174532924f);
            //椭圆Y轴半径
            float z = h * Mathf.Sin(i * 0.0174532924f);
            // The ellipse lies in the spoon's local x-z plane with radius w along x and h along z.
            vec[i] = Stir.localPosition + new Vector3(x, 0, z);          
        }
    }
    /// <summary>
    /// 游戏结束
    /// </summary>
    public void GameEnd()
    {
        SkipBut.gameObject.SetActive(false);
        ReturnBut.SetActive(true);
        Interacts.SetActive(true);
        isplay = false;
        if (Stir.Find("jiaoShui") != null)
        {
            AudioManager.instance().RecycleObj(Stir, "jiaoShui");
        }
        Stir.localPosition = new Vector3(0.7f, 0f, 0f);
        Stir.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -45f));
        // Passing true marks the game as completed by stirring.
        GameManager.instance().FinishGame(firstPersonScene.sgid, true);
    }
    /// <summary>
    /// 跳过游戏
    /// </summary>
    public void GameSkip()
    {
        SkipBut.gameObject.SetActive(false);
        ReturnBut.SetActive(true);
        Interacts.SetActive(true);
        isplay = false;
        if (Stir.Find("jiaoShui") != null)
        {
            AudioManager.instance().RecycleObj(Stir, "jiaoShui");
        }
        Stir.localPosition = new Vector3(0.7f, 0f, 0f);
        Stir.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -45f));
        // Same teardown as GameEnd, but it reports false to mark the game as skipped.
        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
    }
    /// <summary>
    /// 跳过
    /// </summary>
    public void SkipDown()
    {
        // On Windows the skip happens at once, and only in the juqing difficulty; otherwise
        // pressing does nothing.
        if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if(DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On mobile the game is not ended here; the award type and game id are passed to the
            // reward-video request instead.
            List<object> shows = new List<object>();
            shows.Add(ConstPara.adAwardType.gameSkip);
            shows.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(shows);
        }
    }
}
