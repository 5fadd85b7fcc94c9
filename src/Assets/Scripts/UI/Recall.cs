/*
 * Shows the saved dialogue history (the thinkTalks list of language IDs) as a scrollable list,
 * loaded in pages of ten from the newest entry backwards. InitRecall clears the list and builds
 * the first page, and the scrollbar listener ValueChange adds older pages. RecallCount and the
 * shared index counter carry the paging position between the two.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Util;
using UnityEngine;
using UnityEngine.UI;

public class Recall : MonoBehaviour
{
    public GameObject Recallitem;
    public Transform RecallTransform;
    public ScrollRect ScrollRect;
    /// <summary>
    /// Counts items added in the current page; both loaders reset it to 0 before returning, so each
    /// page counts from zero.
    /// </summary>
    private int index = 0;
    // Start is called before the first frame update
    void Start()
    {
        transform.GetComponent<Button>().onClick.AddListener(ButDown);
        ScrollRect.verticalScrollbar.onValueChanged.AddListener(ValueChange);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Index in thinkTalks of the oldest entry loaded so far. With 25 entries the first page loads
    /// 24 down to 15 and leaves 15, the next loads 14 to 5, and the last loads 4 to 0 and leaves 0,
    /// which stops further loading.
    /// </summary>
    public int RecallCount = 0;

    public void InitRecall()
    {
        if (RecallTransform.childCount > 0)
        {
            for (int i = 0; i < RecallTransform.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount stays fixed while
                // this loop runs.
                Destroy(RecallTransform.GetChild(i).gameObject);
            }
        }
        for (int i = Singleton<DataManager>.Instance.save.thinkTalks.Count-1; i >=0; i--)
        { 
            GameObject Item = Instantiate(Recallitem, RecallTransform);
            Item.GetComponent<RecallItem>().languageID = Singleton<DataManager>.Instance.save.thinkTalks[i];
            Item.GetComponent<RecallItem>().RecallTextChange();
            // Each older entry moves to the top, so the newest entry ends up at the bottom of the
            // list.
            Item.transform.SetAsFirstSibling();
            index++;
            RecallCount = i;
            if (index >= 10)
            {
                index = 0;
                // The scrollbar is set one short delay after the items are created, not in the
                // same call.
                StartCoroutine(ScrollValueChange());
                return;
            }
        }

        index = 0;
        StartCoroutine(ScrollValueChange());
    }

    public IEnumerator ScrollValueChange()
    {
        yield return new WaitForSeconds(0.01f);
        ScrollRect.verticalScrollbar.value = 0.0f;
    }

    public void ButDown()
    {
        transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Content滑动监听事件
    /// </summary>
    public void ValueChange(float value)
    {
        // Loads only while older entries remain, starting just below the last loaded index.
        if (value > 1 && RecallCount > 0 )
        {
            for (int i =  RecallCount-1; i >=0; i--)
            {
                GameObject Item = Instantiate(Recallitem, RecallTransform);
                Item.GetComponent<RecallItem>().languageID = Singleton<DataManager>.Instance.save.thinkTalks[i];
                Item.GetComponent<RecallItem>().RecallTextChange();
                Item.transform.SetAsFirstSibling();
                index++;
                RecallCount = i;
                if (index >= 10)
                {
                    index = 0;
                    StartCoroutine(ScrollNewValueChange());
                    return;
                }
            }

            index = 0;
            StartCoroutine(ScrollNewValueChange());
        }
    }
    
    public IEnumerator ScrollNewValueChange()
    {
        yield return new WaitForSeconds(0.01f);
        // Setting the value to the handle size moves the view by about one handle length from the
        // end at value 0.
        ScrollRect.verticalScrollbar.value = ScrollRect.verticalScrollbar.size;
    }
}
