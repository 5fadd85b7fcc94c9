/*
 * Runs the lock puzzle made of the TextStitching tiles under Lock. Update hit-tests clicks and
 * changes a tile's sprite. After every change, GameJudge copies the tiles' TextIds, in child
 * order, into PlayerIndex and compares them with CylinderIndex. A full match disables the tiles
 * and reports the game finished. The skip path forces the CylinderIndex sprites and reports the
 * game with false. If this scene's sgid is already saved as finished, Start shows the solved lock
 * at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util = Game.Util;

public class TextStitchingManager : MonoBehaviour
{
    FirstPersonScene firstPersonScene;
    public Transform Lock;
    public Sprite[]  LockSprites;
    public List<int> PlayerIndex = new List<int>();

    public List<int> CylinderIndex = new List<int>();

    public Button SkipBut;
    private static TextStitchingManager _instance;
    public static TextStitchingManager instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        firstPersonScene = transform.GetComponent<FirstPersonScene>();

        // finishedSmallGame holds ids as strings, so sgid is cast to int and turned into text for
        // the lookup.
        if (Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            SkipBut.gameObject.SetActive(false);
            for (int i = 0; i < Lock.childCount; i++)
            {
                // CylinderIndex needs at least as many entries as Lock has children, because child
                // i takes sprite CylinderIndex[i].
                Lock.GetChild(i).GetComponent<TextStitching>().TextRenderer.sprite = LockSprites[CylinderIndex[i]];
                Lock.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
            }
            PlayerIndex = CylinderIndex;
        }
        else
        {
            SkipBut.onClick.AddListener(SkipDown);
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                if (Util.Singleton<DataManager>.Instance.save.difficulty== ConstPara.difficultyMode.quick)
                {
                    SkipBut.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Judges on activation too, so tiles that already match when the object is enabled finish the
    /// game at once.
    /// </summary>
    private void OnEnable()
    {
        GameJudge();
    }
    // Update is called once per frame
    void Update()
    {
        CylinderPlay();
    }

    public void CylinderPlay()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mousePosInRender = Input.mousePosition;
            // Using the camera's absolute z as depth puts the clicked point on the z = 0 plane for
            // a camera at negative z facing forward; the zero direction makes the raycast a point
            // test there.
            mousePosInRender.z = Mathf.Abs(Camera.main.transform.position.z);
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(mousePosInRender), Vector2.zero, 1000);
            if (hit.collider != null)
            {
                // Only colliders tagged Lock react; PlayEnd and GameSkip disable the tile
                // colliders, so later clicks no longer reach the tiles.
                if (hit.collider.tag == "Lock")
                {
                    hit.transform.GetComponent<TextStitching>().ChangeSprite();
                }
            }
        }
    }

    public void GameJudge()
    {
        PlayerIndex.Clear();

        foreach (Transform item in Lock)
        {
            int index = item.GetComponent<TextStitching>().TextId;

            PlayerIndex.Add(index);
        }


        if (ContainsAll())
        {
            PlayEnd();
        }
    }

    /// <summary>
    /// Compares the lists position by position over CylinderIndex.Count entries. For example,
    /// PlayerIndex {2,0,1} against {2,0,1} matches, but {2,1,0} does not. An empty CylinderIndex
    /// counts as a match.
    /// </summary>
    public bool ContainsAll()
    {
        for (int i = 0; i < CylinderIndex.Count; i++)
        {
            if (PlayerIndex[i] != CylinderIndex[i])
            {
                return false;
            }
        }

        return true;
    }

    public void PlayEnd()
    {
        SkipBut.gameObject.SetActive(false);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "openLock");
        foreach (Transform item in Lock)
        {
            item.GetComponent<BoxCollider2D>().enabled = false;
        }
        Canvas_Main.instance().OpenHintLine(Util.Singleton<DataManager>.Instance.languageModles["640"].getContent(Util.Singleton<DataManager>.Instance.language));

        GameManager.instance().FinishGame(firstPersonScene.sgid);
    }

    /// <summary>
    /// Unlike PlayEnd, this forces only the sprites to the solution; the tiles' TextId values stay
    /// unchanged.
    /// </summary>
    public void GameSkip()
    {
        SkipBut.gameObject.SetActive(false);
        for (int i = 0; i < Lock.childCount; i++)
        {
            Lock.GetChild(i).GetComponent<TextStitching>().TextRenderer.sprite = LockSprites[CylinderIndex[i]];
        }
        PlayerIndex = CylinderIndex;
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "openLock");
        foreach (Transform item in Lock)
        {
            item.GetComponent<BoxCollider2D>().enabled = false;
        }
        Canvas_Main.instance().OpenHintLine(Util.Singleton<DataManager>.Instance.languageModles["640"].getContent(Util.Singleton<DataManager>.Instance.language));

        GameManager.instance().FinishGame(firstPersonScene.sgid,false);
    }

    public void SkipDown()
    {
        // On Windows, skipping works only in juqing difficulty. On Android and iOS, it requests a
        // reward ad that carries gameSkip and this scene's sgid instead of skipping directly.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            List<object> args = new List<object>();
            args.Add(ConstPara.adAwardType.gameSkip);
            args.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(args);
        }

      
    }
}
