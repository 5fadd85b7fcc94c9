/*
 * Runs a stamping mini-game in which a seal slides back and forth above a red paper, and a click
 * or tap drops it to stamp a trail sprite at its current x. StampPlay starts a round for a seal
 * id, SealDown performs one drop, and GameDecide grades how far the stamp's x is from the paper's
 * x. A hit within 0.1 units ends the round and grants the sign paper at the seal's index. A near
 * miss sends a copy of the paper sliding away with the stamp, and a wide miss just deletes the
 * stamp. The skip path grants the same reward without stamping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StampManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;
    public GameObject ReturnBut;
    public GameObject Interacts;

    public GameObject Seal;
    public GameObject SealShadow;
    public GameObject RedPaper;
    public GameObject TrailProfab;
    private GameObject Trail;
    private Tween tweenMove;
    /// <summary>
    /// Half-width of the sweep: the seal starts at -MovePos and yoyos to +MovePos.
    /// </summary>
    public float MovePos = 5;
    /// <summary>
    /// True from the start of a drop until the seal has returned, blocking a second drop.
    /// </summary>
    private bool isDown;
    /// <summary>
    /// Lets Update poll for input; set by StampPlay and cleared on success or skip.
    /// </summary>
    private bool isplay;
    private int TrailIndex;
    /// <summary>
    /// SealID, SignPaperID and TrailSprites are read at the same index, so their orders have to
    /// match.
    /// </summary>
    public List<string> SealID;
    public List<string> SignPaperID;
    public List<Sprite> TrailSprites;
    public Button SkipBut;
    static StampManager _instance;
    public static StampManager instance()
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
        // A finished stamp game disables this component, so Update and its input polling never
        // run.
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            Seal.SetActive(false);
            SealShadow.SetActive(false);
            this.enabled = false;
            SkipBut.gameObject.SetActive(false);
        }
        else
        {
            this.enabled = true;
            Seal.SetActive(false);
            SealShadow.SetActive(false);
            ReturnBut.SetActive(true);
            Interacts.SetActive(true);
            SkipBut.onClick.AddListener(SkipDown);
            SkipBut.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The seal is reset and starts sweeping only when sealid is in SealID. The backpack close and
    /// the skip button below run even when it is not.
    /// </summary>
    public void StampPlay(string sealid)
    {

        lint();
        if (SealID.Contains(sealid))
        {
            // There is no break, so with duplicate ids the last matching index is used.
            for (int s = 0; s < SealID.Count; s++)
            {
                if (SealID[s] == sealid)
                {
                    TrailIndex = s;
                }
            }
            SealMove();
            ReturnBut.SetActive(false);
            Interacts.SetActive(false);
            isplay = true;
        }
        Canvas_Main.instance().isDown = false;
        Canvas_Main.instance().BackPackDown(false);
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
    /// <summary>
    /// Shows the seal and its shadow at the left end of the sweep, with the shadow at half alpha.
    /// </summary>
    public void lint()
    {
        Seal.SetActive(true);
        SealShadow.SetActive(true);
        Seal.transform.localPosition = new Vector3(-MovePos, 0, 0);
        SealShadow.transform.localPosition = new Vector3(Seal.transform.localPosition.x, SealShadow.transform.localPosition.y, SealShadow.transform.localPosition.z);
        SealShadow.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.5f);


    }


    // Update is called once per frame
    void Update()
    {
        if (isplay)
        {
            DownManger();

        }
        // The shadow follows the seal's x every frame and keeps its own y and z.
        SealShadow.transform.localPosition = new Vector3(Seal.transform.localPosition.x, SealShadow.transform.localPosition.y, SealShadow.transform.localPosition.z);
    }

    public void DownManger()
    {

       
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Only a single-finger tap that has just begun starts a drop.
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
            {
                if (!DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
                {
                    SealDown(Seal.transform.localPosition);
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (!DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
                {
                    SealDown(Seal.transform.localPosition);
                }
            }
        }


    }
    public void SealMove()
    {
        // Infinite yoyo loop at 3 seconds per pass with Ease.InOutBack, aiming at z 0. The tween
        // is kept in tweenMove so drops can pause and resume it.
        tweenMove = DOTween.To(() => Seal.transform.localPosition, (r) => Seal.transform.localPosition = r, new Vector3(MovePos, Seal.transform.localPosition.y), 3).SetEase(Ease.InOutBack).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// downPos is the seal's position at the moment of the click, so the seal returns there and the
    /// sweep resumes from that point.
    /// </summary>
    public void SealDown(Vector3 downPos)
    {
        if (!isDown)
        {
            isDown = true;
            tweenMove.Pause();
            SealShadow.GetComponent<SpriteRenderer>().DOColor(new Color(0, 0, 0, 1), 1).SetEase(Ease.InElastic);
            // The seal falls to the paper's y over 1 second while the shadow darkens to full
            // alpha. Stamping, grading and the return move happen only when the fall ends.
            Seal.transform.DOLocalMove(new Vector3(Seal.transform.localPosition.x, RedPaper.transform.localPosition.y, 0), 1).SetEase(Ease.InElastic).OnComplete(() =>
            {
                
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "gaizhang", false);
                InsProfabTrail(TrailIndex);
                GameDecide();
                Seal.transform.DOLocalMove(downPos, 1).OnComplete(() => { 
                    isDown = false; 
                    tweenMove.Play(); });
                SealShadow.GetComponent<SpriteRenderer>().DOColor(new Color(0, 0, 0, 0.5f), 1);
            });
        }

    }

    /// <summary>
    /// The parameter is an index into TrailSprites. The new stamp replaces the Trail field and sits
    /// at the seal's x on the paper's y, and the paper's SpriteMask gets the same sprite with
    /// alphaCutoff 0.
    /// </summary>
    public void InsProfabTrail(int SealID)
    {
        Trail = Instantiate(TrailProfab, this.transform);
        Trail.GetComponent<SpriteRenderer>().sprite = TrailSprites[SealID];
        Trail.transform.localPosition = new Vector3(Seal.transform.localPosition.x, RedPaper.transform.localPosition.y);
        RedPaper.GetComponent<SpriteMask>().sprite = TrailSprites[SealID];
        RedPaper.GetComponent<SpriteMask>().alphaCutoff = 0;
    }
    public void GameDecide()
    {
        // Only the x offset counts. Example: a stamp at x 0.05 over a paper at 0 gives 0.05, a
        // success; 0.8 sends the paper away; 2.0 destroys the stamp.
        float TrailDis = Mathf.Abs(Trail.transform.localPosition.x - RedPaper.transform.localPosition.x);
        if (TrailDis <= 0.1f)
        {
            isplay = false;
            // Kill(false) stops the sweep without jumping it to its end; the seal is then hidden,
            // the end buttons return, and the sign paper is granted and saved.
            tweenMove.Kill(false); 
            Seal.SetActive(false);
            SealShadow.SetActive(false);
            Seal.transform.localPosition = new Vector3(0, 0, 0);
            ReturnBut.SetActive(true);
            Interacts.SetActive(true);
            Trail.SetActive(false);
            MainManager.instance().GainTool(SignPaperID[TrailIndex]);
            Canvas_Main.instance().OpenGainToolPanle(SignPaperID[TrailIndex]);
            MainManager.instance().autoSaveData();
            SkipBut.gameObject.SetActive(false);
        }
        else if (TrailDis > 0.1f && TrailDis <= 1.5f)
        {
            StartCoroutine(DestroyTrail());
        }
        else if (TrailDis > 1.5f)
        {
            Destroy(Trail);
        }

    }

    /// <summary>
    /// Waits 0.5 seconds, then clones the paper, moves the current stamp onto the clone, and slides
    /// it 5 down on y and 3 on z over 2 seconds before destroying it with the stamp. Trail is still
    /// this stamp when read, because isDown blocks a new drop during the 1-second return.
    /// </summary>
    public IEnumerator DestroyTrail()
    {
        yield return new WaitForSeconds(0.5f);
        GameObject Paper = Instantiate(RedPaper, this.transform);
        Trail.transform.parent = Paper.transform;
        Paper.transform.DOLocalMove(new Vector3(Paper.transform.localPosition.x, Paper.transform.localPosition.y - 5, Paper.transform.localPosition.z - 3), 2).OnComplete(() => { Destroy(Paper); });

        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Paper.transform, "chouZhi", false);
    }
    /// <summary>
    /// Grants the reward without a drop: a stamp is created if none exists yet and snapped onto the
    /// paper, then the same end steps as a successful GameDecide run.
    /// </summary>
    public void GameSkip()
    {
        SkipBut.gameObject.SetActive(false);
        if (Trail==null)
        {
            InsProfabTrail(TrailIndex);
        }
        Trail.transform.localPosition = RedPaper.transform.localPosition;
        isplay = false;
        tweenMove.Kill(false);
        Seal.SetActive(false);
        SealShadow.SetActive(false);
        Seal.transform.localPosition = new Vector3(0, 0, 0);
        ReturnBut.SetActive(true);
        Interacts.SetActive(true);
        Trail.SetActive(false);
        MainManager.instance().GainTool(SignPaperID[TrailIndex]);
        Canvas_Main.instance().OpenGainToolPanle(SignPaperID[TrailIndex]);
        MainManager.instance().autoSaveData();

    }
    public void SkipDown()
    {
        // Windows skips directly only in juqing difficulty. Mobile does not skip here; it sends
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
