/*
 * Builds and shows the backpack UI: each time it is enabled it clears the item grids, rebuilds one
 * icon per tool the player owns into the grid for that tool's type, selects the first tab and
 * shows or hides the money bag tab. Tab toggles show their panel, reorder the tab buttons so the
 * chosen one draws on top, and restart any running tutorial step a moment later. Init and IosInit
 * pick between a fixed, always-open layout and an animated layout that the up and down buttons
 * open and close through Animator triggers.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Util;
using UnityEngine;
using UnityEngine.UI;

public class BackPackManager : MonoBehaviour {
    /// <summary>
    /// Instantiated once per owned tool; it must carry a Tool component.
    /// </summary>
    public GameObject BackPrefab;
    public GameObject backpack;
    public GameObject DownPanleColider;
    public Toggle CanUse;
    public Toggle File;
    public Toggle Special;
    public Toggle MoneyBag;

    /// <summary>
    /// Panels holding a ToolChange counter, distinct from the same-named Transforms below (case
    /// differs), which parent the spawned icons.
    /// </summary>
    public GameObject ToolCanUse;
    public GameObject ToolFile;
    public GameObject ToolSpecial;
    public GameObject ToolMoney;

    public Transform ToolcanUse;
    public Transform Toolfile;
    public Transform Toolspecial;
    public Transform Toolmoney;

    public Button BackDownBut;
    public Button BackUpBut;
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one returned.
    /// </summary>
    static BackPackManager instance;
    public static BackPackManager Instance
    {
        get { return instance; }
    }
    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void OnEnable() {
        // OnEnable runs before Start, so on the first enable no toggle listeners exist yet and the
        // panel must be shown by the direct call below; the direct call also covers the case where
        // isOn was already true and no change event fires.
        InsProfab();

        CanUse.isOn = true;
        OnToggleCanUse(true);
        InsMoney();
    }
    void Start() {
        CanUse.onValueChanged.AddListener((bool isOn) => { OnToggleCanUse(isOn); });
        File.onValueChanged.AddListener((bool isOn) => { OnToggleFile(isOn); });
        Special.onValueChanged.AddListener((bool isOn) => { OnToggleSpecial(isOn); });
        MoneyBag.onValueChanged.AddListener((bool isOn) => { OnToggleMoney(isOn); });
        BackDownBut.onClick.AddListener(BackDownButDown);
        BackUpBut.onClick.AddListener(BackUpButDown);
    }

    // Update is called once per frame
    void Update() {

    }
    //初始化显示道具
    public void InsProfab()
    {
        if (ToolcanUse.childCount > 0)
        {
            // Destroy is deferred until the end of the frame, so childCount stays fixed and
            // forward indexing reaches every child.
            for (int i = 0; i < ToolcanUse.childCount; i++)
            {
                Destroy(ToolcanUse.GetChild(i).gameObject);
            }
            // The counter is reset only when the grid had children; the money grid is not cleared
            // here.
            ToolCanUse.GetComponent<ToolChange>().ToolCount = 0;
        }
        if (Toolfile.childCount > 0)
        {
            for (int i = 0; i < Toolfile.childCount; i++)
            {
                Destroy(Toolfile.GetChild(i).gameObject);
            }
            ToolFile.GetComponent<ToolChange>().ToolCount = 0;
        }
        if (Toolspecial.childCount > 0)
        {
            for (int i = 0; i < Toolspecial.childCount; i++)
            {
                Destroy(Toolspecial.GetChild(i).gameObject);
            }
            ToolSpecial.GetComponent<ToolChange>().ToolCount = 0;
        }
        if (DataManager.Instance.player.hasTools.Count > 0)
        {
            // Walks the owned list backwards, so the newest entry becomes the first icon: for
            // hasTools [3, 7], tool 7 is spawned first at sibling index 0.
            for (int i = DataManager.Instance.player.hasTools.Count - 1; i >= 0; i--)
            {
                ToolModle tool = DataManager.Instance.tools[DataManager.Instance.player.hasTools[i]];
                // A tool whose type matches none of the three cases gets no icon and no count.
                switch (tool.type)
                {
                    case ConstPara.ToolType.canUse:
                        {
                            GameObject o = GameObject.Instantiate(BackPrefab, ToolcanUse);
                            o.GetComponent<Tool>().tool = tool;
                            ToolCanUse.GetComponent<ToolChange>().ToolCount++;
                            break;
                        }
                    case ConstPara.ToolType.file:
                        {
                            GameObject o = GameObject.Instantiate(BackPrefab, Toolfile);
                            o.GetComponent<Tool>().tool = tool;
                            ToolFile.GetComponent<ToolChange>().ToolCount++;
                            break;
                        }
                    case ConstPara.ToolType.special:
                        {
                            GameObject o = GameObject.Instantiate(BackPrefab, Toolspecial);
                            o.GetComponent<Tool>().tool = tool;
                            ToolSpecial.GetComponent<ToolChange>().ToolCount++;
                            break;
                        }
                }
            }
            // Counters are refreshed only when at least one tool is owned.
            ToolCanUse.GetComponent<ToolChange>().ChangeValue();
            ToolFile.GetComponent<ToolChange>().ChangeValue();
            ToolSpecial.GetComponent<ToolChange>().ChangeValue();
        }
    }
    //显隐背包内容
    public void OnToggleCanUse(bool ison)
    {

        ToolCanUse.SetActive(ison);
        if (ison)
        {
            // In a UI layout later siblings draw over earlier ones, so the selected tab goes last
            // and the others are moved to the front.
            CanUse.transform.SetAsLastSibling();
            File.transform.SetAsFirstSibling();
            Special.transform.SetAsFirstSibling();
            MoneyBag.transform.SetAsFirstSibling();
            StartCoroutine(PlayToggle());
        }
    }
    public void OnToggleFile(bool ison)
    {

        ToolFile.SetActive(ison);
        if (ison)
        {
            File.transform.SetAsLastSibling();
            Special.transform.SetAsFirstSibling();
            MoneyBag.transform.SetAsFirstSibling();
            StartCoroutine(PlayToggle());
        }
    }
    public void OnToggleSpecial(bool ison)
    {

        ToolSpecial.SetActive(ison);
        if (ison)
        {
            Special.transform.SetAsLastSibling();
            File.transform.SetAsFirstSibling();
            CanUse.transform.SetAsFirstSibling();
            StartCoroutine(PlayToggle());
        }
    }
    public void OnToggleMoney(bool ison)
    {

        ToolMoney.SetActive(ison);
        if (ison)
        {
            MoneyBag.transform.SetAsLastSibling();
            Special.transform.SetAsFirstSibling();
            File.transform.SetAsFirstSibling();
            CanUse.transform.SetAsFirstSibling();
            StartCoroutine(PlayToggle());
        }
    }

    /// <summary>
    /// 是否显示钱袋
    /// </summary>
    public void InsMoney()
    {
        // A missing save hides the money bag just as a false flag does.
        if (DataManager.Instance.save != null && DataManager.Instance.save.isShowCashBag)
        {
            this.MoneyBag.gameObject.SetActive(true);
        }
        else
        {
            this.MoneyBag.gameObject.SetActive(false);
        }
    }
    IEnumerator PlayToggle()
    {
        // WaitForSeconds uses scaled time, so this delay follows Time.timeScale.
        yield return new WaitForSeconds(0.01f);
        if (TutorialsManager.instance().isTutorials)
        {
            // Restarts the current tutorial content after the tab switch has taken effect.
            TutorialsManager.instance().TutorialsStart(TutorialsManager.instance().TeachContent);
        }
    }
    public void IosInit()
    {
        // Animated layout: the panel starts hidden and the up and down buttons drive the Animator.
        transform.GetComponent<Animator>().enabled = true;
        DownPanleColider.SetActive(false);
        backpack.SetActive(false);
        BackUpBut.gameObject.SetActive(true);
        BackDownBut.gameObject.SetActive(true);

    }
    public void Init()
    {
        // Fixed layout: the animator is off, the panel stays visible and the up and down buttons
        // are hidden.
        transform.GetComponent<Animator>().enabled = false;
        DownPanleColider.SetActive(true);
        backpack.SetActive(true);
        BackUpBut.gameObject.SetActive(false);
        BackDownBut.gameObject.SetActive(false);
    }
    public void BackDownButDown()
    {
        // Needs a trigger named "Down" in this object's Animator controller; "Up" below likewise.
        transform.GetComponent<Animator>().SetTrigger("Down");
    }
    public void BackUpButDown()
    {
        transform.GetComponent<Animator>().SetTrigger("Up");
    }

}
