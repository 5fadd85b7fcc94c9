/*
 * Drives the settings panel: volume and brightness sliders saved to PlayerPrefs, toggle lists for
 * dialogue voice type, language and difficulty, and return, close and difficulty-confirm buttons.
 * Each time the panel is enabled, HomeGet shows or hides sections based on whether the main canvas
 * is on its home page and on the platform. A short coroutine then syncs the voice and difficulty
 * toggles with the save data. A difficulty choice reaches the save only through VerifyDown;
 * CancelDown resets the toggles to the saved value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Util;
using UnityEngine;
using UnityEngine.UI;

public class SetManager : MonoBehaviour
{
    public Slider setAudio;

    public Text AudioValue;

    public Slider setLuminance;

    public Text LuminanceValue;

    public Button ReturnBut;

    public Button CloseBut;

    public GameObject TalkingPrefab;

    public Transform Talkingtransform;

    public GameObject Talking;


    public GameObject LanguagePrefab;

    public Transform Languagetransform;

    public GameObject Language;

    public VerticalLayoutGroup group;

    public GameObject Agreement;

    public GameObject SocialPlatform;

    /// <summary>
    /// 难易度
    /// </summary>
    public GameObject Difficulty;

    public Transform DifficultyTransform;

    public GameObject DifficultyTypePanle;
    public Button CancelBut;

    public Button VerifyBut;

    /// <summary>
    /// Pending difficulty choice, written to the save only by VerifyDown.
    /// </summary>
    [HideInInspector] public ConstPara.difficultyMode DifficultyType;
    void OnEnable()
    {
        // Reads the home flag on every enable, because the panel can be opened both from the home
        // page and during play.
        HomeGet(Canvas_Main.instance().isHome);
        StartCoroutine(talkingAudioTypeChange());
    }

    /// <summary>
    /// 根据是否为主页面设置显示
    /// </summary>
    /// <param name="ishome"></param>
    public void HomeGet(bool ishome)
    {
        // In play the return button and voice section show; on the home page they are hidden.
        ReturnBut.gameObject.SetActive(!ishome);
        Talking.SetActive(!ishome);
        // iPhone players never show the language section. Elsewhere it appears only on the home
        // page.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Language.SetActive(false);
        }
        else
        {
            Language.SetActive(ishome);
        }

        // Difficulty can be changed only on Windows player or editor, and only outside the home
        // page.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            Difficulty.SetActive(!ishome);
        }
        else
        {
            Difficulty.SetActive(false);
        }
    }

    IEnumerator talkingAudioTypeChange()
    {
        // Waits a short delay before touching the toggles, after OnEnable has returned.
        yield return new WaitForSeconds(0.01f);
        // With no save loaded there is nothing to sync, so the toggles keep their current state.
        if (Singleton<DataManager>.Instance.save != null)
        {
            // The layout group is switched on here and off again in OnDisable, so it is only
            // active while the panel is shown.
            Talkingtransform.GetComponent<HorizontalLayoutGroup>().enabled = true;
            foreach (Transform tm in Talkingtransform)
            {
                //赋值名字
                tm.GetComponent<Talking>().TextValue(tm.GetComponent<Talking>().talkingType);
                // Only the toggle whose voice type matches the saved one is switched on, and its
                // handler is called directly as well.
                if (tm.GetComponent<Talking>().talkingType == Singleton<DataManager>.Instance.save.talkingAudioType)
                {
                    tm.GetComponent<Toggle>().isOn = true;
                    tm.GetComponent<Talking>().OnToggleValueChange(true);
                }
            }

            // Uses the same platform test as HomeGet, so difficulty toggles are synced only where
            // that section can be visible.
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                foreach (Transform tm in DifficultyTransform)
                {
                    if (tm.GetComponent<DifficultyPanle>().difficultyType == Singleton<DataManager>.Instance.save.difficulty)
                    {
                        tm.GetComponent<Toggle>().isOn = true;
                        tm.GetComponent<DifficultyPanle>().OnToggleValueChange(true);
                    }
                }
            }
        }
    }

    private void OnDisable()
    {
        Talkingtransform.GetComponent<HorizontalLayoutGroup>().enabled = false;
    }

    void Start()
    {
        // Slider listeners are added in Start. Opening the panel therefore does not re-register
        // them, because Start runs once per object.
        setAudio.onValueChanged.AddListener((float value) => { OnAudioValueChange(value); });
        setLuminance.onValueChanged.AddListener((float value) => { OnLuminanceValueChange(value); });
        ReturnBut.onClick.AddListener(ReturnDown);
        CloseBut.onClick.AddListener(CloseDown);
        // The agreement and social sections depend only on the platform, so they are set once
        // rather than on every enable.
        PanleSet();
        CancelBut.onClick.AddListener(CancelDown);
        VerifyBut.onClick.AddListener(VerifyDown);
    }

    public void PanleSet()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Agreement.SetActive(true);
            SocialPlatform.SetActive(true);
        }
        else
        {
            Agreement.SetActive(false);
            SocialPlatform.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }


    public void OnAudioValueChange(float value)
    {
        // Slider values are shown as whole percentages; for example, 0.456 becomes 45.6 and is
        // shown as "46".
        AudioValue.text = (value * 100.0f).ToString("f0");
        AudioManager.instance().ALLAudioChange(value);
        // The value is kept under the ALLAudio key, so it can be read again later from
        // PlayerPrefs.
        PlayerPrefs.SetFloat("ALLAudio", value);
    }

    public void OnLuminanceValueChange(float value)
    {
        LuminanceValue.text = (value * 100.0f).ToString("f0");
        AudioManager.instance().LuminanceChange(value);
        PlayerPrefs.SetFloat("Luminance", value);
    }

    /// <summary>
    /// 点击退回键
    /// </summary>
    void ReturnDown()
    {
        transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击关闭键
    /// </summary>
    void CloseDown()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D,Canvas_Main.instance().transform, "click_passive");
        // Closing during play also calls SetCtrState(true) on ToolUIManager; on the home page only
        // the panel is hidden.
        if (!Canvas_Main.instance().isHome)
        {
            ToolUIManager.instance().SetCtrState(true);
        }

        transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// 恢复默认设置
    /// </summary>
    public void DefaultSet()
    {
        if (Talkingtransform.childCount > 0)
        {
            // Default voice is the third child, so at least three voice toggles must exist when
            // any exist.
            Talkingtransform.GetChild(2).GetComponent<Toggle>().isOn = true;
            Talkingtransform.GetChild(2).GetComponent<Talking>().OnToggleValueChange(true);
        }

        if (Languagetransform.childCount > 0)
        {
            // Selects the language at the index stored under the language key, or the first one
            // when nothing is stored.
            int language = PlayerPrefs.GetInt("language", 0);
            Languagetransform.GetChild(language).GetComponent<Toggle>().isOn = true;
            Languagetransform.GetChild(language).GetComponent<Language>().OnToggleValueChange(true);
        }
    }

    /// <summary>
    /// 设置沐瑜对白音色
    /// </summary>
    public void SetMuYuAudio()
    {
        // Only relabels the second voice toggle with the MuYuAudio name; it does not select it.
        Talkingtransform.GetChild(1).GetComponent<Talking>()
            .TextValue(ConstPara.TalkingAudioType.MuYuAudio);
    }

    /// <summary>
    /// 动态创建一个语言音色
    /// </summary>
    public void InsProfab()
    {
        if (Talkingtransform.childCount > 0)
        {
            for (int i = 0; i < Talkingtransform.childCount; i++)
            {
                Destroy(Talkingtransform.GetChild(i).gameObject);
            }
        }

        ConstPara.TalkingAudioType items = ConstPara.TalkingAudioType.defaultAudio;
        // One toggle is created per enum name, and the loop index is cast back to the enum. This
        // relies on the values running 0 to n-1 in declaration order.
        string[] names = Enum.GetNames(items.GetType());
        if (names.Length > 0)
        {
            for (int i = 0; i < names.Length; i++)
            {
                GameObject item = Instantiate(TalkingPrefab, Talkingtransform);
                // Putting each toggle in the parent's ToggleGroup keeps the choices mutually
                // exclusive.
                item.GetComponent<Toggle>().group = Talkingtransform.GetComponent<ToggleGroup>();
                item.GetComponent<Talking>().talkingType = (ConstPara.TalkingAudioType)i;
                //赋值名字
                item.GetComponent<Talking>().TextValue((ConstPara.TalkingAudioType)i);
            }

            // After rebuilding, the first child is selected and its handler run, so some voice
            // choice is always active.
            Talkingtransform.GetChild(0).GetComponent<Toggle>().isOn = true;
            Talkingtransform.GetChild(0).GetComponent<Talking>().OnToggleValueChange(true);
        }
    }

    /// <summary>
    /// 动态创建一个语言
    /// </summary>
    public void LanguageInsProfab()
    {
        if (Languagetransform.childCount > 0)
        {
            for (int i = 0; i < Languagetransform.childCount; i++)
            {
                Destroy(Languagetransform.GetChild(i).gameObject);
            }
        }

        ConstPara.Language items = ConstPara.Language.SimplifiedChinese;
        string[] names = Enum.GetNames(items.GetType());
        if (names.Length > 0)
        {
            for (int i = 0; i < names.Length; i++)
            {
                GameObject item = Instantiate(LanguagePrefab, Languagetransform);
                item.GetComponent<Toggle>().group = Languagetransform.GetComponent<ToggleGroup>();
                // Same pattern as the voice list: the index i is cast to ConstPara.Language and
                // used as each toggle's language.
                item.GetComponent<Language>().languageType = (ConstPara.Language)i;
                //赋值名字
                item.GetComponent<Language>().TextValue((ConstPara.Language)i);
            }

            Languagetransform.GetChild(0).GetComponent<Toggle>().isOn = true;
            Languagetransform.GetChild(0).GetComponent<Language>().OnToggleValueChange(true);
        }
    }

    /// <summary>
    /// 点击取消按钮
    /// </summary>
    public void CancelDown()
    {
        // Hides the confirm dialog and, on Windows, sets the difficulty toggles back to the saved
        // difficulty, undoing an unconfirmed pick.
        DifficultyTypePanle.SetActive(false);
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            foreach (Transform tm in DifficultyTransform)
            {
                if (tm.GetComponent<DifficultyPanle>().difficultyType == Singleton<DataManager>.Instance.save.difficulty)
                {
                    tm.GetComponent<Toggle>().isOn = true;
                    tm.GetComponent<DifficultyPanle>().OnToggleValueChange(true);
                }
            }
        }
    }

    /// <summary>
    /// 点击确认按钮
    /// </summary>
    public void VerifyDown()
    {
        DifficultyTypePanle.SetActive(false);
        // Commits the pending choice to the save and sets the isExchangeDifficult flag.
        Singleton<DataManager>.Instance.save.difficulty = DifficultyType;
        Singleton<DataManager>.Instance.save.isExchangeDifficult = true;
    }
}
