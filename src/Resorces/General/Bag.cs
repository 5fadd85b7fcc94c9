/*
 * Builds and drives the item-presentation panel of an NPC conversation. DialogueShow rebuilds one
 * DialogueTool entry per owned tool each time it is enabled. It then has DialogueToolChange
 * recount the pages, and after a short delay it reselects the remembered Tid or falls back to the
 * first entry. Clicking an entry runs DialogueTool.ButDown, which writes that tool's id, name,
 * description and sprite back into DialogueShow. ShowProps then hands Tid to the current NPC and
 * waits for StageManager's endStage. DialogueToolChange pages the row ShowIndex entries at a time,
 * slides it with DOTween and enables only the visible page's colliders.
 */
using DG.Tweening;
using Game.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//递送道具展示专用
public class DialogueShow : MonoBehaviour
{
    public GameObject ToolProfad;
    public Transform ToolParten;
    public Image Timage;
    public Text Tname;
    public Text Tintroduce;
    public Button ReturnBut;
    public Button ShowPropsBut;
    
    [HideInInspector]
    public string Tid = "";

    void Start()
    {
        ReturnBut.onClick.AddListener(ReturnDown);
        ShowPropsBut.onClick.AddListener(ShowProps);
    }

    void Update()
    {
        
    }
    private void OnEnable()
    {
        //载入物体
        InsTools();
    }

    /// <summary>
    /// Destroy defers removal, so childCount stays fixed during the loop and every old entry goes.
    /// New entries are built in reverse of hasTools order, so child 0 holds the last element of
    /// hasTools.
    /// </summary>
    public void InsTools()
    {
        //初始化
        if (ToolParten.childCount>0)
        {
            for (int i = 0; i < ToolParten.childCount; i++)
            {
                Destroy(ToolParten.GetChild(i).gameObject);
            }
            // The count restarts at zero and rises once per new entry below, so ChangeValue counts
            // only the rebuilt entries.
            GetComponent<DialogueToolChange>().ToolCount = 0;
        }
        if (Singleton<DataManager>.Instance.player.hasTools.Count>0)
        {
            for (int i = Singleton<DataManager>.Instance.player.hasTools.Count-1; i >=0 ; i--)
            {
                GameObject tool = Instantiate(ToolProfad, ToolParten);
                tool.GetComponent<DialogueTool>().tool = Singleton<DataManager>.Instance.tools[Singleton<DataManager>.Instance.player.hasTools[i]];
                tool.GetComponent<DialogueTool>().ShowPanel = transform;
                GetComponent<DialogueToolChange>().ToolCount++;
            }
            //数据变更
            GetComponent<DialogueToolChange>().ChangeValue();

            // This only runs when at least one tool is owned. An empty inventory leaves the name,
            // text and image fields as they were.
            StartCoroutine(PlayToggle());
           
        }
      
    }

    public void ReturnDown()
    {
        transform.gameObject.SetActive(false);
        DialogueManager.instance().ButtonsDown();
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform.parent, "click_addtive");
    }

    /// <summary>
    /// The 0.1 s wait lets the deferred Destroy calls finish, so child 0 is a freshly built entry.
    /// If Tid no longer names an owned tool, the first entry's id replaces it before selection.
    /// </summary>
    IEnumerator PlayToggle()
    {
        yield return new WaitForSeconds(0.1f);
        if (!ToolIsActive(Tid))
        {
            Tid = ToolParten.GetChild(0).GetComponent<DialogueTool>().tool.id;
        }
        GetToolToTid();
    }
    /// <summary>
    /// Linear search over the owned tools. It returns true only if some owned tool's id equals tid.
    /// </summary>
    public bool ToolIsActive(string tid)
    {
        for (int i = 0; i < Singleton<DataManager>.Instance.player.hasTools.Count; i++)
        {
            if (Singleton<DataManager>.Instance.tools[Singleton<DataManager>.Instance.player.hasTools[i]].id == tid)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Selects by invoking the click handler of each entry whose tool id matches Tid, which also
    /// plays the click sound.
    /// </summary>
    public void GetToolToTid()
    {
        foreach (Transform item in ToolParten)
        {
            if (item.GetComponent<DialogueTool>().tool.id == Tid)
            {
                item.GetComponent<DialogueTool>().ButDown();
            }
        }
    }

    /// <summary>
    /// Passes the selected Tid to the NPC and hides all three dialogue panels. DialogueEnd is added
    /// to endStage so ShowPanel reopens the next time StageManager raises it.
    /// </summary>
    public void ShowProps()
    {
        DialogueManager.instance().NPC.showItemEffect(Tid);
        DialogueManager.instance().ShowPanel.SetActive(false);
        DialogueManager.instance().ChatPanel.SetActive(false);
        DialogueManager.instance().DialoguePanel.SetActive(false);
        StageManager.instance().endStage += DialogueManager.instance().DialogueEnd;
    }
}
/// <summary>
/// One clickable entry in the tool row. DialogueShow.InsTools assigns tool and ShowPanel right
/// after instantiation, before Start runs.
/// </summary>
public class  DialogueTool :MonoBehaviour
{
    [HideInInspector]
    public ToolModle tool;
    [HideInInspector]
    public Transform ShowPanel;

    /// <summary>
    /// The collider edge radius becomes 1 on Android and iOS and 0 in the Windows editor and
    /// player. Other platforms keep the prefab value.
    /// </summary>
    void Start()
    {
        ToolInit();
        transform.GetComponent<Button>().onClick.AddListener(ButDown);
        //用于手机端的部分bug修复
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            GetComponent<BoxCollider2D>().edgeRadius = 1;
        }
        else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            GetComponent<BoxCollider2D>().edgeRadius = 0;
        }
    }
    void Update()
    {
        
    }
    //初始化
    void ToolInit()
    {
        // The sprite is looked up by the tool's image name. On mobile the collider is also resized
        // to 50 by 50.
        if ( tool!= null)
        {
            transform.GetComponent<Image>().sprite = MainManager.instance().getToolsImageByName(tool.imageName);
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                transform.GetComponent<BoxCollider2D>().size = new Vector2(50, 50);
            }

        }
    }
    /// <summary>
    /// Copies this entry's data into the owning DialogueShow, which makes it the tool ShowProps
    /// will present.
    /// </summary>
    public void ButDown() {
        ShowPanel.GetComponent<DialogueShow>().Tid = tool.id;
        ShowPanel.GetComponent<DialogueShow>().Tname.text = tool.name;
        ShowPanel.GetComponent<DialogueShow>().Tintroduce.text = tool.des;
        ShowPanel.GetComponent<DialogueShow>().Timage.sprite = MainManager.instance().getToolsImageByName(tool.imageName);

        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
    }
}
/// <summary>
/// Pages the tool row. Page is 1-based, ChangeValue recomputes MaxPage, and EveryLenght is the x
/// distance between pages.
/// </summary>
public class DialogueToolChange : MonoBehaviour
{
    public Button LeftTool;
    public Button RightTool;
    public RectTransform rectTransform;
    public GameObject ToolProfad;
    [HideInInspector]
    public int ToolCount;
    public int ShowIndex = 4;
    public int Page;
    private int MaxPage;

    private float EveryLenght;
    void Start()
    {
        LeftTool.onClick.AddListener(LeftDown);
        RightTool.onClick.AddListener(RightDown);
        // The visible width fits exactly ShowIndex entries. With 100-wide entries, spacing 10 and
        // ShowIndex 4, it is 4*100+3*10 = 430. One page step adds one more spacing, giving 440, so
        // page 3 sits at x = -880.
        float lenght = ToolProfad.GetComponent<RectTransform>().rect.width * ShowIndex + rectTransform.GetComponent<HorizontalLayoutGroup>().spacing * (ShowIndex - 1);
        rectTransform.parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, lenght);
        EveryLenght = lenght + rectTransform.GetComponent<HorizontalLayoutGroup>().spacing;
    }
    private void OnEnable()
    {
        // If the remembered tool is still owned, the previous Page is kept but clamped to
        // 1..MaxPage. Otherwise a zero-duration tween snaps the row back to page 1.
        if (transform.GetComponent<DialogueShow>().ToolIsActive(transform.GetComponent<DialogueShow>().Tid))
        {
            if (Page <= 1)
            {
                Page = 1;
                LeftTool.gameObject.SetActive(false);
            }
            else
            {
                LeftTool.gameObject.SetActive(true);
            }
            if (Page >= MaxPage)
            {
                Page = MaxPage;
                RightTool.gameObject.SetActive(false);
            }
            else
            {
                RightTool.gameObject.SetActive(true);
            }
        }
        else
        {
            Page = 1;
            LeftTool.gameObject.SetActive(false);
            RightTool.gameObject.SetActive(true);
            //移动到0
            rectTransform.DOLocalMoveX(-EveryLenght * (Page - 1), 0f);
        }
        StartCoroutine(ColliderLose(Page));
    }
    /// <summary>
    /// Takes the 1-based page and, after 0.01 s, converts it to the 0-based index that
    /// ChangeCollider expects.
    /// </summary>
    IEnumerator ColliderLose(int Page)
    {
        
        yield return new WaitForSeconds(0.01f);
        ChangeCollider(Page - 1);
    }
    void Update()
    {
      
    }

    /// <summary>
    /// Moves one page back. The tween runs over one second, while the colliders switch immediately.
    /// </summary>
    void LeftDown()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
        Page--;
        if (Page <= 1)
        {
            Page = 1;
            LeftTool.gameObject.SetActive(false);
        }
        if (Page < MaxPage)
        {
            RightTool.gameObject.SetActive(true);
        }
        rectTransform.DOLocalMoveX(-EveryLenght * (Page-1),1.0f);
        ChangeCollider(Page-1);
    }
    /// <summary>
    /// Mirror of LeftDown: it advances one page, clamps at MaxPage and hides the right arrow there.
    /// </summary>
    void RightDown()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
        Page++;
        if (Page > 1)
        {
            LeftTool.gameObject.SetActive(true);
        }
        if (Page >= MaxPage)
        {
            Page = MaxPage;
            RightTool.gameObject.SetActive(false);
        }
        rectTransform.DOLocalMoveX(-EveryLenght * (Page-1), 1.0f);
        ChangeCollider(Page - 1);
    }
    //分页数据刷新
    //刷新width
    //刷新最大分页
    public void ChangeValue()
    {
        // Ceiling division with a floor of 1. Nine tools at 4 per page give 2, plus 1 for the
        // remainder, so 3 pages; zero tools give 1.
        MaxPage = ToolCount / ShowIndex;
        if (0 < ToolCount % ShowIndex)
        {
            MaxPage++;
        }
        if (MaxPage < 1)
        {
            MaxPage = 1;
        }
    }
    //禁用
    void ChangeCollider(int Page)
    {
       
        // The argument is the 0-based page and shadows the Page field. Every collider is disabled
        // first, so only the visible page can take clicks.
        foreach (Transform item in rectTransform)
        {
             item.GetComponent<BoxCollider2D>().enabled = false;
        }
    
        //开启对应页面的控制器

            int least = 0;
            // The upper bound is the page end or ToolCount, whichever is smaller. Page index 2
            // with ShowIndex 4 gives 12, which is not below 9 tools, so only child 8 is enabled.
            if (Page * ShowIndex + ShowIndex < ToolCount)
            {
             least = Page * ShowIndex + ShowIndex;
            }
            else
            {
            least = ToolCount;

        }
        for (int i = Page * ShowIndex;  i < least; i++)
            {
            rectTransform.GetChild(i).GetComponent<BoxCollider2D>().enabled = true;
            }

    }
}
