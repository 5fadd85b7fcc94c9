/*
 * Plays a configured sound when a Button is clicked or a Toggle is turned on, hooking the matching
 * component's event once in Awake. The sound is requested from AudioManager by the clip's name and
 * positioned at the main camera.
 */
using DigitalRuby.WeatherMaker;
using Game.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIAudio : MonoBehaviour
{


    public enum UIType
    {
        button,
        tooggle,


    }

    public AudioClip clip;
    public UIType type=UIType.button;
    void Awake()
    {
        // type must match a Button or Toggle on the same object, since GetComponent supplies the
        // event.
        switch (type)
        {
            case UIType.button:
                GetComponent<Button>().onClick.AddListener(OnClick);
                break;
            case UIType.tooggle:
                GetComponent<Toggle>().onValueChanged.AddListener(OnValueChange);
                break;


        }
     

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnClick()
    {
        if (clip != null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, clip.name, false);

        }
    }

    public void OnValueChange(bool value)
    {
        // Turning the toggle off plays nothing, and a null clip is silent in both handlers.
        if (value)
        {
            if (clip != null)
            {
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, clip.name, false);

            }

        }

    }



}
