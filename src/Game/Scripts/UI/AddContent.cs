/*
 * Shows localized content on a UI Text or Image. The content comes either from per-language lists
 * set in the Inspector or from the language table in DataManager, keyed by lid. Awake caches the
 * components, picks the source and subscribes to the language-change event. OnEnable and every
 * language change call UpdateShow, which indexes the lists by the integer value of the current
 * language. A separate sizing routine measures the rendered characters and grows the RectTransform
 * height for wrapped lines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Util;

 //将文本显示内容设置为数组，并存储大小和字体内容

public class ShowTextContent : MonoBehaviour
{
    /// <summary>
    /// loadType 元素加载来源
    /// </summary>
    public enum loadType
    {
        formInspector, //使用面板中的内容
        formJson,      //配置表中的内容
    }
    /// <summary>
    /// showType 显示内容类型
    /// </summary>
    public enum showType
    {
        Text,
        Image,
    }
    //文本显示内容
    public List<string> content;
    //图片显示内容
    public List<Sprite> content_image;
    //字体大小
    public List<int> font_size;
    /// <summary>
    /// Row key into DataManager.Instance.languageModles. Any value other than the empty string
    /// makes Awake switch loading to the table.
    /// </summary>
    public string lid;

    private Text text;
    private Image image;

    public loadType lType = loadType.formInspector;
    public showType sType = showType.Text;

    private float m_FontTotalWidth;
    private float m_FontTotalHeight;
    private float m_TextWidth;
    private float m_TextHeight;
    private RectTransform RtSelf;
    void Awake()
    {
        text = GetComponent<Text>();
        image = GetComponent<Image>();
        if (lid != "")
        {
            lType = loadType.formJson;
        }
        // This handler is subscribed here and removed only in OnDestroy, so the content also
        // refreshes on a language change while the object is disabled.
        DataManager.Instance.exchangeLanguageSuccess += OnExchangeLanguage;
        RtSelf = transform.GetComponent<RectTransform>();
    }

    void OnDestroy()
    {
        DataManager.Instance.exchangeLanguageSuccess -= OnExchangeLanguage;
    }
    void Update()
    {
    }
   
    private void OnEnable()
    {
        UpdateShow();
    }

    void OnExchangeLanguage(List<object> p)
    {
        UpdateShow();
    }

    public void UpdateShow()
    {
        if (lType == loadType.formInspector)
        {
            // The language enum's integer value is the list index. With index 2, content needs at
            // least 3 entries; otherwise the first entry is shown as a fallback and a message is
            // logged.
            int curLanguageIndex = (int)DataManager.Instance.language;
            
            if (sType == showType.Text)
           {
                if (content.Count >= curLanguageIndex + 1)
                {
                    text.text = content[curLanguageIndex];
                    byte[] textFont = System.Text.Encoding.UTF8.GetBytes(text.text.ToCharArray());
                    text.text = System.Text.Encoding.UTF8.GetString(textFont);
                                    
                }
                else
                {
                    if (content.Count >= 1)
                    {
                        text.text = content[0];
                    }
                    Debug.Log("没有对应面板内容");
                }
            }
            else if (sType == showType.Image)
            {
                // Unlike text, images have no fallback, so the current sprite is kept when the
                // list is too short.
                if (content_image.Count >= curLanguageIndex + 1)
                {
                    image.sprite = content_image[curLanguageIndex];
                }
                else
                {
                    Debug.Log("没有对应面板内容");
                }
            }

        }
        else if (lType == loadType.formJson)
        {
            if (sType == showType.Text)
            {
                // Table lookups apply only to Text; with showType.Image and a lid, nothing is
                // changed here.
                if (DataManager.Instance.languageModles.ContainsKey(lid))
                {
                    text.text = DataManager.Instance.languageModles[lid].getContent(DataManager.Instance.language);
                }
                else
                {
                    Debug.Log("没有对应配置表内容");
                }
            }
        }

      
        

        // Font sizes are applied after either source and indexed the same way. An empty list
        // leaves the Text's own size untouched.
        if (font_size.Count > 0)
        {
            int curLanguageIndex1 = (int)DataManager.Instance.language;
            if (font_size.Count >= curLanguageIndex1 + 1)
                text.fontSize = font_size[curLanguageIndex1];
            else
            {
                Debug.Log("没有对应面板字体大小内容");
            }
        }

    }

    /// <summary>
    /// 初始化，计算文本总宽高和区域总宽高
    /// </summary>
    private void CalculateSize()
    {
        //获取文本
        string _totalText = text.text;

        //TextGenerator:文本生成器，计算文本的一些参数，如宽度，高度（在这里获得的是文本的全部宽高，文字大小之和）
        TextGenerator _fullTextGenerator = text.cachedTextGenerator;

        //TextGenerationSettings,文本生成器相关，计算文本的一些参数,这里是以画布的自适应效果来调整文本生成参数--》（TextGenerationSettings）General和UICharInfo Settings每个文本上的相关部分简介
        TextGenerationSettings _totalSettings = text.GetGenerationSettings(Vector2.zero);

        //通过 文本生成器-TextGenerator 和 文本生成参数 结合计算获得总的文本宽高
        m_FontTotalWidth = _fullTextGenerator.GetPreferredWidth(_totalText, _totalSettings);
        m_FontTotalHeight = _fullTextGenerator.GetPreferredHeight(_totalText, _totalSettings);
        Debug.Log(m_FontTotalWidth.ToString() + " " + m_FontTotalHeight.ToString());

        //用于记录UICharInfo属性，每个UICharInfo都存储着文本的信息
        IList<UICharInfo> _charsInfo = _fullTextGenerator.characters;

        //至此相关解释处理，真正开始计算
        float _x = 0;

        //记录换行文字的数目
        int _linesCount = 0;
        // Sums character widths and counts a new line whenever the running width passes 240,
        // restarting from the width of the character that overflowed. For widths 100, 100, 100 the
        // third gives 300, so _x becomes 100 and one wrapped line is counted.
        for (int i = 0; i < _charsInfo.Count; i++)
        {
            _x += _charsInfo[i].charWidth;
            //以宽度240为列分割线，超出了就是换行，因为charwidth不包含文本之间的间隔，实践计算上增加会出现换行判断的问题（不少）
            if (_x > 240)
            {
                _x = _charsInfo[i].charWidth;
                _linesCount++;

            }
        }

        m_TextWidth = transform.GetComponent<RectTransform>().rect.width;
        m_TextHeight = transform.GetComponent<RectTransform>().rect.height;
        // Together with the next line this adds 44 per counted line, so two wrapped lines raise
        // the height by 88 over the current rect height.
        m_TextHeight += _linesCount * (22);//24=原本第一行文字正常排版的高度；先等效+=（22*行数）进行尝试
        m_TextHeight += _linesCount * (22 );//24=原本第一行文字正常排版的高度；先等效+=（22*行数）进行尝试
        //存储数据
        transform.GetComponent<RectTransform>().sizeDelta = new Vector2(m_TextWidth, m_TextHeight);
        //立刻刷新一次为修改数据，避免出现UI排版的一些问题，当前height并没有并没有处理好
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetComponent<RectTransform>());
    }

 
}
