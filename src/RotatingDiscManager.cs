/*
 * Drives one stone disc whose position is kept at index DiscID of a shared save list. Each click
 * or tap on the disc's tagged switch turns it one 60-degree step. After every turn, the whole list
 * is compared with the answer table. Start either snaps an already finished puzzle to its answer
 * or restores the saved step, and UseToolEnd makes the switch clickable only once the tool named
 * ToolID has been used. When every stored step matches, GameManager is told the small game is
 * finished. A skip button, shown depending on platform and difficulty, either tweens the disc
 * straight to its answer or requests a reward video on mobile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RotatingDiscManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;
    public string ToolID;
    public int DiscID;
    public Transform Disc;

    public Transform DiscSwitch;
    

    /// <summary>
    /// Current step into rotationZ, from 0 to 5; it is also the value written to the save list for
    /// this disc.
    /// </summary>
    private int index;
    /// <summary>
    /// False while a rotation tween runs, so clicks during the 2-second turn are ignored.
    /// </summary>
    bool isplay = true;
    public Button SkipBut;
    /// <summary>
    /// Angle for each step; moving to the next index turns the disc by -60 degrees, e.g. index 1
    /// (300) to 2 (240), and index 5 (60) wraps to 0 (0).
    /// </summary>
    int[] rotationZ = new int[6] { 0, 300, 240, 180, 120, 60 };
    int moveTocID = -1;
    /// <summary>
    /// Static handle set in Awake; when several of these components exist, instance() returns the
    /// one whose Awake ran last.
    /// </summary>
    static RotatingDiscManager _instance;
    public static RotatingDiscManager instance()
    {
        return _instance;
    }
    void Awake()
    {
        _instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        // A finished puzzle skips play: the disc snaps to its answer angle, the interact point is
        // re-enabled and the skip button stays hidden.
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            Disc.localRotation = Quaternion.Euler(new Vector3(0, 0, rotationZ[ConstPara.tianmajitanAnser[DiscID]]));
            index = ConstPara.tianmajitanAnser[DiscID];
            if (DiscSwitch.GetComponent<InteractPoint>() != null)
            {
                DiscSwitch.GetComponent<InteractPoint>().enabled = true;
            }
            SkipBut.gameObject.SetActive(false);
        }
        else {
            SkipBut.onClick.AddListener(SkipDown);
            SkipBut.gameObject.SetActive(false);
            // Restores the step saved for this disc, so a half-solved puzzle reopens as it was
            // left.
            index = DataManager.Instance.save.tianmajitanSingle[DiscID];
            int ID_Z = rotationZ[index];
            Disc.localRotation = Quaternion.Euler(new Vector3(0, 0, ID_Z));
            DiscSwitch.GetComponent<CircleCollider2D>().enabled = true;
            // Until the tool has been used, the switch keeps its old tag, and ChangeDisc's tag
            // check ignores hits on it.
            UseToolEnd();
        }
    }
 
    void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
        ChangeDisc();
    }
    /// <summary>
    /// Runs only once ToolID is in the used-tools list. Tagging the switch "disc" is what lets
    /// clicks reach DiscRotate, and GameDecide with the saved step catches a puzzle that is already
    /// solved.
    /// </summary>
    void UseToolEnd()
    {
        if (DataManager.Instance.player.usedTools.Contains(ToolID))
        {
            DiscSwitch.tag = "disc";
            GameDecide(DataManager.Instance.save.tianmajitanSingle[DiscID]);
            if (DiscSwitch.GetComponent<InteractPoint>() != null)
            {
                DiscSwitch.GetComponent<InteractPoint>().enabled = false;
            }
            // The skip button always appears on mobile, and on Windows only in juqing difficulty,
            // matching the checks in SkipDown.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SkipBut.gameObject.SetActive(true);
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
                {
                    SkipBut.gameObject.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Polled every frame from Update. A new touch or left click becomes a world point and a
    /// zero-length 2D raycast, and only a hit on a collider tagged "disc" rotates.
    /// </summary>
    public void ChangeDisc()
    {

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount >= 1)
            {
                foreach (Touch t in Input.touches)
                {
                    if (((moveTocID != -1 && moveTocID == t.fingerId) || moveTocID == -1))
                    {
                        if (t.phase == TouchPhase.Began)
                        {
                             Vector3 pos = Input.mousePosition;
                            // Z is set to the camera's distance from z = 0, so ScreenToWorldPoint
                            // returns a point that far in front of the camera for the raycast.
                            pos.z = Mathf.Abs(Camera.main.transform.position.z);
                            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);
                            if (hit.collider != null)
                            {
                                if (hit.collider.tag == "disc")
                                {
                                    DiscRotate();
                                }
                            }
                        }
                    }
                }
            }
        }
        else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 pos = Input.mousePosition;
                pos.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);
                if (hit.collider != null)
                {
                    if (hit.collider.tag == "disc")
                    {
                        DiscRotate();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Advances one step, wrapping 5 back to 0, and tweens localRotation to the new angle over 2
    /// seconds. The result is saved and checked only in onComplete, after the turn ends.
    /// </summary>
    public void DiscRotate()
    {
        if (isplay)
        {
            index += 1;
            if (index >= rotationZ.Length)
            {
                index = 0;
            }

            Vector3 Angle = new Vector3(0, 0, rotationZ[index]);
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Disc, "rotateStoenBoard", false);
            isplay = false;
            DOTween.To(() => Disc.localRotation, (r) => Disc.localRotation = r, Angle, 2f).onComplete = () =>
            {

                GameDecide(index);
                isplay = true;
            };
        }
    }
    public void GameDecide(int Index)
    {
        // Saves this disc's step before DiscEnd, so the check sees the latest position of every
        // disc.
        DataManager.Instance.save.tianmajitanSingle[DiscID] = Index;
        if (DiscEnd() == true)
        {
            SkipBut.gameObject.SetActive(false);

            Debug.Log("游戏结束");
            GameManager.instance().FinishGame(firstPersonScene.sgid);
            if (DiscSwitch.GetComponent<InteractPoint>() != null)
            {
                DiscSwitch.GetComponent<InteractPoint>().enabled = true;
            }
        }
    }
    /// <summary>
    /// Same as GameDecide, except that FinishGame is called with a second argument of false.
    /// </summary>
    public void GameSkipDecide(int Index)
    {
        DataManager.Instance.save.tianmajitanSingle[DiscID] = Index;
        if (DiscEnd() == true)
        {
            SkipBut.gameObject.SetActive(false);

            Debug.Log("游戏结束");
            GameManager.instance().FinishGame(firstPersonScene.sgid,false);
            if (DiscSwitch.GetComponent<InteractPoint>() != null)
            {
                DiscSwitch.GetComponent<InteractPoint>().enabled = true;
            }
        }
    }

    /// <summary>
    /// True only when every saved step equals the answer at the same index; an empty save list
    /// returns true. The loop runs over the save list's count, so the answer table needs at least
    /// that many entries.
    /// </summary>
    public bool DiscEnd()
    {
        for (int i = 0; i < DataManager.Instance.save.tianmajitanSingle.Count; i++)
        {
            if (DataManager.Instance.save.tianmajitanSingle[i] != ConstPara.tianmajitanAnser[i])
            {
                return false;
            }
        }
        return true;
    }
    public void GameSkip()
    {
        // Tweens over 3 seconds straight to the answer angle, then records the answer step and
        // turns off the switch collider, so later clicks cannot turn the disc away.
        Vector3 EndPos = new Vector3(0, 0, rotationZ[ConstPara.tianmajitanAnser[DiscID]]);
        Disc.DOLocalRotate(EndPos, 3).OnComplete(()=> { GameSkipDecide(ConstPara.tianmajitanAnser[DiscID]);
            DiscSwitch.GetComponent<CircleCollider2D>().enabled = false;
        });
    }
    public void SkipDown()
    {
        // Windows skips directly only in juqing difficulty. Mobile does not skip here; it passes
        // the award type and this small game's sgid to the reward-video request.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            List<object> parm = new List<object>();
            parm.Add(ConstPara.adAwardType.gameSkip);
            parm.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(parm);
        }
    }
}
