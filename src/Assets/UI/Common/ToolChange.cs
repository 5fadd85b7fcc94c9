/*
 * Pages a horizontal strip of tool slots so that ShowIndex slots are visible at a time. Start
 * sizes the viewport to exactly ShowIndex slots and derives the distance of one page step. The
 * arrow buttons change Page, tween the strip to that page and enable only the visible slots'
 * colliders. ChangeValue must run after ToolCount is set so MaxPage is known; OnEnable then clamps
 * Page and refreshes the arrows.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ToolChange : MonoBehaviour
{
    //需要在编辑器预制体物体上绑定的组件
    public Button LeftTool;//用于左移的按钮；
    public Button RightTool;//用于右移的按钮；
    public RectTransform rectTransform;//用于移动的挂件
    //需要在编辑器中添加的参数
    public int ShowIndex = 4;//展示的道具数量
    public int ToolCount;//道具个数
    private int Page;//页数
    private int MaxPage;//最大页数
    //需要计算的值
    private float EveryLenght;//每一次移动的距离


    void Start()
    {
        LeftTool.onClick.AddListener(LeftDown);
        RightTool.onClick.AddListener(RightDown);
        // Viewport width is ShowIndex slot widths plus the gaps between them, e.g. width 100,
        // ShowIndex 4, spacing 10 gives 430.
        float msx = BackPackManager.Instance.BackPrefab.GetComponent<RectTransform>().rect.width * ShowIndex + rectTransform.GetComponent<HorizontalLayoutGroup>().spacing * (ShowIndex - 1);
        transform.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, msx);
        // One page step adds one more spacing, so the next page starts at the next slot: 430 + 10
        // = 440 in the example.
        EveryLenght = msx + rectTransform.GetComponent<HorizontalLayoutGroup>().spacing;

    }

    private void OnEnable()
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
        // Page is 1-based here, while ChangeCollider takes a 0-based page index, hence Page - 1.
        StartCoroutine(ColliderLose(Page));
    }
    IEnumerator ColliderLose(int Page)
    {
        yield return new WaitForSeconds(0.01f);
        ChangeCollider(Page - 1);
    }
    // Update is called once per frame
    void Update()
    {
    }
    void LeftDown()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive",false);
        Page--;
        if (Page <= 1)
        {

            Page = 1;
            LeftTool.gameObject.SetActive(false);
        }
        if (Page < MaxPage)
            RightTool.gameObject.SetActive(true);

        // The strip moves left by whole pages over one second, e.g. page 3 with a step of 440
        // tweens to x = -880.
        rectTransform.DOLocalMoveX(-EveryLenght * (Page - 1), 1);
        ChangeCollider(Page - 1);
    }
    void RightDown()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive",false);
        Page++;
        if (Page > 1)
            LeftTool.gameObject.SetActive(true);

        if (Page >= MaxPage)
        {
            Page = MaxPage;
            RightTool.gameObject.SetActive(false);
        }
        rectTransform.DOLocalMoveX(-EveryLenght * (Page - 1), 1);
        ChangeCollider(Page - 1);
    }
    public void ChangeValue()
    {
        // Ceiling division: ToolCount 9, ShowIndex 4 gives 2, then the remainder 1 makes 3;
        // ToolCount 0 still gives one page.
        MaxPage = ToolCount / ShowIndex;
        if (ToolCount % ShowIndex > 0)
        {

            MaxPage++;
        }
        if (MaxPage < 1)
        {
            MaxPage = 1;
        }
    }
    private void ChangeCollider(int Page)
    {
        // Every child of the strip must carry a BoxCollider2D; all are disabled first so only the
        // current page's slots can be hit.
        foreach (Transform child in rectTransform)
        {
            child.GetComponent<BoxCollider2D>().enabled = false;
        }
        int msx = 0;
        // The end index is clamped to ToolCount for a partial last page, e.g. page index 2,
        // ShowIndex 4, ToolCount 9 enables only child 8.
        if ((Page * ShowIndex + ShowIndex) < ToolCount)
        {
            msx = Page * ShowIndex + ShowIndex;

        }
        else
        {
            msx = ToolCount;
        }
        for (int i = Page * ShowIndex; i < msx; i++)
        {
            rectTransform.GetChild(i).GetComponent<BoxCollider2D>().enabled = true;
        }
    }
}
