/*
 * Fills a popup that presents an acquired tool. ReadTool writes the tool's name, description and
 * sprite, decides whether the Use button appears, and loads the shared details panel in
 * Canvas_Main when the tool has extra text. Clicking the popup itself restores the mobile game UI
 * and hides it; OnDisable then wipes the fields and the remembered tool. UseDown sends the stored
 * tool either straight to AdvertisingManager.OnHint or through a rewarded video first, depending
 * on platform, difficulty and AdvertisingManager.isAdvertising.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Game.Util;

public class Acquire : MonoBehaviour
{
    public Text Tname;
    public Text Tintroduce;
    public Image Timage;
    public Button Details;
    public Button UseBut;
    /// <summary>
    /// The tool the Use button acts on. It is set only for normal-type tools in UseChange and
    /// cleared in OnDisable, so ReadTool must run after each enable before Use is pressed.
    /// </summary>
    ToolModle Etool;
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(DownBut);
        Details.onClick.AddListener(DetailDown);
        UseBut.onClick.AddListener(UseDown);
    }

    void OnEnable()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }

    public void ReadTool(ToolModle tool)
    {
        Tname.text = tool.name;
        Tintroduce.text = tool.des;
        Timage.sprite = MainManager.instance().getToolsImageByName(tool.imageName);
        UseChange(tool);
        // A null detailsDes hides the Details button. Otherwise the shared panel receives this
        // tool's text and id before DetailDown opens it.
        if (tool.detailsDes!=null)
        {
            Canvas_Main.instance().DetailsPanle.GetComponentInChildren<Text>().text = tool.detailsDes;
            Canvas_Main.instance().DetailsPanle.GetComponent<Details>().tid=tool.id;
            Details.gameObject.SetActive(true);
        }
        else
        {
            Details.gameObject.SetActive(false);
        }
        switch (tool.id)
        {
            case "0":
                MainManager.instance().additiveTriggerInteractivePoint("17");
                break;
           
        }

        ToolUIManager.instance().SetCtrState(false);
    }
    public void UseChange(ToolModle tool)
    {
        switch ((ConstPara.saveToolType)tool.type)
        {
            case ConstPara.saveToolType.normal:
                Etool = tool;
                UseBut.gameObject.SetActive(true);
                // Even normal tools hide Use in the Windows editor or player when the save's
                // difficulty is normal.
                if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) &&
                    Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.normal)
                {
                    UseBut.gameObject.SetActive(false);
                }
                break;
            case ConstPara.saveToolType.advertise:
            case ConstPara.saveToolType.record:
            case ConstPara.saveToolType.life:
            case ConstPara.saveToolType.spw:
            case ConstPara.saveToolType.work:
            // Every other type, listed or not, hides Use, and Etool keeps whatever it held before.
            default:
                UseBut.gameObject.SetActive(false);
                break;
        }
    }

    void DownBut()
    {
        Canvas_Main.instance().UpdateGameUI_Moblie(true);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform.parent, "click_passive");
        // Hiding the popup triggers OnDisable, which clears the texts, the details panel text and
        // Etool.
        transform.gameObject.SetActive(false);
    }

    void DetailDown()
    {
        Canvas_Main.instance().DetailsPanle.gameObject.SetActive(true);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");
    }

    void OnDisable()
    {
        Tname.text = "";
        Tintroduce.text = "";
        Timage.sprite = null;
        Canvas_Main.instance().DetailsPanle.GetComponentInChildren<Text>().text = "";
        Etool = null;
    }

    public void UseDown()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "click_addtive");

        //触发道具使用
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // On Windows only the juqing difficulty acts on the tool; other difficulties just play
            // the click sound.
            if (Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                AdvertisingManager.instance().OnHint(Etool);
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On mobile, when isAdvertising returns false, a rewarded video is requested with a
            // two-item list: the award type, then the tool. Otherwise the hint is given directly.
            if (!AdvertisingManager.instance().isAdvertising(ConstPara.adAwardType.toolUse,Etool.id))
            {
                List<object> item = new List<object>();
                item.Add(ConstPara.adAwardType.toolUse);
                item.Add(Etool);
                AdvertisingManager.instance().OnClickRewardVideoAD(item);
            }
            else
            {
                AdvertisingManager.instance().OnHint(Etool);
            }
           
        }
    
    }
}
