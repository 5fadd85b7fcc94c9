/*
 * Shows a book of sprite pages held in AdvertisingManager's CurrentWarningbookPages, which is
 * filled from MainManager when the book opens. Arrow buttons move an index through the pages. When
 * the last page's name holds a '*', an ad button appears, and its stored page name is passed to
 * AdvertisingManager to request a reward video on mobile. AdvEnd reloads the pages afterwards, and
 * OffHint clears the list, state and banner and hides the panel.
 */
using System.Collections.Generic;
using Game;
using Game.Util;
using UnityEngine;
using UnityEngine.UI;

public class Hint : MonoBehaviour
{
    public GameObject UseHint;
    public GameObject BookHint;

    public Button offHint;
    public Button leftWarning;
    public Button rightWarning;
    public Image HintImage;

    /// <summary>
    /// Page shown by the arrows; 0 on open and reset by OffHint.
    /// </summary>
    private int Index = 0;

    public Text WarningPageNull;

    public Text HitText;

    public Sprite HintBK;

    public Button AdvHintBut;
    /// <summary>
    /// Text after the '*' in the last page's name, set by AdvHint and sent with the ad request.
    /// </summary>
    private string AdvName;

    // Use this for initialization
    void Start()
    {
        offHint.onClick.AddListener(OffHint);
        leftWarning.onClick.AddListener(LeftWarning);
        rightWarning.onClick.AddListener(RightWarning);
        AdvHintBut.onClick.AddListener(AdvHintDown);

    }

    private void OnEnable()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitHint()
    {
        AdvertisingManager.instance().CurrentWarningbookPages.Clear();
        AdvertisingManager.instance().CurrentWarningbookPages = MainManager.instance().getNoteIntroductionByName();
        UseHint.SetActive(false);
        BookHint.SetActive(true);

        // Several pages: open on the first with only the right arrow shown.
        if (AdvertisingManager.instance().CurrentWarningbookPages.Count > 1)
        {
            leftWarning.gameObject.SetActive(false);
            rightWarning.gameObject.SetActive(true);
            HintImage.sprite = AdvertisingManager.instance().CurrentWarningbookPages[0];
            AdvHintBut.gameObject.SetActive(false);
            WarningPageNull.gameObject.SetActive(false);
        }
        else
        {
            leftWarning.gameObject.SetActive(false);
            rightWarning.gameObject.SetActive(false);
            HintImage.sprite = HintBK; 

            // With no pages, a localized message is shown over the default background.
            if (AdvertisingManager.instance().CurrentWarningbookPages.Count == 0)
            {
                WarningPageNull.text = Singleton<DataManager>.Instance.languageModles["1856"].getContent(Singleton<DataManager>.Instance.language);
                WarningPageNull.gameObject.SetActive(true);

                AdvHintBut.gameObject.SetActive(false);
            }
            else
            {
                WarningPageNull.gameObject.SetActive(false);
                // A single page whose name splits on '*' into two parts beginning UINote_default
                // keeps HintBK displayed and hands off to AdvHint; a name with no '*' is shown
                // directly.
                string[] advname = AdvertisingManager.instance().CurrentWarningbookPages[0].name.Split('*');
                if (advname.Length == 2 && advname[0] == "UINote_default")
                {
                    AdvHint();
                }
                else if (advname.Length == 1)
                {
                    HintImage.sprite = AdvertisingManager.instance().CurrentWarningbookPages[0];
                    AdvHintBut.gameObject.SetActive(false);
                }
            }

        }
        // The banner is shown while the book is open; OffHint hides it.
        AdvertisingManager.instance().SetBannerVisable(true);
    }

    public void AdvEnd()
    {
        AdvertisingManager.instance().CurrentWarningbookPages.Clear();
        AdvertisingManager.instance().CurrentWarningbookPages = MainManager.instance().getNoteIntroductionByName();
        UseHint.SetActive(false);
        BookHint.SetActive(true);

        // Example: after a reload with 4 pages, both arrows show and the page at index 2, the
        // second to last, is displayed; with 2 pages index 0 is shown with only the right arrow.
        if (AdvertisingManager.instance().CurrentWarningbookPages.Count > 1)
        {
            if (AdvertisingManager.instance().CurrentWarningbookPages.Count == 2)
            {
                leftWarning.gameObject.SetActive(false);
                rightWarning.gameObject.SetActive(true);
            }
            else if (AdvertisingManager.instance().CurrentWarningbookPages.Count > 2)
            {
                leftWarning.gameObject.SetActive(true);
                rightWarning.gameObject.SetActive(true);
            }
            HintImage.sprite = AdvertisingManager.instance().CurrentWarningbookPages[AdvertisingManager.instance().CurrentWarningbookPages.Count - 2];
            AdvHintBut.gameObject.SetActive(false);
        }
        else
        {
            leftWarning.gameObject.SetActive(false);
            rightWarning.gameObject.SetActive(false);
            // One page: it is shown with no arrows or ad button.
            HintImage.sprite = AdvertisingManager.instance().CurrentWarningbookPages[0];
            AdvHintBut.gameObject.SetActive(false);
        }
    }

    public void OffHint()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive", false, 1);
        // The shared list is emptied on close; InitHint and AdvEnd reload it before use.
        AdvertisingManager.instance().CurrentWarningbookPages.Clear();

        Index = 0;
        WarningPageNull.gameObject.SetActive(false);
        WarningPageNull.text = "";
        AdvHintBut.gameObject.SetActive(false);

        UseHint.SetActive(false);
        BookHint.SetActive(false);

        HitText.text = "";

        transform.gameObject.SetActive(false);

        AdvName = "";

        AdvertisingManager.instance().SetBannerVisable(false);
    }


    void LeftWarning()
    {
        Index--;
        // Clamps at the first page and hides the left arrow there; the right arrow comes back on
        // any step left.
        if (Index <= 0)
        {
            Index = 0;
            leftWarning.gameObject.SetActive(false);
        }

        rightWarning.gameObject.SetActive(true);
        HintImage.sprite = AdvertisingManager.instance().CurrentWarningbookPages[Index];
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, leftWarning.transform, "click_addtive", false, 1);
        // Only reaching the last page brings up the ad button, so it is hidden once the reader
        // steps back.
        if (AdvHintBut.gameObject.activeSelf)
        {
            AdvHintBut.gameObject.SetActive(false);
        }
    }

    void RightWarning()
    {
        Index++;
        // Example: with 3 pages, moving from index 1 to 2 reaches the last page, hides the right
        // arrow and lets AdvHint decide on the ad button.
        if (Index >= AdvertisingManager.instance().CurrentWarningbookPages.Count - 1)
        {
            Index = AdvertisingManager.instance().CurrentWarningbookPages.Count - 1;
            rightWarning.gameObject.SetActive(false);

            AdvHint();
        }
        
        leftWarning.gameObject.SetActive(true);

        HintImage.sprite = AdvertisingManager.instance().CurrentWarningbookPages[Index];
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, rightWarning.transform, "click_addtive", false, 1);
    }

    public void AdvHint()
    {
        // Always checks the last page, whatever Index is.
        string[] advname = AdvertisingManager.instance().CurrentWarningbookPages[AdvertisingManager.instance().CurrentWarningbookPages.Count - 1].name.Split('*');

        if (advname.Length == 2)
        {
            AdvHintBut.gameObject.SetActive(true);

            // With free ad uses left, the TV icon is swapped for a counter such as "X2" when
            // freeAdTimes is 2.
            if (Singleton<DataManager>.Instance.save.freeAdTimes > 0)
            {
                AdvHintBut.transform.Find("Hint/tv").gameObject.SetActive(false);
                AdvHintBut.transform.Find("Hint/index").gameObject.SetActive(true);
                AdvHintBut.transform.Find("Hint/index").GetComponent<Text>().text = "X" + Singleton<DataManager>.Instance.save.freeAdTimes.ToString();
            }
            else
            {
                AdvHintBut.transform.Find("Hint/tv").gameObject.SetActive(true);
                AdvHintBut.transform.Find("Hint/index").gameObject.SetActive(false);
            }

            // Stored for AdvHintDown, which passes it to leftWarningDown.
            AdvName = advname[1];
        }
        else
        {
            // A name with no '*' or with more than one gives a part count other than two and hides
            // the button.
            AdvHintBut.gameObject.SetActive(false);
        }
    }

    public void AdvHintDown()
    {
        leftWarningDown(AdvName);
    }

    public void leftWarningDown(string BookpageName) 
    {
        // Off Android and iOS the tap does nothing, and the button stays visible.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            AdvHintBut.gameObject.SetActive(false);

            // When AdvertisingManager reports false for this award type and page, a reward video
            // is requested with a list holding the type then the page name; otherwise AdvEnd
            // reloads the pages at once.
            if (!AdvertisingManager.instance().isAdvertising(ConstPara.adAwardType.noteDetail, BookpageName))
            {
                List<object> mObjects = new List<object>();
                mObjects.Add(ConstPara.adAwardType.noteDetail);
                mObjects.Add(BookpageName);

                AdvertisingManager.instance().OnClickRewardVideoAD(mObjects);
            }
            else
            {
                AdvEnd();
            }
        }      
    }

}
