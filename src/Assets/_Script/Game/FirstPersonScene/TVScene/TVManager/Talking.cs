/*
 * A settings toggle for one talking-audio choice. When switched on, it sets the AudioManager's dub
 * flag and sound effect and stores the choice in the save. The MuYu choice needs tool 23; without
 * it a hint is shown and the toggle matching the saved choice is turned back on. TextValue greys
 * the MuYu label while it is locked.
 */
using Game.Util;
using UnityEngine;
using UnityEngine.UI;

public class Talking : MonoBehaviour
{
    public ConstPara.TalkingAudioType talkingType;
    // Start is called before the first frame update
    void Start()
    {
        transform.GetComponent<Toggle>().onValueChanged.AddListener((ison) => OnToggleValueChange(ison));
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnToggleValueChange(bool ison)
    {
        // Only the on event acts and switching off is ignored, so the effect comes from whichever
        // toggle is turned on.
        if (ison)
        {
            switch (talkingType)
            {
                case ConstPara.TalkingAudioType.defaultAudio:
                    AudioManager.instance().isdub = false;
                    // soundEffect holds the choice's enum value as text. PersonAudio below uses
                    // "0" and sets isdub instead.
                    AudioManager.instance().soundEffect = ((int)talkingType).ToString();
                    // When save is null, the audio settings change but the choice is not stored.
                    if (Singleton<DataManager>.Instance.save != null)
                    {
                        Singleton<DataManager>.Instance.save.talkingAudioType = talkingType;
                    }
                    break;
                case ConstPara.TalkingAudioType.PersonAudio:
                    AudioManager.instance().isdub = true;
                    AudioManager.instance().soundEffect = "0";
                    if (Singleton<DataManager>.Instance.save != null)
                    {
                        Singleton<DataManager>.Instance.save.talkingAudioType = talkingType;
                    }
                    break;
                case ConstPara.TalkingAudioType.MuYuAudio:
                    AudioManager.instance().isdub = false;
                    if (Singleton<DataManager>.Instance.player != null && Singleton<DataManager>.Instance.player.gainedTools.Contains("23"))
                    {
                        AudioManager.instance().soundEffect = ((int)talkingType).ToString();
                        if (Singleton<DataManager>.Instance.save != null)
                        {
                            Singleton<DataManager>.Instance.save.talkingAudioType = talkingType;
                        }
                    }
                    else
                    {
                        Canvas_Main.instance().OpenHintLine(Singleton<DataManager>.Instance.languageModles["346"].getContent(Singleton<DataManager>.Instance.language));
                        // Every sibling under the parent must carry Talking and Toggle. The
                        // handler is also called directly because setting isOn to a value it
                        // already has raises no event, so the saved choice's settings are still
                        // reapplied.
                        foreach (Transform child in transform.parent)
                        {
                            if (child.GetComponent<Talking>().talkingType == Singleton<DataManager>.Instance.save.talkingAudioType)
                            {
                                child.GetComponent<Toggle>().isOn = true;
                                child.GetComponent<Talking>().OnToggleValueChange(true);
                            }
                        }
                    }
                    break;

            }
        }
    }
    /// <summary>
    /// Changes the label colour only: white for available choices, and grey (0.4) for MuYu while
    /// tool 23 is not owned.
    /// </summary>
    public void TextValue(ConstPara.TalkingAudioType type)
    {
        switch (type)
        {
            case ConstPara.TalkingAudioType.defaultAudio:
                transform.Find("Label").GetComponent<Text>().color = new Color(1, 1, 1, 1);
                break;
            case ConstPara.TalkingAudioType.MuYuAudio:
                if (Singleton<DataManager>.Instance.player != null && Singleton<DataManager>.Instance.player.gainedTools.Contains("23"))
                {
                    transform.Find("Label").GetComponent<Text>().color = new Color(1, 1, 1, 1);
                }
                else
                {
                    transform.Find("Label").GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1);
                }
                break;
            case ConstPara.TalkingAudioType.PersonAudio:
                transform.Find("Label").GetComponent<Text>().color = new Color(1, 1, 1, 1);

                break;
        }
    }
}
