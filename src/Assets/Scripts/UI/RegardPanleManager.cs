/*
 * Runs the about panel: it shows a platform-specific block each time it is enabled and opens
 * external links with a click sound. Clicking the panel's own button or the close button hides it.
 */
using Game.Util;
using UnityEngine;
using UnityEngine.UI;

public class RegardPanleManager : MonoBehaviour
{
    public Button WeiBoBut;

    public Button CloseBtn;

    public GameObject Android;

    public GameObject WindowsEditor;
    // Start is called before the first frame update
    void Start()
    {
        // Clicking the panel's own root button hides it without the close sound.
        transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            this.gameObject.SetActive(false);
        });
        WeiBoBut.onClick.AddListener(WeiBoDown);
        CloseBtn.onClick.AddListener(Close);
    }

    private void OnEnable()
    {
        // Runs on every enable, not just once, so the visible block always matches the current
        // platform.
        Distinguish();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Distinguish()
    {
        // Mobile players show the Android block and Windows player or editor shows the other. Any
        // other platform leaves both blocks as they were.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Android.SetActive(true);
            WindowsEditor.SetActive(false);
        }else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            Android.SetActive(false);
            WindowsEditor.SetActive(true);
        }
    }
    
    public void gotoOutsideURL(string url) {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D,transform, "click_addtive");
        Application.OpenURL(url);
    }

    public void qqBtnDown()
    {
        // The link opened depends on the current language setting: simplified Chinese gets one
        // link and every other language gets the second.
        if (Singleton<DataManager>.Instance.language == ConstPara.Language.SimplifiedChinese)
        {
            gotoOutsideURL("https://chat.example/group/join");
        }
        else
        {
            gotoOutsideURL("https://community.example/invite");
        }
    }

    public void WeiBoDown()
    {
        gotoOutsideURL("https://social.example/u/studio");
    }
    public void Close()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D,Camera.main.transform, "click_passive");
        this.gameObject.SetActive(false);
    }
}
