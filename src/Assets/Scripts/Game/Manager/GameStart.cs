/*
 * Fills the five poem Text fields of the opening screen for the current language each time the
 * object is enabled. Calling loadStartCartoon starts the opening cartoon and hides this screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Util;
using Math = System.Math;
using Random = System.Random;
using DG.Tweening;

public class GameStart : MonoBehaviour
{
    public GameObject Subtitle;

    public Text Text0;
    public Text Text1;
    public Text Text2;
    public Text Text3;
    public Text Text4;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// This runs on every activation, so a language change made while the screen is hidden shows up
    /// the next time it is enabled.
    /// </summary>
    void OnEnable()
    {
        TextChange(DataManager.Instance.language);
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public void loadStartCartoon()
    {
        CartoonsManager.instance().GetCartoon(5);
        // The screen hides right after requesting cartoon 5. Enabling it again later reapplies the
        // text through OnEnable.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 字幕
    /// </summary>
    public void TextChange(ConstPara.Language language)
    {
        // A language with no case here leaves the texts and Subtitle as they were.
        switch (language)
        {
            case ConstPara.Language.SimplifiedChinese:
                {
                    Subtitle.SetActive(false);
                    Text0.text = "原上草";
                    Text1.text = "露初晞";
                    Text2.text = "旧栖新垅两依依";
                    Text3.text = "空床卧听南窗雨";
                    Text4.text = "谁复挑灯夜补衣";
                    break;
                }
            case ConstPara.Language.TraditionalChinese:
                {
                    Subtitle.SetActive(false);
                    Text0.text = "原上草";
                    Text1.text = "露初晞";
                    Text2.text = "舊棲新壟兩依依";
                    Text3.text = "空床臥聽南窗雨";
                    Text4.text = "誰複挑燈夜補衣";
                    break;
                }
            case ConstPara.Language.English:
                {
                    // English keeps the simplified Chinese lines and shows Subtitle instead, which
                    // both Chinese cases hide.
                    Subtitle.SetActive(true);
                    Text0.text = "原上草";
                    Text1.text = "露初晞";
                    Text2.text = "旧栖新垅两依依";
                    Text3.text = "空床卧听南窗雨";
                    Text4.text = "谁复挑灯夜补衣";
                    break;
                }
        }
    }
}
