/*
 * Shows a dialogue box whose text types out with a DOTween DOText animation, with optional voice
 * dubbing. A click while text is still typing finishes it at once; a click after that stops any
 * dub and asks Canvas_Main for the next line. Each line shown from a TalkModle is added once to
 * the save's thinkTalks list, which the recall panel uses as its history.
 */
using Game.Util;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TalkingBk : MonoBehaviour
{
    public Text TalkContent;

    public GameObject subscript;
    DG.Tweening.Tweener dgAnim;

    public float Speed = 0.1f;

    /// <summary>
    /// isText is false while text is typing and true once it is complete.
    /// </summary>
    bool isActive = false;

    bool isText = false;

    /// <summary>
    /// 当前对白模型
    /// </summary>
    TalkModle Talk;

    // Start is called before the first frame update
    void Start()
    {
        transform.GetComponent<Button>().onClick.AddListener(ButDown);
    }

    private void OnEnable()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 内容赋值
    /// </summary>
    /// <param name="talkText"></param>
    public void TalkContentText(string talkText)
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D,transform, "talkingPanle", true);
        if (transform.Find("talkingPanle") != null)
        {
            transform.Find("talkingPanle").GetComponent<AudioSource>().volume = 0.6f;
        }

        isText = false;
        subscript.SetActive(false);
        // Duration is length divided by Speed. With Speed 10, a 20-character line takes 2 seconds;
        // with the default 0.1 it would take 200 seconds.
        float time = talkText.Length / Speed;
        dgAnim = TalkContent.DOText(talkText, time).OnComplete(() =>
        {
            subscript.SetActive(true);
            isText = true;
            // The typing sound is recycled only if its child object still exists.
            if (transform.Find("talkingPanle") != null)
            {
                AudioManager.instance().RecycleObj(transform, "talkingPanle");
            }
        });
    }

    /// <summary>
    /// 对白赋值
    /// </summary>
    /// <param name="talk"></param>
    public void TalkContentText(TalkModle talk)
    {
        // A dub plays only when dubbing is on and the line names a dub file. Otherwise Talk is
        // cleared and the typing sound plays at volume 0.6.
        if (AudioManager.instance().isdub && talk.dubFileName!="")
        {
            Talk = talk;
            PlayDubbing(talk.dubFileName);
        }
        else
        {
            Talk = null;
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D,transform, "talkingPanle", true);
            if (transform.Find("talkingPanle") != null)
            {
                transform.Find("talkingPanle").GetComponent<AudioSource>().volume = 0.6f;
            }
        }
        string talkText = Singleton<DataManager>.Instance.getTextByLanguage(talk.languageID);
        isText = false;
        subscript.SetActive(false);
        float time = talkText.Length / Speed;
        dgAnim = TalkContent.DOText(talkText, time).OnComplete(() =>
        {
            subscript.SetActive(true);
            isText = true;
            if (transform.Find("talkingPanle") != null)
            {
                AudioManager.instance().RecycleObj(transform, "talkingPanle");
            }
        });
        // Lines are recorded by language ID and only if not already listed, so repeated lines
        // appear once in the history.
        if (Singleton<DataManager>.Instance.save != null)
        {
            if (!Singleton<DataManager>.Instance.save.thinkTalks.Contains(talk.languageID))
            {
                Singleton<DataManager>.Instance.save.thinkTalks.Add(talk.languageID);
            }
        }
    }

    /// <summary>
    /// 按键
    /// </summary>
    void ButDown()
    {
        if (!isText)
        {
            // DOComplete jumps the tween to its end, and its completion callback sets the same
            // state as a natural finish.
            TalkContent.DOComplete();
            subscript.SetActive(true);
            isText = true;
        }
        else
        {
            // A running dub is stopped before advancing, so it does not overlap the next line.
            if (AudioManager.instance().isdub && AudioManager.instance().currentDugAudio!=null)
            {
                AudioManager.instance().currentDugAudio.GetComponent<AudioSource>().Stop();
            }
            Canvas_Main.instance().PlayTalkingNext();
        }
    }

    /// <summary>
    /// 播放配音
    /// </summary>
    /// <param name="FileName"></param>
    public void PlayDubbing(string FileName)
    {
        AudioManager.instance().PlayDubbing(ConstPara.AudioType.effect_2D,transform, FileName);
        AudioManager.instance().setBgmVolum(true);
    }
}
