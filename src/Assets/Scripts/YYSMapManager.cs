/*
 * Drives the map panel that moves the player to another area. Open shows the panel and enables
 * each button whose child name appears in the save's activeTransformPoint list.
 * TransformToOtherAear locks the buttons and starts a fade-in. It then picks either the requested
 * scene or, in chapter "3", an occasional random detour scene. The waitToTrans coroutine waits out
 * the fade, closes the panel, fades out, loads the scene and places the player. Other scripts
 * reach this component through the static instance set in Awake.
 */
using Game.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class YYSMapManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null until that runs; if several instances exist, the last one
    /// to wake wins.
    /// </summary>
    private static YYSMapManager _instance;
    public static YYSMapManager instance()
    {
        return _instance;
    }

    public Transform btnRoot;
    public GameObject content;
    [HideInInspector]
    public bool isOpenContent = false;

    private void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void UpdateBtnShow()
    {
        for (int i = 0; i < btnRoot.childCount; i++)
        {
            // A button is enabled only if its child's name exactly matches an entry. Each child is
            // expected to carry a Button and a child named "Light".
            if (DataManager.Instance.save.activeTransformPoint.Contains(btnRoot.GetChild(i).name))
            {
                btnRoot.GetChild(i).GetComponent<Button>().interactable = true;
                btnRoot.GetChild(i).Find("Light").gameObject.SetActive(true);
            }
            else
            {
                btnRoot.GetChild(i).GetComponent<Button>().interactable = false;
                btnRoot.GetChild(i).Find("Light").gameObject.SetActive(false);
            }
        }
    }


    public void TransformToOtherAear(string targetSceneName)
    {
        for (int i = 0; i < btnRoot.childCount; i++)
        {
            // All buttons are disabled first, so no second transfer can be started while the fade
            // runs; Open re-enables them through UpdateBtnShow.
            btnRoot.GetChild(i).GetComponent<Button>().interactable = false;
        }
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, "click_addtive", false, 1);
        Canvas_Main.instance().fadeCanvasAtr.SetTrigger("In");

        string _targetSceneName = "";
        // Random.Range with integers excludes the upper bound, so it yields 0 to 8 and the value 4
        // comes up with a chance of 1 in 9, checked only while chapter is "3".
        if (Random.Range(0, 9) == 4 && DataManager.Instance.save.chacpter == "3")
        {
            AudioManager.instance().PlayBGM("Ambient_8");
            DataManager.Instance.save.BGM = "Ambient_8";
            int rd = Random.Range(0, 2);
            // rd is 0 or 1, so the detour scene is "3_17" or "3_18", and the caller's
            // targetSceneName is ignored.
            _targetSceneName = "3_" + (17 + rd);
            StartCoroutine(waitToTrans(_targetSceneName, true));
        }
        else
        {
            _targetSceneName = targetSceneName;
            // The bag UI call runs only on the normal path, not on the random detour.
            ToolUIManager.instance().desBagUI();
            StartCoroutine(waitToTrans(_targetSceneName, false));
        }
    }

    IEnumerator waitToTrans(string targetSceneName, bool isRandomT)
    {
        // Waiting FadeTime lets the fade-in triggered by TransformToOtherAear finish before the
        // panel closes and the scene changes.
        yield return new WaitForSeconds(ConstPara.instance().FadeTime);
        Close();
        Canvas_Main.instance().fadeCanvasAtr.SetTrigger("Out");
        // 传送
        MainManager.instance().LoadScene(targetSceneName, ConstPara.GameMode.hor, false);
        // Default spawn point, used on the random path and whenever the loaded scene has no
        // "OriginPos_Trans" object.
        var orginPos = new Vector3(0, 0.8f, 0);
        if (isRandomT == true)
        {
            if (DataManager.Instance.save.isFirstRandomTrans)
            {
                // The interactive point fires only on the first random transfer, because the flag
                // is cleared right after.
                MainManager.instance().additiveTriggerInteractivePoint("541");
                DataManager.Instance.save.isFirstRandomTrans = false;
            }
            PlayerManager.Instance.exchangeSkin("role1skin1");
        }
        else
        {
            var orginGameObj = GameObject.Find("OriginPos_Trans");
            if (orginGameObj != null)
            {
                orginPos = orginGameObj.transform.position;
            }
            else
            {
                Debug.Log("目标场景没有传送点");
            }
        }
        // The position is set after LoadScene, so it is expected to place the player in the new
        // scene.
        PlayerManager.Instance.transform.position = orginPos;
    }

    public void Open()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, "click_addtive", false, 1);
        // isOpenContent is public state that tracks whether the panel is shown; Close sets it back
        // to false.
        isOpenContent = true;
        content.SetActive(true);
        UpdateBtnShow();

    }

    public void Close()
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, "click_passive", false, 1);
        ToolUIManager.instance().PlayerChange();
        isOpenContent = false;
        content.SetActive(false);
    }
}
