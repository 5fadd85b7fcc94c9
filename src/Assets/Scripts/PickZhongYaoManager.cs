/*
 * Runs a herb-weighing mini-game in which the player balances a herb on a scale against coins,
 * then moves herbs between the scale pan (YaoCai), the bag slots (children of CartridgeBag), a
 * discard target and the cabinet. Update calls ZhongYaoMove each frame until isEnd is set. That
 * method routes mouse input on Windows and touch input on macOS through the same drag logic, which
 * keeps its state in oldObj, tempObj and moveTocID. Every change to the pan or the coins calls
 * WeightToWeight to re-tween the balance. Filled slots are written to the save's finishedYaoFang
 * and restored by lnitYaoCai. Once every slot is filled, GameDecide either finishes the game or
 * counts a failure and empties the bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Game.Util;
using Resource.Scripts.STPRO.Event;
using STPRO.UI;
using UnityEngine;
using UnityEngine.UI;
using Event = STPRO.Event.Event;

/// <summary>
/// Objects that can be dragged or clicked need a BoxCollider2D and the tags used below, because the
/// drag copy switches its collider off and every pick is done by a 2D raycast. Herb holders also
/// need a SpriteRenderer and a YaoCaiData.
/// </summary>
public class PickZhongYaoManager: MonoBehaviour
{
    /// <summary>
    /// Supplies sgid, which keys the finished-game check and the FinishGame calls, and desSelf,
    /// which the return button calls once the game ends.
    /// </summary>
    public FirstPersonScene firstPersonScene;
    /// <summary>
    /// The herb on the balance pan. Its YaoCaiData.Weight is the value compared with
    /// QianChuanWeight, and a null Tid means the pan is empty.
    /// </summary>
    public GameObject YaoCai;    
    /// <summary>
    /// Each child is one bag slot. A slot counts as empty when its Weight is 0, and saved entries
    /// fill the children in the order the save enumerates them.
    /// </summary>
    public Transform CartridgeBag;
    /// <summary>
    /// QianChuan_Z holds the coins on the desk and QianChuan_C the coins on the balance. A click
    /// moves one coin by hiding it and showing the first inactive child of the other group.
    /// </summary>
    public Transform QianChuan_Z;
    public Transform QianChuan_C;
    /// <summary>
    /// BalancePointer, BalanceLeft and BalanceRight are only moved by tweens in WeightToWeight.
    /// </summary>
    public Transform BalancePointer;
    public Transform BalanceLeft;
    public Transform BalanceRight;

    /// <summary>
    /// Shown after a wrong full bag and hidden again by PlayEnd and GameSkip.
    /// </summary>
    public GameObject Ghost;
    public Button ReturnBut;

    /// <summary>
    /// Counts wrong full-bag attempts in GameDecide. With the default RatioMaxIndex of 2, the first
    /// failure leaves one more try and the second calls PlayOver immediately.
    /// </summary>
    private int RatioIndex = 0; 
    /// <summary>
    /// audioindex is the balance state just computed (-1 coins heavier, 0 level, 1 herb heavier).
    /// index keeps the last state that played the sound, so the sound plays only on a change.
    /// Because index starts at 0, a level balance on the first call is silent.
    /// </summary>
    int audioindex;
    int index;
    public int RatioMaxIndex = 2;
    /// <summary>
    /// Total coin weight on the balance. Each coin moved onto the balance adds 10 and each coin
    /// taken off subtracts 10.
    /// </summary>
    public float QianChuanWeight = 10;
    /// <summary>
    /// The finger that owns the current touch drag. -1 means no finger owns one, so any touch may
    /// start a drag.
    /// </summary>
    private int moveTocID = -1;
    /// <summary>
    /// Indexed by tool id minus 106, the same index used into ConstPara.yaoCaiAddtiveTenCoinM. For
    /// example, tool "108" uses entry 2 of both arrays.
    /// </summary>
    public Sprite[] YaoCaiSprites;
    /// <summary>
    /// Target pairs that ContainsAll checks: x is a slot's Tid parsed as a number and y is its
    /// Weight.
    /// </summary>
    public List<Vector2> EndCartridgeBag;

    /// <summary>
    /// tempObj is the visible copy that follows the pointer during a drag. oldObj is the source
    /// herb or slot, which stays hidden until the drop decides what happens to it.
    /// </summary>
    private GameObject tempObj;
    private GameObject oldObj;

    /// <summary>
    /// When true, Update stops reading input. It is set when the game is already finished, and by
    /// PlayEnd and GameSkip.
    /// </summary>
    private bool isEnd = false;

    public Button SkipBut;
    
    private static PickZhongYaoManager _instance = null;

    /// <summary>
    /// Returns the component whose Awake ran last, or null before any Awake.
    /// </summary>
    public static PickZhongYaoManager instance()
    {
        return _instance;
    }

    void Awake()
    {
   			_instance = this;
    }

    /// <summary>
    /// An already finished game only resets the pan, restores the bag and disables input. It
    /// returns before subscribing to useItemDelegate or wiring the skip button, so item use is
    /// ignored. Otherwise the skip button is shown only when all three listed tools are owned: on
    /// macOS always, on Windows only in juqing difficulty, and on other platforms never.
    /// </summary>
    void Start()
    {
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            this.SkipBut.gameObject.SetActive(false);

            isEnd = true;
            lnitYaoCai();
            return;
        }
        else
        {
            isEnd = false;
        }

        lnitYaoCai();
        Ghost.SetActive(false);

        MainManager.instance().useItemDelegate += this.UseToolEnd;
        SkipBut.onClick.AddListener(SkipDown);
        this.SkipBut.gameObject.SetActive(false);
        if (DataManager.Instance.player.gainedTools.Contains("107")
            && DataManager.Instance.player.gainedTools.Contains("115")
            && DataManager.Instance.player.gainedTools.Contains("109"))
        {
            if (Application.platform == RuntimePlatform.OSXEditor
                || Application.platform == RuntimePlatform.OSXPlayer)
            {
                this.SkipBut.gameObject.SetActive(true);
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor
                     || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
                {
                    this.SkipBut.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Handles an item used from the inventory, where p[0] is the tool id string. Each use adds 10
    /// / ratio to the pan weight; with a ratio entry of 2, one use adds 5 and three uses make 15. A
    /// pan that holds a different herb shows a hint and is left unchanged.
    /// </summary>
    private void UseToolEnd(List<object> p)
    {
        //物品使用
        ToolModle tempTool = DataManager.Instance.tools[(string)p[0]];
        //药物对应物品质量
        int index = int.Parse(tempTool.id) - 106;
        //判定已有药材和使用药材是否同一种
        if (YaoCai.GetComponent<YaoCaiData>().Tid != null)
        {
            // The same herb only adds weight. Sprite and ratio stay as they were set on the first
            // use.
            if (YaoCai.GetComponent<YaoCaiData>().Tid == tempTool.id)
            {
                YaoCai.GetComponent<YaoCaiData>().Weight += 10 / ConstPara.yaoCaiAddtiveTenCoinM[index];
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["969"].getContent(DataManager.Instance.language), "");
                // Plays the effect only when no child named dropYaoCai is present under this
                // transform.
                if (transform.Find("dropYaoCai") == null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "dropYaoCai", false);
                }
                WeightToWeight();
            }
            else
            {
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["970"].getContent(DataManager.Instance.language), "");
            }
            return;
        }
        // Empty pan: its Weight was reset to 0 by lnitYaoCai or by an earlier drag, so the += here
        // sets a fresh weight.
        YaoCai.GetComponent<SpriteRenderer>().sprite = YaoCaiSprites[index];
        YaoCai.GetComponent<YaoCaiData>().Ratio = ConstPara.yaoCaiAddtiveTenCoinM[index];
        YaoCai.GetComponent<YaoCaiData>().Weight += 10 / ConstPara.yaoCaiAddtiveTenCoinM[index];
        YaoCai.GetComponent<YaoCaiData>().Tid = tempTool.id;
        YaoCai.SetActive(true);
        if (transform.Find("dropYaoCai") == null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "dropYaoCai", false);
        }
        WeightToWeight();
    }
    /// <summary>
    /// Removes the handler that Start added to useItemDelegate.
    /// </summary>
    private void OnDestroy()
    {
        MainManager.instance().useItemDelegate -= this.UseToolEnd;
    }

    /// <summary>
    /// Index used by CSjialiang to pick a sprite and ratio. Its Tid is hh as a string, not a tool
    /// id.
    /// </summary>
    int hh = 0;
    //测试加量
    public void CSjialiang() {
        YaoCai.GetComponent<SpriteRenderer>().sprite = YaoCaiSprites[hh];
        YaoCai.GetComponent<YaoCaiData>().Ratio = ConstPara.yaoCaiAddtiveTenCoinM[hh];
        YaoCai.GetComponent<YaoCaiData>().Weight += 10 / ConstPara.yaoCaiAddtiveTenCoinM[hh];
        YaoCai.GetComponent<YaoCaiData>().Tid = hh.ToString();
        YaoCai.SetActive(true);

        WeightToWeight();
    }
    /// <summary>
    /// Advances hh, then clears the pan and reloads the bag from the save through lnitYaoCai before
    /// redrawing the balance.
    /// </summary>
    public void CShuanyao() {
        hh ++;
        lnitYaoCai();
        WeightToWeight();
    }

    /// <summary>
    /// Empties the pan (Tid null, Ratio 0, Weight 0, hidden), then rebuilds bag slots from the
    /// save. Slots already filled in the scene are not cleared here, only overwritten by saved
    /// entries.
    /// </summary>
    public void lnitYaoCai() {
        YaoCai.GetComponent<YaoCaiData>().Tid = null;
        YaoCai.GetComponent<YaoCaiData>().Ratio = 0;
        YaoCai.GetComponent<YaoCaiData>().Weight = 0;
        YaoCai.SetActive(false);

        //通过本地数据初始化背囊
        if (DataManager.Instance.save.finishedYaoFang.Count > 0) 
        {
            // With three or more saved entries, the save is wiped and autosaved instead of being
            // restored, and the method returns with the bag slots untouched.
            if (DataManager.Instance.save.finishedYaoFang.Count >= 3) 
            {
                DataManager.Instance.save.finishedYaoFang.Clear();
                MainManager.instance().autoSaveData();
                return;
            }
            int index = -1;
            foreach (KeyValuePair<string, string> id in DataManager.Instance.save.finishedYaoFang)
            {
                Debug.Log(id.Key + "   " + id.Value);

                // A single entry with an empty or null key or value wipes the whole saved bag and
                // autosaves it.
                if (id.Key == null || id.Key == "" || id.Value == null || id.Value == "") 
                {
                    Debug.Log("值为空");
                    DataManager.Instance.save.finishedYaoFang.Clear();
                    MainManager.instance().autoSaveData();
                    return;
                }


                // index starts at -1 and is incremented before use, so the first entry fills child
                // 0 and the second fills child 1. A key of "107" gives sprite and ratio index 1.
                index ++;
                int Sindex = int.Parse(id.Key) - 106;
                // The parsed weight is written straight into the slot's Weight through out. When
                // parsing fails, TryParse writes 0, which leaves the slot marked empty.
                if (float.TryParse(id.Value, out CartridgeBag.GetChild(index).GetComponent<YaoCaiData>().Weight))
                {
                    CartridgeBag.GetChild(index).GetComponent<SpriteRenderer>().sprite = YaoCaiSprites[Sindex];
                    CartridgeBag.GetChild(index).GetComponent<YaoCaiData>().Ratio = ConstPara.yaoCaiAddtiveTenCoinM[Sindex];
                    CartridgeBag.GetChild(index).GetComponent<YaoCaiData>().Tid = id.Key;
                    CartridgeBag.GetChild(index).gameObject.SetActive(true);

                    Debug.Log("读取信息：" + id.Key + "  " + id.Value);
                }
                else
                {
                    Debug.Log("错误信息：" + id.Key + "  " + id.Value);
                    DataManager.Instance.save.finishedYaoFang.Remove(CartridgeBag.GetChild(index).GetComponent<YaoCaiData>().Tid);
                }
            }

        }    
    }

    /// <summary>
    /// Input is processed only while the game is still running.
    /// </summary>
    void Update()
    {
        if (isEnd == false)
        {
            ZhongYaoMove();
        }
    }

    /// <summary>
    /// macOS builds read touches and Windows builds read the mouse. On any other platform this
    /// method does nothing.
    /// </summary>
    public void ZhongYaoMove()
    {
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) //MAC环境编辑器
        {
            int i = Input.touchCount;
            if (i >= 1)
            {
                foreach (Touch touch in Input.touches)
                {
                    // && binds tighter than ||, so a touch is forwarded when it is the finger that
                    // owns the drag, or when no finger owns one.
                    if (moveTocID != -1 && moveTocID == touch.fingerId || moveTocID == -1)
                    {
                        moblieInputUpdate(touch);
                    }
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) //windows环境编辑器
        {
            // Press: z is set to the camera's distance so that ScreenToWorldPoint lands that far
            // in front of the camera; with the camera at z = -10 that is the z = 0 plane. A
            // raycast with a zero direction then returns the collider at that point.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 objpos = Camera.main.WorldToScreenPoint(transform.position);
                Vector3 mousepos = Input.mousePosition;
                mousepos.z = objpos.z;
                Vector3 Position_Touch = Input.mousePosition;
                Position_Touch.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Position_Touch), Vector2.zero, 1000);
                // A press on the pan herb (yaocai) or on a bag slot (yaobao) only remembers the
                // source. The copy is created while the button is held.
                if (hit.collider != null && (hit.collider.tag == "yaocai"))
                {
                    oldObj = hit.collider.gameObject;
                }
                if (hit.collider != null && (hit.collider.tag == "yaobao"))
                {
                    oldObj = hit.collider.gameObject;
                }
                //用户可以使用的钱币效果
                if (hit.collider != null && hit.collider.tag == "qian")
                {
                    //从栈中取出币放入天平
                    if (hit.collider.transform.parent == QianChuan_Z)
                    {
                        hit.collider.gameObject.SetActive(false);
                        QianChuanWeight += 10;
                        WeightToWeight();
                        // Shows the first hidden coin on the balance. If every child is already
                        // active, nothing more is shown.
                        foreach (Transform child in QianChuan_C)
                        {
                            if (child.gameObject.activeSelf == false)
                            {
                                child.gameObject.SetActive(true);
                                if (transform.Find("DownTray") == null)
                                {
                                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, child, "DownTray", false);
                                }
                                break;
                            }
                        }
                        return;
                    }
                    //从天平中取出币放回栈中
                    else if (hit.collider.transform.parent == QianChuan_C)
                    {
                        hit.collider.gameObject.SetActive(false);
                        QianChuanWeight -= 10;
                        WeightToWeight();
                        foreach (Transform child in QianChuan_Z)
                        {
                            if (child.gameObject.activeSelf == false)
                            {
                                child.gameObject.SetActive(true);
                                if (transform.Find("DownDesk") == null)
                                {
                                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, child, "DownDesk", false);
                                }
                                break;
                            }
                        }
                        return;
                    }
                }
            }
            else if (Input.GetMouseButton(0))//拖动生成的副本
            {
                if (oldObj != null)
                {
                    if (oldObj != null && tempObj == null)
                    {

                        Camera.main.WorldToScreenPoint(transform.position);
                        Vector3 curScreenPos = Input.mousePosition;
                        curScreenPos.z = Mathf.Abs(Camera.main.transform.position.z);
                        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(curScreenPos), Vector2.zero, 1000);
                        if (hit.collider != null)
                        {
                            if (hit.collider.gameObject == oldObj)
                            {
                                tempObj = Instantiate(oldObj, transform);
                                oldObj.SetActive(false);
                                tempObj.GetComponent<Transform>().localScale = new Vector3(0.8f, 0.8f, 1);
                                tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                                tempObj.GetComponent<SpriteRenderer>().sortingOrder = 5;
                                tempObj.GetComponent<BoxCollider2D>().enabled = false;
                            }
                        }
                    }
                    // The copy follows the cursor at this transform's screen depth. It turns white
                    // while any collider is under the cursor and grey otherwise, which shows
                    // whether a drop would land on something.
                    if (tempObj != null)
                    {
                        //移动显示药材没有直接移动实际药材模型
                        Vector3 objpos = Camera.main.WorldToScreenPoint(transform.position);
                        Vector3 curScreenPos = Input.mousePosition;
                        curScreenPos.z = Mathf.Abs(Camera.main.transform.position.z);
                        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(curScreenPos), Vector2.zero, 1000);
                        Vector3 mousepos = Input.mousePosition;
                        mousepos.z = objpos.z;
                        tempObj.transform.position = Camera.main.ScreenToWorldPoint(mousepos);
                        if (hit.collider != null && tempObj != null)
                        {
                            tempObj.GetComponent<SpriteRenderer>().color = Color.white;
                        }
                        else
                        {
                            tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                        }
                        return;
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (tempObj != null)
                {
                    Vector3 curScreenPos = Input.mousePosition;
                    curScreenPos.z = Mathf.Abs(Camera.main.transform.position.z);
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(curScreenPos), Vector2.zero, 1000);
                    if (hit.collider != null)
                    {
                        //拖动到垃圾桶中
                        if (hit.collider.name == "Flotsam")
                        {
                            if (oldObj.tag == "yaobao")
                            {
                                if (DataManager.Instance.save.finishedYaoFang.ContainsKey(oldObj.GetComponent<YaoCaiData>().Tid))
                                {
                                    DataManager.Instance.save.finishedYaoFang.Remove(oldObj.GetComponent<YaoCaiData>().Tid);
                                }
                            }
                            oldObj.GetComponent<YaoCaiData>().Tid = null;
                            oldObj.GetComponent<YaoCaiData>().Ratio = 0;
                            oldObj.GetComponent<YaoCaiData>().Weight = 0;
                            Destroy(tempObj.gameObject);
                            Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["971"].getContent(DataManager.Instance.language), "");
                            WeightToWeight();
                        }
                        //拖动到空药包中
                        else if (hit.collider.name == "CartridgeBag")
                        {
                            foreach (Transform tf in CartridgeBag)
                            {
                                if (tf.GetComponent<YaoCaiData>().Weight == 0)
                                {
                                    if (DataManager.Instance.save.finishedYaoFang.ContainsKey(tempObj.GetComponent<YaoCaiData>().Tid))
                                    {
                                        //显示一条已成功配方的提示
                                        if (oldObj.tag != "yaobao")
                                        {
                                            Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["1008"].getContent(DataManager.Instance.language), "");
                                        }
                                        oldObj.SetActive(true);
                                    }
                                    else
                                    {
                                        //清除旧物
                                        oldObj.GetComponent<YaoCaiData>().Tid = null;
                                        oldObj.GetComponent<YaoCaiData>().Ratio = 0;
                                        oldObj.GetComponent<YaoCaiData>().Weight = 0;
                                        //生成新物(药材属性转移)
                                        tf.GetComponent<SpriteRenderer>().sprite = tempObj.GetComponent<SpriteRenderer>().sprite;
                                        tf.GetComponent<YaoCaiData>().Tid = tempObj.GetComponent<YaoCaiData>().Tid;
                                        tf.GetComponent<YaoCaiData>().Ratio = tempObj.GetComponent<YaoCaiData>().Ratio;
                                        tf.GetComponent<YaoCaiData>().Weight = tempObj.GetComponent<YaoCaiData>().Weight;
                                        tf.gameObject.SetActive(true);
                                        Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["972"].getContent(DataManager.Instance.language), "");

                                        //药材加入药包本地数据
                                        DataManager.Instance.save.finishedYaoFang.Add(tf.GetComponent<YaoCaiData>().Tid, tf.GetComponent<YaoCaiData>().Weight.ToString());

                                        // The pan now weighs 0 if the herb came from it, so the
                                        // balance is redrawn before GameDecide checks for a full
                                        // bag.
                                        WeightToWeight();
                                        GameDecide();
                                    }
                                    if (transform.Find("dropYaoCai") == null)
                                    {
                                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "dropYaoCai", false);
                                    }
                                    Destroy(tempObj.gameObject);
                                    // Returning here skips the shared cleanup at the end of this
                                    // branch.
                                    return;
                                }
                            }
                        }
                        //拖动到中药柜
                        else if (hit.collider.tag == "InteractPoint")
                        {

                            if (oldObj.tag == "yaobao")
                            {
                                if (DataManager.Instance.save.finishedYaoFang.ContainsKey(oldObj.GetComponent<YaoCaiData>().Tid))
                                {
                                    DataManager.Instance.save.finishedYaoFang.Remove(oldObj.GetComponent<YaoCaiData>().Tid);
                                }
                            }
                            //清除旧物
                            oldObj.GetComponent<YaoCaiData>().Tid = null;
                            oldObj.GetComponent<YaoCaiData>().Ratio = 0;
                            oldObj.GetComponent<YaoCaiData>().Weight = 0;
                            //生成新物
                            YaoCai.GetComponent<SpriteRenderer>().sprite = tempObj.GetComponent<SpriteRenderer>().sprite;
                            YaoCai.GetComponent<YaoCaiData>().Tid = tempObj.GetComponent<YaoCaiData>().Tid;
                            YaoCai.GetComponent<YaoCaiData>().Ratio = tempObj.GetComponent<YaoCaiData>().Ratio;
                            YaoCai.GetComponent<YaoCaiData>().Weight = tempObj.GetComponent<YaoCaiData>().Weight;
                            YaoCai.gameObject.SetActive(true);

                            Destroy(tempObj.gameObject);
                            WeightToWeight();
                        }
                        else
                        {
                            oldObj.SetActive(true);
                        }
                    }
                    else
                    {
                        oldObj.SetActive(true);
                    }
                    // Destroy is deferred to the end of the frame, so tempObj is still non-null
                    // here even after the branches above called Destroy on it. It then compares
                    // equal to null once it is destroyed, which lets the next press start a new
                    // drag.
                    if (tempObj != null)
                    {
                        oldObj = null;
                        Destroy(tempObj.gameObject);
                        if (transform.Find("dropYaoCai") == null)
                        {
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "dropYaoCai", false);
                        }
                    }
                }
            }
        }
    }
    
    //触摸控制
    private void moblieInputUpdate(Touch touch)
    {
        //手指刚触碰到
        if (touch.phase == TouchPhase.Began)
        {
            Vector3 objpos = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 mousepos = Input.mousePosition;
            mousepos.z = objpos.z;
            Vector3 Position_Touch = Input.mousePosition;
            Position_Touch.z = Mathf.Abs(Camera.main.transform.position.z);
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Position_Touch), Vector2.zero, 1000);
            if (hit.collider != null && (hit.collider.tag == "yaocai"))
            {
                oldObj = hit.collider.gameObject;
            }
            if (hit.collider != null && (hit.collider.tag == "yaobao"))
            {
                oldObj = hit.collider.gameObject;
            }
            //用户可以使用的钱币效果
            if (hit.collider != null && hit.collider.tag == "qian")
            {
                //从栈中取出币放入天平
                if (hit.collider.transform.parent == QianChuan_Z)
                {
                    hit.collider.gameObject.SetActive(false);
                    QianChuanWeight += 10;
                    WeightToWeight();
                    foreach (Transform child in QianChuan_C)
                    {
                        if (child.gameObject.activeSelf == false)
                        {
                            child.gameObject.SetActive(true);
                            if (transform.Find("DownTray") == null)
                            {
                                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, child, "DownTray", false);
                            }
                            break;
                        }
                    }
                    return;
                }
                //从天平中取出币放回栈中
                else if (hit.collider.transform.parent == QianChuan_C)
                {
                    hit.collider.gameObject.SetActive(false);
                    QianChuanWeight -= 10;
                    WeightToWeight();
                    foreach (Transform child in QianChuan_Z)
                    {
                        if (child.gameObject.activeSelf == false)
                        {
                            child.gameObject.SetActive(true);
                            if (transform.Find("DownDesk") == null)
                            {
                                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, child, "DownDesk", false);
                            }
                            break;
                        }
                    }
                    return;
                }
            }
        }
        //手指拖动
        else if (touch.phase == TouchPhase.Moved)
        {
            if (oldObj != null)
            {
                if (tempObj == null)
                {
                    Camera.main.WorldToScreenPoint(transform.position);
                    Vector3 curScreenPos = Input.mousePosition;
                    curScreenPos.z = Mathf.Abs(Camera.main.transform.position.z);
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(curScreenPos), Vector2.zero, 1000);
                    if (hit.collider != null)
                    {
                        if (hit.collider.gameObject == oldObj)
                        {
                            // The copy's first position is set in raw screen units. The next Moved
                            // phase converts the position to world space.
                            tempObj = Instantiate(oldObj, oldObj.transform.parent);
                            tempObj.transform.position = new Vector3(Input.mousePosition.x, Input.mousePosition.y + Screen.height * ConstPara.instance().TouchSkewingSpeed);
                            oldObj.SetActive(false);
                            tempObj.GetComponent<Transform>().localScale = new Vector3(1.2f, 1.2f, 1);
                            tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                            tempObj.GetComponent<SpriteRenderer>().sortingOrder = 5;
                            tempObj.GetComponent<BoxCollider2D>().enabled = false;
                            moveTocID = touch.fingerId;
                        }
                    }
                }
                else
                {
                    //移动临时药材
                    Vector3 mousepos = new Vector3(Input.mousePosition.x, Input.mousePosition.y + Screen.height * ConstPara.instance().TouchSkewingSpeed);
                    mousepos.z = Mathf.Abs(Camera.main.transform.position.z);
                    Vector3 newTempObject = Camera.main.ScreenToWorldPoint(mousepos);
                    tempObj.transform.position = newTempObject;
                    // The raycast starts from the copy's offset position, so the highlight
                    // reflects where the copy is drawn rather than where the finger is.
                    RaycastHit2D hit = Physics2D.Raycast(newTempObject, Vector2.zero, 1000);
                    if (hit.collider != null)
                    {
                        tempObj.GetComponent<SpriteRenderer>().color = Color.white;
                    }
                    else
                    {
                        tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                    }
                    return;
                }
            }
        }
        //手指离开触控屏幕
        else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            // A cancelled touch shows the source again, drops the copy and releases finger
            // ownership without changing any data.
            if (touch.phase == TouchPhase.Canceled)
            {
                if (tempObj != null)
                {
                    oldObj.SetActive(true);
                    Destroy(tempObj.gameObject);
                }
                oldObj = null;
                moveTocID = -1;
            }
            else
            {
                if (tempObj != null)
                {
                    // The drop point uses the same upward offset as the drag, so the herb lands
                    // where the copy was drawn.
                    Vector3 curScreenPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y + Screen.height * ConstPara.instance().TouchSkewingSpeed);
                    curScreenPos.z = Mathf.Abs(Camera.main.transform.position.z);
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(curScreenPos), Vector2.zero, 1000);
                    if (hit.collider != null)
                    {
                        //拖动到垃圾桶中
                        if (hit.collider.name == "Flotsam")
                        {
                            if (oldObj.tag == "yaobao")
                            {
                                if (DataManager.Instance.save.finishedYaoFang.ContainsKey(oldObj.GetComponent<YaoCaiData>().Tid))
                                {
                                    DataManager.Instance.save.finishedYaoFang.Remove(oldObj.GetComponent<YaoCaiData>().Tid);
                                }
                            }
                            oldObj.GetComponent<YaoCaiData>().Tid = null;
                            oldObj.GetComponent<YaoCaiData>().Ratio = 0;
                            oldObj.GetComponent<YaoCaiData>().Weight = 0;
                            Destroy(tempObj.gameObject);
                            Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["971"].getContent(DataManager.Instance.language), "");
                            WeightToWeight();
                        }
                        //拖动到空药包中
                        else if (hit.collider.name == "CartridgeBag")
                        {
                            foreach (Transform tf in CartridgeBag)
                            {
                                if (tf.GetComponent<YaoCaiData>().Weight == 0)
                                {
                                    if (DataManager.Instance.save.finishedYaoFang.ContainsKey(tempObj.GetComponent<YaoCaiData>().Tid))
                                    {
                                        //显示一条已成功配方的提示
                                        if (oldObj.tag != "yaobao")
                                        {
                                            Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["1008"].getContent(DataManager.Instance.language), "");
                                        }
                                        oldObj.SetActive(true);
                                    }
                                    else
                                    {
                                        //清除旧物
                                        oldObj.GetComponent<YaoCaiData>().Tid = null;
                                        oldObj.GetComponent<YaoCaiData>().Ratio = 0;
                                        oldObj.GetComponent<YaoCaiData>().Weight = 0;
                                        //生成新物(药材属性转移)
                                        tf.GetComponent<SpriteRenderer>().sprite = tempObj.GetComponent<SpriteRenderer>().sprite;
                                        tf.GetComponent<YaoCaiData>().Tid = tempObj.GetComponent<YaoCaiData>().Tid;
                                        tf.GetComponent<YaoCaiData>().Ratio = tempObj.GetComponent<YaoCaiData>().Ratio;
                                        tf.GetComponent<YaoCaiData>().Weight = tempObj.GetComponent<YaoCaiData>().Weight;
                                        tf.gameObject.SetActive(true);
                                        Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["972"].getContent(DataManager.Instance.language), "");

                                        //药材加入药包本地数据
                                        DataManager.Instance.save.finishedYaoFang.Add(tf.GetComponent<YaoCaiData>().Tid, tf.GetComponent<YaoCaiData>().Weight.ToString());

                                        WeightToWeight();
                                        GameDecide();
                                    }
                                    if (transform.Find("dropYaoCai") == null)
                                    {
                                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "dropYaoCai", false);
                                    }
                                    Destroy(tempObj.gameObject);
                                    return;
                                }
                            }
                        }
                        //拖动到中药柜
                        else if (hit.collider.tag == "InteractPoint")
                        {
                            if (oldObj.tag == "yaobao")
                            {
                                if (DataManager.Instance.save.finishedYaoFang.ContainsKey(oldObj.GetComponent<YaoCaiData>().Tid))
                                {
                                    DataManager.Instance.save.finishedYaoFang.Remove(oldObj.GetComponent<YaoCaiData>().Tid);
                                }
                            }
                            //清除旧物
                            oldObj.GetComponent<YaoCaiData>().Tid = null;
                            oldObj.GetComponent<YaoCaiData>().Ratio = 0;
                            oldObj.GetComponent<YaoCaiData>().Weight = 0;
                            //生成新物
                            YaoCai.GetComponent<SpriteRenderer>().sprite = tempObj.GetComponent<SpriteRenderer>().sprite;
                            YaoCai.GetComponent<YaoCaiData>().Tid = tempObj.GetComponent<YaoCaiData>().Tid;
                            YaoCai.GetComponent<YaoCaiData>().Ratio = tempObj.GetComponent<YaoCaiData>().Ratio;
                            YaoCai.GetComponent<YaoCaiData>().Weight = tempObj.GetComponent<YaoCaiData>().Weight;
                            YaoCai.gameObject.SetActive(true);

                            Destroy(tempObj.gameObject);
                            WeightToWeight();
                        }
                        else
                        {
                            oldObj.SetActive(true);
                        }
                    }
                    else
                    {
                        oldObj.SetActive(true);
                    }
                    // Besides the cleanup that the mouse path also does, this step frees moveTocID
                    // so that any finger can start the next drag.
                    if (tempObj != null)
                    {
                        oldObj = null;
                        Destroy(tempObj.gameObject);
                        moveTocID = -1;
                        if (transform.Find("dropYaoCai") == null)
                        {
                            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "dropYaoCai", false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compares coin weight with the pan weight using exact equality and tweens the balance over 3
    /// seconds. When the coins are heavier, the left pan goes to 0.5, the right pan to 1.5 and the
    /// pointer to +7 degrees. When the herb is heavier, this is mirrored. When the weights are
    /// equal, both pans go to 1 and the pointer to 0. For example, coins at 20 and a herb at 15
    /// give the coins-heavier case.
    /// </summary>
    public void WeightToWeight()
    {
        if (QianChuanWeight > YaoCai.GetComponent<YaoCaiData>().Weight)
        {
            BalanceLeft.DOLocalMoveY(0.5f, 3);
            BalanceRight.DOLocalMoveY(1.5f, 3);
            BalancePointer.DOLocalRotate(new Vector3(0, 0, 7), 3);
            audioindex = -1;
        }
        else if (QianChuanWeight < YaoCai.GetComponent<YaoCaiData>().Weight)
        {
            BalanceLeft.DOLocalMoveY(1.5f, 3);
            BalanceRight.DOLocalMoveY(0.5f, 3);
            BalancePointer.DOLocalRotate(new Vector3(0, 0, -7), 3);
            audioindex = 1;
        }
        else if (QianChuanWeight == YaoCai.GetComponent<YaoCaiData>().Weight)
        {
            BalanceLeft.DOLocalMoveY(1, 3);
            BalanceRight.DOLocalMoveY(1, 3);
            BalancePointer.DOLocalRotate(new Vector3(0, 0, 0), 3);
            audioindex = 0;
        }
        // The balance sound plays only when the state differs from the last one recorded in index,
        // and only if no BalanceMove child is already under the pointer.
        if (index != audioindex)
        {
            if (BalancePointer.Find("BalanceMove") == null)
            {
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, BalancePointer, "BalanceMove", false);
            }
            index = audioindex;
        }
    }

    /// <summary>
    /// Runs only when every slot is active. A matching bag ends the game. A wrong bag shows a hint,
    /// counts a failure, shows Ghost, starts the looped sound and points the return button at game
    /// over. It calls game over at once when RatioIndex reaches RatioMaxIndex, and in every wrong
    /// case it empties every slot together with its save entry.
    /// </summary>
    public void GameDecide()
    {
        if (CartridgeBagToAll())
        {
            if (ContainsAll())
            {
                Debug.Log("游戏结束");
                PlayEnd();
            }
            else
            {

                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["973"].getContent(DataManager.Instance.language), "");
                
                RatioIndex++;
                Ghost.SetActive(true);
                if (transform.Find("yaoFangKill") == null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "yaoFangKill", true);
                }
                ReturnBut.onClick.RemoveAllListeners();
                ReturnBut.onClick.AddListener(() => { GameOverManager.instance().PlayOver(ConstPara.PlayerOver.foreword); });
                if (RatioIndex >= RatioMaxIndex)
                {
                    GameOverManager.instance().PlayOver(ConstPara.PlayerOver.foreword);
                }
                foreach (Transform tf in CartridgeBag)
                {
                    if (DataManager.Instance.save.finishedYaoFang.ContainsKey(tf.GetComponent<YaoCaiData>().Tid))
                    {
                        DataManager.Instance.save.finishedYaoFang.Remove(tf.GetComponent<YaoCaiData>().Tid);
                    }
                    tf.GetComponent<YaoCaiData>().Tid = null;
                    tf.GetComponent<YaoCaiData>().Ratio = 0;
                    tf.GetComponent<YaoCaiData>().Weight = 0;
                    tf.gameObject.SetActive(false);
                }
                
            }
        }
    }

    /// <summary>
    /// Each slot must match some target pair, and slot order does not matter. A slot with Tid "107"
    /// and Weight 15 must find (107, 15) in EndCartridgeBag. The call is made only after
    /// CartridgeBagToAll, so every slot being parsed has a Tid.
    /// </summary>
    public bool ContainsAll()
    {
        foreach (Transform tf in CartridgeBag)
        {
            if (EndCartridgeBag.Contains(new Vector2(float.Parse(tf.GetComponent<YaoCaiData>().Tid), tf.GetComponent<YaoCaiData>().Weight))==false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when no slot is inactive. A CartridgeBag with no children also returns true.
    /// </summary>
    public bool CartridgeBagToAll()
    {
        foreach (Transform tf in CartridgeBag)
        {
            if (tf.gameObject.activeSelf == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Marks the game as finished with a true result, makes the return button close the scene,
    /// hides Ghost, stops the looped sound and sets isEnd so that input stops.
    /// </summary>
    public void PlayEnd()
    {
        this.SkipBut.gameObject.SetActive(false);
        GameManager.instance().FinishGame(firstPersonScene.sgid, true);
        ReturnBut.onClick.RemoveAllListeners();
        ReturnBut.onClick.AddListener(() => { firstPersonScene.desSelf(); });
        Ghost.SetActive(false);
        if (transform.Find("yaoFangKill") != null)
        {
            AudioManager.instance().RecycleObj(transform, "yaoFangKill");
        }
        isEnd = true;
    }
    
    /// <summary>
    /// On Windows, a skip goes straight to GameSkip, but only in juqing difficulty. On macOS, a
    /// rewarded video ad is requested with the gameSkip award type and this scene's sgid, and
    /// GameSkip is not called here.
    /// </summary>
    public void SkipDown()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor
            || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.OSXEditor
                 || Application.platform == RuntimePlatform.OSXPlayer)
        {
            List<object> args = new List<object>();
            args.Add(ConstPara.adAwardType.gameSkip);
            args.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(args);
        }
    }

    /// <summary>
    /// Same shutdown as PlayEnd, except that FinishGame receives false.
    /// </summary>
    public void GameSkip()
    {
        this.SkipBut.gameObject.SetActive(false);
        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
        ReturnBut.onClick.RemoveAllListeners();
        ReturnBut.onClick.AddListener(() => { firstPersonScene.desSelf(); });
        Ghost.SetActive(false);
        if (transform.Find("yaoFangKill") != null)
        {
            AudioManager.instance().RecycleObj(transform, "yaoFangKill");
        }
        isEnd = true;
    }
}
