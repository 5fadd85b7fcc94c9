/*
 * Runs the crown puzzle, where gems can be slotted into a crown. Start restores any gem saved in
 * the crown and subscribes to item-use events; each used item activates its matching gem and
 * checks again whether the puzzle can open. Once the crown and every shining gem have been used,
 * StartPlay turns on click handling in Update. A click on a gem moves it into the crown (GemMove,
 * then LightGem), and a click on the crown gem sends it home (GemOff, then CrownGemMove). isMove
 * blocks clicks while a gem is moving, and isExistGem tells GemMove to send the current gem home
 * first.
 */
using DG.Tweening;
using Game.Util;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 皇冠游戏管理
/// 算法：> 判断皇冠和发光宝石是否都已使用--->开启皇冠游戏
///       > 点击宝石：宝石移入皇冠，发光；点击皇冠宝石：宝石移回原位
/// </summary>
public class CrownGameManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;
    public GameObject Crown;//皇冠
    public GameObject CrownGem;//皇冠宝石
    public GameObject Shine;//皇冠光
    public GameObject Emitted;//皇冠光线
    public GameObject InteractPoint;
    public List<string> ShineGemID;//光宝石的ID
    public List<Color> GemColors;//宝石颜色
    public List<Sprite> ShineSprites;//宝石的小红光
    public List<Sprite> EmittedSprites;//宝石的激光 
    public List<Vector2> EmittedPos;//宝石的位置
    /// <summary>
    /// True while a gem sits in the crown; CrownGemMove clears it when the gem returns home.
    /// </summary>
    private bool isExistGem;//是否存在发光宝石
    public string CrownID = "0";//皇冠的ID
    public Transform[] Gems;//换色宝石
    private bool isplay;//开启游戏
    /// <summary>
    /// Blocks new clicks until the running move tween finishes.
    /// </summary>
    private bool isMove;//切换的是否有动画
    #region 监听
    private static CrownGameManager _instance;
    public static CrownGameManager instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }
    #endregion


    void Start()
    {
        // The crown slot stays hidden until LightGem shows a gem in it.
        CrownGem.GetComponent<SpriteRenderer>().enabled = false;
        CrownGem.SetActive(false);
        if(OnPlay())
            StartPlay();
        // A saved gem ID means a gem was left in the crown: its home copy is hidden without a
        // collider and the crown shows it lit.
        if(DataManager.Instance.save.curentUsedGem!="")
        {
            foreach (var item in Gems)
            {
                if(item.GetComponent<CrownGem>().GemID==DataManager.Instance.save.curentUsedGem)
                {
                    item.GetComponent<SpriteRenderer>().enabled = false;
                    item.GetComponent<BoxCollider2D>().enabled = false;
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, item,"Emitted",false,1f);
                }
            }
            LightGem(DataManager.Instance.save.curentUsedGem);
        }
        // Removed again in OnDestroy.
        MainManager.instance().useItemDelegate += UseToolEnd;

    }
    void Update()
    {
        if(isplay)
            ChangeGem();
    }

    private void UseToolEnd(List<object> p)
    {
        // The first payload element is the key of the used tool in DataManager.tools.
        ToolModle tool = DataManager.Instance.tools[(string)p[0]];
        GemSet(tool.id);
        if(OnPlay())
            StartPlay();
    }
  
    /// <summary>
    /// 是否开启游戏
    /// </summary>
    public bool OnPlay()
    {
        // True only when the crown and every ID in ShineGemID are among the used tools. With an
        // empty ShineGemID, the crown alone is enough.
        if(DataManager.Instance.player.usedTools.Contains(CrownID))
        {
            foreach (var item in ShineGemID)
            {
                if (!DataManager.Instance.player.usedTools.Contains(item))
                    return false;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// 开启游戏
    /// </summary>
    public void StartPlay()
    {
        isplay = true;
        CrownGem.SetActive(true);
        CrownGem.GetComponent<BoxCollider2D>().enabled = true;
        InteractPoint.SetActive(false);//保证交互时不被看到
        foreach (var item in Gems)
        {
            // The "gem" tag is what ChangeGem's raycast looks for; a collider is added if missing
            // so the gem can be hit.
            item.tag = "gem";
            if(item.GetComponent<BoxCollider2D>()==null)
                item.gameObject.AddComponent<BoxCollider2D>();
        }
    }
    /// <summary>
    /// 机关开启
    /// </summary>
    /// <param name="gemID"></param>
    public void GemSet(string gemID)
    {
        foreach (var item in Gems)
        {
            if(item.GetComponent<CrownGem>().GemID==gemID)//找到对应的宝石
            {
                item.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 照亮宝石
    /// 1.判断是否为皇冠
    /// 2.判断宝石发光
    /// 3.宝石被照亮--》设置激光和宝石
    /// </summary>
    /// <param name="gemID"></param>
    public void LightGem(string gemID)
    {
        // The crown's own ID reveals the crown and lets the slot be clicked. IDs that are neither
        // the crown nor a shining gem change nothing.
        if(gemID==CrownID)
        {
            Crown.GetComponent<SpriteRenderer>().enabled = true;
            Crown.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
            Crown.GetComponent<BoxCollider2D>().enabled = false;

            CrownGem.GetComponent<BoxCollider2D>().enabled = true;
        }
        else if(ShineGemID.Contains(gemID))
        {
            for (int i = 0; i < ShineGemID.Count; i++)
            {
                // Position i in ShineGemID picks the matching entry in GemColors, ShineSprites,
                // EmittedPos and EmittedSprites, so those lists need at least as many entries.
                if(ShineGemID[i]==gemID)
                {
                    CrownGem.GetComponent<SpriteRenderer>().color = GemColors[i];
                    Shine.GetComponent<SpriteRenderer>().sprite = ShineSprites[i];
                    Emitted.transform.localPosition = EmittedPos[i];
                    foreach (Transform item in Emitted.transform)
                    {
                        item.GetComponent<SpriteRenderer>().sprite = EmittedSprites[i];
                    }
                    DataManager.Instance.save.curentUsedGem = gemID;
                    // The slot takes this gem's ID so GemOff can find which home gem to send it
                    // back to.
                    CrownGem.GetComponent<CrownGem>().GemID = gemID;
                }
            }
            CrownGem.SetActive(true);
            CrownGem.GetComponent<SpriteRenderer>().enabled = true;
            Shine.SetActive(true);
            Emitted.SetActive(true);
            isExistGem = true;
        }
    }
    /// <summary>
    /// 点击宝石出来
    /// </summary>
    public void GemOff()
    {
        isMove = false;
        Shine.SetActive(false);
        Emitted.SetActive(false);
        // Clearing the save keeps Start from restoring this gem on the next load.
        DataManager.Instance.save.curentUsedGem = "";
        foreach (var item in Gems)
        {
            if(item.GetComponent<CrownGem>().GemID==CrownGem.GetComponent<CrownGem>().GemID)
            {
                CrownGemMove(item);
            }
        }
    }
    #region 宝石切换
    public void ChangeGem()
    {
        // Click input is read only on iOS, Android and Windows.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
            {
                Vector3 touchWorldPoint = Input.mousePosition;
                // Setting z to the camera's distance makes ScreenToWorldPoint return a point on
                // the gameplay plane. The zero-direction raycast then just tests what lies under
                // that point.
                touchWorldPoint.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D raycasthit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touchWorldPoint), Vector2.zero, 1000);
                if (raycasthit2D.collider != null && raycasthit2D.collider.tag == "gem" && !isMove)//当前存在宝石--》宝石移动
                {
                    GemMove(raycasthit2D.collider.transform);
                }
                if (raycasthit2D.collider != null && raycasthit2D.collider.name == "CrownGem" && !isMove)//开启宝石被点击=》宝石掉出 激光降低
                {
                    GemOff();
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 touchWorldPoint = Input.mousePosition;
                touchWorldPoint.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D raycasthit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touchWorldPoint), Vector2.zero, 1000);
                if (raycasthit2D.collider != null && raycasthit2D.collider.tag == "gem" && !isMove)//当前存在宝石--》宝石移动
                {
                    GemMove(raycasthit2D.collider.transform);
                }
                if (raycasthit2D.collider != null && raycasthit2D.collider.name == "CrownGem" && !isMove)//开启宝石被点击=》宝石掉出 激光降低
                {
                    GemOff();
                }
            }
        }
    }
    /// <summary>
    /// 让宝石出来
    /// </summary>
    /// <param name="gem"></param>
    public void GemMove(Transform gem)
    {
        // Only one gem can sit in the crown; the current one is sent home first.
        if(isExistGem)
        {
            GemOff();
        }
        isMove = true;
        Vector3 startPos = gem.localPosition;
        // The moving gem's collider is off so it cannot be clicked during its one-second move.
        gem.GetComponent<BoxCollider2D>().enabled = false;
        gem.DOLocalMove(CrownGem.transform.localPosition, 1f).OnComplete(() => {
            gem.GetComponent<SpriteRenderer>().enabled = false;
            // The hidden gem jumps back home, so CrownGemMove later only needs to show it again.
            gem.localPosition = startPos;
            isMove = false;
            LightGem(gem.GetComponent<CrownGem>().GemID);
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, gem,"Emitted");
        });

    }
    public void CrownGemMove(Transform gem)
    {
        // Stops the "Emitted" sound attached to this home gem, if one is playing.
        if (gem.Find("Emitted") != null)
            AudioManager.instance().RecycleObj(gem, "Emitted");
        isMove = true;
        Vector3 startPos = CrownGem.transform.localPosition;
        CrownGem.GetComponent<BoxCollider2D>().enabled = false;
        CrownGem.transform.DOLocalMove(gem.localPosition,1f).OnComplete(()=> {
            CrownGem.GetComponent<SpriteRenderer>().enabled = false;
            CrownGem.GetComponent<BoxCollider2D>().enabled = true;
            // The slot snaps back to its own position hidden, and the home gem becomes visible and
            // clickable again.
            CrownGem.transform.localPosition = startPos;
            isExistGem = false;
            isMove = false;
            gem.GetComponent<SpriteRenderer>().enabled = true;
            gem.GetComponent<BoxCollider2D>().enabled = true;
        });
    }
    #endregion

    #region 方法
    private void OnDestroy()
    {
        MainManager.instance().useItemDelegate -= UseToolEnd;

    }

    #endregion
}
