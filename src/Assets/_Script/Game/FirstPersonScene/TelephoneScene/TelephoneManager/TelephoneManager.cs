/*
 * Runs the phone dialing puzzle. Clicks or single touches on objects tagged phoneKey press that
 * key, and each key appends its Key value to PressValue. DialTelephoneEnd compares the entered
 * sequence once it reaches the target length. A match, like a skip, lifts the receiver, shows a
 * hint, reports the small game finished and disables each active key's collider. The skip button
 * is hidden once finished or on desktop tutorial. Pressing it skips directly on desktop juqing or
 * requests a reward video on mobile.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Util;
using UnityEngine.UI;
using DG.Tweening;

public class TelephoneManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;
    public GameObject TelephoneUp;

    public Button SkipBut;

    /// <summary>
    /// The target sequence. PressValue collects keys in press order and is cleared after every
    /// full-length attempt.
    /// </summary>
    public List<int> TelephoneValue;
    public List<int> PressValue;

    private GameObject PhoneKey;
    private static TelephoneManager _instance;
    public static TelephoneManager instance()
    {
        return _instance;
    }
    private void Awake()
    {
        _instance = this;
    }
    private void Start()
    {
        if (Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            SkipBut.gameObject.SetActive(false);
            return;
        }
        // The lifted receiver stays hidden until the puzzle is solved or skipped. When the game is
        // already finished, Start returns earlier and leaves it as set in the scene.
        TelephoneUp.SetActive(false);

        SkipBut.onClick.AddListener(SkipDown);
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.tutorial)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        DownTelephone();
    }
    public void DownTelephone()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 1)
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    Vector3 position = Input.mousePosition;
                    position.z = Mathf.Abs(Camera.main.transform.position.z);
                    // As in the TV scene, a zero-direction raycast at the camera's distance acts
                    // as a point test for the key under the cursor or touch.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.zero, 1000);
                    if (hit.collider != null && hit.collider.tag == "phoneKey")
                    {
                        PhoneKey = hit.collider.gameObject;
                        PhoneKey.GetComponent<TelephoneKey>().DownKey();
                    }

                }
            }
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 position = Input.mousePosition;
                position.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.zero, 1000);
                if (hit.collider != null && hit.collider.tag == "phoneKey")
                {
                    PhoneKey = hit.collider.gameObject;
                    PhoneKey.GetComponent<TelephoneKey>().DownKey();
                }
            }
        }
    }
    public void DialTelephoneEnd()
    {
        // Nothing is checked until exactly as many keys were pressed as the target holds. With a
        // four-digit target, presses one to three only accumulate and the fourth triggers the
        // compare.
        if (PressValue.Count == TelephoneValue.Count)
        {
            if (isDial())
            {
                SkipBut.gameObject.SetActive(false);
                TelephoneUp.SetActive(true);
                Canvas_Main.instance().OpenHintLine(Singleton<DataManager>.Instance.languageModles["639"].getContent(Singleton<DataManager>.Instance.language));
                GameManager.instance().FinishGame(firstPersonScene.sgid, true);
                TelephoneKey[] keys = transform.GetComponentsInChildren<TelephoneKey>();
                foreach (TelephoneKey key in keys)
                {
                    key.transform.GetComponent<BoxCollider2D>().enabled = false;
                }
            }
            else
            {
                Canvas_Main.instance().OpenHintLine(Singleton<DataManager>.Instance.languageModles["97"].getContent(Singleton<DataManager>.Instance.language));
            } 
            // Cleared after both outcomes, so a wrong attempt starts over from the first digit.
            PressValue.Clear();
        }
    }
    public bool isDial()
    {
        // Compares position by position over PressValue. Indexing TelephoneValue this way relies
        // on the caller having matched the counts.
        for(int i=0; i < PressValue.Count; i++)
        {
            if (PressValue[i] != TelephoneValue[i])
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Reaches the same end state as a correct dial without checking PressValue. The second
    /// FinishGame argument is false here.
    /// </summary>
    public void GameSkip()
    {
        SkipBut.gameObject.SetActive(false);
        TelephoneUp.SetActive(true);
        Canvas_Main.instance().OpenHintLine(Singleton<DataManager>.Instance.languageModles["639"].getContent(Singleton<DataManager>.Instance.language));
        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
        TelephoneKey[] keys = transform.GetComponentsInChildren<TelephoneKey>();
        foreach (TelephoneKey key in keys)
        {
            key.transform.GetComponent<BoxCollider2D>().enabled = false;
        }
    }
    /// <summary>
    /// Desktop skips only on juqing difficulty. Mobile requests a reward video with the award type
    /// and small game id.
    /// </summary>
    public void SkipDown()
    {
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
                return;
            }

        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            List<object> list = new List<object>();
            list.Add(ConstPara.adAwardType.gameSkip);
            list.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(list);
        }
    }
}
